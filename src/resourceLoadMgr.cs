using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DMSimpleJSON;
using Spine.Unity;

public class resourceLoadMgr : MonoBehaviour {

	private static resourceLoadMgr _instance = null;

	public static resourceLoadMgr instance
	{
		get
		{
			if( _instance == null && !notCreate )
			{
				_instance = new GameObject( typeof(resourceLoadMgr).ToString(), typeof(resourceLoadMgr) ).GetComponent<resourceLoadMgr>();
			}
			return _instance;
		}
	}

	/// <summary>Set on quit so that no late caller creates the manager again.</summary>
	public static bool notCreate = false;

	public GameObject player;
	public GameObject gargoyle;
	public GameObject playerPastLife;
	public GameObject fellowUpgrade;
	public GameObject uiEffect;

	//풀링 갯수
	private const int damageEffectPoolCount = 5;
	private const int getUpTextPoolCount = 10;

	private List<GameObject> damageEffectPool = new List<GameObject>();
	private List<GameObject> getUpTextPool = new List<GameObject>();

	void Awake(){
		_instance = this;
	}

	/// <summary>
	/// Loads the hero, the portal and the effect prefabs, then fills the pools of damage effects and
	/// get-up texts (inactive children of this manager until taken).
	/// </summary>
	public void initPool()
	{
		player = getPrefab("player");
		gargoyle = getPrefab("gargoyle");
		playerPastLife = getPrefab("playerPastLife");
		fellowUpgrade = Resources.Load("prefab/fellowUpgrade") as GameObject;
		uiEffect = Resources.Load("prefab/uiEffect") as GameObject;

		damageEffectPool.Clear();
		GameObject damageEffect = Resources.Load("prefab/damageEffect") as GameObject;
		for(int i = 0; i < damageEffectPoolCount; i++)
		{
			damageEffectPool.Add(createPoolItem(damageEffect));
		}

		getUpTextPool.Clear();
		GameObject getUpText = Resources.Load("prefab/getUpText") as GameObject;
		// The text shows "+value" with the pay icon beside it.
		if(getUpText.GetComponentInChildren<UILabel>(true) == null)
		{
			getUpText.transform.FindChild("label").GetComponent<UILabel>();
			getUpText.transform.FindChild("icon").GetComponent<UISprite>();
		}
		for(int i = 0; i < getUpTextPoolCount; i++)
		{
			getUpTextPool.Add(createPoolItem(getUpText));
		}
	}

	GameObject createPoolItem(GameObject prefab)
	{
		GameObject item = Instantiate(prefab, Vector3.zero, Quaternion.identity);
		item.name = prefab.name;
		item.transform.parent = transform;
		item.SetActive(false);
		return item;
	}

	/// <summary>
	/// The character prefab of the name from Resources "prefab/...", null for no name. A prefab
	/// that comes without its character parts (a blank placeholder: this build has no art) is
	/// given the parts its callers use: characterCtrl with its hp bar "hp", animationMgr with the
	/// skeleton, enemyCtrl; the hero also playerCtrl and its costume control, a saint (the boss of
	/// a package dungeon) bossExtend, the portal potalCtrl, any other table character bossCtrl.
	/// A character stands on the enemy side until its spawner says otherwise; the hero on the
	/// player side.
	/// </summary>
	public GameObject getPrefab(string name)
	{
		if(string.IsNullOrEmpty(name))
		{
			return null;
		}

		GameObject prefab = Resources.Load("prefab/" + name) as GameObject;
		if(prefab == null || prefab.GetComponents<characterCtrl>().Length > 0)
		{
			return prefab;
		}

		prefab.AddComponent<SkeletonAnimation>();
		prefab.AddComponent<animationMgr>();
		characterCtrl ctrl = prefab.AddComponent<characterCtrl>();
		ctrl._hpSlider = prefab.transform.FindChild("hp").GetComponent<UISlider>();
		ctrl._cType = characterCtrl.ECHARACTERTYPE.enemy;
		prefab.AddComponent<enemyCtrl>();

		if(name.Equals("player") || name.Equals("playerPastLife"))
		{
			ctrl._cType = characterCtrl.ECHARACTERTYPE.player;
			prefab.AddComponent<playerCtrl>();
			MadSpineAttachmentControl attach = prefab.AddComponent<MadSpineAttachmentControl>();
			attach.weaponSlotAttachName = new string[0];
			attach.armorSlotAttachName = new string[0];
		}
		else if(name.Equals("gargoyle"))
		{
			prefab.AddComponent<potalCtrl>();
		}
		else if(isSaintPrefab(name))
		{
			prefab.AddComponent<bossExtend>();
		}
		else if(CDTables.instance.GetData("baseStateFellowList/arrayFellow/" + name) != null)
		{
			prefab.AddComponent<bossCtrl>();
		}

		return prefab;
	}

	// 성자 : 패키지 던전의 보스
	bool isSaintPrefab(string name)
	{
		JSONClass dungeons = CDTables.instance.GetData("playData/cartoonNormalDungeon") as JSONClass;
		if(dungeons == null)
		{
			return false;
		}

		for(int i = 0; i < dungeons.Count; i++)
		{
			if(dungeons[i]["bossList"].AsArray.FindString(name) >= 0)
			{
				return true;
			}
		}

		return false;
	}

	/// <summary>A pooled damage effect, null when the pool is empty.</summary>
	public GameObject getDamageEffectItem()
	{
		return takePoolItem(damageEffectPool);
	}

	/// <summary>Takes the effect back once its animation (endTime seconds) has played.</summary>
	public void setDamageEffectItem(GameObject item, float endTime)
	{
		StartCoroutine(returnDamageEffectItem(item, endTime));
	}

	IEnumerator returnDamageEffectItem(GameObject item, float endTime)
	{
		yield return new WaitForSeconds(endTime);

		putPoolItem(damageEffectPool, item);
	}

	/// <summary>A pooled "+value" text, null when the pool is empty.</summary>
	public GameObject getgetUpTextItem()
	{
		return takePoolItem(getUpTextPool);
	}

	public void setgetUpTextItem(GameObject item)
	{
		putPoolItem(getUpTextPool, item);
	}

	GameObject takePoolItem(List<GameObject> pool)
	{
		if(pool.Count == 0)
		{
			return null;
		}

		GameObject item = pool[0];
		pool.RemoveAt(0);
		item.SetActive(true);
		return item;
	}

	void putPoolItem(List<GameObject> pool, GameObject item)
	{
		if(item == null || pool.Contains(item))
		{
			return;
		}

		item.transform.parent = transform;
		item.SetActive(false);
		pool.Add(item);
	}
}
