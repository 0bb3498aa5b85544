/// <summary>
/// The nickname popup: a noticePopup (listed in popupMgr while open; OK calls the delegate set on it
/// and closes it, its close button and the back key close it alone) whose delegate is of its own type.
/// </summary>
public class nickNameCreateCheck : noticePopup {

	public delegate void nickNameCreateCheckClosed();

	public void setDelegate(nickNameCreateCheckClosed delegateClosed)
	{
		setDelegate(delegateClosed == null ? null : new noticePopupClosed(delegateClosed));
	}
}
