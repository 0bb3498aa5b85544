using UnityEngine;

public class noticePopup : MonoBehaviour {

	public delegate void noticePopupClosed();

	private noticePopupClosed _delegateClosed = null;

	// TODO(issue 9): register in popupMgr.popoupNameList while open; on close (its button or the back
	// key's Destroy) leave the list and call _delegateClosed when it is set.
	public void setDelegate(noticePopupClosed delegateClosed)
	{
		_delegateClosed = delegateClosed;
	}
}
