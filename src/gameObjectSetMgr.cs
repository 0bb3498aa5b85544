/*
 * Lazily created singleton that keeps itself across scenes and sets NGUI label text or sprite
 * names on a given transform, doing nothing when the transform is null or lacks that component.
 */
using UnityEngine;

public class gameObjectSetMgr : MonoBehaviour{

	private static gameObjectSetMgr _instance = null;
	public static gameObjectSetMgr instance 
	{ 
		get 
		{
			if(_instance == null) {
				// With no instance yet, first access builds a new GameObject carrying this
				// component.
				_instance = new GameObject("gameObjectSetMgr", typeof(gameObjectSetMgr)).GetComponent<gameObjectSetMgr>();
			}
			return _instance;
		} 
	}

	void Awake()
	{
		_instance = this;
	}
	// Use this for initialization
	void Start () {
		DMScene.DontDestroyOnScene(gameObject);
	}

	public void setGameObjectLabel(Transform tr, string text)
	{
		if (tr != null) {
			UILabel label = tr.GetComponent<UILabel> ();
			if(label)
			{
				label.text = text;
			}
		}
	}

	public void setGameObjectSprite(Transform tr, string spriteName)
	{
		if (tr != null) {
			UISprite sprite = tr.GetComponent<UISprite> ();
			if(sprite)
			{
				sprite.spriteName = spriteName;
			}
		}
	}
}
