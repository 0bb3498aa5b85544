using UnityEngine;

/// <summary>
/// The nickname popup: listed in popupMgr while open, so the back key closes it. Its OK button calls
/// the delegate set on it and closes it; its close button and the back key close it alone.
/// </summary>
public class nickNameCreateCheck : MonoBehaviour {

	public delegate void nickNameCreateCheckClosed();

	private nickNameCreateCheckClosed _delegateClosed = null;

	private string _popupName = null;

	public void setDelegate(nickNameCreateCheckClosed delegateClosed)
	{
		_delegateClosed = delegateClosed;
	}

	void Start()
	{
		_popupName = gameObject.name;
		popupMgr.instance.popoupNameList.Add(_popupName);
	}

	public void okBtn()
	{
		nickNameCreateCheckClosed delegateClosed = _delegateClosed;
		_delegateClosed = null;
		Destroy(gameObject);

		if (delegateClosed != null)
		{
			delegateClosed();
		}
	}

	public void closeBtn()
	{
		_delegateClosed = null;
		Destroy(gameObject);
	}

	void OnDestroy()
	{
		if (_popupName != null)
		{
			popupMgr.instance.popoupNameList.Remove(_popupName);
		}
	}
}
