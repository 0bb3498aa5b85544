/*
 * Holds one player's match data as a JSON tree and derives stats, skill values and skill icons
 * from it. Init registers this instance as user or enemy, and ReadyBattingBox registers it as
 * hitter or pitcher. Trait icon tinting requires SetUIObject first, so that uiObject points at the
 * icon parent.
 */
using UnityEngine;

using System.Collections;
using System.Collections.Generic;

public class Play : MonoBehaviour
{
	public enum eStat
	{
		power,
		impact,
		force,
		pitch
	}

	[HideInInspector]
	public DMSimpleJSON.JSONNode playJs;

	public static Play hitter;

	public static Play pitcher;

	public static Play user;

	public static Play enemy;

	GameObject		uiObject;

	public Dictionary<string, DMTexture>	skillTexList;

	public float	restoreWait = 1f;

	public Color	restoreColor = new Color(1f, 1f, 1f, 0.4f);
	
	public void Init (DMSimpleJSON.JSONNode playJs)
	{
		this.playJs = playJs;

		if (playJs["user"]["isUser"].AsBool)
			user = this;
		else
			enemy = this;

		// 구창성 초기화
		DMSimpleJSON.JSONClass athlete = playJs["athlete"].AsObject;
		DMSimpleJSON.JSONClass opponent = playJs["opponent"].AsObject;

		athlete["cha"] = new DMSimpleJSON.JSONClass();
		// Stores the grade gap as opponent minus own grade: an opponent at 5 against an own grade
		// of 3 stores 2.
		athlete["cha"]["grade"].AsInt = opponent["card"]["grade"].AsInt - athlete["card"]["grade"].AsInt;

		ReadyBattingBox();

		LoadSkillTexture();
	}
	
	public void SetUIObject (string path)
	{
		uiObject = GameObject.Find(path);
	}
	
	public void RestoreTraitColor(DMSimpleJSON.JSONNode traitArray) {
		StartCoroutine(WaitRestoreColor(traitArray));
	}
	
	/// <summary>
	/// After restoreWait seconds, tints the &lt;trait&gt;/icon child under uiObject for each
	/// non-passive trait in the list.
	/// </summary>
	IEnumerator WaitRestoreColor(DMSimpleJSON.JSONNode array) {
		yield return new WaitForSeconds(restoreWait);

		DMSimpleJSON.JSONClass trait = Tables.instance.GetData("trait").AsObject;

		int count = array.Count;

		Transform uiTm = uiObject.transform;

		for (int i = 0; i < count; i++) {
			if (trait[array[i].Value]["passive"].AsBool == true)
				continue;

			Transform child = uiTm.FindChild(array[i].Value+"/icon");
			child.GetComponent<UITexture>().color = restoreColor;
		}
	}
	
	/// <summary>
	/// Tints only the passive traits listed under WhenActivated for this invoke key, and skips
	/// traits whose icon child is absent.
	/// </summary>
	public void DefaultTraitColor(string invoke) {
		DMSimpleJSON.JSONClass trait = Tables.instance.GetData("trait").AsObject;
		
		DMSimpleJSON.JSONArray array = trait["WhenActivated"][invoke].AsArray;
		
		int count = array.Count;
		
		Transform uiTm = uiObject.transform;
		
		for (int i = 0; i < count; i++) {
			if (trait[array[i].Value]["passive"].AsBool == false)
				continue;
			Transform child = uiTm.FindChild(array[i].Value+"/icon");
			
			if (child != null)
				child.GetComponent<UITexture>().color = restoreColor;
		}
	}

	/// <summary>
	/// Clears the root add, temp and mult entries, then gives the athlete fresh empty mult, add and
	/// temp objects, so per-box modifiers restart while keep bonuses remain.
	/// </summary>
	public void ReadyBattingBox ()
	{
		playJs.Remove("add");
		playJs.Remove("temp");
		playJs.Remove("mult");
		
		DMSimpleJSON.JSONClass athlete = playJs["athlete"].AsObject;
		
		// 구창성 초기화
		athlete["mult"] = new DMSimpleJSON.JSONClass();
		athlete["add"] = new DMSimpleJSON.JSONClass();
		athlete["temp"] = new DMSimpleJSON.JSONClass();

		if (playJs["user"]["isHitter"].AsBool)
		{
			hitter = this;
		} else
			pitcher = this;
	}

	public int GetStat (eStat stat)
	{
		int statIdx = (int)stat;
		string keyStat = stat.ToString();
		
		DMSimpleJSON.JSONClass athlete = playJs["athlete"].AsObject;
		// Example: card 300 plus bat 100 is 400; mult 0.1 plus keep 0.05 adds 60, giving 460; add
		// 10 plus keep 5 gives 475. The int casts truncate fractions.
		int value = athlete["card"]["stat"][statIdx].AsInt + athlete["bat"]["stat"][statIdx].AsInt;
		float mult = athlete["mult"][keyStat].AsFloat + athlete["keep"]["mult"][keyStat].AsFloat;
		value += (int)(value * mult);
		value += athlete["add"][keyStat].AsInt + athlete["keep"]["add"][keyStat].AsInt;

		return value;
	}
	
	public float GetStatValue (eStat stat, string prop)
	{
		int statVal = GetStat(stat);

		DMSimpleJSON.JSONArray array = Tables.instance.statJson[stat.ToString()][prop].AsArray;

		DMFloatRange range = new DMFloatRange(array[0].AsFloat, array[1].AsFloat);

		// For speed, statVal is unused. The impact-to-power ratio, capped at 1, selects the upper
		// table segment once it reaches ratio[1] and the lower one otherwise.
		if (prop == "speed")
		{
			DMFloatRange upperRange = new DMFloatRange(array[1].AsFloat, array[2].AsFloat);

			DMSimpleJSON.JSONArray ratio = Tables.instance.statJson[stat.ToString()]["ratio"].AsArray;

			DMFloatRange ratioRange = new DMFloatRange(ratio[0].AsFloat, ratio[1].AsFloat);
			DMFloatRange ratioUpperRange = new DMFloatRange(ratio[1].AsFloat, ratio[2].AsFloat);
			
			float ratioStat = (float)GetStat(Play.eStat.impact) / (float)GetStat(Play.eStat.power);
			
			if(ratioStat > 1) 
			{
				ratioStat = 1f;
			}

			return ratioStat >= ratioUpperRange.min ? upperRange.GetValue (ratioUpperRange.GetWeight(ratioStat)) : range.GetValue (ratioRange.GetWeight(ratioStat));
		}
		else
		{
			// Other props weight the table range by the stat over 999, so a stat of 475 gives a
			// weight of about 0.476.
			float addValue = range.GetValue (statVal / 999f);

			if (stat == Play.eStat.impact && prop == "diameter")
			{
				return addValue + playJs["athlete"]["impactDiameter"].AsFloat;
			}
			else
			{
				return addValue;
			}
		}
	}

	public float GetStatValue (string stat, string prop)
	{
		// The loop stops before index 3, so only power, impact and force match; any other name
		// returns 0.
		for (eStat eStat = eStat.power; (int) eStat < 3; eStat++)
		{
			if (eStat.ToString () == stat)
			{
				return GetStatValue (eStat, prop);
			}
		}
		
		return 0f;
	}
	
	
	public int GetSkill (string skill)
	{
		DMSimpleJSON.JSONClass athlete = playJs["athlete"].AsObject;
		if (athlete["skills"].AsObject.ContainsKey(skill))
		{
			int skillVal = 0;

			// A non-integer string acts as a factor on the pitch skill value (0.5 with a value of
			// 40 gives 20). The AsInt value is then added, and the total is capped at 98.
			string skillValStr = athlete["skills"][skill].Value;

			// int형시 능력치에 비레해서 나오지 않는다.
			if (!int.TryParse (skillValStr, out _))
				skillVal = (int)(float.Parse (skillValStr) * GetStatValue (Play.eStat.pitch, "skill"));
			      
			if (athlete.ContainsKey("skills") && athlete["skills"].AsObject.ContainsKey(skill))
				skillVal += athlete["skills"][skill].AsInt;
			if (skillVal > 98)
				skillVal = 98;
			return skillVal;
		}
		return 0;
	}

	public DMSimpleJSON.JSONClass GetSkills ()
	{
		return playJs["athlete"]["skills"].AsObject;
	}
	
	/// <summary>
	/// Rebuilds the icon dictionary keyed by skill name, loading each skill's table icon.
	/// </summary>
	public void LoadSkillTexture ()
	{
		skillTexList = new Dictionary<string, DMTexture>();
		
		foreach(KeyValuePair<string, DMSimpleJSON.JSONNode> pair in playJs["athlete"]["skills"].AsObject.Dict) {
			DMSimpleJSON.JSONNode skillData = Tables.instance.GetSkill(pair.Key);
			skillTexList[pair.Key] = DMAssetManager.instance.LoadAsset<DMTexture>(skillData["icon"]);
		}
	}
	
}
