/*
 * Fills the dungeon costume panel from JSON tables read through CDTables, previews a costume on
 * the free-view model, and gathers helpers for achievements, speech bubbles, floating reward text,
 * time strings, fellow lookups, grade labels and frames, character scale and the event popup.
 * Several coroutines run on their own timers: a skill cooldown countdown, quest payouts, a
 * one-second clock that advances the stored last-connect time and drives event and battery checks,
 * and a shutdown countdown. These routines write straight into JSON nodes: cooldowns, quest
 * remainTime, currentDungeonCos and lastConnectTime. Timers divided by gameSpeed run faster as it
 * rises; the clock and the quit countdown use fixed real seconds.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using DMSimpleJSON;

public partial class gameMgr : MonoBehaviour {
	
	/// <summary>
	/// Builds one costume row per key of playData/cartoonNormalDungeon, which sets the row order.
	/// Each key must name a child of cosScroll and also exist in playData/cartoonSaintDungeon,
	/// whose title gives the row heading. If the user table is missing or lacks the key, both
	/// ownership flags stay false and the row shows as not owned.
	/// </summary>
	public void costumePanelInit() {
		string strPath;
		// Substring(4) drops the leading "/DB/", so GetData receives
		// "tables/user/cartoonNormalDungeon"; every path in this file is trimmed the same way.
		strPath = "/DB/tables/user/cartoonNormalDungeon";
		JSONNode userDungeonData = CDTables.instance.GetData(strPath.Substring(4));
		JSONClass cartoonNormalDungeon_userValue = userDungeonData as JSONClass;
		
		strPath = "/DB/playData/cartoonNormalDungeon";
		JSONNode dungeonPlayData = CDTables.instance.GetData(strPath.Substring(4));
		JSONClass cartoonNormalDungeon_dataValue = dungeonPlayData as JSONClass;
		
		strPath = "/DB/playData/cartoonSaintDungeon";
		JSONNode saintDungeonData = CDTables.instance.GetData(strPath.Substring(4));
		
		
		strPath = "/DB/tables/user/player/currentDungeonCos";
		JSONNode currentCosData = CDTables.instance.GetData(strPath.Substring(4));
		// Read once before the loop. The rows compare against this snapshot even after the loop
		// below writes 0 to the stored value.
		int currentCosIndex = currentCosData.AsInt;
		
		GameObject cosScroll = GameObject.Find("/root/UI Root/uiCamera/main/ui/dungeonPanel/cosPanel/cosScroll");
		string key = string.Empty;
		Transform cosBtnObj = null;
		Transform titleTransform = null;
		Transform commentTransform = null;
		Transform priceTransform = null;
		Transform applyLabelTransform = null;
		Transform buyBtnTransform = null;
		Transform applyBtnTransform = null;
		Transform disibleTransform = null;
		Transform viewTransform = null;
		UISprite bgSprite = null;
		string titleStr = string.Empty;
		string commentStr = string.Empty;
		string priceStr = string.Empty;
		string applyLabelStr = string.Empty;
		string jsonPathStr = string.Empty;
		string tempStr = string.Empty;
		bool thisPackageBuy = false;
		bool costumeBuy = false;
		int cosIndex = 0;
		for (int i = 0; i < cartoonNormalDungeon_dataValue.Count; i++ ) {
			thisPackageBuy = false;
			costumeBuy = false;
			key = cartoonNormalDungeon_dataValue.GetKey(i);
			cosBtnObj = cosScroll.transform.FindChild(key);
			
			if (cartoonNormalDungeon_userValue != null && cartoonNormalDungeon_userValue[key] != null) {
				thisPackageBuy = cartoonNormalDungeon_userValue[key]["thisPackageBuy"].AsBool;
				costumeBuy = cartoonNormalDungeon_userValue[key]["costumeBuy"].AsBool;
			}
			
			// During event step 2 with eventStep1Day equal to 1, every row counts as
			// package-bought whatever the saved flag says; the block further down then also forces
			// the apply button on.
			if (eventMgr.instance.currentEventStep == eventMgr.EEVENTSTEP.eventStep2 && eventMgr.instance.eventStep1Day == 1) {
				thisPackageBuy = true;
			}
			
			// cosIndex is this dungeon's costume number. It is compared both with the stored
			// currentDungeonCos and with the snapshot taken before the loop.
			cosIndex = cartoonNormalDungeon_dataValue[key]["currentDungeonCos"].AsInt;
			priceStr = cartoonNormalDungeon_dataValue[key]["costumeBuyCash"].Value;
			
			
			// The title value is a string key resolved by stringMgr; the resolved title is reused
			// in the heading and in the not-bought comment.
			jsonPathStr = saintDungeonData[key]["title"].Value;
			titleStr = stringMgr.instance.getJsonToStringData(jsonPathStr);
			
			tempStr = stringMgr.instance.getJsonToStringData("costumMenu");
			jsonPathStr = titleStr + tempStr;
			
			titleTransform = cosBtnObj.FindChild("title");
			gameObjectSetMgr.instance.setGameObjectLabel(titleTransform, jsonPathStr);
			
			
			jsonPathStr = stringMgr.instance.getJsonToStringData("packageDungeonCostumHelpText");
			// Package not bought gives the title plus the package help text; package and costume
			// bought gives takeCostum; package bought without the costume gives buyCostum.
			if (!thisPackageBuy) {
				commentStr = titleStr + jsonPathStr;
			} else if (costumeBuy) {
				commentStr = stringMgr.instance.getJsonToStringData("takeCostum");
			} else {
				commentStr = stringMgr.instance.getJsonToStringData("buyCostum");
			}
			
			disibleTransform = cosBtnObj.FindChild("disibleBar");
			// The disable bar covers the row unless both flags are true. Its ViewBtn shows only
			// when neither flag is set, so a row with only costumeBuy set shows the bar without
			// the view button.
			disibleTransform.gameObject.SetActive(!(costumeBuy && thisPackageBuy));
			viewTransform = disibleTransform.FindChild("ViewBtn");
			bgSprite = cosBtnObj.FindChild("bg").GetComponent<UISprite>();
			// Every row is reset to the unselected bar here; costumeSelectFreeViewBtn later gives
			// the tapped row UIbar_01.
			bgSprite.spriteName = "UIbar_00";
			
			commentTransform = cosBtnObj.FindChild("comment");
			gameObjectSetMgr.instance.setGameObjectLabel(commentTransform, commentStr);
			priceTransform = cosBtnObj.FindChild("buyBtn/value");
			gameObjectSetMgr.instance.setGameObjectLabel(priceTransform, priceStr);
			
			buyBtnTransform = cosBtnObj.FindChild("buyBtn");
			applyBtnTransform = cosBtnObj.FindChild("applyBtn");
			
			// Buy shows only when the package is bought and the costume is not; apply shows only
			// when both are bought. Example: thisPackageBuy true and costumeBuy false shows buy
			// with the costumeBuyCash price and hides apply.
			buyBtnTransform.gameObject.SetActive(!costumeBuy && thisPackageBuy);
			applyBtnTransform.gameObject.SetActive(costumeBuy && thisPackageBuy);

			viewTransform.gameObject.SetActive(!costumeBuy && !thisPackageBuy);
			
			if (eventMgr.instance.currentEventStep == eventMgr.EEVENTSTEP.eventStep2 && eventMgr.instance.eventStep1Day == 1) {
				buyBtnTransform.gameObject.SetActive(false);
				applyBtnTransform.gameObject.SetActive(true);
			} else {
				// Outside the event override, if this row's costume is the stored equipped one but
				// the row is not fully owned, the stored value becomes 0 and both the in-game
				// model and the preview switch to costume 0.
				strPath = "/DB/tables/user/player/currentDungeonCos";
				JSONNode currentCosNode = CDTables.instance.GetData(strPath.Substring(4));
				if (cosIndex == currentCosNode.AsInt) {
					if (!thisPackageBuy || !costumeBuy) {
						currentCosNode.AsInt = 0;
						playerCosUpdate(0);
						playerCosFreeViewUpdate(0);
					}
				}
			}
			
			
			UIButton applyBtnCtrl = applyBtnTransform.GetComponent<UIButton>();
			// The row matching the snapshot gets a clear button with the free sprites, and every
			// other row gets apply with the upgrade sprites. The label text is looked up with
			// "clear" or "apply" as the key.
			if (currentCosIndex == cosIndex) {
				jsonPathStr = "clear";
				applyBtnCtrl.normalSprite = "15_free_normal_01";
				applyBtnCtrl.pressedSprite = "15_free_select_02";
			} else {
				jsonPathStr = "apply";
				applyBtnCtrl.normalSprite = "13_upgrade_normal_01";
				applyBtnCtrl.pressedSprite = "13_upgrade_select_02";
			}
			
			applyLabelStr = stringMgr.instance.getJsonToStringData(jsonPathStr);
			
			applyLabelTransform = cosBtnObj.FindChild("applyBtn/label");
			gameObjectSetMgr.instance.setGameObjectLabel(applyLabelTransform, applyLabelStr);
		}
	}
	
	public void playerCosFreeViewUpdate(int cosIndex = 0) {
		playerFreeViewObj.playerCos(cosIndex);
	}
	
	/// <summary>
	/// Updates the in-game model and does nothing while playerCharacterObj is null;
	/// playerCosFreeViewUpdate does the same for the preview model without that check.
	/// </summary>
	public void playerCosUpdate(int cosIndex = 0) {
		if (playerCharacterObj != null) {
			playerCharacterObj.playerCos(cosIndex);
		}
	}
	
	/// <summary>
	/// Handles a tap on a costume row. selectObj's name is matched against the keys of
	/// playData/cartoonNormalDungeon, and the match chooses the highlighted row, the preview
	/// costume and the skill help text.
	/// </summary>
	public void costumeSelectFreeViewBtn(GameObject selectObj) {
		string strPath = "/DB/playData/cartoonNormalDungeon";
		JSONNode jsonData = CDTables.instance.GetData(strPath.Substring(4));
		JSONClass dungeonCosname_dataValue = jsonData as JSONClass;
		
		GameObject cosPanel = GameObject.Find("/root/UI Root/uiCamera/main/ui/dungeonPanel/cosPanel");
		Transform cosScroll = cosPanel.transform.FindChild("cosScroll");
		Transform commentTro = cosPanel.transform.FindChild("bg/comment");
		string key = string.Empty;
		int cosIndex = 0;
		Transform cosBtnObj = null;
		UISprite bgSprite = null;
		for (int i = 0; i < dungeonCosname_dataValue.Count; i++ ) {
			key = dungeonCosname_dataValue.GetKey(i);
			cosBtnObj = cosScroll.FindChild(key);
			bgSprite = cosBtnObj.FindChild("bg").GetComponent<UISprite>();
			
			// The matching row gets the highlighted bar and all others are reset. If no key
			// matches, cosIndex stays 0 and the preview shows costume 0.
			if (selectObj.name.Equals(key)) {
				cosIndex = jsonData[key]["currentDungeonCos"].AsInt;
				bgSprite.spriteName = "UIbar_01";
			} else {
				bgSprite.spriteName = "UIbar_00";
			}
		}
		
		string tempStr = string.Empty;
		// Each known dungeon name maps to one skill help key, and indieDungeon and hsiYuChiDungeon
		// share cosSkillHelp1. An unknown name leaves tempStr empty, so the label starts with a
		// newline before the shared cosSkillHelp0 text.
		switch (selectObj.name) {
		case "animalDungeon" : 
			tempStr = stringMgr.instance.getJsonToStringData("cosSkillHelp4");
			break;
		case "driftingDungeon" : 
			tempStr = stringMgr.instance.getJsonToStringData("cosSkillHelp2");
			break;
		case "religiousBodyDungeon" : 
			tempStr = stringMgr.instance.getJsonToStringData("cosSkillHelp3");
			break;
		case "indieDungeon" : 
			tempStr = stringMgr.instance.getJsonToStringData("cosSkillHelp1");
			break;
		case "hsiYuChiDungeon" : 
			tempStr = stringMgr.instance.getJsonToStringData("cosSkillHelp1");
			break;
		}
		
		tempStr += "\n";
		tempStr += stringMgr.instance.getJsonToStringData("cosSkillHelp0");
		
		commentTro.gameObject.SetActive(true);
		gameObjectSetMgr.instance.setGameObjectLabel(commentTro, tempStr);
		playerCosFreeViewUpdate(cosIndex);
	}
	
	public void cosSelectBtn() {
	}
	
	/// <summary>
	/// Turns the achievement badge on when any entry in touch, level or page is complete but not
	/// yet rewarded. Each list is scanned only if the earlier ones found nothing, and empty arrays
	/// leave the badge off.
	/// </summary>
	public void achievementBtnNewImgCheck() {
		JSONNode jsonData = CDTables.rootJson["tables"]["user"]["achievement"];
		JSONArray touchV = jsonData["touch"].AsArray;
		JSONArray levelV = jsonData["level"].AsArray;
		JSONArray pageV = jsonData["page"].AsArray;
		
		bool newIconCheck = false;
		for (int i = 0; i < touchV.Count; i++) {
			if (touchV[i]["complete"].AsBool && !touchV[i]["reward"].AsBool) {
				newIconCheck = true;
				break;
			}
		}
		
		if (!newIconCheck) {
			for (int i = 0; i < levelV.Count; i++) {
				if (levelV[i]["complete"].AsBool && !levelV[i]["reward"].AsBool) {
					newIconCheck = true;
					break;
				}
			}
		}
		
		if (!newIconCheck) {
			for (int i = 0; i < pageV.Count; i++) {
				if (pageV[i]["complete"].AsBool && !pageV[i]["reward"].AsBool) {
					newIconCheck = true;
					break;
				}
			}
		}
		
		achievemenNewIcon.SetActive(newIconCheck);
	}
	
	/// <summary>
	/// Re-runs achievement checks from saved progress. Level checks cover every level from 0
	/// through the stored lv inclusive, so lv 5 makes six calls with 0 to 5.
	/// </summary>
	public void completeCheck() {
		string strPath;
		strPath = "/DB/tables/user/player/lv";
		JSONNode userLv = CDTables.instance.GetData(strPath.Substring(4));
		
		for (int i = 0, compLv = userLv.AsInt + 1; i < compLv; i++) {
			achievementMgr.instance.levelAchievmentCheck(i);
		}
		
		
		strPath = "/DB/tables/user/bestStage";
		JSONNode bestStageData = CDTables.instance.GetData(strPath.Substring(4));
		int compStage = bestStageData.AsInt + 1;
		int achievementNumber = -1;
		// i runs from 0 through bestStage, and i + 1 is matched against the milestone stages;
		// pageAchievmentCheck runs only on a match. Example: bestStage 20 matches at i + 1 = 10
		// and 20, so the method is called with i = 9 and 19.
		for (int i = 0; i < compStage; i++) {
			achievementNumber = -1;
			switch (i + 1) {
			case 10 : achievementNumber = 0; break; 
			case 20 : achievementNumber = 1; break;
			case 30 : achievementNumber = 2; break;
			case 50 : achievementNumber = 3; break;
			case 80 : achievementNumber = 4; break;
			case 100 : achievementNumber = 5; break;
			case 130 : achievementNumber = 6; break;
			case 160 : achievementNumber = 7; break;
			case 200 : achievementNumber = 8; break;
			case 250 : achievementNumber = 9; break;
			case 300 : achievementNumber = 10; break;
			case 350 : achievementNumber = 11; break;
			case 400 : achievementNumber = 12; break;
			case 500 : achievementNumber = 13; break;
			}
			if (achievementNumber >= 0) {
				achievementMgr.instance.pageAchievmentCheck(i);
			}
		}
		
		strPath = "/DB/tables/user/achievementTotalTouchCount";
		JSONNode touchCountData = CDTables.instance.GetData(strPath.Substring(4));
		int compTouch = touchCountData.AsInt;
		// Runs achievementMgr.instance.touchCount times. Each pass picks the band the saved total
		// falls in and passes that band's lower bound, and totals under 100 match no band.
		// Example: compTouch 1200 falls in 1000 to 2999 and calls touchAchievmentCheck(1000).
		for (int i = 0; i < achievementMgr.instance.touchCount; i++) {
			if (100 <= compTouch && 500 > compTouch) {
				achievementMgr.instance.touchAchievmentCheck(100);
			} else if (500 <= compTouch && 1000 > compTouch) {
				achievementMgr.instance.touchAchievmentCheck(500);
			} else if (1000 <= compTouch && 3000 > compTouch) {
				achievementMgr.instance.touchAchievmentCheck(1000);
			} else if (3000 <= compTouch && 5000 > compTouch) {
				achievementMgr.instance.touchAchievmentCheck(3000);
			} else if (5000 <= compTouch && 7000 > compTouch) {
				achievementMgr.instance.touchAchievmentCheck(5000);
			} else if (7000 <= compTouch && 10000 > compTouch) {
				achievementMgr.instance.touchAchievmentCheck(7000);
			} else if (10000 <= compTouch && 15000 > compTouch) {
				achievementMgr.instance.touchAchievmentCheck(10000);
			} else if (15000 <= compTouch && 20000 > compTouch) {
				achievementMgr.instance.touchAchievmentCheck(15000);
			} else if (20000 <= compTouch && 30000 > compTouch) {
				achievementMgr.instance.touchAchievmentCheck(20000);
			} else if (30000 <= compTouch && 50000 > compTouch) {
				achievementMgr.instance.touchAchievmentCheck(30000);
			} else if (50000 <= compTouch) {
				achievementMgr.instance.touchAchievmentCheck(50000);
			}
		}
	}
	
	/// <summary>
	/// Picks a random entry from playerText or enemyText, uses its value as a key into
	/// language/arrayTranslation, and returns the text for the current language.
	/// </summary>
	public string getSpeechBubbleString(bool playerType) {
		string strPath;
		strPath = "/DB/speechBubble";
		JSONNode jsonData = CDTables.instance.GetData(strPath.Substring(4));
		
		JSONArray speechData = null;
		
		if (playerType) {
			speechData = jsonData["playerText"].AsArray;			
		} else {
			speechData = jsonData["enemyText"].AsArray;			
		}
		
		// The integer Range excludes its upper bound, so the index runs from 0 to Count - 1; the
		// array needs at least one entry.
		int getValue = UnityEngine.Random.Range(0, speechData.Count);
		
		return CDTables.rootJson["language"]["arrayTranslation"][speechData[getValue].Value][globalGameData.getLanguage()].Value;
	}
	
	/// <summary>
	/// Each tick reads skillName + "EndCollTime" (skill "x" reads "xEndCollTime"), subtracts one,
	/// shows the value on the button and writes it back as a string, so a restarted coroutine
	/// resumes from the saved value. A tick lasts 1/gameSpeed seconds, so at gameSpeed 2 a count of
	/// 10 ends in about 5 real seconds. At zero or below the file is saved and the coroutine stops.
	/// </summary>
	IEnumerator startSkill(string skillName, JSONNode jsonUserPlayerInfo) {
		string coolTimeStr;
		int remainTime = 0;
		
		while (true) {
			coolTimeStr = string.Format("{0}EndCollTime", skillName);
			remainTime = jsonUserPlayerInfo[coolTimeStr].AsInt;
			remainTime--;
			
			skillBtnUpdate(skillName, remainTime);
			
			jsonUserPlayerInfo[coolTimeStr] = remainTime.ToString();
			
			if (remainTime <= 0) {
				fileMgr.instance.fileSave();
				yield break;
			}
			
			yield return new WaitForSeconds(1f/gameSpeed);
		}
	}
	
	/// <summary>
	/// Takes a pooled floating text item, moves it to position, sets "+value" and the pay-type
	/// icon, and hands it back to the pool through getUpAnidEnd after 0.6 seconds. If the pool
	/// returns nothing, the method does nothing.
	/// </summary>
	public void getUpAni(int payType, string value, Vector3 position){
		GameObject getUpItem = resourceLoadMgr.instance.getgetUpTextItem();
		if(getUpItem){
			int cal = 0;
			// Soul stone amounts are shown doubled during event step 2 when eventStep1Day is 2,
			// but only when value parses as an int; other text is shown unchanged. Example: "15"
			// is displayed as "+30".
			if(payType == (int)globalGameData.payType.soulStone && 
				eventMgr.instance.currentEventStep == eventMgr.EEVENTSTEP.eventStep2 && 
				eventMgr.instance.eventStep1Day == 2 && 
				int.TryParse(value, out cal)) {
					cal *= 2;
					value = cal.ToString();
			}
			getUpItem.transform.position = position;
			UILabel newText = getUpItem.GetComponentInChildren<UILabel>();
			UISprite newIcon = getUpItem.GetComponentInChildren<UISprite>();
			newText.text = "+"+value;
			newIcon.spriteName = getPayIcon(payType);
			
			StartCoroutine(getUpAnidEnd(getUpItem));
		}
	}
	
	IEnumerator getUpAnidEnd(GameObject getUpText){
		yield return new WaitForSeconds(0.6f);
		resourceLoadMgr.instance.setgetUpTextItem(getUpText);
	}
	
	/// <summary>
	/// Every 0.4/gameSpeed seconds this subtracts a fixed 0.4 from each active quest's remainTime,
	/// so quests advance in game-speed time. Quests with lv 0 are skipped. questCompleteTimeArray
	/// is read with the same index, so it must match the quest array in order and length.
	/// </summary>
	IEnumerator questIng() {
		int questLv = 0;
		float completeTime = 0f;
		float remainTime = 0.0f;
		JSONArray questDataArray = jsUserQuestData.AsArray;
		
		string strPath = string.Empty;
		
		while (true) {
			yield return new WaitForSeconds(0.4f/gameSpeed);
			
			for (int i = 0; i < questDataArray.Count;  i++) {
				questLv = questDataArray[i]["lv"].AsInt;
				if (questLv > 0) {
					remainTime = questDataArray[i]["remainTime"].AsFloat;
					completeTime = questCompleteTimeArray[i];
					remainTime -= 0.4f;
					// On expiry the quest pays rewardGold, shows it at questGetupPoision and
					// restarts at the full completeTime, dropping any overshoot. Example: 0.3
					// becomes -0.1, the reward is paid, and the timer resets to completeTime.
					if (remainTime <= 0) {
						questDataArray[i]["remainTime"].Value = completeTime.ToString();
						
						numUnitAlphabet clearGold = new numUnitAlphabet(questDataArray[i]["rewardGold"].Value);
						payRise(globalGameData.payType.gold, 0, clearGold.getNumToString(), false, 3);
						
						getUpAni((int)globalGameData.payType.gold, clearGold.getAlphabetStr(), questGetupPoision.transform.position);
						
						remainTime = completeTime;
					}

					userQuestUpdate(i, remainTime, completeTime, questLv);
					
					questDataArray[i]["remainTime"].Value = remainTime.ToString();
				}
			}
			
			// The whole quest array is written back on every tick, even when no quest is active.
			strPath = "/DB/tables/user/quest";
			CDTables.instance.SetData(strPath.Substring(4), jsUserQuestData);
		}
	}
	
	/// <summary>
	/// Negative input counts as 0. Seconds are split into days, hours, minutes and seconds, and the
	/// first non-zero unit is shown with the unit below it. Example: 90061 returns "1d1h", 86400
	/// returns "1d0h", and 59 returns "59s".
	/// </summary>
	public string getStringTime5(int second) {
		if (second < 0) {
			second = 0;
		}
		int divideValue = 24 * 60 * 60;
		
		string timeStr;
		int day = second / divideValue;
		second -= day * divideValue;
		
		int hour = second / (60 * 60);
		second -= hour * (60 * 60);
		int minute = second / 60;
		second -= minute * 60;
		
		if (day > 0) {
			timeStr = string.Format("{0}d{1}h", day, hour);
		} else if (hour > 0) {
			timeStr = string.Format("{0}h{1}m", hour, minute);
		} else if (minute > 0) {
			timeStr = string.Format("{0}m{1}s", minute, second);
		} else {
			timeStr = string.Format("{0}s", second);
		}
			
		return timeStr;
	}
	
	/// <summary>
	/// Uses the same split and unit choice as getStringTime5, but the unit text comes from the
	/// stringMgr keys day, hour, min and sec. Example: 3725 gives 1 hour and 2 minutes.
	/// </summary>
	public string getStringTime4(int second) {
		if (second < 0) {
			second = 0;
		}
		int divideValue = 24 * 60 * 60;
		
		string timeStr;
		int day = second / divideValue;
		second -= day * divideValue;
		
		int hour = second / (60 * 60);
		second -= hour * (60 * 60);
		int minute = second / 60;
		second -= minute * 60;
		
		if (day > 0) {
			timeStr = string.Format("{0}{1}{2}{3}", day, stringMgr.instance.getJsonToStringData("day"), hour, stringMgr.instance.getJsonToStringData("hour"));
		} else if (hour > 0) {
			timeStr = string.Format("{0}{1}{2}{3}", hour, stringMgr.instance.getJsonToStringData("hour"), minute, stringMgr.instance.getJsonToStringData("min"));
		} else if (minute > 0) {
			timeStr = string.Format("{0}{1}{2}{3}", minute, stringMgr.instance.getJsonToStringData("min"), second, stringMgr.instance.getJsonToStringData("sec"));
		} else {
			timeStr = string.Format("{0}{1}", second, stringMgr.instance.getJsonToStringData("sec"));
		}
		
		return timeStr;
	}
	
	/// <summary>
	/// Hours do not wrap at 24 and are padded to at least two digits, so 90061 gives "25:01:01".
	/// </summary>
	public string getStringTime3(int second) {
		if (second < 0) {
			second = 0;
		}
		int hour = second / (60 * 60);
		second -= hour * (60 * 60);
		int minute = second / 60;
		second -= minute * 60;
		
		return string.Format("{0:00}:{1:00}:{2:00}", hour, minute, second);
	}
	
	/// <summary>
	/// Under one hour the result is mm:ss; from one hour up it is total minutes with an m suffix.
	/// Example: 754 gives "12:34" and 3725 gives "62m".
	/// </summary>
	public string getStringTime2(int second) {
		if (second < 0) {
			second = 0;
		}
		int hour = second / (60 * 60);
		second -= hour * (60 * 60);
		int minute = second / 60;
		second -= minute * 60;
		
		string timeStr = string.Empty;
		if (minute <= 999 && hour <= 0) {
			timeStr = string.Format("{0:00}:{1:00}", minute, second);
		} else {
			timeStr = string.Format("{0}m", hour*60 + minute);
		}
		
		return timeStr;
	}
	
	/// <summary>
	/// Each real second adds one to the stored lastConnectTime. LOCAL_SECOND is set to the value
	/// before the increment plus utcTime hours in seconds; with utcTime 2 that adds 7200.
	/// </summary>
	IEnumerator localCurrentTime() {
		string strPath = "/DB/tables/user/lastConnectTime";
		JSONNode jsonLastConnectTime = CDTables.instance.GetData(strPath.Substring(4));
		
		int timeValue = 0;
		string timeSave;
		while (true) {
			yield return new WaitForSeconds(1.0f);
			
			timeValue = jsonLastConnectTime.AsInt;
			jsonLastConnectTime.AsInt = timeValue + 1;
			LOCAL_SECOND = timeValue + utcTime * 3600;
			
			// Each event step runs its own check every second: step 2 calls
			// eventPopupCompleteCheck1, step 3 calls eventPopupCompleteCheck2, and step 4 calls
			// eventStep3Time.
			if (eventMgr.instance.currentEventStep == eventMgr.EEVENTSTEP.eventStep2) {
				eventPopupCompleteCheck1();
			}
			
			if (eventMgr.instance.currentEventStep == eventMgr.EEVENTSTEP.eventStep3) {
				eventPopupCompleteCheck2();
			}
			
			if (eventMgr.instance.currentEventStep == eventMgr.EEVENTSTEP.eventStep4) {
				eventStep3Time();
			}
			
			// This test uses the value before the increment, so the block runs whenever that
			// stored time is a multiple of 180. Then a battery level under 10 starts a 60-second
			// quit countdown, hot-time and event checks run, and lastConnectTimeUser gets that
			// time as a Unix-epoch DateTime shifted by nine hours and formatted by ToString.
			if (timeValue % 180 == 0) {
				float battery = GetBatteryLevel();
				if (battery < 10) {
					StartCoroutine(gameQuitStart(60));
				}
				hotTimeCheck();
				checkAllEvent();
				timeSave = new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc).AddSeconds(timeValue + (9 * 3600)).ToString ();
				CDTables.rootJson["tables"]["user"]["history"]["lastConnectTimeUser"] = timeSave;
			} 
		}
	}
	
	/// <summary>
	/// Shows the internetError notice with maintitleGo as its close callback, and sets endGame;
	/// maintitleGo clears endGame and loads the mainTitle scene.
	/// </summary>
	public void networkError() {
		string touchUIText = stringMgr.instance.getJsonToStringData("internetError");
		loadNoticePopupPrefab(touchUIText, new noticePopup.noticePopupClosed(maintitleGo));
		globalGameData.endGame = true;
	}
	
	public void maintitleGo() {
		globalGameData.endGame = false;
		UnityEngine.SceneManagement.SceneManager.LoadScene("mainTitle");
	}
	
	public void gameQuit() {
		Application.Quit();
	}
	
	/// <summary>
	/// Counts down once per real second, showing the batteryFail text formatted with the seconds
	/// left. The first message shows sec - 1 because the decrement comes first. The file is saved
	/// when 2 seconds remain, and gameQuit is called at 0.
	/// </summary>
	IEnumerator gameQuitStart(int sec) {
		int end = sec;
		string msg = string.Format(stringMgr.instance.getJsonToStringData("batteryFail"), sec);
		while (true) {
			yield return new WaitForSeconds(1.0f);
			end--;
			msg = string.Format(stringMgr.instance.getJsonToStringData("batteryFail"), end);
			systemMessage(msg, 1.0f);
			if (end == 2) {
				fileMgr.instance.fileSave();
			}
			if (end <= 0) {
				gameQuit();
			}
		}
	}
	
	// 동료 정보 찾을때 DB 배열 순서와 동료 이름순이 맞지 않기때문에 만듬 
	public JSONNode findMyFellowInfo(string fellowName) {
		// Linear search on each entry's prefab field; it returns the first matching entry node
		// itself, or null if none matches. fellowName must not be null.
		JSONNode returnValue = null;
		string strPath;
		strPath = "/DB/tables/user/fellowInfo/fellowList";
		JSONNode jsonData = CDTables.instance.GetData(strPath.Substring(4));
		JSONArray tempArray = jsonData.AsArray;
		
		for (int i = 0; i < tempArray.Count; i++) {
			string nameTemp = tempArray[i]["prefab"].Value;
			
			if (fellowName.Equals(nameTemp)) {
				returnValue = tempArray[i];
				break;
			}
		}
		return returnValue;
	}
	
	// 동료 정보 찾을때 DB 배열 순서와 동료 이름순이 맞지 않기때문에 만듬 
	public FellowObj getMyFellowObj(string fellowName) {
		// Same search as findMyFellowInfo, but entries without a prefab key are skipped. A match
		// is copied into a new FellowObj with level, upgradeValue, grade and combat read as ints,
		// and no match returns null.
		string strPath = "/DB/tables/user/fellowInfo/fellowList";
		JSONNode jsonData = CDTables.instance.GetData(strPath.Substring(4));
		JSONArray tempArray = jsonData.AsArray;
		
		for (int i = 0; i < tempArray.Count; i++) {
			JSONClass tmpObj = tempArray[i] as JSONClass;
			
			if (!tmpObj.ContainsKey("prefab")) {
				continue;	
			}
			string nameTemp = tmpObj["prefab"].Value;
			
			if (fellowName.Equals(nameTemp)) {
				return new FellowObj() {	prefab		=	nameTemp,
											level		=	tempArray[i]["level"].AsInt, 
											upgradeValue=	tempArray[i]["upgradeValue"].AsInt, 
											grade		=	tempArray[i]["grade"].AsInt, 
											combat		=	tempArray[i]["combat"].AsInt };
			}
		}
		return null;
	}
	
	/// <summary>
	/// Grades 1 to 6 map to C, B, A, S, R and U, each wrapped in a bracketed hex colour code with a
	/// trailing [ffffff] that NGUI labels read as colour markup. Any other grade gives an empty
	/// string. The label is set only when one is given, and the string is returned either way.
	/// </summary>
	public string setCharacterGradeText(UILabel text, int grade) {
		string tempStr;
		switch (grade) {
		case 1	:	tempStr = "[ebebeb]" + "C" + "[ffffff]"; break;
		case 2	:	tempStr = "[ff6464]" + "B" + "[ffffff]"; break;
		case 3	:	tempStr = "[668eff]" + "A" + "[ffffff]"; break;
		case 4	:	tempStr = "[ff57c2]" + "S" + "[ffffff]"; break;
		case 5	:	tempStr = "[ff7d2e]" + "R" + "[ffffff]"; break;
		case 6	:	tempStr = "[ffde00]" + "U" + "[ffffff]"; break;
		default	: 	tempStr = string.Empty; break;
		}
		if (text != null) {
			text.text = tempStr;
		}
		return tempStr;
	}
	
	/// <summary>
	/// Sets a matching background and edge frame sprite for grades 1 to 6. Any other grade leaves
	/// both sprites as they were; for known grades both sprites must be non-null.
	/// </summary>
	public void setCharacterGradeFrameImg(int grade, UISprite iconBgName, UISprite iconEdgeName) {
		switch (grade) {
		case 1	: 	iconBgName.spriteName = "Photo-Frame00_c"; iconEdgeName.spriteName = "Photo-Frame01_c"; break;
		case 2	:	iconBgName.spriteName = "Photo-Frame00_b"; iconEdgeName.spriteName = "Photo-Frame01_b"; break;
		case 3	:	iconBgName.spriteName = "Photo-Frame00_a"; iconEdgeName.spriteName = "Photo-Frame01_a"; break;
		case 4	:	iconBgName.spriteName = "Photo-Frame00_s"; iconEdgeName.spriteName = "Photo-Frame01_s"; break;
		case 5	:	iconBgName.spriteName = "Photo-Frame00_r"; iconEdgeName.spriteName = "Photo-Frame01_r"; break;
		case 6	:	iconBgName.spriteName = "Photo-Frame00_u"; iconEdgeName.spriteName = "Photo-Frame01_u"; break;
		}
	}
	
	/// <summary>
	/// Uniform scale by name: the six listed bosses get 40, player gets 60 and every other name 50.
	/// In a saint dungeon every name gets 25, overriding the name rule.
	/// </summary>
	public Vector3 getCharacterSize(string name) {
		Vector3 getSize = new Vector3();
		if (name.Equals("boss8") || 
			name.Equals("boss23") || 
			name.Equals("boss28") || 
			name.Equals("boss29") || 
			name.Equals("boss1001") || 
			name.Equals("boss1002")) {
			getSize.Set(40, 40, 40);
		} else if (name.Equals("player")) {
			getSize.Set(60, 60, 60);
		} else {
			getSize.Set(50, 50, 50);
		}
		
		if (dungeonManager.instance._isSaintDungeon) {
			getSize.Set(25, 25, 25);	
		}
		
		return getSize;
	} 
	
	/// <summary>
	/// Saint info sizes: boss1000 gets 70, boss1001 gets 50 and every other name 60;
	/// getCharacterSize_Saint below uses 80 for boss1000 and 60 for everything else.
	/// </summary>
	public Vector3 getCharacterSize_SaintInfo(string name) {
		Vector3 getSize = new Vector3();
		if (name.Equals("boss1000")) {
			getSize.Set(70, 70, 70);
		} else if (name.Equals("boss1001")) {
			getSize.Set(50, 50, 50);
		} else {
			getSize.Set(60, 60, 60);
		}
		
		return getSize;
	}
	
	public Vector3 getCharacterSize_Saint(string name) {
		Vector3 getSize = new Vector3();
		if (name.Equals("boss1000")) {
			getSize.Set(80, 80, 80);
		} else {
			getSize.Set(60, 60, 60);
		}
		
		return getSize;
	}
	
	/// <summary>
	/// Event steps 1 to 4 load prefab/popup/eventPopup0 to eventPopup3. Any other step shows the
	/// eventHelp2 message for 3 seconds instead, with 5 used only as a marker for that case. A
	/// missing prefab returns without doing anything.
	/// </summary>
	public void loadEventPopup() {
		eventMgr.EEVENTSTEP currentStep = eventMgr.instance.currentEventStep;
		int popupIndex = 0;
		switch (currentStep) { 
		case eventMgr.EEVENTSTEP.eventStep1 : popupIndex = 0; break;
		case eventMgr.EEVENTSTEP.eventStep2 : popupIndex = 1; break;
		case eventMgr.EEVENTSTEP.eventStep3 : popupIndex = 2; break;
		case eventMgr.EEVENTSTEP.eventStep4 : popupIndex = 3; break;
		default : popupIndex = 5; break;
		}
		
		if (popupIndex == 5) {			
			systemMessage(stringMgr.instance.getJsonToStringData("eventHelp2"), 3.0f);
			return;
		}
		string prefabName = string.Format("eventPopup{0}", popupIndex);
		GameObject popupPrefab = Resources.Load("prefab/popup/" + prefabName) as GameObject;
		if (popupPrefab == null) {
			return;
		}
		Vector3 position = GameObject.Find("/root/UI Root/doorPoision").transform.position;
		// The popup is created at doorPoision and parented under /root. It is renamed to its
		// prefab name in place of the clone name, and its remainTime child is kept in
		// eventRemainTimeTr before the event new icon is hidden.
		GameObject itemObj = Instantiate(popupPrefab, position, Quaternion.identity);
		itemObj.transform.parent = GameObject.Find("/root").transform;
		itemObj.transform.name = prefabName;
		eventRemainTimeTr = itemObj.transform.FindChild("remainTime");
		eventNewIcon.SetActive(false);
	}
}
