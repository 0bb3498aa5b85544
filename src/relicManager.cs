using UnityEngine;
using DMSimpleJSON;

public class relicManager : MonoBehaviour {

	private static relicManager _instance = null;

	public static relicManager instance
	{
		get
		{
			if( _instance == null )
			{
				_instance = new GameObject( typeof(relicManager).ToString(), typeof(relicManager) ).GetComponent<relicManager>();
			}
			return _instance;
		}
	}

	// The relic bonuses of the user's relics: multipliers are 1 and additions 0 with no relic.
	public float expPlusPer = 1f;
	public float mapaePlusPer = 1f;
	public float questGoldPlusPer = 1f;
	public float saintStunBuffAddPer = 1f;
	public float saintPoisonBuffAddPer = 1f;
	public float saintFireBuffAddPer = 1f;
	public float saintIceBuffAddPer = 1f;
	public int summonSecAdd = 0;
	public int fireSkillCoolTimeMinus = 0;
	public int iceSkillCoolTimeMinus = 0;
	public int poisonSkillCoolTimeMinus = 0;
	public int stunSkillCoolTimeMinus = 0;
	public int questOpenStep = 0;

	void Awake(){
		_instance = this;
		relicUpdate();
	}

	/// <summary>
	/// Recomputes every bonus from the user's relics (tables/user/relic/&lt;index&gt;.lv) and their
	/// rows in relicInfo: a relic's value at its level is initValue + upgradeValue * (lv - 1), as
	/// its panel shows it, and goes to the bonus its row's "effect" names. A multiplier gains
	/// value per cent (init 5 at lv 3 gives 1.07), an addition the value itself.
	/// </summary>
	public void relicUpdate()
	{
		expPlusPer = 1f;
		mapaePlusPer = 1f;
		questGoldPlusPer = 1f;
		saintStunBuffAddPer = 1f;
		saintPoisonBuffAddPer = 1f;
		saintFireBuffAddPer = 1f;
		saintIceBuffAddPer = 1f;
		summonSecAdd = 0;
		fireSkillCoolTimeMinus = 0;
		iceSkillCoolTimeMinus = 0;
		poisonSkillCoolTimeMinus = 0;
		stunSkillCoolTimeMinus = 0;
		questOpenStep = 0;

		JSONArray relicArray = CDTables.instance.GetData("relicInfo/relicArray").AsArray;
		JSONClass userRelic = CDTables.instance.GetData("tables/user/relic") as JSONClass;
		if(relicArray == null || userRelic == null)
		{
			return;
		}

		int index = 0;
		for(int i = 0; i < userRelic.Count; i++)
		{
			int lv = userRelic[i]["lv"].AsInt;
			if(!int.TryParse(userRelic.GetKey(i), out index) || index < 0 || index >= relicArray.Count || lv <= 0)
			{
				continue;
			}

			JSONNode node = relicArray[index];
			float value = node["initValue"].AsFloat + node["upgradeValue"].AsFloat * (lv - 1);

			switch(node["effect"].Value)
			{
			case "expPlusPer": expPlusPer += value / 100f; break;
			case "mapaePlusPer": mapaePlusPer += value / 100f; break;
			case "questGoldPlusPer": questGoldPlusPer += value / 100f; break;
			case "saintStunBuffAddPer": saintStunBuffAddPer += value / 100f; break;
			case "saintPoisonBuffAddPer": saintPoisonBuffAddPer += value / 100f; break;
			case "saintFireBuffAddPer": saintFireBuffAddPer += value / 100f; break;
			case "saintIceBuffAddPer": saintIceBuffAddPer += value / 100f; break;
			case "summonSecAdd": summonSecAdd += (int)value; break;
			case "fireSkillCoolTimeMinus": fireSkillCoolTimeMinus += (int)value; break;
			case "iceSkillCoolTimeMinus": iceSkillCoolTimeMinus += (int)value; break;
			case "poisonSkillCoolTimeMinus": poisonSkillCoolTimeMinus += (int)value; break;
			case "stunSkillCoolTimeMinus": stunSkillCoolTimeMinus += (int)value; break;
			case "questOpenStep": questOpenStep += (int)value; break;
			}
		}
	}
}
