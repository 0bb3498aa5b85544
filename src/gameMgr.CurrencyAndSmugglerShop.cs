/*
 * Adds to and takes from the player's currencies held in the CDTables JSON user tree, keeps short
 * balance logs for each currency, drives the touch fever gauge, and builds and shows the smuggler
 * shop stock. payRise and payment read a balance from tables/user, write the new value back as a
 * string, call the matching user…Update refresher and then payLog, which appends the resulting
 * balance under history/payLogRenew. Fever state lives in the shared globalGameData.feverValue:
 * feverValueAdd raises it and restarts the feverIng coroutine, which decays it and sets the fever
 * step. setSmugglerShopUpdate rolls new stock and an end time into history/smugglerShop, and
 * smugglerShopInitStart then draws that list into the open popup through smugglerShopInit.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine.UI;
using DMSimpleJSON;

public partial class gameMgr : MonoBehaviour {

	/// <summary>
	/// Credits value to the currency named by type; for gold it parses goldValue as numUnitAlphabet
	/// and ignores value. If msg is set, the pay message is shown after delay. It returns false
	/// only for a type with no case; then nothing is written or logged, though the message may
	/// already have been shown.
	/// </summary>
	public bool payRise(globalGameData.payType type, long value, string goldValue = "", bool msg = false, int delay = 3)
	{
		string userPath = "/DB/tables/user";
		// "/DB/tables/user".Substring(4) is "tables/user", so GetData receives the path without
		// the leading "/DB/"; every lookup in this file uses the same trick.
		JSONNode userNode = CDTables.instance.GetData(userPath.Substring(4));

		numUnitAlphabet saveGold = new numUnitAlphabet();
		numUnitAlphabet nowGold = new numUnitAlphabet(userNode["gold"].Value);
		int nowCash = userNode["cash"].AsInt;
		long nowMapae = userNode["mapae"].AsLong;
		// highMapae comes from the root tree under user/history rather than from userNode, and it
		// is read with AsInt into a long.
		long highMapae = CDTables.rootJson["tables"]["user"]["history"]["highMapae"].AsInt;
		long nowMileage = userNode["mileage"].AsLong;
		long nowSoulStone = userNode["soulStone"].AsLong;
		int nowJungsu = userNode["jungsu"].AsInt;

		int saveCash = 0;
		long saveMapae = 0;
		long saveMileage = 0;
		long savehighMapae = 0;
		long saveSoulStone = 0;

		// 2017.09.27
		// 소울스톤 지급시 이벤트 진행에 따라서 소울스톤 지급 갯수 변경되는 부분 수정 
		// Doubled before the message, so the message shows the soul stones added.
		if (type == globalGameData.payType.soulStone &&
		    eventMgr.instance.currentEventStep == eventMgr.EEVENTSTEP.eventStep2 && 
		    eventMgr.instance.eventStep1Day == 2) 
		{
			value = value*2;
		}

		// 결제창 텍스트 표현 효과
		if(msg)	{
			
			// Non-gold messages show the raw number, while gold shows goldValue in its
			// alphabet-unit form, because value plays no part for gold.
			string strValue = value.ToString();
			if(type == globalGameData.payType.gold)
			{
				numUnitAlphabet tempSaveGold = new numUnitAlphabet(goldValue);
				strValue = tempSaveGold.getAlphabetStr();
			}
			
			payTakeMessage(type, strValue, delay);
		}
		
		switch(type)
		{
			case globalGameData.payType.gold:
				numUnitAlphabet addValue = new numUnitAlphabet(goldValue);
				saveGold = nowGold + addValue;
				userNode["gold"] = saveGold.getNumToString();

				userGoldUpdate();
				break;
			
			case globalGameData.payType.cash:
				// cash is kept as an int, so the long amount is cast down before it is added.
				saveCash = nowCash + (int)value;
				userNode["cash"] = saveCash.ToString();

				userCashUpdate();
				break;

			case globalGameData.payType.mapae:
				saveMapae = nowMapae + value;
				userNode["mapae"] = saveMapae.ToString();

				userMapaeUpdate();
				break;

			case globalGameData.payType.highMapae:
				savehighMapae = highMapae + value;
				userNode["history"]["highMapae"] = savehighMapae.ToString();

				userHighMapaeUpdate();
				break;

			// mileage, soulStone and jungsu are stored here without a UI refresh call.
			case globalGameData.payType.mileage:
				saveMileage = nowMileage + value;
				userNode["mileage"] = saveMileage.ToString();
				break;

			case globalGameData.payType.soulStone:
				saveSoulStone = nowSoulStone + value;
				userNode["soulStone"] = saveSoulStone.ToString();

				// 이벤트 2017 ~번 같은 경우 일반 소울스톤을 얻어도 
				// 이벤트 소울스톤이 증가할 수 있도록 처리함 2017.10.26
				if(globalGameData.gameEventType == globalGameData.eventType.halloween2017 ||
				   globalGameData.gameEventType == globalGameData.eventType.christmas2017 ||
				   globalGameData.gameEventType == globalGameData.eventType.firstSnow2017 ||
				   globalGameData.gameEventType == globalGameData.eventType.event2018)
				{
					// While one of these events runs, each soul stone credit also adds exactly 1
					// to eventPay, whatever value was; saveCash only serves as a scratch int here.
					saveCash = CDTables.rootJson["tables"]["user"]["history"]["eventPay"].AsInt + 1;
					CDTables.rootJson["tables"]["user"]["history"]["eventPay"].AsInt = saveCash;
					
					userEventPayUpdate();
					
					// The +1 pop-up plays at the portal's damage effect point only while the enemy
					// portal object exists.
					if(enemyPotalObj)
					{
						getUpAni((int)globalGameData.payType.eventType, "1", enemyPotalObj._damageEffectTransform.position);
					}
				}
				break;

			case globalGameData.payType.jungsu:
				saveCash = nowJungsu + (int)value;
				userNode["jungsu"] = saveCash.ToString();
				break;

			case globalGameData.payType.exp:				
				long nowExp = userNode["player"]["exp"].AsLong;
				long saveExp = nowExp + value;
				userNode["player"]["exp"].AsLong = saveExp;

				userLevelUpdate();
				break;
			case globalGameData.payType.cfBoost:
				// cfBoost and exp have no case in payLog, so like gold these credits leave no log
				// entry.
				cfBoostCountUp((int)value);
				break;
			case globalGameData.payType.eventType:
				saveCash = CDTables.rootJson["tables"]["user"]["history"]["eventPay"].AsInt + (int)value;
				CDTables.rootJson["tables"]["user"]["history"]["eventPay"].AsInt = saveCash;
				
				userEventPayUpdate();
				break;
			default:
				return false;
		}

		// This runs after the write, so the log records the balance after the change.
		payLog(type);

		return true;
	}

	/// <summary>
	/// Takes value (or goldValue for gold) from the currency named by type. On a shortfall it shows
	/// that currency's "…Fail" string for 1 second and returns false before anything is written, so
	/// a purchase should go through only on true. Types with no case here, such as exp or cfBoost,
	/// return false.
	/// </summary>
	public bool payment(globalGameData.payType type, int value, string goldValue, resultDelegate resultDelegateFn = null)
	{
		string userPath = "/DB/tables/user";
		JSONNode userNode = CDTables.instance.GetData(userPath.Substring(4));

		numUnitAlphabet saveGold = new numUnitAlphabet();
		numUnitAlphabet nowGold = new numUnitAlphabet(userNode["gold"].Value);
		int nowCash = userNode["cash"].AsInt;
		long nowMapae = userNode["mapae"].AsLong;
		long highMapae = userNode["history"]["highMapae"].AsLong;
		long nowMileage = userNode["mileage"].AsLong;
		long nowSoulStone = userNode["soulStone"].AsLong;
		int nowJungsu = userNode["jungsu"].AsInt;
		
		int saveCash = 0;
		long saveMapae = 0;
		long saveMileage = 0;
		long savehighMapae = 0;
		long saveSoulStone = 0;

		switch(type)
		{
		case globalGameData.payType.gold:
			numUnitAlphabet payValue = new numUnitAlphabet(goldValue);
			saveGold = nowGold - payValue;

			// The difference stops at zero, so a zero is a shortfall only when the price is above
			// the gold held; paying exactly the gold held leaves 0.
			if(saveGold.IsZero() && !(payValue - nowGold).IsZero())
			{
				string message = stringMgr.instance.getJsonToStringData("goldFail");
				systemMessage(message, 1f);
				return false;
			}
			
			userNode["gold"] = saveGold.getNumToString();
			
			userGoldUpdate();
			break;
			
		case globalGameData.payType.cash:
			// Example: 100 cash with value 150 gives -50, so the payment is refused and cash stays
			// 100; with value 100 cash ends at exactly 0 and the payment succeeds.
			saveCash = nowCash - value;
			if(saveCash < 0) {
				string message = stringMgr.instance.getJsonToStringData("cashFail");
				systemMessage(message, 1f);
				return false;
			}

			userNode["cash"] = saveCash.ToString();
			userCashUpdate();
			break;
			
		case globalGameData.payType.mapae:
			saveMapae = nowMapae - value;
			if(saveMapae < 0) {
				string message = stringMgr.instance.getJsonToStringData("mapaeFail");
				systemMessage(message, 1f);
				return false;
			}

			userNode["mapae"] = saveMapae.ToString();
			userMapaeUpdate();
			break;

		case globalGameData.payType.highMapae:
			savehighMapae = highMapae - value;
			if(savehighMapae < 0) {
				string message = stringMgr.instance.getJsonToStringData("highMapaeFail");
				systemMessage(message, 1f);
				return false;
			}
			
			userNode["history"]["highMapae"] = savehighMapae.ToString();
			userHighMapaeUpdate();
			break;
			
		// The mileage, soul stone and jungsu branches store the new balance without calling a UI
		// refresher.
		case globalGameData.payType.mileage:
			saveMileage = nowMileage - value;
			if(saveMileage < 0)	{
				string message = stringMgr.instance.getJsonToStringData("mileageFail");
				systemMessage(message, 1f);
				return false;
			}
			
			userNode["mileage"] = saveMileage.ToString();
			break;
			
		case globalGameData.payType.soulStone:
			saveSoulStone = nowSoulStone - value;
			if(saveSoulStone < 0) {
				string message = stringMgr.instance.getJsonToStringData("soulStoneFail");
				systemMessage(message, 1f);
				return false;
			}
			
			userNode["soulStone"] = saveSoulStone.ToString();
			break;
			
		case globalGameData.payType.jungsu:
			saveCash = nowJungsu - value;
			if(saveCash < 0) {
				string message = stringMgr.instance.getJsonToStringData("jungsuFail");
				systemMessage(message, 1f);
				return false;
			}
			
			userNode["jungsu"] = saveCash.ToString();
			break;

		case globalGameData.payType.eventType:			
			// eventPay lives under user/history in the root tree, not directly in userNode.
			int nowPayValue = CDTables.rootJson["tables"]["user"]["history"]["eventPay"].AsInt;
			saveCash = nowPayValue - value;
			if(saveCash < 0) {
				string message = stringMgr.instance.getJsonToStringData("eventPayFail");
				systemMessage(message, 1f);
				return false;
			}
			
			CDTables.rootJson["tables"]["user"]["history"]["eventPay"].AsInt = saveCash;
			
			userEventPayUpdate();
			break;

		default:
			return false;
		}

		payLog(type);

		return true;
	}

	/// <summary>
	/// Appends {time, balance} to history/payLogRenew under the currency's key. Gold, exp and
	/// cfBoost have no case, so nothing is recorded for them. The time is the stored
	/// lastConnectTimeUser value, not a fresh clock read.
	/// </summary>
	private void payLog(globalGameData.payType type)
	{
		// 금액결제에 대한 기록은 서버에서 확인받을 필요가 없어서 Local 저장만 하도록 함.
		JSONClass sData = new JSONClass();
		sData["time"] = CDTables.rootJson["tables"]["user"]["history"]["lastConnectTimeUser"].Value;

		switch(type)
		{
		case globalGameData.payType.cash:		
			JSONArray cashArr = CDTables.rootJson["tables"]["user"]["history"]["payLogRenew"]["cash"].AsArray;
			sData["cash"].AsInt = CDTables.rootJson["tables"]["user"]["cash"].AsInt;
			
			// At most one entry is dropped per call, so the cash log holds up to 6 entries. At 6,
			// the oldest is removed and the new one brings it back to 6; at 5 or fewer the log
			// just grows by one.
			if(cashArr.Count > 5)
			{
				cashArr.Remove(0);
			}
			
			cashArr.Add(sData);
			break;

		case globalGameData.payType.mapae:
			JSONArray mapaeArr = CDTables.rootJson["tables"]["user"]["history"]["payLogRenew"]["mapae"].AsArray;
			sData["mapae"].AsInt = CDTables.rootJson["tables"]["user"]["mapae"].AsInt;
			
			// Same trim with a limit of 3, so the mapae, mileage, highMapae, jungsu and eventPay
			// logs hold up to 4 entries each.
			if(mapaeArr.Count > 3)
			{
				mapaeArr.Remove(0);
			}
			
			mapaeArr.Add(sData);
			break;

		case globalGameData.payType.mileage:
			JSONArray mileageArr = CDTables.rootJson["tables"]["user"]["history"]["payLogRenew"]["mileage"].AsArray;
			sData["mileage"].AsInt = CDTables.rootJson["tables"]["user"]["mileage"].AsInt;
			
			if(mileageArr.Count > 3)
			{
				mileageArr.Remove(0);
			}
			
			mileageArr.Add(sData);
			break;

		case globalGameData.payType.highMapae:
			JSONArray highMapaeArr = CDTables.rootJson["tables"]["user"]["history"]["payLogRenew"]["highMapae"].AsArray;
			sData["highMapae"].AsInt = CDTables.rootJson["tables"]["user"]["history"]["highMapae"].AsInt;
			
			if(highMapaeArr.Count > 3)
			{
				highMapaeArr.Remove(0);
			}
			
			highMapaeArr.Add(sData);
			break;

		case globalGameData.payType.jungsu:
			JSONArray jungsuArr = CDTables.rootJson["tables"]["user"]["history"]["payLogRenew"]["jungsu"].AsArray;
			sData["jungsu"].AsInt = CDTables.rootJson["tables"]["user"]["jungsu"].AsInt;
			
			if(jungsuArr.Count > 3)
			{
				jungsuArr.Remove(0);
			}
			
			jungsuArr.Add(sData);
			break;

		case globalGameData.payType.eventType:
			JSONArray eventPayArr = CDTables.rootJson["tables"]["user"]["history"]["payLogRenew"]["eventPay"].AsArray;
			sData["eventPay"].AsInt = CDTables.rootJson["tables"]["user"]["history"]["eventPay"].AsInt;

			if(eventPayArr.Count > 3)
			{
				eventPayArr.Remove(0);
			}

			eventPayArr.Add(sData);
			break;

		case globalGameData.payType.soulStone:
			JSONArray soulStoneArr = CDTables.rootJson["tables"]["user"]["history"]["payLogRenew"]["soulStone"].AsArray;
			sData["soulStone"].AsInt = CDTables.rootJson["tables"]["user"]["soulStone"].AsInt;
			
			// The soul stone log is the shortest and holds up to 3 entries.
			if(soulStoneArr.Count > 2)
			{
				soulStoneArr.Remove(0);
			}
			
			soulStoneArr.Add(sData);
			break;
		}
	}

	/// <summary>
	/// Spends count soul stones in the root tree and refreshes the gargoyle skill counter. It
	/// checks only that the stored count is above zero before subtracting count and writing the
	/// result; otherwise it returns false and changes nothing.
	/// </summary>
	public bool souleStoneCount(int count)
	{
		int nowCount = CDTables.rootJson["tables"]["user"]["soulStone"].AsInt;

		if(nowCount <= 0) {
			return false;
		}

		nowCount -= count;
		CDTables.rootJson["tables"]["user"]["soulStone"].AsInt = nowCount;
		
		updateSouleStoneCount();
		
		return true;
	}

	/// <summary>
	/// Writes the stored soul stone count into the countLabel under the gargoyle skill button and
	/// makes that label visible. It returns quietly when the button is not in the scene.
	/// </summary>
	public void updateSouleStoneCount()
	{
		int nowCount = CDTables.rootJson["tables"]["user"]["soulStone"].AsInt;
		
		string rootUIName = "UI Root";
		
		//	Main Resolutionel Portreit Support
		if(resolutionelusPortrait)
		{
			// In portrait layout the UI hangs under "UI Root_width", so the root name in the
			// search path changes.
			rootUIName = "UI Root_width";
		}
		
		string findPath = string.Format("/root/{0}/uiCamera/main/ui/skillBtn", rootUIName);
		string gargoylePath = string.Format("{0}/skillGargoyle", findPath);
		
		GameObject findObj = GameObject.Find(gargoylePath);
		
		if(findObj == null) {
			return;
		}
		
		Transform countTr = findObj.transform.FindChild("countLabel");
		UILabel countLabel = countTr.GetComponent<UILabel>();
		
		countLabel.text = nowCount.ToString();
		
		countTr.gameObject.SetActive(true);
	}

	public void achievementTouchClick()
	{
		// Counts one touch, caps the total at 200,000,000 so it stays well below the int limit
		// used by AsInt, mirrors it into achievementTotalTouchCountJs, then lets achievementMgr
		// check the touch achievements.
		++achievementTotalTouchCount;
		
		if(achievementTotalTouchCount > 200000000)
		{
			achievementTotalTouchCount = 200000000;
		}
		
		achievementTotalTouchCountJs.AsInt = achievementTotalTouchCount;

		achievementMgr.instance.touchAchievmentCheck(achievementTotalTouchCount);
	}

	public void attackAllMonster()
	{
		// Hits every pooled character with playerDamage as a user click, except characters of the
		// enemy portal type, which are skipped.
		for(int i=0; i<monsterPool.Count; ++i)
		{
			characterCtrl character = monsterPool[i].GetComponent<characterCtrl>();

			if(character._cType == characterCtrl.ECHARACTERTYPE.enemyPotal)
			{
				continue;
			}

			character.userClieckUnderAttack(playerDamage);
		}
	}

	public void feverValueAdd()
	{
		// A fever of zero or less means feverIng has ended or is about to end, because it exits
		// once the value drops below zero. The coroutine is stopped by name before it is started
		// again, so two copies never run when the value is exactly 0 while the old one is still
		// alive.
		if(globalGameData.feverValue <= 0.0f)
		{		
			StopCoroutine("feverIng");
			StartCoroutine("feverIng");
		}

		// Example: value 95, oneTouchValue 10 and feverMax 100 give 105, which is capped at 100.
		globalGameData.feverValue += globalGameData.oneTouchValue;
		
		if(globalGameData.feverValue > globalGameData.feverMax)
		{
			globalGameData.feverValue = globalGameData.feverMax;
		}
	}

	/// <summary>
	/// On each tick, about every 0.05 s, it redraws the slider as value/feverMax and maps the value
	/// to a step from 0 to 4. It tells the player character when the step changes, then subtracts
	/// timeDropValue, and it ends once the value falls below zero.
	/// </summary>
	private IEnumerator feverIng()
	{
		Vector3 pos = new Vector3(0.0f, 0.0f, 0.0f);
		globalGameData.feverCurrentStep = 0;
		globalGameData.feverPrevStep = 0;

		while(true)
		{
			yield return new WaitForSeconds(0.05f);

			feverSlider.value = globalGameData.feverValue / globalGameData.feverMax;
			pos = new Vector3(200 * feverSlider.value, 0.0f, 0.0f);
			
			// Thresholds are tested from the highest down, so the highest one reached wins. Step 4
			// shows the costume-boosted percent from getCostumFeverAddPer, the lower steps show
			// fixed percents, and the label moves from white toward deeper red as the step rises.
			if(globalGameData.feverValue >= globalGameData.fourStepValue)
			{
				globalGameData.feverCurrentStep = 4;
				feverLabel.text = string.Format("{0}%", getCostumFeverAddPer());
				feverLabel.color = new Color(1f, 0f, 0f);
			}
			else if(globalGameData.feverValue >= globalGameData.threeStepValue)
			{
				globalGameData.feverCurrentStep = 3;
				feverLabel.text = string.Format("{0}%", globalGameData.threeStepAttackPer);
				feverLabel.color = new Color(1f, 0.2f, 0.2f);
			}	
			else if(globalGameData.feverValue >= globalGameData.twoStepValue)
			{
				globalGameData.feverCurrentStep = 2;
				feverLabel.text = string.Format("{0}%", globalGameData.twoStepAttackPer);
				feverLabel.color = new Color(1f, 0.5f, 0.5f);
			}	
			else if(globalGameData.feverValue >= globalGameData.oneStepValue)	
			{
				globalGameData.feverCurrentStep = 1;
				feverLabel.text = string.Format("{0}%", globalGameData.oneStepAttackPer);
				feverLabel.color = new Color(1f, 0.7f, 0.7f);
			}
			else
			{
				globalGameData.feverCurrentStep = 0;
				feverLabel.text = "0%";
				feverLabel.color = new Color(1f, 1f, 1f);
			}

			// Animation and damage are refreshed only when the step changes, not on every tick.
			if(globalGameData.feverPrevStep != globalGameData.feverCurrentStep)
			{
				if(playerCharacterObj)
				{
					playerCharacterObj.setFeverAni(globalGameData.feverCurrentStep);
					playerCharacterObj.damageUpdate();
				}
				else
				{
					// 포탈이 파괴되었을 경우 푸시가 있거나 다음 게임을 진행하면 피버타임 게이지를 초기상태로 업데이트 해준다.
					globalGameData.feverValue = 0;
				}

				globalGameData.feverPrevStep = globalGameData.feverCurrentStep;
			}
			
			// With no touches arriving, the value falls by roughly 20 times timeDropValue per
			// second.
			globalGameData.feverValue -= globalGameData.timeDropValue;
			
			// A value that lands on exactly 0 keeps the loop alive; only going below zero clamps
			// it, switches fever off on the player and ends the coroutine.
			if(globalGameData.feverValue < 0.0f)
			{
				globalGameData.feverValue = 0.0f;

				if(playerCharacterObj)
				{
					playerCharacterObj.setFeverActive(false);
				}

				yield break;
			}
		}
	}

	/// <summary>
	/// Counts the cartoonNormalDungeon entries whose costumeBuy is true and stores the total as
	/// player/costumBuyCount, which getCostumFeverAddPer reads. The step 4 fever bonus reflects a
	/// costume purchase only after this runs.
	/// </summary>
	private void checkBouCostumCount()
	{
		// 스케치 보스 < 전체 구매 갯수 카운트 >
		string userPath = "/DB/tables/user/cartoonNormalDungeon";
		JSONNode userNode = CDTables.instance.GetData(userPath.Substring(4));

		JSONClass castNode = userNode as JSONClass;

		int buyCount = 0;
		for(int i=0; i<castNode.Count; ++i)
		{
			string key = castNode.GetKey(i);

			// The null check skips dungeon entries that have no costumeBuy field.
			if(castNode[key]["costumeBuy"] != null && castNode[key]["costumeBuy"].AsBool)
			{
				++buyCount;
			}
		}

		CDTables.rootJson["tables"]["user"]["player"]["costumBuyCount"].AsInt = buyCount;
	}

	/// <summary>
	/// Returns true when the dungeon tied to cosIndex has costumeBuy set; the five listed dungeon
	/// keys map to costume indexes 100 to 104.
	/// </summary>
	public bool checkBouCostum(int cosIndex)
	{
		// 스케치 보스 < 전체 구매 갯수 카운트 >
		bool result = false;

		string userPath = "/DB/tables/user/cartoonNormalDungeon";
		JSONNode userNode = CDTables.instance.GetData(userPath.Substring(4));
		
		JSONClass castNode = userNode as JSONClass;

		for(int i=0; i<castNode.Count; ++i)
		{
			string key = castNode.GetKey(i);
			
			if(castNode[key]["costumeBuy"] != null && castNode[key]["costumeBuy"].AsBool)
			{
				int index = 0;

				// Keys that are not listed keep index 0, so a cosIndex of 0 would match any bought
				// dungeon with another key.
				switch(key)
				{
				case "animalDungeon":
					index = 100;
					break;

				case "religiousBodyDungeon":
					index = 101;
					break;

				case "indieDungeon":
					index = 102;
					break;
				case "driftingDungeon":
					index = 103;
					break;
				case "hsiYuChiDungeon":
					index = 104;
					break;
				}

				if(cosIndex == index)
				{
					result = true;
					break;
				}
			}
		}

		return result;
	}

	/// <summary>
	/// Example: fourStepAttackPer 50, feverCostumAddPer 5 and 3 bought costumes give 50 + 5 * 3 =
	/// 65. The count is the one last stored by checkBouCostumCount.
	/// </summary>
	public float getCostumFeverAddPer()
	{
		float result = 0.0f;

		int count = CDTables.rootJson["tables"]["user"]["player"]["costumBuyCount"].AsInt;

		result = globalGameData.fourStepAttackPer + (globalGameData.feverCostumAddPer * count);

		return result;
	}

	/// <summary>
	/// Rolls new stock into history/smugglerShop/smugglerShopList. Slots 0 and 1 get two different
	/// random grade 4 fellows, slot 2 gets a mileage bundle, a jungsu bundle or a relic, and each
	/// later slot gets a relic. It then sets shopUpdateEndTime and calls requsetSetUserData.
	/// </summary>
	public void setSmugglerShopUpdate(int remainTime = 0)
	{
		List<string> fellowPrefabList = new List<string>();
		List<string> shopFellowList = new List<string>();

		List<int> relicIndexList = new List<int>();
		List<int> shopRelicList = new List<int>();

		string path = "/DB/baseStateFellowList/arrayFellow";
		JSONNode fellowNode = CDTables.instance.GetData(path.Substring(4));
		JSONClass castFellowNode = fellowNode as JSONClass;

		path = "/DB/relicInfo/relicArray";
		JSONNode relicNode = CDTables.instance.GetData(path.Substring(4));
		JSONArray castRelicNode = relicNode.AsArray;
		
		path = "/DB/playData/smugglerShop";
		JSONNode smugglerShopNode = CDTables.instance.GetData(path.Substring(4));

		int grade = 0;
		int prefabIndex = 0;

		string prefab = string.Empty;
		string numberOnly = string.Empty;

		// 피버코스튬을 제외 ( 지역번호가 다른 것 들은 왼쪽 1개에 숫자 영어만 붙어 있다 )
		// 캐릭터중에 피버코스튬 4성캐릭을 판별하여 off한다.
		for(int i=0; i<castFellowNode.Count; ++i)
		{
			prefab = castFellowNode.GetKey(i);
			// Removes letters, '|', '.' and spaces from the key, leaving its digits: "fellow12"
			// gives "12". If nothing parses, TryParse sets prefabIndex to 0, which passes the
			// below-1000 test.
			numberOnly = Regex.Replace(prefab, "[a-z|A-Z|.| ]", string.Empty);
			int.TryParse(numberOnly, out prefabIndex);
			
			grade = castFellowNode[i]["grade"].AsInt;

			if(grade == 4 && prefabIndex < 1000)
			{
				fellowPrefabList.Add(castFellowNode.GetKey(i));
			}
		}

		int rand = 0;
		string pickedFellow = string.Empty;

		// Each pick is removed from the list, which keeps the two fellows distinct. This needs at
		// least two candidates, because Random.Range(0, 0) returns 0 and indexing an empty list
		// throws.
		for(int i=0; i<2; ++i)
		{
			rand = UnityEngine.Random.Range(0, fellowPrefabList.Count);
			pickedFellow = fellowPrefabList[rand];
			
			fellowPrefabList.Remove(pickedFellow);
			shopFellowList.Add(pickedFellow);
		}
		
		// 유물은 1~n 스마글러가 false 가능한 항목을 list 에 담는다.
		for(int i=0; i<castRelicNode.Count; ++i)
		{
			int value = castRelicNode[i]["smugglerValue"].AsInt;

			if(value > 0)
			{
				relicIndexList.Add(i);
			}
		}

		int pickedRelic = 0;

		// Four distinct relics with smugglerValue above 0 are drawn the same way, so at least four
		// such relics must exist. shopRelicSlot hands them out in order, so no more than four
		// relic slots can be filled from slot 2 onward.
		for(int i=0; i<4; ++i)
		{
			rand = UnityEngine.Random.Range(0, relicIndexList.Count);
			pickedRelic = relicIndexList[rand];
			
			relicIndexList.Remove(pickedRelic);
			shopRelicList.Add(pickedRelic);
		}
		
		path = "/DB/tables/user/history/smugglerShop/smugglerShopList";
		JSONNode userSmugglerShopNode = CDTables.instance.GetData(path.Substring(4));
		JSONArray castUserSmugglerShopNode = userSmugglerShopNode.AsArray;

		int shopRelicSlot = 0;
		
		for(int i=0; i<castUserSmugglerShopNode.Count; ++i)
		{
			castUserSmugglerShopNode[i]["prefab"].Value = " ";

			if(i < 2)
			{
				string fellowPrefab = shopFellowList[i];
				
				// An empty key falls back to "enemy1" as the icon sprite name.
				if(fellowPrefab == string.Empty || fellowPrefab.Length == 0)
				{
					fellowPrefab = "enemy1";
				}

				castUserSmugglerShopNode[i]["type"].AsInt = 0;

				castUserSmugglerShopNode[i]["payType"].AsInt = 0;
				castUserSmugglerShopNode[i]["payValue"].AsInt = 0;

				castUserSmugglerShopNode[i]["relicIndex"].AsInt = 0;
				castUserSmugglerShopNode[i]["relicIcon"] = " ";

				castUserSmugglerShopNode[i]["prefab"] = fellowPrefab;
				castUserSmugglerShopNode[i]["buyValue"].AsInt = smugglerShopNode["buyValue"].AsInt;
			}
			else if(i < 3)
			{
				int type = 0;
				int payType = 0;
				int payValue = 0;
				int relicIndex = 0;
				
				string relicIcon = string.Empty;
				string relicName = string.Empty;
				int buyRelicValue = 0;
				
				// Range(0, 100) yields 0 to 99, so 0–30 (31 values) gives mileage, 31–60 (30
				// values) gives jungsu, and 61–99 (39 values) gives a relic.
				int typeRand = UnityEngine.Random.Range(0, 100);

				if(typeRand <= 30)
				{
					type = 2;

					payType = (int)globalGameData.payType.mileage;
					payValue = smugglerShopNode["mileageCount"].AsInt;
					
					relicIndex = 0;
					
					buyRelicValue = smugglerShopNode["payBuyValue"].AsInt;
				}
				else if(typeRand <= 60)
				{
					type = 2;
					
					payType = (int)globalGameData.payType.jungsu;
					payValue = smugglerShopNode["jungsuCount"].AsInt;
					
					relicIndex = 0;
					buyRelicValue = smugglerShopNode["payBuyValue"].AsInt;
				}
				else
				{
					type = 1;

					payType = 0;
					payValue = 0;
					
					// A relic here takes the first drawn relic and moves shopRelicSlot on, so the
					// later slots start from the next one.
					relicIndex = shopRelicList[shopRelicSlot];
					relicIcon = castRelicNode[shopRelicList[shopRelicSlot]]["icon"].Value;
					
					JSONNode name = castRelicNode[shopRelicList[shopRelicSlot]]["name"].Value;
					
					castUserSmugglerShopNode[i]["relicName"] = name;

					relicName = name;
					buyRelicValue = castRelicNode[shopRelicList[shopRelicSlot]]["smugglerValue"].AsInt;

					++shopRelicSlot;
				}

				castUserSmugglerShopNode[i]["type"].AsInt = type;

				castUserSmugglerShopNode[i]["payType"].AsInt = payType;
				castUserSmugglerShopNode[i]["payValue"].AsInt = payValue;

				castUserSmugglerShopNode[i]["relicIndex"].AsInt = relicIndex;
				castUserSmugglerShopNode[i]["relicIcon"] = relicIcon;
				castUserSmugglerShopNode[i]["relicName"] = relicName;

				castUserSmugglerShopNode[i]["prefab"] = " ";
				castUserSmugglerShopNode[i]["buyValue"].AsInt = buyRelicValue;
			}
			else
			{
				castUserSmugglerShopNode[i]["type"].AsInt = 1;
				castUserSmugglerShopNode[i]["payType"].AsInt = 0;
				castUserSmugglerShopNode[i]["payValue"].AsInt = 0;
				
				castUserSmugglerShopNode[i]["relicIndex"].AsInt = shopRelicList[shopRelicSlot];
				castUserSmugglerShopNode[i]["relicIcon"] = castRelicNode[shopRelicList[shopRelicSlot]]["icon"].Value;

				castUserSmugglerShopNode[i]["relicName"] = castRelicNode[shopRelicList[shopRelicSlot]]["name"].Value;

				castUserSmugglerShopNode[i]["prefab"] = " ";
				castUserSmugglerShopNode[i]["buyValue"].AsInt = castRelicNode[shopRelicList[shopRelicSlot]]["smugglerValue"].AsInt;
				
				++shopRelicSlot;
			}

			// A new roll resets every slot to not bought.
			castUserSmugglerShopNode[i]["buy"].AsBool = false;
		}

		path = "/DB/tables/user/history/smugglerShop";
		JSONNode historySmugglerShopNode = CDTables.instance.GetData(path.Substring(4));

		int refreshTime = historySmugglerShopNode["shopUpdateTime"].AsInt;

		// Example: with shopUpdateTime 3600 and remainTime -4000, -4000 % 3600 is -400 in C#, so
		// the period becomes 3200; a remainTime of 0 or more keeps the full 3600. The end time
		// stored is LOCAL_SECOND plus that period, as a string.
		if(remainTime < 0)
		{
			if(refreshTime > 0)
			{
				remainTime %= refreshTime;
				refreshTime += remainTime;				
			}
		}

		historySmugglerShopNode["shopUpdateEndTime"] = (refreshTime + LOCAL_SECOND).ToString();

		// This call comes last, after both the list and the end time are written.
		CDnetworkMgr.instance.requsetSetUserData(false);
	}

	/// <summary>
	/// Fills the open smuggler popup from the stored shop list: currency labels first, then each
	/// slot i into the child "panel/i". It does nothing when the popup is not in the scene, and
	/// slots with no matching panel are skipped.
	/// </summary>
	public void smugglerShopInitStart()
	{
		string path = "/DB/tables/user/history/smugglerShop";
		JSONNode historySmugglerShopNode = CDTables.instance.GetData(path.Substring(4));

		path = "/DB/tables/user/history/smugglerShop/smugglerShopList";
		JSONNode userSmugglerShopNode = CDTables.instance.GetData(path.Substring(4));
		JSONArray castUserSmugglerShopNode = userSmugglerShopNode.AsArray;

		path = "/DB/baseStateFellowList/arrayFellow";
		JSONNode fellowNode = CDTables.instance.GetData(path.Substring(4));
		
		path = "/DB/relicInfo/relicArray";
		JSONNode relicNode = CDTables.instance.GetData(path.Substring(4));
		JSONArray castRelicNode = relicNode.AsArray;

		string findPath = string.Empty;

		GameObject popupObj = GameObject.Find("smugglerShopPopup");

		if(popupObj == null)
		{
			return;
		}

		Transform target;
		smugglerShopPayUpdate();

		for(int i=0; i<castUserSmugglerShopNode.Count; ++i)
		{
			findPath = string.Format("panel/{0}", i);
			
			target = popupObj.transform.FindChild(findPath);

			if(target == null)
			{
				continue;
			}

			smugglerShopInit(i, castUserSmugglerShopNode[i], fellowNode, target);
		}
	}

	/// <summary>
	/// Draws one shop slot. By type (0, 1 or 2) it shows the fellow, relic or pay icon and sets the
	/// name label. It swaps the buy button for the complete mark when the slot is bought, or for
	/// fellows when fully upgraded, and writes the price from buyValue. A type outside 0–2 leaves
	/// the icons and name as they were.
	/// </summary>
	private void smugglerShopInit(int index, JSONNode userSmugglerShopNode, JSONNode jsonFellowTable, Transform tr)
	{
		int type = userSmugglerShopNode["type"].AsInt;

		int payType = userSmugglerShopNode["payType"].AsInt;
		int payValue = userSmugglerShopNode["payValue"].AsInt;

		int relicIndex = userSmugglerShopNode["relicIndex"].AsInt;
		string relicIcon = userSmugglerShopNode["relicIcon"].Value;
		string relicName = userSmugglerShopNode["relicName"].Value;

		string prefab = userSmugglerShopNode["prefab"].Value;

		int smugglerValue = userSmugglerShopNode["buyValue"].AsInt;
		bool buyFlag = userSmugglerShopNode["buy"].AsBool;

		// 초기 문구는 ~~획득 완료
		bool buyComplete = buyFlag;
		
		Transform nameTr = tr.FindChild("name");
		UILabel nameLabel = nameTr.GetComponent<UILabel>();
		
		Transform completeTr = tr.FindChild("completeIcon");
		Transform completeLabelTr = completeTr.FindChild("complete");
		
		Transform buyBtnTr = tr.FindChild("buyBtn");
		
		Transform fellowTr = tr.FindChild("fellowIcon");
		Transform relicTr = tr.FindChild("relicIcon");
		Transform payTr = tr.FindChild("payIcon");
		
		string completeText = stringMgr.instance.getJsonToStringData("fellowBuyComplete");

		if(type == 0)
		{
			fellowTr.gameObject.SetActive(true);
			relicTr.gameObject.SetActive(false);
			payTr.gameObject.SetActive(false);

			UISprite fellowTrSprite = fellowTr.GetComponent<UISprite>();
			fellowTrSprite.spriteName = prefab;

			Transform fellowColorTr = fellowTr.transform.FindChild("bg");
			UISprite fellowColorSprite = fellowColorTr.GetComponent<UISprite>();

			Transform fellowFrameTr = fellowTr.transform.FindChild("edge");
			UISprite fellowFrameSprite = fellowFrameTr.GetComponent<UISprite>();

			// jsonFellowTable is arrayFellow keyed by prefab; a prefab missing from it leaves the
			// frame, name and complete label as they were.
			JSONNode node = jsonFellowTable[prefab];
			
			if(node != null)
			{
				Transform upgradeIcon = fellowTr.FindChild("upgradeIcon");
				
				int level = 0;
				int upgradeValue = 0;

				int tempGrade = node["grade"].AsInt;
				int imgGradeValue = node["grade"].AsInt;
				
				bool haveFellows = false;
				
				// For an owned fellow, its own grade and upgrade level replace the table grade for
				// the frame and grade text.
				FellowObj fellowObj = getMyFellowObj(prefab);
				
				if(fellowObj != null)
				{
					haveFellows = true;
					
					level = fellowObj.level;
					upgradeValue = fellowObj.upgradeValue ;
					imgGradeValue = fellowObj.grade;
				}

				upgradeIcon.gameObject.SetActive(haveFellows);

				setCharacterGradeFrameImg(imgGradeValue, fellowColorSprite, fellowFrameSprite);

				int maxUpgradeValue = node["maxUpgrade"].AsInt;

				// An unowned fellow keeps upgradeValue 0, so it counts as maxed only if the
				// table's maxUpgrade is 0.
				if(upgradeValue == maxUpgradeValue)
				{
					// 강화 완료
					completeText = stringMgr.instance.getJsonToStringData("fellowUpgradeComplete");
				}

				gameObjectSetMgr.instance.setGameObjectLabel(completeLabelTr, completeText);

				if((upgradeValue == maxUpgradeValue) || buyFlag)
				{
					buyComplete = true;
				}

				string returnGardeText = setCharacterGradeText(null, imgGradeValue);
				// [00C0FFFF] is an NGUI colour tag that tints the translated name after the grade
				// text.
				nameLabel.text = string.Format("{0}[00C0FFFF]{1}", returnGardeText, 
				                               CDTables.rootJson["language"]["arrayTranslation"][node["charName"].Value][globalGameData.getLanguage()].Value);
			}
		}
		else if(type == 1)
		{
			// The complete label takes the purchase text before completeText is reassigned, so
			// this order matters.
			gameObjectSetMgr.instance.setGameObjectLabel(completeLabelTr, completeText);

			fellowTr.gameObject.SetActive(false);
			relicTr.gameObject.SetActive(true);
			payTr.gameObject.SetActive(false);

			gameObjectSetMgr.instance.setGameObjectSprite(relicTr, relicIcon);

			completeText = stringMgr.instance.getJsonToStringData("jungsu");
			// The stored relicName is a translation key, looked up in language/arrayTranslation
			// for the current language.
			relicName = CDTables.rootJson["language"]["arrayTranslation"][relicName][globalGameData.getLanguage()].Value;
			nameLabel.text = string.Format("[00C0FFFF]{0}", relicName);
		}
		else if(type == 2)
		{
			// The complete label is written before completeText is reused as the item name below,
			// so the two must stay in this order.
			gameObjectSetMgr.instance.setGameObjectLabel(completeLabelTr, completeText);

			fellowTr.gameObject.SetActive(false);
			relicTr.gameObject.SetActive(false);
			payTr.gameObject.SetActive(true);

			if(payType == (int)globalGameData.payType.jungsu)
			{
				completeText = stringMgr.instance.getJsonToStringData("jungsu");
			}
			else if(payType == (int)globalGameData.payType.mileage)
			{
				completeText = stringMgr.instance.getJsonToStringData("mileage");
			}

			Transform payCount = payTr.FindChild("count");
			gameObjectSetMgr.instance.setGameObjectSprite(payTr, getPayIcon(payType));
			// Example: payValue 5 shows "X5".
			gameObjectSetMgr.instance.setGameObjectLabel(payCount, "X"+payValue.ToString());
			nameLabel.text = string.Format("[00C0FFFF]{0}", completeText);
		}

		if(buyComplete)
		{
			completeTr.gameObject.SetActive(true);
			buyBtnTr.gameObject.SetActive(false);
		}
		else
		{
			completeTr.gameObject.SetActive(false);	
			buyBtnTr.gameObject.SetActive(true);
		}

		// The price is written even when the buy button is hidden.
		Transform priceTr = tr.FindChild("buyBtn/value");
		UILabel priceLabel = priceTr.GetComponent<UILabel>();

		priceLabel.text = smugglerValue.ToString();
	}
	
	/// <summary>
	/// Copies the raw cash and mapae strings into the popup's two labels, and returns early when
	/// the popup is not found.
	/// </summary>
	public void smugglerShopPayUpdate()
	{
		GameObject popupObj = GameObject.Find("smugglerShopPopup");
		
		if(popupObj == null)
		{
			return;
		}
		
		string path = "/DB/tables/user/cash";
		JSONNode cashNode = CDTables.instance.GetData(path.Substring(4));
		
		path = "/DB/tables/user/mapae";
		JSONNode mapaeNode = CDTables.instance.GetData(path.Substring(4));
		
		Transform cashTr = popupObj.transform.FindChild("cash/label");
		Transform mapaeTr = popupObj.transform.FindChild("mapae/label");

		gameObjectSetMgr.instance.setGameObjectLabel(cashTr, cashNode.Value);
		gameObjectSetMgr.instance.setGameObjectLabel(mapaeTr, mapaeNode.Value);
	}
}
