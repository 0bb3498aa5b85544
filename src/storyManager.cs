using UnityEngine;
using DMSimpleJSON;

public class storyManager : MonoBehaviour {

	private static storyManager _instance = null;

	public static storyManager instance
	{
		get
		{
			if( _instance == null )
			{
				_instance = new GameObject( typeof(storyManager).ToString(), typeof(storyManager) ).GetComponent<storyManager>();
			}
			return _instance;
		}
	}

	void Awake(){
		_instance = this;
	}

	// Set while a page shown at a stage change holds back the rest of gameMgr.nextStage.
	private bool _stageChange = false;

	// The story page on screen.
	private GameObject _storyPage = null;

	/// <summary>
	/// Shows story page index (the prefab "prefab/story/story" + index) as a popup and records it in
	/// history/storyStep as shown. When the page is closed, by its buttons or the back key, the game
	/// is saved and the stage starts.
	/// </summary>
	public void sceneStart(int index)
	{
		CDTables.rootJson["tables"]["user"]["history"]["storyStep"].AsInt = index + 1;

		string path = gameMgr.instance.resolutionelusPortrait ? "UI Root_width" : "UI Root";
		GameObject popupPoision = GameObject.Find(string.Format("/root/{0}/popupPoision", path));

		GameObject resource = Resources.Load("prefab/story/story" + index) as GameObject;

		GameObject popup = GameObject.Instantiate(resource, popupPoision.transform.position, Quaternion.identity);

		popup.transform.name = resource.name;

		// The page is a popup: listed for the back key, with its buttons.
		popup.GetComponent<noticePopup>();
		_storyPage = popup;
	}

	void Update()
	{
		// A destroyed page compares equal to null.
		if (!ReferenceEquals(_storyPage, null) && _storyPage == null)
		{
			_storyPage = null;
			sceneEnd();
		}
	}

	/// <summary>
	/// True when the next story page (history/storyStep) is due at the page: playData/storyPage
	/// lists the page of each story page in order. The page is then shown, and when it ends the story
	/// finishes the stage change that gameMgr.nextStage leaves to it.
	/// </summary>
	public bool checkSceneStart(int page)
	{
		int step = CDTables.rootJson["tables"]["user"]["history"]["storyStep"].AsInt;
		JSONArray storyPage = CDTables.rootJson["playData"]["storyPage"].AsArray;

		if (step >= storyPage.Count || storyPage[step].AsInt != page)
		{
			return false;
		}

		_stageChange = true;
		sceneStart(step);
		return true;
	}

	void sceneEnd()
	{
		gameMgr mgr = gameMgr.instance;

		if (_stageChange)
		{
			_stageChange = false;

			CDTables.instance.SetData("tables/user/currentMission", mgr.currentMission.ToString());
			CDTables.instance.SetData("tables/user/currentStage", mgr.currentStage.ToString());
			fileMgr.instance.fileSave();

			soundMgr.instance.PlaySound("next", globalGameData.soundVolume);
			mgr.startBrushAni();
			mgr.userLevelUpdate();
			mgr.isStageClear = false;
			mgr.stageInit();
			mgr.achievementBtnNewImgCheck();
			followCam.instance.setStartPos();
			return;
		}

		fileMgr.instance.fileSave();
		mgr.stageInit();
	}
}
