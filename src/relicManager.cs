using UnityEngine;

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
	}

	// TODO(issue 8): recompute every bonus above from tables/user/relic and relicInfo (also needed
	// once at start, before gameMgr reads them).
	public void relicUpdate()
	{
	}
}
