using UnityEngine;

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

	void Awake(){
		_instance = this;
	}

	// TODO(issue 8): load the prefabs above from Resources "prefab/..." and fill the pools (damage
	// effects, get-up texts).
	public void initPool()
	{
		// bring-up (c10): the prefabs as blank Resources loads until issue 8 writes the pools.
		player = Resources.Load("prefab/player") as GameObject;
		gargoyle = Resources.Load("prefab/gargoyle") as GameObject;
		playerPastLife = Resources.Load("prefab/playerPastLife") as GameObject;
		fellowUpgrade = Resources.Load("prefab/fellowUpgrade") as GameObject;
		uiEffect = Resources.Load("prefab/uiEffect") as GameObject;
	}

	// TODO(issue 8): the character prefab of the name from Resources "prefab/...", null if none.
	public GameObject getPrefab(string name)
	{
		return Resources.Load("prefab/" + name) as GameObject; // bring-up (c10)
	}

	// TODO(issue 8): a pooled damage effect (Spine "summon"/"release"), null when the pool is empty;
	// setDamageEffectItem takes it back after endTime.
	public GameObject getDamageEffectItem()
	{
		return null;
	}

	public void setDamageEffectItem(GameObject item, float endTime)
	{
	}

	// TODO(issue 8): a pooled "+value" text (UILabel and UISprite in its children), null when empty;
	// setgetUpTextItem puts it back.
	public GameObject getgetUpTextItem()
	{
		return null;
	}

	public void setgetUpTextItem(GameObject item)
	{
	}
}
