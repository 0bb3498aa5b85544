using UnityEngine;

public class CDnetworkMgr : MonoBehaviour {

	private static CDnetworkMgr _instance = null;

	public static CDnetworkMgr instance
	{
		get
		{
			if( _instance == null )
			{
				_instance = new GameObject( typeof(CDnetworkMgr).ToString(), typeof(CDnetworkMgr) ).GetComponent<CDnetworkMgr>();
			}
			return _instance;
		}
	}

	void Awake(){
		_instance = this;
	}

	// TODO(issue 9): against the local game server (GAME_SERVER): fetch or sync the user data.
	public void requsetGetUserData(bool load, bool sync)
	{
	}

	// TODO(issue 9): upload the user data.
	public void requsetSetUserData(bool load = false)
	{
	}

	// TODO(issue 9): fetch the mailbox and hand each mail to gameMgr.getMailComplete once.
	public void requsetGetMailList()
	{
	}

	// TODO(issue 9): fetch the server time and update the connect time (offline results).
	public void requsetGetServerTime(bool resume)
	{
	}
}
