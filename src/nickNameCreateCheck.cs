using UnityEngine;

/// <summary>
/// The nickname popup: listed in popupMgr while open, so the back key closes it, and it calls the
/// delegate set on it when it closes.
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

	// The popup's close button.
	public void closeBtn()
	{
		Destroy(gameObject);
	}

	void OnDestroy()
	{
		if (_popupName != null)
		{
			popupMgr.instance.popoupNameList.Remove(_popupName);
		}

		// Closed by its button or the back key; leaving the scene closes nothing.
		if (_delegateClosed != null && gameObject.scene.isLoaded)
		{
			nickNameCreateCheckClosed delegateClosed = _delegateClosed;
			_delegateClosed = null;
			delegateClosed();
		}
	}
}
