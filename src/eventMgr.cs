/*
 * Keeps event progress in a singleton that is created on first use, and reads and writes it in the
 * user table that CDTables returns for tables/user/eventInfo. Awake loads the stored eventStep
 * into currentEventStep. setEventStep and eventStepUp write a new step back and show gameMgr's
 * eventNewIcon. eventStep1CompleteCheck compares a reported value with the thresholds in the
 * eventStepInfo0 table and sets matching entries of the user's eventStep0 state arrays to gift.
 * Start passes the GameObject to DMScene.DontDestroyOnScene.
 */
using UnityEngine;
using DMSimpleJSON;

public class eventMgr : MonoBehaviour {

	public int levelCount ;

	private static eventMgr _instance = null;

	/// <summary>
	/// Returns the instance that Awake assigned. If there is none yet, it creates a new GameObject
	/// named after the type, adds this component to it and returns that component.
	/// </summary>
	public static eventMgr instance
	{
		get
		{
			if( _instance == null )
			{
				// 새로 만들어 할당
				_instance = new GameObject( typeof(eventMgr).ToString(),typeof(eventMgr) ).GetComponent<eventMgr>();
			}
			
			return _instance;
		}
	}

	/// <summary>
	/// The values do not follow declaration order: eventStep2 is 3, eventStep3 is 2, and no member
	/// has the value 1. Steps are stored as ints and cast to this type, so any stored int becomes
	/// an EEVENTSTEP, including ones with no name.
	/// </summary>
	public enum EEVENTSTEP{
		eventStep1 = 0,
		eventStep2 = 3,
		eventStep3 = 2,
		eventStep4 = 4,
		endEvent = 5
	};

	public enum EEVENTSTEP1_TYPE
	{
		stage = 0,
		level,
		stoneDungeon,
		former,
		fellowUpgrade,
		saintLevel,
		fellowTakeGrade,
		relic,
		cfView
	};

	/// <summary>
	/// The checks below use "&lt; complete", so wait (0) and gift (1) can both be set to gift. Only
	/// complete entries are held.
	/// </summary>
	public enum EEVENTSTATE{
		wait = 0, //대기
		gift = 1, //클리어
		complete = 2, //관문깸
	};

	public EEVENTSTEP currentEventStep = EEVENTSTEP.eventStep1;
	public int eventStep1Day = 0;
	public int eventStep1remainSec = 0;

	void Awake(){
		_instance = this;
		// Substring(4) drops the leading "/DB/", so the lookup key is "tables/user/eventInfo"; the
		// other methods build their keys the same way.
		string key = "/DB/tables/user/eventInfo";
		JSONNode _userEventInfoJs = CDTables.instance.GetData(key.Substring(4));
		int currentStep = _userEventInfoJs ["eventStep"].AsInt;
		currentEventStep = (EEVENTSTEP)(currentStep);

		// A stored 1 is rewritten to 2 in the user data, and currentEventStep follows it, as
		// eventStepUp skips 1.
		if (currentStep == 1) {
			currentStep = 2;
			_userEventInfoJs ["eventStep"].AsInt = currentStep;
			currentEventStep = (EEVENTSTEP)(currentStep);
		}
	}

	/// <summary>
	/// Stores and casts step as given. Unlike Awake and eventStepUp, it does not change 1 to 2.
	/// </summary>
	public void setEventStep(int step)
	{
		string key = "/DB/tables/user/eventInfo";
		JSONNode _userEventInfoJs = CDTables.instance.GetData(key.Substring(4));
		_userEventInfoJs ["eventStep"].AsInt = step ;
		currentEventStep = (EEVENTSTEP)(step);
		gameMgr.instance.eventNewIcon.SetActive(true);
	}

	/// <summary>
	/// Works from the stored int, not from currentEventStep. Stored 0 becomes 2 (the 1 is skipped),
	/// 2 becomes 3 (eventStep2), and 3 becomes 4 (eventStep4).
	/// </summary>
	public void eventStepUp()
	{
		string key = "/DB/tables/user/eventInfo";
		JSONNode _userEventInfoJs = CDTables.instance.GetData(key.Substring(4));
		int currentStep = _userEventInfoJs ["eventStep"].AsInt;
		currentStep ++;
		if (currentStep == 1) {
			currentStep = 2;
		}
		_userEventInfoJs ["eventStep"].AsInt = currentStep;
		currentEventStep = (EEVENTSTEP)(currentStep);
		gameMgr.instance.eventNewIcon.SetActive(true);
	}

	public void eventStep2CompleteCheck()
	{
	}

	/// <summary>
	/// Every entry whose "value" threshold is at or below value is set to gift unless it is already
	/// complete. For example, thresholds 10, 20 and 30 with value 25 set entries 0 and 1 to gift
	/// and leave entry 2 as it was. fellowUpgrade is the exception: it ignores value and sets only
	/// the entry at index step, and only when bComplete is true. The method makes no save call
	/// itself.
	/// </summary>
	public void eventStep1CompleteCheck(EEVENTSTEP1_TYPE type, int value, int step = 0, bool bComplete = false){

		string _basePath = "/DB/eventInfo/eventStepInfo0";
		JSONNode _baseEventInfoJs = CDTables.instance.GetData(_basePath.Substring(4));

		string basePath = "/DB/tables/user/eventInfo/eventStep0";
		//eventStep0 정보 
		JSONNode _subEventStepJs = CDTables.instance.GetData(basePath.Substring(4));
		
		JSONNode statge = _baseEventInfoJs ["stage"];
		JSONNode level = _baseEventInfoJs ["level"];
		JSONNode stoneDungeon = _baseEventInfoJs ["stoneDungeon"];
		JSONNode former = _baseEventInfoJs ["former"];
		JSONNode fellowUpgrade = _baseEventInfoJs ["fellowUpgrade"];
		JSONNode saintLevel = _baseEventInfoJs ["saintLevel"];
		JSONNode fellowTakeGrade = _baseEventInfoJs ["fellowTakeGrade"];
		JSONNode relic = _baseEventInfoJs ["relic"];
		JSONNode cfView = _baseEventInfoJs ["cfView"];
				
		JSONArray statgeArray = statge.AsArray;
		JSONArray levelArray = level.AsArray;
		JSONArray stoneDungeonArray = stoneDungeon.AsArray;
		JSONArray formerArray = former.AsArray;
		JSONArray fellowUpgradeArray = fellowUpgrade.AsArray;
		JSONArray saintLevelArray = saintLevel.AsArray;
		JSONArray fellowTakeGradeArray = fellowTakeGrade.AsArray;
		JSONArray relicArray = relic.AsArray;
		JSONArray cfViewArray = cfView.AsArray;

		// The loop bounds come from the base table, so state entry i is read for each base entry i
		// and must exist for every one of them.
		int statgeCount = statge.Count;
		int levelCount = level.Count;
		int stoneDungeonCount = stoneDungeon.Count;
		int formerCount = former.Count;
		int fellowUpgradeCount = fellowUpgrade.Count;
		int saintLevelCount = saintLevel.Count;
		int fellowTakeGradeCount = fellowTakeGrade.Count;
		int relicCount = relic.Count;
		int cfViewCount = cfView.Count;
		
		JSONArray _stateArray = null;
		int stepState = 0;
		int baseValue = 0;

		switch (type) {
		case EEVENTSTEP1_TYPE.stage:
			stepState = _subEventStepJs["stage"]["step"].AsInt;
			_stateArray = _subEventStepJs["stage"]["state"].AsArray;
			for(int i=0 ; i<statgeCount ; i++){
				baseValue = statgeArray[i]["value"].AsInt;
				// An entry that is already gift is written as gift again, so calling this more
				// than once gives the same result.
				if(baseValue <= value && _stateArray[i].AsInt < (int)EEVENTSTATE.complete){
					_stateArray[i].AsInt = (int)EEVENTSTATE.gift;
				}
			}
			break;
		case EEVENTSTEP1_TYPE.level:
			stepState = _subEventStepJs["level"]["step"].AsInt;
			_stateArray = _subEventStepJs["level"]["state"].AsArray;
			for(int i=0 ; i<levelCount ; i++){
				baseValue = levelArray[i]["value"].AsInt;
				if(baseValue <= value && _stateArray[i].AsInt < (int)EEVENTSTATE.complete){
					_stateArray[i].AsInt = (int)EEVENTSTATE.gift;
				}
			}
			break;
		case EEVENTSTEP1_TYPE.stoneDungeon:
			stepState = _subEventStepJs["stoneDungeon"]["step"].AsInt;
			_stateArray = _subEventStepJs["stoneDungeon"]["state"].AsArray;
			for(int i=0 ; i<stoneDungeonCount ; i++){
				baseValue = stoneDungeonArray[i]["value"].AsInt;
				if(baseValue <= value && _stateArray[i].AsInt < (int)EEVENTSTATE.complete){
					_stateArray[i].AsInt = (int)EEVENTSTATE.gift;
				}
			}
			break;
		case EEVENTSTEP1_TYPE.former:
			stepState = _subEventStepJs["former"]["step"].AsInt;
			_stateArray = _subEventStepJs["former"]["state"].AsArray;
			for(int i=0 ; i<formerCount ; i++){
				baseValue = formerArray[i]["value"].AsInt;
				if(baseValue <= value && _stateArray[i].AsInt < (int)EEVENTSTATE.complete){
					_stateArray[i].AsInt = (int)EEVENTSTATE.gift;
				}
			}
			break;
		case EEVENTSTEP1_TYPE.fellowUpgrade:
			stepState = _subEventStepJs["fellowUpgrade"]["step"].AsInt;
			_stateArray = _subEventStepJs["fellowUpgrade"]["state"].AsArray;
			// Index step is used directly, with no bounds check against the state array.
			if(bComplete && _stateArray[step].AsInt < (int)EEVENTSTATE.complete){
				_stateArray[step].AsInt = (int)EEVENTSTATE.gift;
			}
			break;
		case EEVENTSTEP1_TYPE.saintLevel:
			stepState = _subEventStepJs["saintLevel"]["step"].AsInt;
			_stateArray = _subEventStepJs["saintLevel"]["state"].AsArray;

			for(int i=0 ; i<saintLevelCount ; i++){
				baseValue = saintLevelArray[i]["value"].AsInt;
				if(baseValue <= value && _stateArray[i].AsInt < (int)EEVENTSTATE.complete){
					_stateArray[i].AsInt = (int)EEVENTSTATE.gift;
				}
			}
			break;
		case EEVENTSTEP1_TYPE.fellowTakeGrade:
			stepState = _subEventStepJs["fellowTakeGrade"]["step"].AsInt;
			_stateArray = _subEventStepJs["fellowTakeGrade"]["state"].AsArray;
			for(int i=0 ; i<fellowTakeGradeCount ; i++){
				baseValue = fellowTakeGradeArray[i]["value"].AsInt;
				if(baseValue <= value && _stateArray[i].AsInt < (int)EEVENTSTATE.complete){
					_stateArray[i].AsInt = (int)EEVENTSTATE.gift;
				}
			}
			break;
		case EEVENTSTEP1_TYPE.relic:
			stepState = _subEventStepJs["relic"]["step"].AsInt;
			_stateArray = _subEventStepJs["relic"]["state"].AsArray;
			for(int i=0 ; i<relicCount ; i++){
				baseValue = relicArray[i]["value"].AsInt;
				if(baseValue <= value && _stateArray[i].AsInt < (int)EEVENTSTATE.complete){
					_stateArray[i].AsInt = (int)EEVENTSTATE.gift;
				}
			}
			break;
		case EEVENTSTEP1_TYPE.cfView:
			stepState = _subEventStepJs["cfView"]["step"].AsInt;
			_stateArray = _subEventStepJs["cfView"]["state"].AsArray;
			for(int i=0 ; i<cfViewCount ; i++){
				baseValue = cfViewArray[i]["value"].AsInt;
				if(baseValue <= value && _stateArray[i].AsInt < (int)EEVENTSTATE.complete){
					_stateArray[i].AsInt = (int)EEVENTSTATE.gift;
				}
			}
			break;
		default:
			break;
		}

		return;
	}

	private void Start(){
		DMScene.DontDestroyOnScene (gameObject);
	}
}
