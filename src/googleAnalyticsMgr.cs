/*
 * Lazily created singleton, built the same way as gameObjectSetMgr and kept across scenes, that
 * holds a public GoogleAnalyticsV4 reference in _ga.
 */
using UnityEngine;

public class googleAnalyticsMgr : MonoBehaviour{

	private static googleAnalyticsMgr _instance = null;
	public static googleAnalyticsMgr instance 
	{ 
		get 
		{
			if(_instance == null) {
				_instance = new GameObject("googleAnalyticsMgr", typeof(googleAnalyticsMgr)).GetComponent<googleAnalyticsMgr>();
			}
			return _instance;
		} 
	}

	void Awake()
	{
		_instance = this;
	}
	
	public GoogleAnalyticsV4 _ga;
	// Use this for initialization
	void Start () {

		DMScene.DontDestroyOnScene(gameObject);
	}
}
