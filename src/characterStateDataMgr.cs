using UnityEngine;
using DMSimpleJSON;

public class characterStateDataMgr : MonoBehaviour {

	private static characterStateDataMgr _instance = null;

	public static characterStateDataMgr instance
	{
		get
		{
			if( _instance == null )
			{
				_instance = new GameObject( typeof(characterStateDataMgr).ToString(), typeof(characterStateDataMgr) ).GetComponent<characterStateDataMgr>();
			}
			return _instance;
		}
	}

	/// <summary>The multiplier of the stage clear gold.</summary>
	public float stageClearGoldUpAdd = 1f;

	void Awake(){
		_instance = this;
	}

	/// <summary>
	/// The base state of a character from its row in baseStateFellowList/arrayFellow, grown by its
	/// level: hp, damage, critical and skill chance gain their "...Value" column once a level
	/// (hp 100 with hpValue 10 at level 3 gives 130), as the saint panel counts its upgrades. A
	/// fellow the user owns stands at its own level and upgrade from the fellow list; a saint
	/// (saint true) at the upgrades of its dungeon. Keys in stateNode (a dungeon's stage state)
	/// replace the table's; null keeps them.
	/// </summary>
	public globalGameData.characterState getCharacterBaseState(characterCtrl.ECHARACTERTYPE type, string prefabName, int level, JSONNode stateNode, bool saint)
	{
		globalGameData.characterState state = new globalGameData.characterState();
		JSONNode row = CDTables.instance.GetData("baseStateFellowList/arrayFellow/" + prefabName);
		if(row == null)
		{
			row = new JSONClass();
		}

		if(type == characterCtrl.ECHARACTERTYPE.fellow)
		{
			JSONArray fellowList = CDTables.instance.GetData("tables/user/fellowInfo/fellowList").AsArray;
			for(int i = 0; i < fellowList.Count; i++)
			{
				if(fellowList[i]["prefab"].Value.Equals(prefabName))
				{
					level = fellowList[i]["level"].AsInt;
					state.upgradeValue = fellowList[i]["upgradeValue"].AsInt;
					break;
				}
			}
		}

		state.hp = grow(row, "hp", level);
		state.damage = grow(row, "damage", level);
		state.skillDamage = new numUnitAlphabet(row["skillDamage"].Value);
		state.critical = row["critical"].AsFloat + row["criticalValue"].AsFloat * level;
		state.skillChance = row["skillChance"].AsFloat + row["skillChanceValue"].AsFloat * level;
		state.attackSpeed = row["attackSpeed"].AsFloat;
		state.skillCoolTime = row["skillCoolTime"].AsFloat;
		state.deadly = row["deadly"].AsFloat;
		state.evasion = row["evasion"].AsFloat;
		state.moveSpeed = row["moveSpeed"].AsFloat;
		state.attackRange = row["attackRange"].AsFloat;
		state.skillType = row["skillType"].AsInt;
		state.grade = row["grade"].AsInt;
		state.attackOnDelay = row["attackOnDelay"].AsFloat;
		state.skillAttackOnDelay = row["skillAttackOnDelay"].AsFloat;

		if(saint)
		{
			JSONNode saintNode = findSaintNode(prefabName);
			string hp;
			string damage;
			if(saintNode != null && getSaintStat(prefabName, true, saintNode, out hp, out damage, out state.critical, out state.skillChance))
			{
				state.hp = new numUnitAlphabet(hp);
				state.damage = new numUnitAlphabet(damage);
			}
		}

		if(stateNode != null)
		{
			if(stateNode["hp"] != null) state.hp = new numUnitAlphabet(stateNode["hp"].Value);
			if(stateNode["damage"] != null) state.damage = new numUnitAlphabet(stateNode["damage"].Value);
			if(stateNode["skillDamage"] != null) state.skillDamage = new numUnitAlphabet(stateNode["skillDamage"].Value);
			if(stateNode["critical"] != null) state.critical = stateNode["critical"].AsFloat;
			if(stateNode["deadly"] != null) state.deadly = stateNode["deadly"].AsFloat;
			if(stateNode["evasion"] != null) state.evasion = stateNode["evasion"].AsFloat;
			if(stateNode["skillChance"] != null) state.skillChance = stateNode["skillChance"].AsFloat;
			if(stateNode["skillCoolTime"] != null) state.skillCoolTime = stateNode["skillCoolTime"].AsFloat;
			if(stateNode["attackSpeed"] != null) state.attackSpeed = stateNode["attackSpeed"].AsFloat;
			if(stateNode["moveSpeed"] != null) state.moveSpeed = stateNode["moveSpeed"].AsFloat;
			if(stateNode["attackRange"] != null) state.attackRange = stateNode["attackRange"].AsFloat;
		}

		return state;
	}

	numUnitAlphabet grow(JSONNode row, string key, int level)
	{
		return new numUnitAlphabet(row[key].Value) + new numUnitAlphabet(row[key + "Value"].Value) * (float)level;
	}

	// The user's saint dungeon entry whose saint is the prefab.
	JSONNode findSaintNode(string prefabName)
	{
		JSONClass dungeons = CDTables.instance.GetData("tables/user/cartoonSaintDungeon") as JSONClass;
		if(dungeons == null)
		{
			return null;
		}

		for(int i = 0; i < dungeons.Count; i++)
		{
			if(dungeons[i]["prefab"].Value.Equals(prefabName))
			{
				return dungeons[i];
			}
		}

		return null;
	}

	// 영웅 : 영웅 테이블(arrayFellow/player)을 영웅 레벨만큼 성장
	globalGameData.characterState getPlayerState()
	{
		int lv = CDTables.instance.GetData("tables/user/player/lv").AsInt;
		return getCharacterBaseState(characterCtrl.ECHARACTERTYPE.player, "player", lv, null, false);
	}

	/// <summary>The hero's hp: the hero's row at the hero's level (player/lv).</summary>
	public numUnitAlphabet getPlayerTotalHpState()
	{
		return getPlayerState().hp;
	}

	public numUnitAlphabet getPlayerTotalDamageState()
	{
		return getPlayerState().damage;
	}

	public float getPlayerTotalCritical()
	{
		return getPlayerState().critical;
	}

	public float getPlayerTotalDeadly()
	{
		return getPlayerState().deadly;
	}

	/// <summary>
	/// A saint's hp, damage, critical and skill chance: its arrayFellow row plus one "...Value"
	/// step for each upgrade its dungeon node counts (statHp, statDamage, statCritical,
	/// statSkillChance), as the saint panel shows them: hp 5000 with hpValue 100 after 3 upgrades
	/// gives 5300. False when the prefab has no row or there is no node. The same rule holds for
	/// the user's own saint and another's.
	/// </summary>
	public bool getSaintStat(string prefabName, bool mySaint, JSONNode saintNode, out string hp, out string damage, out float critical, out float skillChance)
	{
		hp = "0";
		damage = "0";
		critical = 0f;
		skillChance = 0f;

		JSONNode row = CDTables.instance.GetData("baseStateFellowList/arrayFellow/" + prefabName);
		if(row == null || saintNode == null)
		{
			return false;
		}

		hp = grow(row, "hp", saintNode["statHp"].AsInt).getNumToString();
		damage = grow(row, "damage", saintNode["statDamage"].AsInt).getNumToString();
		critical = row["critical"].AsFloat + row["criticalValue"].AsFloat * saintNode["statCritical"].AsInt;
		skillChance = row["skillChance"].AsFloat + row["skillChanceValue"].AsFloat * saintNode["statSkillChance"].AsInt;
		return true;
	}

	/// <summary>
	/// Brings the fellows on the field to their current table state (after an upgrade or a new
	/// stage), keeping the share of hp each has left.
	/// </summary>
	public void updateFellowStat()
	{
		if(gameMgr.instance == null)
		{
			return;
		}

		for(int i = 0; i < gameMgr.instance.playerPool.Count; i++)
		{
			GameObject obj = gameMgr.instance.playerPool[i];
			if(obj == null)
			{
				continue;
			}

			characterCtrl ctrl = obj.GetComponent<characterCtrl>();
			if(ctrl._cType == characterCtrl.ECHARACTERTYPE.fellow && obj.GetComponent<bossExtend>() == null)
			{
				ctrl.setCharState(null);
			}
		}
	}
}
