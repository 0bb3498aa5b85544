using UnityEngine;

/// <summary>
/// A popup with a comment and its buttons (the notice, the fellow upgrade popup, a story page). It is
/// listed in popupMgr while open, so the back key closes the top one. Its OK button calls the
/// delegate set on it and closes it: the notices with a delegate ask to confirm (gems to spend, a
/// review, a share, the way back to the title), so closing without OK, by its close button or the
/// back key, calls nothing.
/// </summary>
public class noticePopup : MonoBehaviour {

	public delegate void noticePopupClosed();

	private noticePopupClosed _delegateClosed = null;

	private string _popupName = null;

	public void setDelegate(noticePopupClosed delegateClosed)
	{
		_delegateClosed = delegateClosed;
	}

	void Start()
	{
		// Registered in Start, after the loader has renamed the clone.
		_popupName = gameObject.name;
		popupMgr.instance.popoupNameList.Add(_popupName);
	}

	public void okBtn()
	{
		noticePopupClosed delegateClosed = _delegateClosed;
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
