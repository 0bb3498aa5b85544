using UnityEngine;
using Mad;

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

	// Leaderboard ids of the store's game service.
	public string bestStageLeaderboardId = "BEST_STAGE_LEADERBOARD_ID_PLACEHOLDER";
	public string levelLeaderboardId = "LEVEL_LEADERBOARD_ID_PLACEHOLDER";

	// An achievement is reported at 100 (unlocked).
	private const int achievementComplete = 100;

	/// <summary>Game Center on iOS, Google Play Games elsewhere.</summary>
	MadSocialInterface social
	{
		get
		{
			if (Application.platform == RuntimePlatform.IPhonePlayer)
			{
				return MadIOSGC.instance;
			}
			return MadGpg.instance;
		}
	}

	/// <summary>
	/// Sends the achievement: on Google Play Games by its id in achievementMgr's ID arrays (index), on
	/// Game Center by its key ("level5", "page10", "taptap100").
	/// </summary>
	public void onSendLevleAchievement(string key, int index)
	{
		sendAchievement(key, achievementMgr.instance.level[index]);
	}

	public void onSendPageAchievement(string key, int index)
	{
		sendAchievement(key, achievementMgr.instance.page[index]);
	}

	public void onSendTouchAchievement(string key, int index)
	{
		sendAchievement(key, achievementMgr.instance.touch[index]);
	}

	public void onSendLeaderboardBestStage(int stage)
	{
		sendLeaderboard("BestStageRank", bestStageLeaderboardId, stage);
	}

	public void onSendLeaderboardLevel(int level)
	{
		sendLeaderboard("LevelRank", levelLeaderboardId, level);
	}

	void sendAchievement(string key, string gpgId)
	{
		MadSocialInterface socialMgr = social;
		string id = socialMgr is MadIOSGC ? key : gpgId;
		// The player is signed in first (silently when already signed in).
		socialMgr.login(delegate(bool success) {
			if (success)
			{
				socialMgr.sendAchievement(key, id, achievementComplete, null);
			}
		});
	}

	void sendLeaderboard(string name, string id, int score)
	{
		MadSocialInterface socialMgr = social;
		socialMgr.login(delegate(bool success) {
			if (success)
			{
				socialMgr.sendLeaderboard(name, id, score, null);
			}
		});
	}
}
