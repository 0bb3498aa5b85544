using UnityEngine;

/// <summary>
/// A popup that can be closed (the notice, the fellow upgrade popup, a story page): it is listed in
/// popupMgr while open, so the back key closes the top one, and it calls the delegate set on it when
/// it closes, by its button or by the back key's Destroy.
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
			noticePopupClosed delegateClosed = _delegateClosed;
			_delegateClosed = null;
			delegateClosed();
		}
	}
}
