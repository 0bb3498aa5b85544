using UnityEngine;

public class CDsocial : MonoBehaviour {

	private static CDsocial _instance = null;

	public static CDsocial instance
	{
		get
		{
			if( _instance == null )
			{
				_instance = new GameObject( typeof(CDsocial).ToString(), typeof(CDsocial) ).GetComponent<CDsocial>();
			}
			return _instance;
		}
	}

	void Awake(){
		_instance = this;
	}

	// TODO(issue 9): send the achievement (key, its index in achievementMgr's ID arrays) through
	// MadGpg on Android, MadIOSGC on iOS.
	public void onSendLevleAchievement(string key, int index)
	{
	}

	public void onSendPageAchievement(string key, int index)
	{
	}

	public void onSendTouchAchievement(string key, int index)
	{
	}

	// TODO(issue 9): post the score to its leaderboard through MadGpg / MadIOSGC.
	public void onSendLeaderboardBestStage(int stage)
	{
	}

	public void onSendLeaderboardLevel(int level)
	{
	}
}
