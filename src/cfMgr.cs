using System;
using UnityEngine;
using UnityEngine.Advertisements;

public class cfMgr : MonoBehaviour {

	private static cfMgr _instance = null;

	public static cfMgr instance
	{
		get
		{
			if( _instance == null )
			{
				_instance = new GameObject( typeof(cfMgr).ToString(), typeof(cfMgr) ).GetComponent<cfMgr>();
			}
			return _instance;
		}
	}

	void Awake(){
		_instance = this;
	}

	/// <summary>A rewarded video; done gets whether it was watched to the end.</summary>
	public void startVideoAds(Action<bool> done)
	{
		ShowOptions options = new ShowOptions();
		options.resultCallback = result => done(result == ShowResult.Finished);
		Advertisement.Show("rewardedVideo", options);
	}

	/// <summary>An interstitial ad; closed runs once it is closed.</summary>
	public void startAdmob(Action closed)
	{
		ShowOptions options = new ShowOptions();
		options.resultCallback = result => closed();
		Advertisement.Show("video", options);
	}
}
