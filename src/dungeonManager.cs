using UnityEngine;

public class dungeonManager : MonoBehaviour {

	private static dungeonManager _instance = null;

	public static dungeonManager instance
	{
		get
		{
			if( _instance == null )
			{
				_instance = new GameObject( typeof(dungeonManager).ToString(), typeof(dungeonManager) ).GetComponent<dungeonManager>();
			}
			return _instance;
		}
	}

	public enum EDUNGEONTYPE
	{
		none = 0,
		stoneDefence
	};

	public EDUNGEONTYPE dungeonType = EDUNGEONTYPE.none;
	public bool _isSaintDungeon = false;
	public bool _isPackageDungeon = false;
	public bool _isSaintLeage = false;

	void Awake(){
		_instance = this;
	}

	/// <summary>
	/// Leaves the dungeon for the stage (its exit button, and the back key in a dungeon): the dungeon
	/// flags are cleared, the saint's hp is kept, and the current stage is built again as going back
	/// a stage does.
	/// </summary>
	public void dungeonExitBtn()
	{
		gameMgr mgr = gameMgr.instance;

		mgr.stopWarningCoroutine();
		mgr.stopCoroutineZen();
		mgr.saintHpSave();

		mgr.isDungeon = false;
		dungeonType = EDUNGEONTYPE.none;
		_isSaintDungeon = false;
		_isPackageDungeon = false;
		_isSaintLeage = false;
		dungeonUIChange(false);

		mgr.isStageClear = false;
		mgr.stageInit();

		followCam.instance.setStartPos();
	}

	/// <summary>
	/// Lays the dungeon UI out again (after an orientation switch, or on leaving): inside a dungeon
	/// the dungeon panel stays locked, as the revive popup leaves it.
	/// </summary>
	public void dungeonUIChange(bool isDungeon)
	{
		gameMgr.instance.dungeonPanelLock.SetActive(isDungeon);
	}
}
