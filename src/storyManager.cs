using UnityEngine;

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

	// TODO(issue 9): show story page index; when it ends, save and start the stage (gameMgr.Start
	// skips startStage when it opens the first page).
	public void sceneStart(int index)
	{
		// bring-up (c10): the story ends at once, saves and starts the stage.
		fileMgr.instance.fileSave();
		gameMgr.instance.stageInit();
	}

	// TODO(issue 9): true when a story page is due at the page, after starting it; the story then
	// finishes the stage change that gameMgr.nextStage leaves to it.
	public bool checkSceneStart(int page)
	{
		return false;
	}
}
