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

	// TODO(issue 9): leave the dungeon for the stage (the back key in a dungeon).
	public void dungeonExitBtn()
	{
	}

	// TODO(issue 9): lay the dungeon UI out again for the orientation (isDungeon as gameMgr has it).
	public void dungeonUIChange(bool isDungeon)
	{
	}
}
