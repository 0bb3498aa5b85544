using UnityEngine;

public class userDataMgr : MonoBehaviour {

	private static userDataMgr _instance = null;

	public static userDataMgr instance
	{
		get
		{
			if( _instance == null )
			{
				_instance = new GameObject( typeof(userDataMgr).ToString(), typeof(userDataMgr) ).GetComponent<userDataMgr>();
			}
			return _instance;
		}
	}

	void Awake(){
		_instance = this;
	}

	// TODO(issue 9): create the user's record of the relic under tables/user/relic/<relicIndex>,
	// creating the relic object when absent.
	public void createRelic(string relicIndex)
	{
	}
}
