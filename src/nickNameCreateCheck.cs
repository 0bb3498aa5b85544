using UnityEngine;

public class nickNameCreateCheck : MonoBehaviour {

	public delegate void nickNameCreateCheckClosed();

	private nickNameCreateCheckClosed _delegateClosed = null;

	// TODO(issue 9): the nickname popup calls _delegateClosed (when set) as it closes.
	public void setDelegate(nickNameCreateCheckClosed delegateClosed)
	{
		_delegateClosed = delegateClosed;
	}
}
