/*
 * Drives a rewarded-video flow: Awake initializes the SDK with the Android app ID and API key from
 * _mobvistaInfo, and Start resets the UI, renames the object and registers the Android reward
 * unit. LoadAds and ShowAds request and play a video. The string-taking on* handlers react to
 * load, show and close events, with setPreload switching which of the two buttons is enabled.
 */
using AssemblyCSharpMVpass;
using UnityEngine;
using UnityEngine.UI;

using RalvarenService;
using Object = UnityEngine.Object;

public class SampleMobvista : MonoBehaviour
{
	private const string MVSDKApplicationIdForAndroid = "";

	public string _userId = "Your UserId";

	/// <summary>
	/// True once a video has loaded and has not yet been shown.
	/// </summary>
	private bool _preload = false;


	public MobvistaInfo _mobvistaInfo;


	public Button _showButton;
	public Button _loadButton;

	public Text _resultText;

	void Awake()
	{
		InitMVSDK();
	}




	private void InitMVSDK()
	{

		string mvSDKApplicationId = null;
		string mvSDKApiKey = null;
		string mvApplicationIdAppKeyValue = null;

		mvSDKApplicationId = _mobvistaInfo.MVSDKAppIDForAndroid;
		mvApplicationIdAppKeyValue = string.Empty;

		

		mvSDKApiKey = _mobvistaInfo.MVSDKApiKey;
		MVUnity.InitMVSDKInUnity (mvSDKApplicationId, mvSDKApiKey, mvApplicationIdAppKeyValue);

	}


	void Start()
	{
		initUi();



		gameObject.name = "rewardwallBridge";



		string unitId = _mobvistaInfo.KRewardUnitIDForAndroid;
		MVRewardAdsUnity.sharedInstanceForAndroid (unitId);

	}


	/// <summary>
	/// True enables Show and disables Load, false the reverse, so exactly one button is usable at a
	/// time.
	/// </summary>
	private void setPreload(bool preload)
	{
		_preload = preload;

		if (_preload) {
			_showButton.interactable = true;
			_loadButton.interactable = false;
		} else {
			_showButton.interactable = false;
			_loadButton.interactable = true;
		}
	}

	private void initUi()
	{


		_resultText.text = string.Empty;


		_showButton.interactable = false;
		_loadButton.interactable = true;

	}



	private void showRewardText()
	{
		_resultText.text = "잘했어요! 이것저것 줄거에요";
	}

	// Video
	public void LoadAds()
	{
		string unitId =null;

		unitId = _mobvistaInfo.KRewardUnitIDForAndroid;

		MVRewardAdsUnity.LoadVideoInUnity (unitId);


		_resultText.text = string.Empty;

	}

	
	public void ShowAds()
	{
		string unitId =null;
		string extKey = string.Empty;
		unitId = _mobvistaInfo.KRewardUnitIDForAndroid;
		// Reset before showing, so another video must load before Show is enabled again.
		setPreload(false);


		MVRewardAdsUnity.ShowVideoInUnity(unitId,extKey,_userId);
	}

	void onVideoLoadSuccess(string message)
	{
		setPreload(true);



	}

	void onShowFail(string errorMessage)
	{
		
	}


	void onVideoLoadFail(string message)
	{
		setPreload(false);

	}

	void onAdShow(string message)
	{
		showRewardText();
	}

	void onAdClose(string message)
	{
		MVRewardAdInfo adInfo=new MVRewardAdInfo();
		// Replaces the instance created above with one parsed from the JSON message.
		adInfo=JsonUtility.FromJson<MVRewardAdInfo>(message);
		if(adInfo != null){

		}
		
	}


	void onVideoAdClicked(string unitId)
	{

	}



}
