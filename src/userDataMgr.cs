using UnityEngine;
using DMSimpleJSON;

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

	/// <summary>
	/// Creates the user's record of a newly gained relic, tables/user/relic/relicIndex at level 1 with
	/// its table maxLevel, creating the relic object first when the user has none, and applies the
	/// relic bonuses again.
	/// </summary>
	public void createRelic(string relicIndex)
	{
		JSONNode user = CDTables.rootJson["tables"]["user"];
		JSONClass userRelic = user["relic"] as JSONClass;
		if (userRelic == null)
		{
			userRelic = new JSONClass();
			user.Add("relic", userRelic);
		}

		int index = int.Parse(relicIndex);
		JSONNode relicInfo = CDTables.rootJson["relicInfo"]["relicArray"][index];

		userRelic[relicIndex]["lv"] = "1";
		userRelic[relicIndex]["maxLevel"].AsInt = relicInfo["maxLevel"].AsInt;

		relicManager.instance.relicUpdate();
	}
}
