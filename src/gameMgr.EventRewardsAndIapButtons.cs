/*
 * Runs the periodic checks for four event steps, pays out event rewards, and connects in-app
 * purchase buttons to their result callbacks. Event definitions are read from
 * eventInfo/eventStepInfoN and per-user progress from tables/user/eventInfo/eventStepN, both
 * fetched from CDTables and changed in place. When a step's end condition holds, its "end" flag is
 * set and eventMgr.eventStepUp advances the event. Each purchase button turns on the network
 * loading indicator and hands IAPMgr.clickBuyIAP a product id plus a callback that receives
 * success or failure. Purchases still waiting to be consumed are retried by a coroutine that sends
 * one id at a time to MadIAP and routes each result to notYetConsumeItem.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using DMSimpleJSON;


public partial class gameMgr : MonoBehaviour
{
	/// <summary>
	/// Decides whether event step 0 is finished by comparing the user's step counter in each of
	/// nine categories with the number of tiers defined for that category. Only when every category
	/// passes is "end" set and eventStepUp called. For example, if stage defines 3 tiers, a stored
	/// step of 3 passes and a stored step of 2 fails. The state value is read only when the step is
	/// still inside the array, and in that case the category has already failed, so in effect
	/// completion depends on the step counters alone.
	/// </summary>
	void eventPopupCompleteCheck0()
	{
		// Substring(4) strips the leading "/DB/", so GetData receives "eventInfo/eventStepInfo0";
		// every path in this file is built the same way.
		string path = "/DB/eventInfo/eventStepInfo0".Substring(4);
		JSONNode stepInfo = CDTables.instance.GetData(path);
		
		path = "/DB/tables/user/eventInfo/eventStep0".Substring(4);
		JSONNode rootData = CDTables.instance.GetData(path);
		
		JSONNode stage 		= stepInfo["stage"];
		JSONNode level 		= stepInfo["level"];
		JSONNode stoneDungeon = stepInfo["stoneDungeon"];
		JSONNode former = stepInfo["former"];
		JSONNode fellowUpgrade = stepInfo["fellowUpgrade"];
		JSONNode saintLevel = stepInfo["saintLevel"];
		JSONNode fellowTakeGrade = stepInfo["fellowTakeGrade"];
		JSONNode relic = stepInfo["relic"];
		JSONNode cfView = stepInfo["cfView"];
		
		JSONArray _stage = stage.AsArray;
		JSONArray _level = level.AsArray;
		JSONArray _stoneDungeon = stoneDungeon.AsArray;
		JSONArray _former = former.AsArray;
		JSONArray _fellowUpgrade = fellowUpgrade.AsArray;
		JSONArray _saintLevel = saintLevel.AsArray;
		JSONArray _fellowTakeGrade = fellowTakeGrade.AsArray;
		JSONArray _relic = relic.AsArray;
		JSONArray _cfView = cfView.AsArray;
		
		// The length of each definition array is that category's tier count; a step equal to it
		// means every tier has been claimed by eventPopStep0Reward.
		int stageCount = stage.Count;
		int levelCount = level.Count;
		int stoneDungeonCount = stoneDungeon.Count;
		int formerCount = former.Count;
		int fellowUpgradeCount = fellowUpgrade.Count;
		int saintLevelCount = saintLevel.Count;
		int fellowTakeGradeCount = fellowTakeGrade.Count;
		int relicCount = relic.Count;
		int cfViewCount = cfView.Count;
		
		bool complete = true;
		
		// Defaults to 2, the claimed state, so a category whose step is past the end of its array
		// is not failed by the state check.
		int stepCount = 2;
		int tblStep = rootData["stage"]["step"].AsInt;
		JSONArray tblState = rootData["stage"]["state"].AsArray;
		
		// This bound check keeps tblState from being indexed past the defined tiers.
		if( tblStep < stageCount )
		{
			stepCount = tblState[tblStep].AsInt;
		}
		
		// Once complete is false, the remaining blocks still read their data but cannot set it
		// back to true.
		if( complete )
		{
			if( tblStep < stageCount || stepCount < 2 )
			{
				complete = false;
			}
		}
		
		stepCount = 2;
		tblStep = rootData["level"]["step"].AsInt;
		tblState = rootData["level"]["state"].AsArray;
		
		if( tblStep < levelCount )
		{
			stepCount = tblState[tblStep].AsInt;
		}
		
		if( complete )
		{
			if( tblStep < levelCount || stepCount < 2 )
			{
				complete = false;
			}
		}
		
		stepCount = 2;
		tblStep = rootData["stoneDungeon"]["step"].AsInt;
		tblState = rootData["stoneDungeon"]["state"].AsArray;
		
		if( tblStep < stoneDungeonCount )
		{
			stepCount = tblState[tblStep].AsInt;
		}
		
		if( complete )
		{
			if( tblStep < stoneDungeonCount || stepCount < 2 )
			{
				complete = false;
			}
		}
		
		stepCount = 2;
		tblStep = rootData["former"]["step"].AsInt;
		tblState = rootData["former"]["state"].AsArray;
		
		if( tblStep < formerCount )
		{
			stepCount = tblState[tblStep].AsInt;
		}
		
		if( complete )
		{
			if( tblStep < formerCount || stepCount < 2 )
			{
				complete = false;
			}
		}
		
		stepCount = 2;
		tblStep = rootData["fellowUpgrade"]["step"].AsInt;
		tblState = rootData["fellowUpgrade"]["state"].AsArray;
		
		if( tblStep < fellowUpgradeCount )
		{
			stepCount = tblState[tblStep].AsInt;
		}
		
		if( complete )
		{
			if( tblStep < fellowUpgradeCount || stepCount < 2 )
			{
				complete = false;
			}
		}
		
		stepCount = 2;
		tblStep = rootData["saintLevel"]["step"].AsInt;
		tblState = rootData["saintLevel"]["state"].AsArray;
		
		if( tblStep < saintLevelCount )
		{
			stepCount = tblState[tblStep].AsInt;
		}
		
		if( complete )
		{
			if( tblStep < saintLevelCount || stepCount < 2 )
			{
				complete = false;
			}
		}
		
		stepCount = 2;
		tblStep = rootData["fellowTakeGrade"]["step"].AsInt;
		tblState = rootData["fellowTakeGrade"]["state"].AsArray;
		
		if( tblStep < fellowTakeGradeCount )
		{
			stepCount = tblState[tblStep].AsInt;
		}
		
		if( complete )
		{
			if( tblStep < fellowTakeGradeCount || stepCount < 2 )
			{
				complete = false;
			}
		}
		
		stepCount = 2;
		tblStep = rootData["relic"]["step"].AsInt;
		tblState = rootData["relic"]["state"].AsArray;
		
		if( tblStep < relicCount )
		{
			stepCount = tblState[tblStep].AsInt;
		}
		
		if( complete )
		{
			if( tblStep < relicCount || stepCount < 2 )
			{
				complete = false;
			}
		}
		
		stepCount = 2;
		tblStep = rootData["cfView"]["step"].AsInt;
		tblState = rootData["cfView"]["state"].AsArray;
		
		if( tblStep < cfViewCount )
		{
			stepCount = tblState[tblStep].AsInt;
		}
		
		if( complete )
		{
			if( tblStep < cfViewCount || stepCount < 2 )
			{
				complete = false;
			}
		}
		
		// The flag is written into the shared user tree, and the change only reaches storage when
		// some other code calls fileMgr.fileSave.
		if( complete )
		{
			rootData["end"].AsBool = true;
			eventMgr.instance.eventStepUp();
		}
		
	}

	/// <summary>
	/// Counts whole days elapsed since eventStartDaySec and ends event step 1 once more than six
	/// have passed; otherwise it publishes the day index and the seconds left in the current day.
	/// For example, 2 days and 1 hour after the start, nowTime is 176400, dayCount is 2 and
	/// eventStep1remainSec is 86400 - 3600 = 82800.
	/// </summary>
	void eventPopupCompleteCheck1()
	{
		string path = "/DB/tables/user/eventInfo/eventStep1".Substring(4);
		JSONNode rootData = CDTables.instance.GetData(path);
		
		int nowTime = 0;
		int localSec = LOCAL_SECOND;
		int startSec = rootData["eventStartDaySec"].AsInt;
		int dayCount = 0;
		
		nowTime = localSec - startSec;
		
		// A start time later than the local clock is treated as zero elapsed time, so the counters
		// never go negative.
		if( nowTime < 0 )
		{
			nowTime = 0;
		}
		
		int day = 86400;
		
		dayCount = nowTime / day;
		
		//익일 코스튬이 등록되어서 클라이언트 코스튬 보유 리스트에 없으면 기본으로 변경한 뒤 상점에 던져준다.
		if( dayCount > 1 && CDTables.rootJson["tables"]["user"]["eventInfo"]["eventStep1"]["cosRelease"].AsBool == false )
		{
			// From day index 2 onward, while cosRelease is false, the current dungeon costume is
			// tested with checkBouCostum. If the test fails, the costume is reset to 0, the
			// costume panel and player views are refreshed, and cosRelease is set so the reset is
			// not repeated. If the test passes, cosRelease stays false and the test runs again on
			// the next call.
			int currentCos = CDTables.rootJson["tables"]["user"]["player"]["currentDungeonCos"].AsInt;
			bool checkBou = checkBouCostum( currentCos );
			
			if( checkBou == false )
			{
				CDTables.rootJson["tables"]["user"]["player"]["currentDungeonCos"].AsInt = 0;
				CDTables.rootJson["tables"]["user"]["eventInfo"]["eventStep1"]["cosRelease"].AsBool = true;
				
				costumePanelInit();
				playerCosUpdate(0);
				playerCosFreeViewUpdate(0);
			}
			
		}
		
		if( dayCount > 6 )
		{
			// A start value of 0 would make nowTime equal LOCAL_SECOND and dayCount large, so a
			// zero start does not end the step.
			if( startSec > 0 )
			{
				rootData["end"].AsBool = true;
				eventMgr.instance.eventStepUp();
			}
		}
		else
		{
			//전역에 값 넣기
			eventMgr.instance.eventStep1remainSec = day - (nowTime - dayCount*day);
			eventMgr.instance.eventStep1Day = dayCount;
			
			string text = string.Format("{0}:{1}", stringMgr.instance.getJsonToStringData("remainTime"), getStringTime3( eventMgr.instance.eventStep1remainSec ));
			gameObjectSetMgr.instance.setGameObjectLabel( eventRemainTimeTr, text );
			
		}
	}

	
	/// <summary>
	/// Works out which of three day windows is active and returns true while that window's claim
	/// count is below fellowLimitCount. A window is active when the seconds left until its
	/// eventEndDayNSec are between 0 and globalGameData.eventTimeDay. Later windows are tested
	/// after earlier ones, so if windows overlap the highest one wins. Once the third window's end
	/// time is set and has passed, the step becomes 4, which ends the event the first time it is
	/// seen.
	/// </summary>
	bool eventPopupCompleteCheck2()
	{
		string path = "/DB/tables/user/eventInfo/eventStep2".Substring(4);
		JSONNode rootData = CDTables.instance.GetData(path);
		
		path = "/DB/eventInfo/eventStepInfo2/fellowLimitCount/value".Substring(4);
		JSONNode eventCount = CDTables.instance.GetData(path);
		
		bool bComplete = false;
		
		int dayCount1 = rootData["dayCount1"].AsInt;
		int dayEndSec1 = rootData["eventEndDay1Sec"].AsInt;
		
		int dayCount2 = rootData["dayCount2"].AsInt;
		int dayEndSec2 = rootData["eventEndDay2Sec"].AsInt;
		
		int dayCount3 = rootData["dayCount3"].AsInt;
		int dayEndSec3 = rootData["eventEndDay3Sec"].AsInt;
		
		int remainSec1 = 0;
		int remainSec2 = 0;
		int remainSec3 = 0;
		
		int diffSec = 0;
		
		int localSec = LOCAL_SECOND;
		
		int eventStep = 0;
		
		remainSec1 = dayEndSec1 - localSec;
		// For example, with eventTimeDay at 86400 and dayEndSec1 500 seconds ahead, remainSec1 is
		// 500, so eventStep becomes 1 and diffSec becomes 500.
		if( remainSec1 <= globalGameData.eventTimeDay && remainSec1 >= 0 )
		{
			diffSec = remainSec1;
			eventStep = 1;
		}
		
		remainSec2 = dayEndSec2 - localSec;
		if( remainSec2 <= globalGameData.eventTimeDay && remainSec2 >= 0 )
		{
			diffSec = remainSec2;
			eventStep = 2;
		}
		
		remainSec3 = dayEndSec3 - localSec;
		if( remainSec3 <= globalGameData.eventTimeDay && remainSec3 >= 0 )
		{
			diffSec = remainSec3;
			eventStep = 3;
		}
		
		
		// The dayEndSec3 > 0 guard stops an unset end time of 0, which gives a negative
		// remainSec3, from being treated as a finished event.
		if( dayEndSec3 > 0 )
		{
			if( remainSec3 < 0 )
			{
				eventStep = 4;
			}
		}
		
		// With no active window, eventStep stays 0 and none of the branches below run, so the
		// method returns false.
		int maxCount = eventCount.AsInt;
		if( eventStep == 1 )
		{
			if( dayCount1 < maxCount )
			{
				bComplete = true;
			}
			
		}
		else if( eventStep == 2 )
		{
			if( dayCount2 < maxCount )
			{
				bComplete = true;
			}
		}
		else if( eventStep == 3 )
		{
			if( dayCount3 < maxCount )
			{
				bComplete = true;
			}
		}
		
		if( eventStep >= 4 )
		{
			// Checking "end" first makes sure eventStepUp is called only once, even though this
			// check keeps running after the event has finished.
			if( rootData["end"].AsBool == false )
			{
				if( eventRemainTimeTr != null )
				{
					eventRemainTimeTr.gameObject.SetActive(false);
				}
				
				rootData["end"].AsBool = true;
				eventMgr.instance.eventStepUp();	
			}
		}
		
		
		if( eventRemainTimeTr != null )
		{
			string day = stringMgr.instance.getJsonToStringData("dayText");
			string remain = stringMgr.instance.getJsonToStringData("remainTime");
			string time = getStringTime4( diffSec );
			// The label shows the step number, the day text, the remaining-time text and the
			// formatted diffSec, which stays 0 when no window is active.
			string text = string.Format("{0}{1} {2} {3}", eventStep, day, remain, time );
			
			gameObjectSetMgr.instance.setGameObjectLabel( eventRemainTimeTr, text );
		}
		
		return bComplete;
		
	}

	/// <summary>
	/// Creates the "start" and "end" keys if they are missing. After the event has started and
	/// before it has ended, once eventEndDaySec is reached it sets both mileageState and cashState
	/// to 1, sets "end", and stores half of the user's current cash and mileage as the amounts
	/// eventPopStep3Reward will later pay. Integer division rounds down, so 7 cash is stored as 3.
	/// </summary>
	void eventPopupCompleteCheck3()
	{
		//문울선 보급품 해금 모션
		string path = "/DB/tables/user/eventInfo/eventStep3".Substring(4);
		JSONNode rootData = CDTables.instance.GetData(path);
		
		if( rootData["start"] == null )
		{
			// Assigning through the object indexer adds the missing keys, so the start and end
			// flags exist before the reads below.
			JSONClass jsonObject = rootData.AsObject; 
			jsonObject["start"].AsBool = false;
			jsonObject["end"].AsBool = false;
		}
		
		if( CDTables.rootJson["tables"]["user"]["eventInfo"]["eventStep3"]["start"].AsBool == true )
		{
			if( CDTables.rootJson["tables"]["user"]["eventInfo"]["eventStep3"]["end"].AsBool == false )
			{
					
				path = "/DB/tables/user".Substring(4);
				JSONNode userData = CDTables.instance.GetData(path);
					
				int nowTime = 0;
				int localSec = LOCAL_SECOND;
				int endSec = rootData["eventEndDaySec"].AsInt;
				bool isEnd = false;
			
				nowTime = endSec - localSec;
				
				// An end time at or before the current local second counts as reached.
				if( nowTime <= 0 )
				{
					isEnd = true;
				}
				
				int tempCash = 0;
				
				int userCash = userData["cash"].AsInt;
				int userMileage = userData["mileage"].AsInt;
				
				if( isEnd )
				{
					CDTables.rootJson["tables"]["user"]["eventInfo"]["eventStep3"]["mileageState"].AsInt = 1;
					CDTables.rootJson["tables"]["user"]["eventInfo"]["eventStep3"]["cashState"].AsInt = 1;
					
					rootData["end"].AsBool = true;
					
					tempCash = userCash/2;
					rootData["cash"].AsInt = tempCash;//절반으로 깎이게 설정
					
					tempCash = userMileage/2;
					rootData["mileage"].AsInt = tempCash;//절반으로 깎이게 설정
					
					updateEventPopStep3();
					
				}
				
			}
		}
	}


	/// <summary>
	/// Writes the seconds left until eventEndDaySec, with the "eventHelp13" text, to the
	/// remaining-time label and then runs eventPopupCompleteCheck3. Because the label is written
	/// first, it is based on the state before that check updates it.
	/// </summary>
	void eventStep3Time()
	{
		string path = "/DB/tables/user/eventInfo/eventStep3".Substring(4);
		JSONNode rootData = CDTables.instance.GetData(path);

		int nowTime = 0;
		int localSec = LOCAL_SECOND;
		int endSec = rootData["eventEndDaySec"].AsInt;
		
		nowTime = endSec - localSec;
		
		string helpText = stringMgr.instance.getJsonToStringData("eventHelp13");
		string timeText = getStringTime4( nowTime );
		
		string text = string.Format("{0} {1}", helpText, timeText );
		
		
		gameObjectSetMgr.instance.setGameObjectLabel( eventRemainTimeTr, text );
		
		eventPopupCompleteCheck3();

	}


	
	/// <summary>
	/// Shows any combination of the wait, gift and complete buttons according to the three flags,
	/// and sets each button's label from the string table. The three children and their "label"
	/// children must exist, because their transforms are used without null checks. As written,
	/// waitBtn gets the "connectRewardBtn4" text and giftBtn gets the "connectRewardBtn1" text.
	/// </summary>
	void eventRewardBtnInit( Transform tr, bool wait, bool gift, bool complete )
	{
		Transform waitBtn = tr.FindChild("waitBtn");
		Transform giftBtn = tr.FindChild("giftBtn");
		Transform completeBtn = tr.FindChild("completeBtn");
		
		Transform waitBtnLabel = waitBtn.FindChild("label");
		Transform giftBtnLabel = giftBtn.FindChild("label");
		Transform completeBtnLabel = completeBtn.FindChild("label");
		
		string waitText = stringMgr.instance.getJsonToStringData("connectRewardBtn1");
		string giftText = stringMgr.instance.getJsonToStringData("connectRewardBtn2");
		string completeText = stringMgr.instance.getJsonToStringData("connectRewardBtn3");
		string completeText2 = stringMgr.instance.getJsonToStringData("connectRewardBtn4");
		
		gameObjectSetMgr.instance.setGameObjectLabel( waitBtnLabel, completeText2 );
		gameObjectSetMgr.instance.setGameObjectLabel( giftBtnLabel, waitText );
		gameObjectSetMgr.instance.setGameObjectLabel( completeBtnLabel, completeText );
		
		waitBtn.gameObject.SetActive( wait );
		giftBtn.gameObject.SetActive( gift );
		completeBtn.gameObject.SetActive( complete );
		
	}


	/// <summary>
	/// Claims at most one tier of the given event step 0 category per call. It finds the first tier
	/// whose state is 1, pays that tier's payType and payValue from the definitions, marks the tier
	/// 2, and increments the category's step counter, which eventPopupCompleteCheck0 later compares
	/// with the tier count. If no tier is in state 1, nothing is paid, but the sound still plays
	/// and the popup refresh and save still happen.
	/// </summary>
	public void eventPopStep0Reward( eventMgr.EEVENTSTEP1_TYPE type )
	{
		string path = "/DB/eventInfo/eventStepInfo0".Substring(4);
		JSONNode stepInfo = CDTables.instance.GetData(path);
		
		path = "/DB/tables/user/eventInfo/eventStep0".Substring(4);
		JSONNode rootData = CDTables.instance.GetData(path);
		
		JSONNode stage 		= stepInfo["stage"];
		JSONNode level 		= stepInfo["level"];
		JSONNode stoneDungeon = stepInfo["stoneDungeon"];
		JSONNode former = stepInfo["former"];
		JSONNode fellowUpgrade = stepInfo["fellowUpgrade"];
		JSONNode saintLevel = stepInfo["saintLevel"];
		JSONNode fellowTakeGrade = stepInfo["fellowTakeGrade"];
		JSONNode relic = stepInfo["relic"];
		JSONNode cfView = stepInfo["cfView"];
		
		JSONArray _stage = stage.AsArray;
		JSONArray _level = level.AsArray;
		JSONArray _stoneDungeon = stoneDungeon.AsArray;
		JSONArray _former = former.AsArray;
		JSONArray _fellowUpgrade = fellowUpgrade.AsArray;
		JSONArray _saintLevel = saintLevel.AsArray;
		JSONArray _fellowTakeGrade = fellowTakeGrade.AsArray;
		JSONArray _relic = relic.AsArray;
		JSONArray _cfView = cfView.AsArray;
		
		int stageCount = stage.Count;
		int levelCount = level.Count;
		int stoneDungeonCount = stoneDungeon.Count;
		int formerCount = former.Count;
		int fellowUpgradeCount = fellowUpgrade.Count;
		int saintLevelCount = saintLevel.Count;
		int fellowTakeGradeCount = fellowTakeGrade.Count;
		int relicCount = relic.Count;
		int cfViewCount = cfView.Count;
		
		JSONArray tblState = null;
		int tblStep = 0;
		
		soundMgr.instance.PlaySound("levelup", globalGameData.soundVolume );
		switch( type )
		{
		case eventMgr.EEVENTSTEP1_TYPE.stage:
		
			tblStep = rootData["stage"]["step"].AsInt;
			
			tblState = rootData["stage"]["state"].AsArray;
			
			// The loop is bounded by the definition count, so the user's state array must have at
			// least as many entries as there are defined tiers.
			for( int i=0; i<stageCount; i++ )
			{
				if( tblState[i].AsInt == 1 )
				{	
					//보상받기 하면 보상 ㄱㄱ
					payRise( (globalGameData.payType)_stage[i]["payType"].AsInt,
							 _stage[i]["payValue"].AsInt, string.Empty, true, 3 );
					
					// Setting the state to 2 means the next call skips this tier instead of paying
					// it again.
					tblState[i].AsInt = 2;
					
					// The step is incremented from its stored value rather than set from i, so it
					// counts claims in the order they are made.
					tblStep += 1;
					rootData["stage"]["step"].AsInt = tblStep;
					
					break;
				}
				
			}

			break;
		case eventMgr.EEVENTSTEP1_TYPE.level:

			tblStep = rootData["level"]["step"].AsInt;
			
			tblState = rootData["level"]["state"].AsArray;
			
			for( int i=0; i<levelCount; i++ )
			{
				if( tblState[i].AsInt == 1 )
				{	
					payRise( (globalGameData.payType)_level[i]["payType"].AsInt,
							 _level[i]["payValue"].AsInt, string.Empty, true, 3 );
					
					tblState[i].AsInt = 2;
					
					tblStep += 1;
					rootData["level"]["step"].AsInt = tblStep;
					
					break;
				}
				
			}
			break;
		case eventMgr.EEVENTSTEP1_TYPE.stoneDungeon:

			tblStep = rootData["stoneDungeon"]["step"].AsInt;
			
			tblState = rootData["stoneDungeon"]["state"].AsArray;
			
			for( int i=0; i<stoneDungeonCount; i++ )
			{
				if( tblState[i].AsInt == 1 )
				{	
					payRise( (globalGameData.payType)_stoneDungeon[i]["payType"].AsInt,
							 _stoneDungeon[i]["payValue"].AsInt, string.Empty, true, 3 );
					
					tblState[i].AsInt = 2;
					
					tblStep += 1;
					rootData["stoneDungeon"]["step"].AsInt = tblStep;
					
					break;
				}
				
			}
			break;
		case eventMgr.EEVENTSTEP1_TYPE.former:
			
			tblStep = rootData["former"]["step"].AsInt;
			
			tblState = rootData["former"]["state"].AsArray;
			
			for( int i=0; i<formerCount; i++ )
			{
				if( tblState[i].AsInt == 1 )
				{	
					payRise( (globalGameData.payType)_former[i]["payType"].AsInt,
							 _former[i]["payValue"].AsInt, string.Empty, true, 3 );
					
					tblState[i].AsInt = 2;
					
					tblStep += 1;
					rootData["former"]["step"].AsInt = tblStep;
					
					break;
				}
				
			}


			break;
		case eventMgr.EEVENTSTEP1_TYPE.fellowUpgrade:
			
			tblStep = rootData["fellowUpgrade"]["step"].AsInt;
			
			tblState = rootData["fellowUpgrade"]["state"].AsArray;
			
			for( int i=0; i<fellowUpgradeCount; i++ )
			{
				if( tblState[i].AsInt == 1 )
				{	
					payRise( (globalGameData.payType)_fellowUpgrade[i]["payType"].AsInt,
							 _fellowUpgrade[i]["payValue"].AsInt, string.Empty, true, 3 );
					
					tblState[i].AsInt = 2;
					
					tblStep += 1;
					rootData["fellowUpgrade"]["step"].AsInt = tblStep;
					
					break;
				}
				
			}

			break;
		case eventMgr.EEVENTSTEP1_TYPE.saintLevel:
			
			tblStep = rootData["saintLevel"]["step"].AsInt;
			
			tblState = rootData["saintLevel"]["state"].AsArray;
			
			for( int i=0; i<saintLevelCount; i++ )
			{
				if( tblState[i].AsInt == 1 )
				{	
					payRise( (globalGameData.payType)_saintLevel[i]["payType"].AsInt,
							 _saintLevel[i]["payValue"].AsInt, string.Empty, true, 3 );
					
					tblState[i].AsInt = 2;
					
					tblStep += 1;
					rootData["saintLevel"]["step"].AsInt = tblStep;
					
					break;
				}
				
			}

			break;
		case eventMgr.EEVENTSTEP1_TYPE.fellowTakeGrade:
			
			tblStep = rootData["fellowTakeGrade"]["step"].AsInt;
			
			tblState = rootData["fellowTakeGrade"]["state"].AsArray;
			
			for( int i=0; i<fellowTakeGradeCount; i++ )
			{
				if( tblState[i].AsInt == 1 )
				{	
					payRise( (globalGameData.payType)_fellowTakeGrade[i]["payType"].AsInt,
							 _fellowTakeGrade[i]["payValue"].AsInt, string.Empty, true, 3 );
					
					tblState[i].AsInt = 2;
					
					tblStep += 1;
					rootData["fellowTakeGrade"]["step"].AsInt = tblStep;
					
					break;
				}
				
			}

			break;
		case eventMgr.EEVENTSTEP1_TYPE.relic:
			
			tblStep = rootData["relic"]["step"].AsInt;
			
			tblState = rootData["relic"]["state"].AsArray;
			
			for( int i=0; i<relicCount; i++ )
			{
				if( tblState[i].AsInt == 1 )
				{	
					payRise( (globalGameData.payType)_relic[i]["payType"].AsInt,
							 _relic[i]["payValue"].AsInt, string.Empty, true, 3 );
					
					tblState[i].AsInt = 2;
					
					tblStep += 1;
					rootData["relic"]["step"].AsInt = tblStep;
					
					break;
				}
				
			}
			break;
		case eventMgr.EEVENTSTEP1_TYPE.cfView:
			
			tblStep = rootData["cfView"]["step"].AsInt;
			
			tblState = rootData["cfView"]["state"].AsArray;
			
			for( int i=0; i<cfViewCount; i++ )
			{
				if( tblState[i].AsInt == 1 )
				{	
					payRise( (globalGameData.payType)_cfView[i]["payType"].AsInt,
							 _cfView[i]["payValue"].AsInt, string.Empty, true, 3 );
					
					tblState[i].AsInt = 2;
					
					tblStep += 1;
					rootData["cfView"]["step"].AsInt = tblStep;
					
					break;
				}
				
			}
			
			break;
		}
		
		// The popup is refreshed from the updated tree before the save writes it to storage.
		updateEventPopStep0();
		
		fileMgr.instance.fileSave();
		
	}

	public void eventPopStep1Reward( int type )
	{
		
	}
	
	/// <summary>
	/// Uses the same three-window selection as eventPopupCompleteCheck2 and adds one claim to the
	/// active window's day count. The cap here is a fixed 3, while eventPopupCompleteCheck2
	/// compares against fellowLimitCount from the table. With no active window, or with step 4,
	/// nothing changes. This method does not call fileSave.
	/// </summary>
	public void eventPopStep2Reward()
	{
		string path = "/DB/tables/user/eventInfo/eventStep2".Substring(4);
		JSONNode rootData = CDTables.instance.GetData(path);
		
		int dayCount1 = rootData["dayCount1"].AsInt;
		int dayEndSec1 = rootData["eventEndDay1Sec"].AsInt;
		
		int dayCount2 = rootData["dayCount2"].AsInt;
		int dayEndSec2 = rootData["eventEndDay2Sec"].AsInt;
		
		int dayCount3 = rootData["dayCount3"].AsInt;
		int dayEndSec3 = rootData["eventEndDay3Sec"].AsInt;
		
		int remainSec1 = 0;
		int remainSec2 = 0;
		int remainSec3 = 0;
		
		int diffSec = 0;
		
		int localSec = LOCAL_SECOND;
		
		int eventStep = 0;
		
		remainSec1 = dayEndSec1 - localSec;
		if( remainSec1 <= globalGameData.eventTimeDay && remainSec1 >= 0 )
		{
			diffSec = remainSec1;
			eventStep = 1;
		}
		
		remainSec2 = dayEndSec2 - localSec;
		if( remainSec2 <= globalGameData.eventTimeDay && remainSec2 >= 0 )
		{
			diffSec = remainSec2;
			eventStep = 2;
		}
		
		remainSec3 = dayEndSec3 - localSec;
		if( remainSec3 <= globalGameData.eventTimeDay && remainSec3 >= 0 )
		{
			diffSec = remainSec3;
			eventStep = 3;
		}
		
		
		if( dayEndSec3 > 0 )
		{
			if( remainSec3 < 0 )
			{
				eventStep = 4;
			}
		}
		
		if( eventStep == 1 )
		{
			if( dayCount1 < 3 )
			{
				// Pre-increment writes the new value, so a dayCount1 of 2 becomes 3 and then
				// blocks any further increments.
				rootData["dayCount1"].AsInt = ++dayCount1;
			}
		}
		else if( eventStep == 2 )
		{
			if( dayCount2 < 3 )
			{
				rootData["dayCount2"].AsInt = ++dayCount2;
			}
		}
		else if( eventStep == 3 )
		{
			if( dayCount3 < 3 )
			{
				rootData["dayCount3"].AsInt = ++dayCount3;
			}
		}
		
		
	}
	
	/// <summary>
	/// Pays the halved amounts stored by eventPopupCompleteCheck3, and only after both "start" and
	/// "end" are true. Type 0 pays the stored mileage, narrowed from long to int, and sets
	/// mileageState to 2. Type 1 pays the stored cash and sets cashState to 2. Any other type pays
	/// nothing, but the popup is still refreshed.
	/// </summary>
	public void eventPopStep3Reward( int type )
	{
		
		string path = "/DB/tables/user/eventInfo/eventStep3".Substring(4);
		JSONNode rootData = CDTables.instance.GetData(path);
		
		if( rootData["start"].AsBool == true && rootData["end"].AsBool == true )
		{
			
			int tempCash = 0;
			long tempMileage = 0;
			if( type == 0 )
			{
				tempMileage = rootData["mileage"].AsLong;
				payRise( globalGameData.payType.mileage,
					 (int)tempMileage, string.Empty, true, 3 );
					 
				CDTables.rootJson["tables"]["user"]["eventInfo"]["eventStep3"]["mileageState"].AsInt = 2;
			}
			else if( type == 1 )
			{				
				tempCash = rootData["cash"].AsInt;
				payRise( globalGameData.payType.cash,
					 tempCash, string.Empty, true, 3 );
					 
				CDTables.rootJson["tables"]["user"]["eventInfo"]["eventStep3"]["cashState"].AsInt = 2;
			}
			
			updateEventPopStep3();
		}
	
	}
	
	
	/// <summary>
	/// Gives a fellow bought through a purchase. If the user's copy is already at or above the
	/// definition's maxUpgrade, 300 cash is paid instead. A fellow the user does not own yet has an
	/// upgradeValue of 0, so it is added unless its maxUpgrade is 0 or less.
	/// </summary>
	void iapTakeFellow( string fellowName )
	{
		string path = "/DB/baseStateFellowList/arrayFellow".Substring(4);
		JSONNode tempData = CDTables.instance.GetData(path);
		JSONClass tempWeapon = tempData as JSONClass;
		
		string name = tempWeapon[fellowName]["charName"].Value;

		int maxUpgrade = tempWeapon[fellowName]["maxUpgrade"].AsInt;
		int grade = tempWeapon[fellowName]["grade"].AsInt;
		int upgradeValue = 0;
		JSONNode tempValue = findMyFellowInfo( fellowName );
		if( tempValue != null )
		{
			upgradeValue = tempValue["upgradeValue"].AsInt;
		}
		
		if( maxUpgrade <= upgradeValue )
		{
			payRise( globalGameData.payType.cash, 300, string.Empty, false, 3 );
		}
		else
		{		
			addTakeFellow( fellowName );
		}
	}
	

	
	/// <summary>
	/// The coroutine is started by name so that onNotYetConsumeResult can stop it with
	/// StopCoroutine using the same string.
	/// </summary>
	public void startRunNotYetConsum()
	{
		StartCoroutine("runNotYetConsum");
	}
	
	/// <summary>
	/// Receives MadIAP's result for one pending purchase id. On success, the product's reward is
	/// granted through notYetConsumeItem. The id is removed from the pending list whether or not
	/// the call succeeded, so a failed id is not retried. The in-flight id is then cleared, and the
	/// coroutine is stopped once the list is empty.
	/// </summary>
	void onNotYetConsumeResult(bool success, string completeConsumeId)
	{
		// GameObject.Find returns null when "/root" does not exist; the check skips hiding the
		// loading image in that case.
		var LoadingImage = GameObject.Find("/root");
		//로딩이미지 삭제
		if( LoadingImage )
			LoadingImage.transform.FindChild("loading").gameObject.SetActive( false );
		
		if( success )
		{
			notYetConsumeItem( completeConsumeId );
			
			
			string str = string.Empty;
			foreach( string temp in IAPMgr.instance._notYetConsumeIdList )
			{
				str += temp;
				str += ", ";	
			}
			
			
			str = string.Empty;
			foreach( string temp in IAPMgr.instance._notYetConsumeIdList )
			{
				str += temp;
				str += ", ";	
			}
		}
		
		if( IAPMgr.instance._notYetConsumeIdList.Contains( completeConsumeId ) )
		{
			IAPMgr.instance._notYetConsumeIdList.Remove( completeConsumeId );	
		}
		
		_runNotYetConsumeId = null;
		
		if(IAPMgr.instance._notYetConsumeIdList.Count <= 0)
		{
			StopCoroutine("runNotYetConsum");
		}
	}
	
	
	/// <summary>
	/// Polls every 0.05 seconds while nothing is pending. Otherwise it sends the first pending id
	/// to MadIAP and waits 3 seconds before the next pass. A non-null _runNotYetConsumeId means the
	/// previous request has not reported back yet, which adds an extra 0.5-second wait. The first
	/// id is then requested again if it is still in the list.
	/// </summary>
	IEnumerator runNotYetConsum()
	{
	    while(true) 
		{
			if( IAPMgr.instance._notYetConsumeIdList.Count <= 0)
			{
				yield return new WaitForSeconds(0.05f);
				continue;
			}
			
			// 구매 완료되지 않은 코드가 있지만, Consume 이후 5~10초 후에 처리됩니다.
			// 따라서 delay 필요
			if( _runNotYetConsumeId != null )
				yield return new WaitForSeconds(0.5f);
			
			_runNotYetConsumeId = IAPMgr.instance._notYetConsumeIdList[0];
			MadIAP.instance.notYetConsumeProduct(_runNotYetConsumeId, onNotYetConsumeResult);
			
			yield return new WaitForSeconds(3.0f);
		}
	}
	
	/// <summary>
	/// Shows the "notYetConsume" notice, then calls the matching purchase handler with success set
	/// to true. An id that matches no case only shows the notice.
	/// </summary>
	void notYetConsumeItem( string id )
	{
		loadNoticePopupPrefab( stringMgr.instance.getJsonToStringData("notYetConsume"), null );
		
		switch( id )
		{
			case "gameSpeedUp":	//신속한 구매
				iapGamespeedUp( true );
				break;
			case "gameSUpExtend":	//상시 신속한 구매(게임 구매시 동시에 지급)
				iapGamespeedUpExtend( true );
				break;
			case "cfRewardUp":	//관객 수입 상승
				iapCfBuf( true );
				break;
			case "cash1":	//캐시 구매
				iapCashReward1( true );
				break;
			case "cash2":	//캐시 구매
				iapCashReward2( true );
				break;
			case "cash3":	//캐시 구매
				iapCashReward3( true );
				break;
			case "cash4":	//캐시 구매
				iapCashReward4( true );
				break;
				
			case "characterPackage1":	//게임 조력자
				iapCharacterPackage1( true );
				break;
			case "characterPackage2":	//게임 조력자
				iapCharacterPackage2( true );
				break;
			case "characterPackage3":	//게임 조력자
				iapCharacterPackage3( true );
				break;
			case "mileagePackage":	//마일리지 패키지
				iapMileagePackage( true );
				break;
			case "indieBook":	//알잘딱 코믹북 정액제
				iapIndieBook( true );
				break;
			case "driftingBook":	//유랑검 코믹북 정액제
				iapDriftingBook( true );
				break;
			case "fixedCharge":
				iapFixedCharge( true );
				break;
		}
	}

	/// <summary>
	/// Adds count to the stored cfBoostCount, resets gameCfBuf to globalGameData.cfBufValue, and
	/// refreshes the connect reward display and the boost counter text.
	/// </summary>
	void cfBoostCountUp(int count)
	{
		//신속횟수 올려주고
		int nowNum = CDTables.rootJson["tables"]["user"]["cfBoostCount"].AsInt;
		nowNum += count;
		CDTables.rootJson["tables"]["user"]["cfBoostCount"].AsInt = nowNum;
		
		gameCfBuf = globalGameData.cfBufValue;
		connectRewardInit();
		cfBoostCountTextUpdate();
	}
	
	/// <summary>
	/// Charges autoTimeUpCash through payment. Only when the charge succeeds does it raise
	/// autoTimeLv by one, update the shop3 title and comment, and save. For example, with autoTime
	/// 60, autoTimeToTimeSec 30 and a new level of 2, the comment shows 60 + 30*2 = 120 seconds and
	/// the title shows level 3.
	/// </summary>
	public void autoGameTimeUp()
	{
		string path = "/DB/playData/time".Substring(4);
		JSONNode tblData = CDTables.instance.GetData(path);
		
		int cash = tblData["autoTimeUpCash"].AsInt;
		
		bool result = payment( globalGameData.payType.cash, cash, string.Empty, null );
		
		if( result == true )
		{
			path = "/DB/tables/user/player/autoTimeLv".Substring(4);
			JSONNode autoTimeLevel = CDTables.instance.GetData(path);
			
			int nextLevel = autoTimeLevel.AsInt+1;
			autoTimeLevel.AsInt = nextLevel;
			
			// The shop item is found by its full scene path; if it is not present, Find returns
			// null and the child lookups below would fail.
			GameObject shop3 = GameObject.Find("/root/UI Root/uiCamera/main/ui/shopPanel/shopScroll/shop3");
			
			int upTime = tblData["autoTimeToTimeSec"].AsInt;//timeUp 배수로 늘어나는 시간
			int autoTime = tblData["autoTime"].AsInt;//자동 진행 시간
			
			Transform titleTr = shop3.transform.FindChild("title");
			UILabel titleLabel = titleTr.GetComponent<UILabel>();
			
			Transform commentTr = shop3.transform.FindChild("comment");
			UILabel commentLabel = commentTr.GetComponent<UILabel>();
			
			titleLabel.text = string.Format( stringMgr.instance.getJsonToStringData("autoGameTitle"), (autoTimeLevel.AsInt+1), upTime );
			
			string autoTimeStr = ( autoTime + (upTime*autoTimeLevel.AsInt) ).ToString();
			
			commentLabel.text = stringMgr.instance.getJsonToStringData("autoGameComment") + autoTimeStr + stringMgr.instance.getJsonToStringData("sec");
			
			fileMgr.instance.fileSave();
		}
	}
	
	public void freeFixedChargeBtn()
	{
		string path = "/DB/playData/fixedCharge/free".Substring(4);
		JSONNode tblData = CDTables.instance.GetData(path);
		
		// dayTime is the expiry second, the given number of days after now. dayNum is one less
		// than that day count: with "day" at 30 and dayTime24Hour at 86400, (30*86400 - 1) / 86400
		// = 29, so the stored reward value becomes 291.
		int dayTime = LOCAL_SECOND + globalGameData.dayTime24Hour * tblData["day"].AsInt;
		int dayNum = ( dayTime - LOCAL_SECOND - 1 ) / globalGameData.dayTime24Hour;
		
		CDTables.rootJson["tables"]["user"]["history"]["freeFixedChargeDayTime"].AsInt = dayTime;
		CDTables.rootJson["tables"]["user"]["history"]["freeFixedChargeReward"].AsInt = dayNum*10+1;
		
		int cash = tblData["nowCash"].AsInt;
		
		payRise( globalGameData.payType.cash, cash, string.Empty, true, 3 );
		
		// GameObject.Find looks up the popup by name; Destroy is then called on whatever Find
		// returned.
		string finderPath = string.Format("fixedChargePopup");
		GameObject popup = GameObject.Find(finderPath);
		
		Destroy( popup );
		
		fileMgr.instance.fileSave();
	}
	
	/// <summary>
	/// Each purchase button turns on the loading indicator before the store call. The matching iap*
	/// handler turns it off when IAPMgr reports the result.
	/// </summary>
	public void cashIAPBtn1()
	{
		networkLoading( true );
		IAPMgr.instance.clickBuyIAP( "cash1", iapCashReward1 );
	}
	
	
	public void cashIAPBtn2()
	{
		networkLoading( true );
		IAPMgr.instance.clickBuyIAP( "cash2", iapCashReward2 );
	}
	
	public void cashIAPBtn3()
	{
		networkLoading( true );
		IAPMgr.instance.clickBuyIAP( "cash3", iapCashReward3 );
	}
	
	public void cashIAPBtn4()
	{
		networkLoading( true );
		IAPMgr.instance.clickBuyIAP( "cash4", iapCashReward4 );
	}
	
	
	/// <summary>
	/// The product id string passed here is also a case in notYetConsumeItem, which sends a delayed
	/// consumption of this purchase to the same handler.
	/// </summary>
	public void IAPgameSpeedBtn()//흥분된 구매
	{
		networkLoading( true );
		IAPMgr.instance.clickBuyIAP( "gameSpeedUp", iapGamespeedUp );
	}
	
	public void IAPgameSpeedExtendBtn()//상시 신속한 구매
	{
		networkLoading( true );
		IAPMgr.instance.clickBuyIAP( "gameSUpExtend", iapGamespeedUpExtend );
	}
	
	public void IAPcfRewardBtn()
	{
		networkLoading( true );
		IAPMgr.instance.clickBuyIAP( "cfRewardUp", iapCfBuf );
	}


//---------------------------------------------
	public void IAPcharacterPackage1Btn()
	{
		// The three character package buttons differ only in product id and handler.
		networkLoading( true );
		IAPMgr.instance.clickBuyIAP( "characterPackage1", iapCharacterPackage1 );
	}
	public void IAPcharacterPackage2Btn()
	{
		networkLoading( true );
		IAPMgr.instance.clickBuyIAP( "characterPackage2", iapCharacterPackage2 );
	}
	public void IAPcharacterPackage3Btn()
	{
		networkLoading( true );
		IAPMgr.instance.clickBuyIAP( "characterPackage3", iapCharacterPackage3 );
	}
//--------------------------------------------

	public void IAPmileagePackageBtn()
	{
		networkLoading( true );
		IAPMgr.instance.clickBuyIAP( "mileagePackage", iapMileagePackage );
	}

	public void IAPindieBookBtn()
	{
		networkLoading( true );
		IAPMgr.instance.clickBuyIAP( "indieBook", iapIndieBook );
	}
	
	public void IAPdriftingBookBtn()
	{
		networkLoading( true );
		IAPMgr.instance.clickBuyIAP( "driftingBook", iapDriftingBook );
	}
	
	/// <summary>
	/// The fixed charge purchase goes to iapFixedCharge here and, when its consumption is delayed,
	/// through notYetConsumeItem.
	/// </summary>
	public void IAPfixedChargeBtn()
	{
		networkLoading( true );
		IAPMgr.instance.clickBuyIAP( "fixedCharge", iapFixedCharge );
	}
	






	
	/// <summary>
	/// Used both as the purchase callback and by notYetConsumeItem with success set to true. It
	/// hides the loading indicator and unpauses first, so a failed purchase does not leave the game
	/// blocked. It then shows the failure message or grants 60 cash and passes a price constant to
	/// iapTotalPrice.
	/// </summary>
	public void iapCashReward1( bool success )
	{
		
		networkLoading( false );
		pauseUnity( false );
		if( success == false )
		{
			systemMessage( stringMgr.instance.getJsonToStringData("iapFail"), 1.0f );
			return;
		}
		
		payRise( globalGameData.payType.cash, 60, string.Empty, false, 3 );
		
		iapTotalPrice( globalGameData.iapKrPrice.gameSpeedUp );
	}
	
	public void iapCashReward2( bool success )
	{
		networkLoading( false );
		pauseUnity( false );
		if( success == false )
		{
			systemMessage( stringMgr.instance.getJsonToStringData("iapFail"), 1.0f );
			return;
		}
		
		// Same flow as iapCashReward1, granting 150 cash and recording the cash2 price.
		payRise( globalGameData.payType.cash, 150, string.Empty, false, 3 );
		
		iapTotalPrice( globalGameData.iapKrPrice.cash2 );
	}
	
	public void iapCashReward3( bool success )
	{
		networkLoading( false );
		pauseUnity( false );
		if( success == false )
		{
			systemMessage( stringMgr.instance.getJsonToStringData("iapFail"), 1.0f );
			return;
		}
		// Same flow, granting 600 cash and recording the cash3 price.
		payRise( globalGameData.payType.cash, 600, string.Empty, false, 3 );
		
		
		iapTotalPrice( globalGameData.iapKrPrice.cash3 );
	}
	
	public void iapCashReward4( bool success )
	{
		networkLoading( false );
		pauseUnity( false );
		if( success == false )
		{
			systemMessage( stringMgr.instance.getJsonToStringData("iapFail"), 1.0f );
			return;
		}
		// Same flow, granting 2200 cash and recording the cash4 price.
		payRise( globalGameData.payType.cash, 2200, string.Empty, false, 3 );
		
		
		iapTotalPrice( globalGameData.iapKrPrice.cash4 );
	}
	
	

		
}
