/*
 * Builds a test screen with three panels of buttons, each bound to a social manager reached
 * through that manager class's static instance property, plus a back button. On Awake, each
 * panel's buttons are found by child path under this object, stored in a dictionary keyed by that
 * panel's enum, given click handlers and disabled. The panel's manager is then fetched and given
 * an initialized callback that sets every button of that panel to the reported success. Login and
 * send actions disable their button while a request is pending, and their result callbacks decide
 * whether it comes back.
 */
using UnityEngine;
using UnityEngine.UI;
using Mad;
using System.Collections.Generic;



public class MadSocialSample : MonoBehaviour	
{
	/// <summary>
	/// The explicit values are never read as numbers; the members serve only as keys into _btnFb.
	/// </summary>
	enum FbButton : int
	{
		Login	= 0,
		Share	= 1,
		Event0	= 2,
		Event1	= 3,
		Event2	= 4,
	};
	/// <summary>
	/// Set in initFb from MadFb.instance and used by every Facebook handler below.
	/// </summary>
	MadSocialInterface					_fbMgr = null;
	/// <summary>
	/// Filled by initFbUi with one button per FbButton member; setFbBtnEnable walks all its
	/// entries.
	/// </summary>
	Dictionary< FbButton, Button >		_btnFb;


	enum GpgButton : int
	{
		Login				= 0,
		ShowAchievement		= 1,		
		ShowLeaderboard		= 2,		
		SendAchievement		= 3,
		SendLeaderboard		= 4,
	};
	MadSocialInterface					_gpgMgr = null;
	Dictionary< GpgButton, Button >		_btnGpg;


	enum IOSGCButton : int
	{
		Login				= 0,
		ShowAchievement		= 1,		
		ShowLeaderboard		= 2,		
		SendAchievement		= 3,
		SendLeaderboard		= 4,
	};
	MadSocialInterface						_iosGcMgr = null;
	Dictionary< IOSGCButton, Button >		_btnIOSGC;




	// Use this for initialization
	void Awake ()
	{
		// Runs the whole setup in Awake, so every button has its handler and starts disabled
		// before the first frame.
		init();
	}

	// Use this for initialization
	void Start ()
	{

	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}



	/// <summary>
	/// The Facebook, Google Play Games and Game Center panels are set up one after another, and the
	/// back button last.
	/// </summary>
	void init()
	{
		initFb();

		initGpg();

		initIOSGC();

		initBtnBack();	
	}

	void initBtnBack()
	{
		// The path is relative to this object's transform, so the button must be a direct child
		// named btnBack.
		string path = "btnBack";
		Transform trans						= transform.Find( path );
		Button btn							= trans.GetComponent< Button >();
		btn.onClick.AddListener( this.onBack );
	}

	void onBack()
	{
		// Loads the scene by name, which replaces the current scene and this component with it.
		UnityEngine.SceneManagement.SceneManager.LoadScene( "sample" );
	}


	void initFb()
	{
		// The UI is built before the manager is fetched, so _btnFb is already filled whenever
		// onFbInitializedResult runs, even if it runs during the initialized call.
		initFbUi();
		_fbMgr								= MadFb.instance;
		_fbMgr.initialized( this.onFbInitializedResult );
	}

	void onFbInitializedResult( bool success )
	{
		// One result toggles the whole panel: true enables all five buttons, false leaves or sets
		// them all disabled.
		setFbBtnEnable( success );
	}

	/// <summary>
	/// Each of the five steps finds a child by path, stores its Button under its enum key, adds the
	/// click handler and disables it until initialization reports success.
	/// </summary>
	void initFbUi()
	{
		_btnFb								= new Dictionary< FbButton, Button > ();

		string path = "FbPanel/FbLogin";
		Transform trans						= transform.Find( path );

		_btnFb[ FbButton.Login ]			= trans.GetComponent< Button >();

		_btnFb[ FbButton.Login ].onClick.AddListener( this.onFbLogin );
		_btnFb[ FbButton.Login ].interactable	= false;
	

		path					= "FbPanel/FbShare";
		trans					= transform.Find( path );

		_btnFb[ FbButton.Share]	= trans.GetComponent< Button >();

		_btnFb[ FbButton.Share ].onClick.AddListener( this.onFbShare );
		_btnFb[ FbButton.Share ].interactable	= false;


		path				= "FbPanel/FbEvent0";
		trans				= transform.Find( path );

		_btnFb[ FbButton.Event0 ]	= trans.GetComponent< Button >();

		_btnFb[ FbButton.Event0 ].onClick.AddListener( this.onFbEvent0 );
		_btnFb[ FbButton.Event0 ].interactable	= false;


		path				= "FbPanel/FbEvent1";
		trans				= transform.Find( path );

		_btnFb[ FbButton.Event1 ]	= trans.GetComponent< Button >();

		_btnFb[ FbButton.Event1 ].onClick.AddListener( this.onFbEvent1 );
		_btnFb[ FbButton.Event1 ].interactable	= false;


		path				= "FbPanel/FbEvent2";
		trans				= transform.Find( path );

		_btnFb[ FbButton.Event2 ]	= trans.GetComponent< Button >();

		_btnFb[ FbButton.Event2 ].onClick.AddListener( this.onFbEvent2 );
		_btnFb[ FbButton.Event2 ].interactable	= false;
	}

	void onFbLogin()
	{		
		_fbMgr.login( this.onFbLoginResult );
		// Disabling right after the request blocks repeated taps while the login is pending.
		_btnFb[ FbButton.Login ].interactable	= false;
	}

	/// <summary>
	/// On success the login button stays disabled, so a signed-in user cannot log in again; on
	/// failure it is re-enabled for a retry.
	/// </summary>
	void onFbLoginResult( bool success )
	{
		if( success )
		{
		
		}
		else
		{
			_btnFb[ FbButton.Login ].interactable	= true;
		}
	}

	void onFbShare()
	{	
		_fbMgr.share( "https://translate.google.co.kr", this.onFbSharedResult );
	}

	void onFbSharedResult( bool success )
	{	
	}


	void onFbEvent0()
	{	
		// The three event buttons send fixed sample values, pass no callback and never change
		// their own interactable state.
		_fbMgr.sendTutorailCompleteEvent( 1234 );
	}

	void onFbEvent1()
	{	
		_fbMgr.sendLevelUpEvent( "testCharacter", 99 );
	}

	void onFbEvent2()
	{	
		_fbMgr.sendPurchaseEvent( 1000.0f, "KRW", "com.synorio.cartoon.item" );
	}

	/// <summary>
	/// Applies one state to every stored button, including Login even after a successful login.
	/// </summary>
	void setFbBtnEnable( bool enable )
	{
		foreach( KeyValuePair< FbButton, Button > pair in _btnFb )
		{
			pair.Value.interactable	= enable;
		}
	}
		

	void initGpg()
	{
		initGpgUi();
		// Same order as initFb: buttons are stored before the manager and its initialized callback
		// are touched.
		_gpgMgr								= MadGpg.instance;
		_gpgMgr.initialized( this.onGpgInitializedResult );
	}

	void onGpgInitializedResult( bool success )
	{
		setGpgBtnEnable( success );
	}

	/// <summary>
	/// Mirrors initFbUi for the five GpgPanel buttons, each starting disabled.
	/// </summary>
	void initGpgUi()
	{
		_btnGpg								= new Dictionary< GpgButton, Button > ();

		string path = "GpgPanel/GpgLogin";
		Transform trans						= transform.Find( path );

		_btnGpg[ GpgButton.Login ]			= trans.GetComponent< Button >();

		_btnGpg[ GpgButton.Login ].onClick.AddListener( this.onGpgLogin );
		_btnGpg[ GpgButton.Login ].interactable	= false;
	

		path					= "GpgPanel/GpgShowAchievement";
		trans					= transform.Find( path );

		_btnGpg[ GpgButton.ShowAchievement]	= trans.GetComponent< Button >();

		_btnGpg[ GpgButton.ShowAchievement ].onClick.AddListener( this.onGpgShowAchievement );
		_btnGpg[ GpgButton.ShowAchievement ].interactable	= false;

		path					= "GpgPanel/GpgShowLeaderBoard";
		trans					= transform.Find( path );

		_btnGpg[ GpgButton.ShowLeaderboard]	= trans.GetComponent< Button >();

		_btnGpg[ GpgButton.ShowLeaderboard ].onClick.AddListener( this.onGpgShowLeaderboard );
		_btnGpg[ GpgButton.ShowLeaderboard ].interactable	= false;


		path				= "GpgPanel/GpgAchievementEvent";
		trans				= transform.Find( path );

		_btnGpg[ GpgButton.SendAchievement ]	= trans.GetComponent< Button >();

		_btnGpg[ GpgButton.SendAchievement ].onClick.AddListener( this.onGpgSendAchievement );
		_btnGpg[ GpgButton.SendAchievement ].interactable	= false;


		path				= "GpgPanel/GpgLeaderboardEvent";
		trans				= transform.Find( path );

		_btnGpg[ GpgButton.SendLeaderboard ]	= trans.GetComponent< Button >();

		_btnGpg[ GpgButton.SendLeaderboard ].onClick.AddListener( this.onGpgSendLeaderboard );
		_btnGpg[ GpgButton.SendLeaderboard ].interactable	= false;
	}

	void onGpgLogin()
	{		
		_gpgMgr.login( this.onGpgLoginResult );
		_btnGpg[ GpgButton.Login ].interactable	= false;
	}

	/// <summary>
	/// Follows the Facebook rule: the button stays disabled after success and comes back only on
	/// failure.
	/// </summary>
	void onGpgLoginResult( bool success )
	{
		if( success )
		{
		
		}
		else
		{
			_btnGpg[ GpgButton.Login ].interactable	= true;
		}
	}

	void onGpgShowAchievement()
	{
		_gpgMgr.showAchievementUi();
	}

	void onGpgShowLeaderboard()
	{
		_gpgMgr.showLeaderboardUi();
	}

	void onGpgSendAchievement()
	{
		// Sends fixed sample arguments; the button is disabled until the callback answers.
		_gpgMgr.sendAchievement( "aaaaa", "sssss", 5, this.onGpgSendAchievementCallback );
		_btnGpg[ GpgButton.SendAchievement ].interactable	= false;
	}

	/// <summary>
	/// Re-enables the button whatever the result, so a failed send can be retried and a successful
	/// one repeated.
	/// </summary>
	void onGpgSendAchievementCallback( bool success )
	{
		_btnGpg[ GpgButton.SendAchievement ].interactable	= true;
	}

	void onGpgSendLeaderboard()
	{
		// Sends a fixed score of 1000 under a fixed board name and id; the button is disabled
		// until the callback answers.
		_gpgMgr.sendLeaderboard( "LevelRank", "LEADERBOARD_ID_PLACEHOLDER", 1000, this.onGpgSendLeaderboardCallback );
		_btnGpg[ GpgButton.SendLeaderboard ].interactable	= false;
	}

	void onGpgSendLeaderboardCallback( bool success )
	{
		// Re-enables whether or not the submission succeeded.
		_btnGpg[ GpgButton.SendLeaderboard ].interactable	= true;
	}

	void setGpgBtnEnable( bool enable )
	{
		foreach( KeyValuePair< GpgButton, Button > pair in _btnGpg )
		{
			pair.Value.interactable	= enable;
		}
	}



	void initIOSGC()
	{
		initIOSGCUi();
		// Uses MadIOSGC.instance, which finds an existing MadIOSGC in the scene or creates one on
		// a new object, marks it to survive scene loads and calls its init once.
		_iosGcMgr							= MadIOSGC.instance;
		_iosGcMgr.initialized( this.onIOSGCInitializedResult );
	}

	void onIOSGCInitializedResult( bool success )
	{
		setIOSGCBtnEnable( success );
	}

	/// <summary>
	/// Mirrors the Google Play Games panel, using IOSGCPanel paths and IOSGCButton keys.
	/// </summary>
	void initIOSGCUi()
	{
		_btnIOSGC								= new Dictionary< IOSGCButton, Button > ();

		string path = "IOSGCPanel/IOSGCLogin";
		Transform trans							= transform.Find( path );

		_btnIOSGC[ IOSGCButton.Login ]			= trans.GetComponent< Button >();

		_btnIOSGC[ IOSGCButton.Login ].onClick.AddListener( this.onIOSGCLogin );
		_btnIOSGC[ IOSGCButton.Login ].interactable	= false;
	

		path					= "IOSGCPanel/IOSGCShowAchievement";
		trans					= transform.Find( path );

		_btnIOSGC[ IOSGCButton.ShowAchievement]	= trans.GetComponent< Button >();

		_btnIOSGC[ IOSGCButton.ShowAchievement ].onClick.AddListener( this.onIOSGCShowAchievement );
		_btnIOSGC[ IOSGCButton.ShowAchievement ].interactable	= false;

		path					= "IOSGCPanel/IOSGCShowLeaderBoard";
		trans					= transform.Find( path );

		_btnIOSGC[ IOSGCButton.ShowLeaderboard]	= trans.GetComponent< Button >();

		_btnIOSGC[ IOSGCButton.ShowLeaderboard ].onClick.AddListener( this.onIOSGCShowLeaderboard );
		_btnIOSGC[ IOSGCButton.ShowLeaderboard ].interactable	= false;


		path				= "IOSGCPanel/IOSGCAchievementEvent";
		trans				= transform.Find( path );

		_btnIOSGC[ IOSGCButton.SendAchievement ]	= trans.GetComponent< Button >();

		_btnIOSGC[ IOSGCButton.SendAchievement ].onClick.AddListener( this.onIOSGCSendAchievement );
		_btnIOSGC[ IOSGCButton.SendAchievement ].interactable	= false;


		path				= "IOSGCPanel/IOSGCLeaderboardEvent";
		trans				= transform.Find( path );

		_btnIOSGC[ IOSGCButton.SendLeaderboard ]	= trans.GetComponent< Button >();

		_btnIOSGC[ IOSGCButton.SendLeaderboard ].onClick.AddListener( this.onIOSGCSendLeaderboard );
		_btnIOSGC[ IOSGCButton.SendLeaderboard ].interactable	= false;
	}

	void onIOSGCLogin()
	{	
		_iosGcMgr.login( this.onIOSGCLoginResult );
		_btnIOSGC[ IOSGCButton.Login ].interactable	= false;
	}

	/// <summary>
	/// A failed login re-enables the button; a successful one leaves it disabled.
	/// </summary>
	void onIOSGCLoginResult( bool success )
	{
		if( success )
		{
		
		}
		else
		{
			_btnIOSGC[ IOSGCButton.Login ].interactable	= true;
		}
	}

	void onIOSGCShowAchievement()
	{
		_iosGcMgr.showAchievementUi();
	}

	void onIOSGCShowLeaderboard()
	{
		_iosGcMgr.showLeaderboardUi();
	}

	void onIOSGCSendAchievement()
	{
		// The same sample achievement arguments as the Google Play Games panel, sent through the
		// Game Center manager.
		_iosGcMgr.sendAchievement( "aaaaa", "sssss", 5, this.onIOSGCSendAchievementCallback );
		_btnIOSGC[ IOSGCButton.SendAchievement ].interactable	= false;
	}

	void onIOSGCSendAchievementCallback( bool success )
	{
		// Restores the button on any result, like the Google Play Games send callbacks.
		_btnIOSGC[ IOSGCButton.SendAchievement ].interactable	= true;
	}

	void onIOSGCSendLeaderboard()
	{
		// The same board name, id and score as the Google Play Games panel; the button waits for
		// the callback.
		_iosGcMgr.sendLeaderboard( "LevelRank", "LEADERBOARD_ID_PLACEHOLDER", 1000, this.onIOSGCSendLeaderboardCallback );
		_btnIOSGC[ IOSGCButton.SendLeaderboard ].interactable	= false;
	}

	void onIOSGCSendLeaderboardCallback( bool success )
	{
		_btnIOSGC[ IOSGCButton.SendLeaderboard ].interactable	= true;
	}

	/// <summary>
	/// Called only from onIOSGCInitializedResult, so the Game Center panel stays disabled until
	/// that manager reports its initialization.
	/// </summary>
	void setIOSGCBtnEnable( bool enable )
	{
		foreach( KeyValuePair< IOSGCButton, Button > pair in _btnIOSGC )
		{
			pair.Value.interactable	= enable;
		}
	}
}
