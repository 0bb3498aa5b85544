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

	// TODO(issue 8): the base state of a character of the type from baseStateFellowList and the stage
	// tables at the level, with the state node's overrides (null keeps the table's).
	public globalGameData.characterState getCharacterBaseState(characterCtrl.ECHARACTERTYPE type, string prefabName, int level, JSONNode stateNode, bool saint)
	{
		return new globalGameData.characterState();
	}

	// TODO(issue 8): the hero's totals (base, level, stat points, fellows, relics, costume).
	public numUnitAlphabet getPlayerTotalHpState()
	{
		return new numUnitAlphabet();
	}

	public numUnitAlphabet getPlayerTotalDamageState()
	{
		return new numUnitAlphabet();
	}

	public float getPlayerTotalCritical()
	{
		return 0f;
	}

	public float getPlayerTotalDeadly()
	{
		return 0f;
	}

	// TODO(issue 8): a saint's hp, damage, critical and skill chance from its saint dungeon table and
	// the user's node; false when they cannot be computed.
	public bool getSaintStat(string prefabName, bool mySaint, JSONNode saintNode, out string hp, out string damage, out float critical, out float skillChance)
	{
		hp = "0";
		damage = "0";
		critical = 0f;
		skillChance = 0f;
		return false;
	}

	// TODO(issue 8): recompute the fellows' stats (and stageClearGoldUpAdd) after an upgrade or stage.
	public void updateFellowStat()
	{
	}
}
