/*
 * Partial gameMgr code that keeps the saint dungeon, package dungeon, fellow and timer records in
 * the JSON save tree, and mirrors them in NGUI labels and Spine effects. Paths such as
 * "/DB/tables/..." are cut with Substring(4) before CDTables.GetData, so lookups are made without
 * the "/DB/" prefix. The connect reward, auto and speed coroutines share one pattern. A start or
 * login check launches the coroutine, and each tick decrements a seconds value stored under
 * rootJson["tables"]["user"]. When that value drops below zero, the coroutine resets state and
 * hands off to the next phase. Changed records are persisted through fileMgr.fileSave or
 * CDnetworkMgr.requsetSetUserData.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System;
using System.Collections.Generic;
using UnityEngine.Advertisements;
using UnityEngine.Purchasing;
using Spine.Unity;
using Spine;
using Mad;

public partial class gameMgr : MonoBehaviour
{
    /// <summary>
    /// Charges 1 jungsu, or 5 with quickUp, then adds the same amount to one upgrade counter in the
    /// active saint dungeon record. The type argument maps 1 to statHp, 2 to statDamage, 3 to
    /// statCritical and 4 to statSkillChance.
    /// </summary>
    public void upgradeSaintStat(int type, bool quickUp)
    {
	    int payValue = 1;
	    if (quickUp)
	    {
		    payValue = 5;
	    }
	    
		// Everything below runs only when payment succeeds, so a failed charge leaves the counters
		// untouched.
		if(payment(globalGameData.payType.jungsu, payValue, string.Empty))
	    {
			string saintDungeonInfo;
			string cartoonSaintDungeonPath;

			saintDungeonInfo = "/DB/selectDungeonInfo";	//출전한 사제 확인 테이블 위치
			// The "name" field of selectDungeonInfo picks which child of cartoonSaintDungeon is
			// changed. That key is the dungeon name that packageDungeonOpenComplete uses when it
			// creates the record.
			DMSimpleJSON.JSONNode saintDungeonInfoNode = CDTables.instance.GetData(saintDungeonInfo.Substring(4));
			cartoonSaintDungeonPath = "/DB/tables/user/cartoonSaintDungeon/" + saintDungeonInfoNode["name"].Value;	//출전한 사제 dungeonTable 위치
			DMSimpleJSON.JSONNode cartoonSaintDungeonNode = CDTables.instance.GetData(cartoonSaintDungeonPath.Substring(4));


			string findType = string.Empty;
			switch (type) {

			case 1:
				findType = "statHp";
				break;
			case 2:
				findType = "statDamage";
				break;
			case 3:
				findType = "statCritical";
				break;
			case 4:
				findType = "statSkillChance";
				break;
			}

			int upgradeCountValue = 1;
			if (quickUp)
			{
				upgradeCountValue = 5;
			}
			
			// The node stores an upgrade count, not the stat value; updateSaintStat turns counts
			// into values. Example: a quick upgrade of statDamage at 3 writes 8 after 5 jungsu are
			// paid.
			int lastUpgradeCount = cartoonSaintDungeonNode [findType].AsInt;
			cartoonSaintDungeonNode [findType].AsInt = lastUpgradeCount + upgradeCountValue;

			// The visual effect is optional; the counter has already been written either way.
			if(saintUpgradeCtrl != null){
				saintUpgradeCtrl._aniMgr.levelUpEffect(saintUpgradeCtrl.transform.position,20);
			}
		}
	}


	/// <summary>
	/// Looks prefabName up in the fellow base table and returns its grade. It also returns a
	/// translated name: the fellow's charName value is the key into language/arrayTranslation, and
	/// the result is then indexed by the current language code.
	/// </summary>
	public void getFellowInfo(string prefabName, out int grade, out string charName)
	{
		string fellowList;
		DMSimpleJSON.JSONNode fellowListNode;
		DMSimpleJSON.JSONNode fellowInfo;
		
		//펠로우 몬스터 정보
		fellowList = "/DB/baseStateFellowList/arrayFellow";	//펠로우 리스트 position
		DMSimpleJSON.JSONNode rootNode = CDTables.instance.GetData(fellowList.Substring(4));
		fellowListNode = rootNode;
		fellowInfo = fellowListNode[prefabName];
		
		grade = fellowInfo["grade"].AsInt;

		charName = CDTables.rootJson ["language"] ["arrayTranslation"][fellowInfo["charName"].Value][globalGameData.getLanguage()].Value;
	}

	
	/// <summary>
	/// Fills four labels for the active saint dungeon's fellow, each computed as the base stat plus
	/// the growth value times that stat's upgrade count. The dungeon name is read through the
	/// ".../name" path directly, which reaches the same record as upgradeSaintStat's ["name"]
	/// lookup.
	/// </summary>
	public void updateSaintStat(string prefab, Transform hpTr, Transform damageTr, Transform criticalTr, Transform skillChanceTr)
	{
		string saintDungeonInfo;
		string cartoonSaintDungeonPath;

		saintDungeonInfo = "/DB/selectDungeonInfo/name";	//출전한 사제 확인 테이블 위치
		DMSimpleJSON.JSONNode saintDungeonInfoNode = CDTables.instance.GetData(saintDungeonInfo.Substring(4));
		string saintDungeonName = saintDungeonInfoNode.Value;
		cartoonSaintDungeonPath = "/DB/tables/user/cartoonSaintDungeon/" + saintDungeonName;	//출전한 사제 dungeonTable 위치
		DMSimpleJSON.JSONNode cartoonSaintDungeonNode = CDTables.instance.GetData(cartoonSaintDungeonPath.Substring(4));


		string fellowList;
		DMSimpleJSON.JSONNode fellowListNode;
		DMSimpleJSON.JSONNode fellowInfo;
		//펠로우 몬스터 정보
		fellowList = "/DB/baseStateFellowList/arrayFellow";	//펠로우 리스트 position
		DMSimpleJSON.JSONNode rootNode = CDTables.instance.GetData(fellowList.Substring(4));
		fellowListNode = rootNode;
		fellowInfo = fellowListNode[prefab];
		

		int lastUpgradeCountHp = cartoonSaintDungeonNode ["statHp"].AsInt;
		int lastUpgradeCountDamage = cartoonSaintDungeonNode ["statDamage"].AsInt;
		int lastUpgradeCountCritical = cartoonSaintDungeonNode ["statCritical"].AsInt;
		int lastUpgradeCountSkillChance = cartoonSaintDungeonNode ["statSkillChance"].AsInt;
		
		
		
		// HP and damage are built as numUnitAlphabet from the stored strings and are rendered with
		// getAlphabetStr. Critical and skill chance are computed as plain floats.
		numUnitAlphabet calHp = new numUnitAlphabet();
		numUnitAlphabet unitHpValue = new numUnitAlphabet(fellowInfo["hp"].Value);
		numUnitAlphabet unitHpGrowUpValue = new numUnitAlphabet(fellowInfo["hpValue"].Value);
		
		numUnitAlphabet calDamage = new numUnitAlphabet();
		numUnitAlphabet unitDamageValue = new numUnitAlphabet(fellowInfo["damage"].Value);
		numUnitAlphabet unitDamageGrowUpValue = new numUnitAlphabet(fellowInfo["damageValue"].Value);
		
		// Example: hp "100", hpValue "10" and 3 HP upgrades give 100 + 10 × 3 = 130, shown in
		// numUnitAlphabet's alphabet form.
		calHp = unitHpValue + (unitHpGrowUpValue * (float)lastUpgradeCountHp);

		gameObjectSetMgr.instance.setGameObjectLabel(hpTr,calHp.getAlphabetStr());

		
		calDamage = unitDamageValue + (unitDamageGrowUpValue * (float)lastUpgradeCountDamage);

		
		gameObjectSetMgr.instance.setGameObjectLabel(damageTr, calDamage.getAlphabetStr());
		
		

		// Example: critical 5, criticalValue 0.5 and 4 upgrades give 5 + 0.5 × 4 = 7, shown as
		// "7(%)".
		float criticalValue = fellowInfo["critical"].AsFloat + (fellowInfo["criticalValue"].AsFloat * lastUpgradeCountCritical);
		gameObjectSetMgr.instance.setGameObjectLabel(criticalTr,criticalValue.ToString() + "(%)");


		float skillChanceValue = fellowInfo["skillChance"].AsFloat + (fellowInfo["skillChanceValue"].AsFloat * lastUpgradeCountSkillChance);
		gameObjectSetMgr.instance.setGameObjectLabel(skillChanceTr,skillChanceValue.ToString() + "(%)");

	}
	
	/// <summary>
	/// Adds a new entry keyed by name to the normal dungeon table: not bought, pages at 0, and one
	/// free normal entry and one free hard entry. Nothing is saved here.
	/// </summary>
	public void packageDungeonEnterJson(string name)
    {
	    string cartoonNormalDungeonPath = string.Empty;

		cartoonNormalDungeonPath = "/DB/tables/user/cartoonNormalDungeon";
		DMSimpleJSON.JSONNode cartoonNormalDungeon = CDTables.instance.GetData (cartoonNormalDungeonPath.Substring(4));

		DMSimpleJSON.JSONClass jsonArayClass = new DMSimpleJSON.JSONClass();
		jsonArayClass["name"] = name;
		jsonArayClass ["thisPackageBuy"].AsBool = false;
		jsonArayClass ["costumeBuy"].AsBool = false;
		jsonArayClass ["currentPage"].AsInt = 0;
		jsonArayClass ["hardCurrentPage"].AsInt = 0;
		jsonArayClass ["bestPage"].AsInt = 0;
		jsonArayClass ["currentEnterCount"].AsInt = 0;
		jsonArayClass ["freeEnterCount"].AsInt = 1;	
		jsonArayClass ["hardCurrentEnterCount"].AsInt = 0;
		jsonArayClass ["hardFreeEnterCount"].AsInt = 1;	
		jsonArayClass ["lastInitTimeDay"].AsInt = 0;	//던전패스는 턴제랑 상관없이 날짜로 체크

		cartoonNormalDungeon.Add (name,jsonArayClass);
    }
	
	/// <summary>
	/// Completes a package dungeon purchase. It marks the normal dungeon entry as bought and resets
	/// both entry counters to 0 used and 3 free. It then creates the saint dungeon record,
	/// registers the saint's prefab in fellowBook and requests a save. After that, if the UI effect
	/// prefab is loaded, it updates the dungeon row, plays the opening effect, and may equip the
	/// saint.
	/// </summary>
	public void packageDungeonOpenComplete(string name)
	{
		string cartoonNormalDungeonPath = string.Empty;
		
		cartoonNormalDungeonPath = "/DB/tables/user/cartoonNormalDungeon";
		DMSimpleJSON.JSONNode cartoonNormalDungeon = CDTables.instance.GetData (cartoonNormalDungeonPath.Substring(4));
		

		string cartoonSaintDungeonPath = "/DB/tables/user/cartoonSaintDungeon";
		DMSimpleJSON.JSONNode cartoonSaintDungeon = CDTables.instance.GetData (cartoonSaintDungeonPath.Substring(4));

		// The first entry of this dungeon's bossList becomes the saint's prefab.
		string playDataPath = string.Format("/DB/playData/cartoonNormalDungeon/{0}/bossList", name);
		DMSimpleJSON.JSONNode bossListNode = CDTables.instance.GetData (playDataPath.Substring(4));
		DMSimpleJSON.JSONArray bossList = bossListNode.AsArray;



		// These writes target the entry for name in the normal dungeon table, which has the shape
		// packageDungeonEnterJson builds.
		cartoonNormalDungeon[name] ["thisPackageBuy"].AsBool = true;
		cartoonNormalDungeon[name] ["currentEnterCount"].AsInt = 0;	//던전패스 구입 후 열 수 있는 횟수 리셋
		cartoonNormalDungeon[name] ["freeEnterCount"].AsInt = 3;	//던전패스 구입 후 열 수 있는 횟수 리셋
		cartoonNormalDungeon[name] ["hardCurrentEnterCount"].AsInt = 0;	//던전패스 구입 후 열 수 있는 횟수 리셋
		cartoonNormalDungeon[name] ["hardFreeEnterCount"].AsInt = 3;	//던전패스 구입 후 열 수 있는 횟수 리셋
		
		string saintDataPath = getSaintTableName (name);
		// The path from getSaintTableName is also cut with Substring(4). Row 0 of that saint table
		// supplies the starting HP.
		DMSimpleJSON.JSONNode saintDataNode = CDTables.instance.GetData (saintDataPath.Substring(4));
		DMSimpleJSON.JSONArray saintTable = saintDataNode.AsArray;


		DMSimpleJSON.JSONClass jsonArayClass = new DMSimpleJSON.JSONClass();
		jsonArayClass["name"] = name;
		jsonArayClass ["prefab"] = bossList[0].Value;
		// currentHp is copied as the raw string value, so numbers written in numUnitAlphabet text
		// form pass through unchanged.
		jsonArayClass ["currentHp"] = saintTable[0]["hp"].Value;
		jsonArayClass ["lv"].AsInt = 0;
		jsonArayClass ["enterInitCount"].AsInt = 0;
		
		jsonArayClass ["currentEnterCount"].AsInt = 0;	//던전패스 구입 후 열 수 있는 횟수 리셋
		jsonArayClass ["freeEnterCount"].AsInt = 3;	//던전패스 구입 후 열 수 있는 횟수 리셋
		jsonArayClass ["hardCurrentEnterCount"].AsInt = 0;	//던전패스 구입 후 열 수 있는 횟수 리셋
		jsonArayClass ["hardFreeEnterCount"].AsInt = 3;	//던전패스 구입 후 열 수 있는 횟수 리셋

		jsonArayClass ["lastInitTimeDay"].AsInt = 0;
		
		// All four upgrade counters start at 0, so updateSaintStat shows the base stats until
		// upgradeSaintStat raises them.
		jsonArayClass ["statHp"].AsInt = 0;
		jsonArayClass ["statDamage"].AsInt = 0;
		jsonArayClass ["statCritical"].AsInt = 0;
		jsonArayClass ["statSkillChance"].AsInt = 0;
		
		// The record is keyed by the dungeon name. selectDungeonInfo/name must hold this key for
		// the stat upgrade and display methods to find it.
		cartoonSaintDungeon.Add (name,jsonArayClass);


		//펠로우 book1
		string fellowBookPath = "/DB/tables/user/fellowBook";
		DMSimpleJSON.JSONNode fellowBookNode = CDTables.instance.GetData (fellowBookPath.Substring(4));
		DMSimpleJSON.JSONArray fellowBook = fellowBookNode.AsArray;
		// The saint's prefab name is added to the fellow book, the same list addTakeFellow extends
		// for new fellows.
		fellowBook.Add (jsonArayClass["prefab"].Value);

		
		//문서 내역 저장
		CDnetworkMgr.instance.requsetSetUserData (false);

		//이펙트 출력
		GameObject uiEffect = resourceLoadMgr.instance.uiEffect;
		// The save request above is already sent, so the data is stored even when no effect prefab
		// is loaded. The row switch, effect, saint equip and dungeonInit below run only when the
		// prefab is loaded.
		if(uiEffect != null){
			
			GameObject _dungeon = GameObject.Find("/root/UI Root/uiCamera/main/ui/dungeonPanel/dungeonTab/dungeonScorll");
			// The dungeon row is the child named after the dungeon key. packageDungeonOpenUi uses
			// the same lookup and the same openBg/closeBg toggle.
			Transform target = _dungeon.transform.FindChild(name);
			Transform openBg = target.transform.FindChild("openBg");
			Transform closeBg = target.transform.FindChild("closeBg");
			
			openBg.gameObject.SetActive(true);
			closeBg.gameObject.SetActive(false);


			Vector3 effectPos = target.position;
			GameObject _dungeonBarEffect = Instantiate(uiEffect,effectPos,Quaternion.identity);
			_dungeonBarEffect.transform.name = uiEffect.name;
			_dungeonBarEffect.transform.parent = GameObject.Find("UI Root").transform;
			_dungeonBarEffect.transform.localScale = new Vector3(110f,110f,110f);
			SkeletonAnimation _dungeonBarEffectAni = _dungeonBarEffect.GetComponent<SkeletonAnimation>();
			TrackEntry _te;
			
			string aniName;
			aniName = "dungeon_bar";
			
			_te = _dungeonBarEffectAni.state.SetAnimation(0, aniName, false);
			// The effect object is destroyed at the animation's end time, so it lives for one play
			// of the non-looping "dungeon_bar" track.
			Destroy(_dungeonBarEffect, _te.endTime);
			
			
			//첫 열림은 pc 장착
			string saintEquip = "/DB/tables/user/player/saintEquip"; //신 장착 list
			DMSimpleJSON.JSONNode saintEquipNode = CDTables.instance.GetData (saintEquip.Substring(4));
			// A saintEquip value shorter than 3 characters counts as nothing equipped. In that
			// case the newly opened dungeon's saint is equipped and the skill button is refreshed;
			// otherwise the current equip is kept.
			if(saintEquipNode.Value.Length < 3){
				saintEquipNode.Value = name;
				//하단 pc 표시 맨 앞 스킬 라벨 반영
				skillBtnInit("skillSummon");
			}


			// Refreshes the dungeon panel after the data and row changes.
			dungeonInit();
		}
	}



	/// <summary>
	/// Requests a save of user data, then plays the "Costume_open" Spine effect over the costume
	/// entry's bg child.
	/// </summary>
	public void costumOpenComplete(string name)
	{
		GameObject uiEffect = resourceLoadMgr.instance.uiEffect;

		//문서 내역 저장
		CDnetworkMgr.instance.requsetSetUserData (false);

		// Without the effect prefab this returns after the save request.
		if(uiEffect == null){
			return;
		}

		GameObject _costum = GameObject.Find("/root/UI Root/uiCamera/main/ui/dungeonPanel/cosPanel/cosScroll");
		// The "name/bg" path finds the bg transform nested under the costume entry named name.
		Transform target = _costum.transform.FindChild(name + "/bg");

		Vector3 effectPos = target.position;
		GameObject _costumeEffect = Instantiate(uiEffect,effectPos,Quaternion.identity);
		_costumeEffect.transform.name = uiEffect.name;
		_costumeEffect.transform.parent = GameObject.Find("UI Root").transform;
		_costumeEffect.transform.localScale = new Vector3(116f,116f,116f);
		SkeletonAnimation _costumeEffectAni = _costumeEffect.GetComponent<SkeletonAnimation>();
		TrackEntry _te;
		
		string aniName;
		aniName = "Costume_open";
		
		_te = _costumeEffectAni.state.SetAnimation(0, aniName, false);
		// As with the dungeon bar effect, the instance is removed when its single animation play
		// ends.
		Destroy(_costumeEffect, _te.endTime);

	}


	/// <summary>
	/// Syncs the dungeon list UI with purchase state. For each key in the normal dungeon table that
	/// has a matching row under the scroll, openBg is shown when thisPackageBuy is true and closeBg
	/// otherwise. Keys without a row are skipped. If the table is not a JSONClass, the "as" cast
	/// yields null and nothing changes.
	/// </summary>
	void packageDungeonOpenUi()
	{
		GameObject _dungeon = GameObject.Find("/root/UI Root/uiCamera/main/ui/dungeonPanel/dungeonTab/dungeonScorll");

		Transform target = null;
		
		string cartoonNormalDungeonPath = "/DB/tables/user/cartoonNormalDungeon";
		DMSimpleJSON.JSONClass cartoonNormalDungeon = CDTables.instance.GetData (cartoonNormalDungeonPath.Substring(4)) as DMSimpleJSON.JSONClass;	//던전(패키지) 스위치 체크용 (전투중에는 사용되지 않는다.)
		
		Transform openBg = null;
		Transform closeBg = null;
		string key = string.Empty;
		bool thisPackageBuy = false;
		if (cartoonNormalDungeon != null) {
			for(int i = 0; i < cartoonNormalDungeon.Count; i++){
				key = cartoonNormalDungeon.GetKey (i);
				target = _dungeon.transform.FindChild (key);
				if(target != null){
					thisPackageBuy = cartoonNormalDungeon[key]["thisPackageBuy"].AsBool;
					openBg = target.transform.FindChild("openBg");
					closeBg = target.transform.FindChild("closeBg");
					
					openBg.gameObject.SetActive(thisPackageBuy);
					closeBg.gameObject.SetActive(!thisPackageBuy);
				}
			}
		}

	}


	/// <summary>
	/// Draws the connect reward panel, then acts on the stored cool time. A value of zero or less,
	/// including the -1 left by a finished countdown, is reset to 0. A positive value resumes the
	/// countdown coroutine from that value, for example from 120 seconds.
	/// </summary>
	void userConnectRewardCheck()
	{
		int currentCoolTime = CDTables.rootJson ["tables"]["user"]["dayConnectCoolTime"].AsInt;

		connectRewardInit ();
		
		//최초 1회
		if (currentCoolTime <= 0) {
			connectRewardReset();
		} else if (currentCoolTime > 0) {
			StartCoroutine (connectRewardCoolTime());
		}
		
	}
	
	/// <summary>
	/// Callback handed to cfMgr.startVideoAds. Both outcomes unpause the game and unlock the menu.
	/// A rewarded view increments the history view count and reports it to event step 1. It then
	/// pays the reward and starts the cool time through connectRewardStart, calls cfadmob and
	/// saves. A failed view only shows a message for 5 seconds.
	/// </summary>
	void onShowVideoAds(bool rewardOk)
	{
		pauseUnity (false);
		setMenuLock(false);

		//광고 뷰 완료 처리
		if (rewardOk)
		{
			int cfViewCount = CDTables.rootJson["tables"]["user"]["history"]["cfViewCount"].AsInt;
			cfViewCount++;
			CDTables.rootJson["tables"]["user"]["history"]["cfViewCount"].AsInt = cfViewCount;

			//first stage
			if(eventMgr.instance.currentEventStep == eventMgr.EEVENTSTEP.eventStep1){
				eventMgr.instance.eventStep1CompleteCheck(eventMgr.EEVENTSTEP1_TYPE.cfView,cfViewCount);
			}

			connectRewardStart ();
			
			cfadmob();
			
			fileMgr.instance.fileSave();
		}
		else
		{
			systemMessage( stringMgr.instance.getJsonToStringData("cfViewFail") ,5.0f);

		}
		
		
	}
	
	public void connectRewardBtn(){
		// While the cool time runs the reward is not paid again.
		if (CDTables.rootJson ["tables"]["user"]["dayConnectCoolTime"].AsInt > 0) {
			return;
		}
		// This method pays nothing itself; the reward is paid in onShowVideoAds once the ad
		// reports a result.
		cfMgr.instance.startVideoAds(onShowVideoAds);
	}
	
	/// <summary>
	/// The 100 in the confirm message must match the 100 cash charged in connectRewardBuy, which
	/// runs as the popup's confirm callback.
	/// </summary>
	public void connectRewardBuyBtn(){
		
		string messageFormat = stringMgr.instance.getJsonToStringData("cashUseMessageBox");
		string message = string.Format(messageFormat, 100);
		
		loadNoticePopupPrefab(message,connectRewardBuy);
	}
	
	/// <summary>
	/// After 100 cash is paid, gameCfBuf is set to cfBufValue. connectRewardStart multiplies
	/// currency rewards by gameCfBuf. This method then redraws the panel, adds the boost count,
	/// updates its label and saves.
	/// </summary>
	public void connectRewardBuy()
	{
		if(payment(globalGameData.payType.cash, 100, string.Empty))
		{
			gameCfBuf = globalGameData.cfBufValue;

			connectRewardInit();

			cfBoostCountUp(globalGameData.cfBoostCount);
			cfBoostCountTextUpdate();

			fileMgr.instance.fileSave();
		}
	}
	
	/// <summary>
	/// Redraws the shop1 reward slot from dayConnect, the index into the connectReward table. An
	/// index at or past the row count is clamped to the last row and switches to clear mode.
	/// Example: with 7 rows and dayConnect 7, the index becomes 6, the day label shows "7", and the
	/// button is disabled.
	/// </summary>
	void connectRewardInit()
	{
		bool clear = false;
		int index = CDTables.rootJson ["tables"]["user"]["dayConnect"].AsInt;
		if (index >= CDTables.rootJson ["connectReward"]["connectReward"].Count) {
			clear = true;
			index = CDTables.rootJson ["connectReward"]["connectReward"].Count - 1;
		}

		DMSimpleJSON.JSONNode connectReward = CDTables.rootJson ["connectReward"]["connectReward"][index];
		
		int coolTime = connectReward ["secTime"].AsInt;
		int payType = connectReward ["payType"].AsInt;
		int payLink = 1;
		if (payType == 7) {	//4cut type(cfViewCount)
			payLink = 1;
		}
		// The shown payValue is the raw table value. It does not include the gameCfBuf multiplier
		// that connectRewardStart applies when paying currency types.
		int payValue = connectReward ["payValue"].AsInt * payLink;

		
		GameObject openBtn = GameObject.Find("/root/UI Root/uiCamera/main/ui/shopPanel/shopScroll/shop1/btn");
		UIButton openBtnComp = openBtn.GetComponent<UIButton>();
		openBtnComp.isEnabled = true;
		
		GameObject openBtnText = GameObject.Find("/root/UI Root/uiCamera/main/ui/shopPanel/shopScroll/shop1/btn/value");
		UILabel openBtnTextComp = openBtnText.GetComponent<UILabel>();
		openBtnTextComp.text = stringMgr.instance.getJsonToStringData("connectRewardBtn1");
		
		
		//shop-1 panel
		GameObject shop1 = GameObject.Find("/root/UI Root/uiCamera/main/ui/shopPanel/shopScroll/shop1");
		
		Transform count = shop1.transform.FindChild("valueText");
		UILabel countComp = count.GetComponent<UILabel>();
		
		Transform timeValue = shop1.transform.FindChild("time");
		UILabel timeLabelComp = timeValue.GetComponent<UILabel>();
		timeLabelComp.text = stringMgr.instance.getJsonToStringData("connectRewardBtn2");
		
		Transform rewardValue = shop1.transform.FindChild("rewardValue");
		UILabel rewardValueComp = rewardValue.GetComponent<UILabel>();
		rewardValueComp.text = payValue.ToString();

		Transform rewardIcon = shop1.transform.FindChild("rewardIcon");
		UISprite rewardIconComp = rewardIcon.GetComponent<UISprite>();
		rewardIconComp.spriteName = getPayIcon(payType);

		rewardValueComp.gameObject.SetActive(true);
		rewardIconComp.gameObject.SetActive(true);


		countComp.text = (index+1).ToString();
		// During a cool time only the button text changes; the button stays enabled, and
		// connectRewardBtn itself rejects the press.
		if (CDTables.rootJson ["tables"]["user"]["dayConnectCoolTime"].AsInt > 0) {
			openBtnTextComp.text = stringMgr.instance.getJsonToStringData("connectRewardBtn4");
		}
		// In clear mode the time label copies the button's final text, and the button is disabled.
		if (clear) {
			openBtnTextComp.text = stringMgr.instance.getJsonToStringData("connectRewardBtn3");
			timeLabelComp.text = openBtnTextComp.text;
			openBtnComp.isEnabled = false;
		}
	}
	
	void connectRewardReset(){
		CDTables.rootJson ["tables"]["user"]["dayConnectCoolTime"].AsInt = 0;
	}
	
	/// <summary>
	/// Pays the reward of the current dayConnect row and stores that row's secTime as the new cool
	/// time, then starts the countdown. Cash, mapae, mileage and jungsu pay payValue × gameCfBuf
	/// and call cfBoostRewardUse; for example, 50 with gameCfBuf 2 pays 100. cfBoost pays the
	/// unmultiplied value. Gold and unlisted types pay nothing here.
	/// </summary>
	void connectRewardStart(){
		
		int index = CDTables.rootJson ["tables"]["user"]["dayConnect"].AsInt;
		DMSimpleJSON.JSONNode connectReward = CDTables.rootJson ["connectReward"]["connectReward"][index];
		
		int coolTime = connectReward ["secTime"].AsInt;
		
		GameObject openBtnText = GameObject.Find("/root/UI Root/uiCamera/main/ui/shopPanel/shopScroll/shop1/btn/value");
		UILabel openBtnTextComp = openBtnText.GetComponent<UILabel>();
		openBtnTextComp.text = stringMgr.instance.getJsonToStringData("connectRewardBtn4");

		// The cool time must be stored before the coroutine starts, because the coroutine's first
		// tick reads this stored value.
		CDTables.rootJson ["tables"]["user"]["dayConnectCoolTime"].AsInt = coolTime;
		
		MadSimpleCrypto<int> cryptoType = new Mad.MadSimpleCrypto<int>(connectReward["payType"].AsInt);
		MadSimpleCrypto<int> cryptoValue = new Mad.MadSimpleCrypto<int>(connectReward["payValue"].AsInt);
		switch ((globalGameData.payType) cryptoType.Value) {
		case globalGameData.payType.gold:
			break; 
		case globalGameData.payType.cash:
		case globalGameData.payType.mapae:
		case globalGameData.payType.mileage:
		case globalGameData.payType.jungsu:
			payRise ((globalGameData.payType) cryptoType.Value, cryptoValue.Value * gameCfBuf, string.Empty, false, 3);
			cfBoostRewardUse();
			break;
		case globalGameData.payType.cfBoost:
            payRise ((globalGameData.payType) cryptoType.Value, cryptoValue.Value, string.Empty, false, 3);
			cfBoostCountTextUpdate();
			break;
		default:
			
			break;
		}
		cryptoType = null;
		cryptoValue = null;
		
		StartCoroutine (connectRewardCoolTime ());
	}
	
	
	/// <summary>
	/// Ticks once per second. Each tick shows the stored remaining time and sets the slider to
	/// remaining ÷ the row's secTime, then decrements and stores the value. The loop ends one tick
	/// after zero: a start of 3 shows 3, 2, 1, 0 and stops at -1. At that point dayConnect
	/// advances, the slider is filled and the panel is redrawn.
	/// </summary>
	IEnumerator connectRewardCoolTime() {
		int index = CDTables.rootJson ["tables"]["user"]["dayConnect"].AsInt;
		DMSimpleJSON.JSONNode connectReward = CDTables.rootJson ["connectReward"]["connectReward"][index];
		
		
		int coolTime = connectReward["secTime"].AsInt;
		
		GameObject time = GameObject.Find("/root/UI Root/uiCamera/main/ui/shopPanel/shopScroll/shop1/time");
		UILabel timeLabel = time.GetComponent<UILabel>();
		
		
		GameObject timeObj = GameObject.Find("/root/UI Root/uiCamera/main/ui/shopPanel/shopScroll/shop1/barBg");
		UISlider timeSlider = timeObj.GetComponent<UISlider>();
		
		
		while(true) {
			
			int timeTick = CDTables.rootJson ["tables"]["user"]["dayConnectCoolTime"].AsInt;
			
			timeLabel.text = getStringTime3 (timeTick);
			
			// Example: 300 seconds left of a 600-second cool time sets the slider to 0.5.
			timeSlider.value = (float)timeTick /  (float)coolTime;
			yield return new WaitForSeconds(1.0f);
			timeTick -= 1;
			CDTables.rootJson ["tables"]["user"]["dayConnectCoolTime"].AsInt = timeTick;
			
			if (CDTables.rootJson ["tables"]["user"]["dayConnectCoolTime"].AsInt < 0) {
				CDTables.rootJson ["tables"]["user"]["dayConnect"].AsInt += 1;
				// dayConnect is capped at the row count, not the count minus one, so
				// connectRewardInit's index >= Count test detects that every reward is done.
				if( CDTables.rootJson ["tables"]["user"]["dayConnect"].AsInt >= CDTables.rootJson ["connectReward"]["connectReward"].Count){
					CDTables.rootJson ["tables"]["user"]["dayConnect"].AsInt = CDTables.rootJson ["connectReward"]["connectReward"].Count;
				}
				timeSlider.value = 1.0f;
				connectRewardInit();
				break;
			}
		}
	}
	
	/// <summary>
	/// Resets the speed label, then resumes whatever speed state the save holds. Time left on
	/// speedTime calls speedGameStart(true), and time left on speedTimeDelay calls
	/// speedGameStart(false, true). The two values are checked independently.
	/// </summary>
	void userSpeedTimeCheck()
	{
		string speedTime = "/DB/tables/user/speedTime";//우선 체크 속도배속 원장
		DMSimpleJSON.JSONNode checkTimeNode = CDTables.instance.GetData( speedTime.Substring(4));
		gameSpeedLabel.text = stringMgr.instance.getJsonToStringData("speed");
		gameSpeedLabel.color = Color.white;
		
		if (checkTimeNode.AsInt > 0) {
			speedGameStart(true);
		}

		string speedTimeDelay = "/DB/tables/user/speedTimeDelay";//우선 체크 속도배속 원장
		DMSimpleJSON.JSONNode checkDelayNode = CDTables.instance.GetData(speedTimeDelay.Substring(4));
		if (checkDelayNode.AsInt > 0) {
			speedGameStart(false, true);
		}
	}

	/// <summary>
	/// Same resume pattern for auto play. A pending autoTimeDelay triggers autoGameStart(false),
	/// the same call autoGame makes when its time runs out.
	/// </summary>
	void userAutoTimeCheck(){
		string autoTime = "/DB/tables/user/autoTime";
		DMSimpleJSON.JSONNode checkTimeNode = CDTables.instance.GetData(autoTime.Substring(4));
		autoTimeLabel.text = stringMgr.instance.getJsonToStringData("auto");
		autoTimeLabel.color = Color.white;
		
		if (checkTimeNode.AsInt > 0) {
			autoGameStart(true);
		}

		string autoTimeDelay = "/DB/tables/user/autoTimeDelay";
		DMSimpleJSON.JSONNode checkDelayNode = CDTables.instance.GetData(autoTimeDelay.Substring(4));
		if (checkDelayNode.AsInt > 0) {
			autoGameStart(false);
		}
	}

	/// <summary>
	/// Counts autoTime down, showing white text. Each wait is 1/gameSpeed seconds, so at gameSpeed
	/// 2 one stored second passes every 0.5 seconds. Below zero, autoTimeDelay is loaded from
	/// playData/time/autoTimeDelay before autoGameStart(false) is called.
	/// </summary>
	IEnumerator autoGame()
	{
		while(true) {
			
			int timeTick = CDTables.rootJson ["tables"]["user"]["autoTime"].AsInt;
			autoTimeLabel.text = getStringTime2 (timeTick);
			autoTimeLabel.color = Color.white;
			yield return new WaitForSeconds(1.0f/gameSpeed);
			timeTick -= 1;
			CDTables.rootJson ["tables"]["user"]["autoTime"].AsInt = timeTick;
			
			if (CDTables.rootJson ["tables"]["user"]["autoTime"].AsInt < 0) {
				CDTables.rootJson ["tables"]["user"]["autoTimeDelay"].AsInt = CDTables.rootJson ["playData"]["time"]["autoTimeDelay"].AsInt;
				autoGameStart(false);
				break;
			}
		}
	}
	
	/// <summary>
	/// Clears both the auto time and its delay, and restores the plain white "auto" label.
	/// </summary>
	void autoGameDelayInit(){
		CDTables.rootJson ["tables"]["user"]["autoTime"].AsInt = 0;
		CDTables.rootJson ["tables"]["user"]["autoTimeDelay"].AsInt = 0;
		autoTimeLabel.text = stringMgr.instance.getJsonToStringData("auto");
		autoTimeLabel.color = Color.white;
	}

	/// <summary>
	/// Counts the auto delay down with red text at a fixed one-second step. Once the value drops
	/// below zero, autoGameDelayInit clears the state.
	/// </summary>
	IEnumerator autoGameDelay()
	{
		while(true) {
			
			int timeTick = CDTables.rootJson ["tables"]["user"]["autoTimeDelay"].AsInt;
			autoTimeLabel.text = getStringTime2 (timeTick);
			autoTimeLabel.color = Color.red;
			yield return new WaitForSeconds(1.0f);
			timeTick -= 1;
			CDTables.rootJson ["tables"]["user"]["autoTimeDelay"].AsInt = timeTick;
			
			if (CDTables.rootJson ["tables"]["user"]["autoTimeDelay"].AsInt < 0) {
				autoGameDelayInit();
				break;
			}
		}
	}

	/// <summary>
	/// Works like autoGame for the speed boost, but with fixed one-second waits. When the time runs
	/// out, the delay is loaded from playData/time/speedTimeDelay and speedGameStart(false) is
	/// called.
	/// </summary>
	IEnumerator speedGame()
	{
		while(true) {
			
			int timeTick = CDTables.rootJson ["tables"]["user"]["speedTime"].AsInt;
			gameSpeedLabel.text = getStringTime2 (timeTick);
			gameSpeedLabel.color = Color.white;
			yield return new WaitForSeconds(1);
			timeTick -= 1;
			CDTables.rootJson ["tables"]["user"]["speedTime"].AsInt = timeTick;

			if (CDTables.rootJson ["tables"]["user"]["speedTime"].AsInt < 0) {
				CDTables.rootJson ["tables"]["user"]["speedTimeDelay"].AsInt = CDTables.rootJson ["playData"]["time"]["speedTimeDelay"].AsInt;
				speedGameStart(false);
				break;
			}
		}
	}

	void speedGameDelayInit(){
		CDTables.rootJson ["tables"]["user"]["speedTime"].AsInt = 0;
		CDTables.rootJson ["tables"]["user"]["speedTimeDelay"].AsInt = 0;
		gameSpeedLabel.text = stringMgr.instance.getJsonToStringData("speed");
		gameSpeedLabel.color = Color.white;
	}

	/// <summary>
	/// Counts the speed delay down with red text. Once the value drops below zero,
	/// speedGameDelayInit zeroes both values and restores the label.
	/// </summary>
	IEnumerator speedGameDelay()
	{
		while(true) {
			int timeTick = CDTables.rootJson ["tables"]["user"]["speedTimeDelay"].AsInt;
			gameSpeedLabel.text = getStringTime2 (timeTick);
            gameSpeedLabel.color = Color.red;
            yield return new WaitForSeconds(1.0f);
			timeTick -= 1;
			CDTables.rootJson ["tables"]["user"]["speedTimeDelay"].AsInt = timeTick;
			
			if (CDTables.rootJson ["tables"]["user"]["speedTimeDelay"].AsInt < 0) {
				speedGameDelayInit();
				break;
			}
		}
	}



	/// <summary>
	/// Boss and enemy spawners are stopped through their stored handles. The other two are stopped
	/// by name, which affects only coroutines started with the string overload, as setFellowInfo
	/// does for CreateReZenFellow.
	/// </summary>
	public void stopCoroutineZen()
	{
		if(_createBossMonsterCoroutine != null) {
			StopCoroutine(_createBossMonsterCoroutine);
		}
		
		if(_createEnemyMonsterCoroutine != null) {
			StopCoroutine(_createEnemyMonsterCoroutine);
		}

		StopCoroutine("createPlayerAutoZenStart");

		StopCoroutine("CreateReZenFellow");
	}

	void userLastConnectTime(){
		int updateTime = LOCAL_SECOND;
		
		string lastConnectTime = "/DB/tables/user/lastConnectTime";//마지막 접속 시간
		DMSimpleJSON.JSONNode lastConnectTimeNode = CDTables.instance.GetData(lastConnectTime.Substring(4));
		// LOCAL_SECOND is stored as a string and written to disk right away by fileSave.
		lastConnectTimeNode.Value = updateTime.ToString();
		
		fileMgr.instance.fileSave();
		
	}

	public void networkLoading(bool view)
	{
		GameObject root = GameObject.Find("/root");
		
		// If "/root" is missing, neither the overlay nor the timeout changes.
		if(root){
			// Started by name so it can be stopped by name: each show or hide stops the running
			// timeoutCheck, and a show starts a new count from zero.
			StopCoroutine("timeoutCheck");
			loadingTimeout = 0;
			if(view == true){
				StartCoroutine("timeoutCheck");
			}

			root.transform.FindChild("loading").gameObject.SetActive(view);
		}
	}

	/// <summary>
	/// The counter increments before each one-second wait and is checked after it. Values 1 through
	/// 6 are reached, so the overlay hides itself after about 6 seconds. The networkLoading(false)
	/// call also stops this coroutine by name.
	/// </summary>
	IEnumerator timeoutCheck()
	{
		while(true) {
			loadingTimeout++;
			yield return new WaitForSeconds(1.0f);
			if(loadingTimeout > 5){
				loadingTimeout = 0;
				networkLoading(false);
				break;
			}
		}
	}
	
	public void addTakeFellow(string fellowName)
	{
		// Names shorter than 3 characters, the empty string included, are ignored.
		if (fellowName == string.Empty || fellowName.Length < 3) {
			return;
		}
		
		DMSimpleJSON.JSONNode fellow = findMyFellowInfo (fellowName);

		
		//강화
		if (fellow != null) {
			// A fellow the player already owns is strengthened by raising upgradeValue by 1
			// instead of being added again.
			int upgradeValue = fellow["upgradeValue"].AsInt;
			fellow["upgradeValue"].AsInt = upgradeValue + 1;
			
			//첫 스텝 펠로우 강화 체크
			if(eventMgr.instance.currentEventStep == eventMgr.EEVENTSTEP.eventStep1){
				eventMgr.instance.eventStep1CompleteCheck(eventMgr.EEVENTSTEP1_TYPE.fellowUpgrade,0,0,true);
			}
		}
		//new
		else {
			
			//fellowInfo
			string fellowInfoPath = "/DB/tables/user/fellowInfo";
			DMSimpleJSON.JSONNode fellowInfo = CDTables.instance.GetData (fellowInfoPath.Substring(4));
			DMSimpleJSON.JSONClass fellowInfoClass = fellowInfo as DMSimpleJSON.JSONClass;

			//fellowBook
			fellowInfoPath = "/DB/tables/user/fellowBook";
			DMSimpleJSON.JSONNode fellowBook = CDTables.instance.GetData (fellowInfoPath.Substring(4));
			DMSimpleJSON.JSONArray fellowBookList = fellowBook.AsArray;
			fellowBookList.Add (fellowName);
			
			int openSlot = 0;
			int openMaxSlot = 0;

			openSlot = fellowInfoClass["openSlot"].AsInt;
			// Both counters are pre-incremented, so openMaxSlot already counts the new fellow.
			// Example: 3 becomes 4, the row sits 120 × 3 units below the dummy, and it is named
			// "3".
			fellowInfoClass["openSlot"].AsInt = ++openSlot;
			openMaxSlot = fellowInfoClass["openMaxSlot"].AsInt;
			fellowInfoClass["openMaxSlot"].AsInt = ++openMaxSlot;
			
			DMSimpleJSON.JSONArray fellowListArray;
			
			fellowListArray = fellowInfoClass["fellowList"].AsArray;
			
			
			
			//grade
			string fellowStatPath = "/DB/baseStateFellowList/arrayFellow";
			DMSimpleJSON.JSONNode fellowStatNode = CDTables.instance.GetData (fellowStatPath.Substring(4));
			DMSimpleJSON.JSONNode fellowStat = fellowStatNode[fellowName];
			
			int fellowGrade = fellowStat["grade"].AsInt;

			DMSimpleJSON.JSONClass jsonArayClass = new DMSimpleJSON.JSONClass();
			jsonArayClass["prefab"] = fellowName;
			// Fields are stored as strings; readers convert them with AsInt.
			jsonArayClass["level"] = 0.ToString();
			jsonArayClass["upgradeValue"] = 0.ToString();
			jsonArayClass["grade"] = fellowGrade.ToString();
			jsonArayClass["combat"] = 0.ToString();
			
			fellowListArray.Add (jsonArayClass);
			
			GameObject _fellowDummy = GameObject.Find("/root/UI Root/uiCamera/main/ui/fellowPanel/fellowList/fellowScroll/fellowDummy");
			
			Vector3 pos = _fellowDummy.transform.localPosition;
			
			GameObject _fellow = Instantiate (_fellowDummy, _fellowDummy.transform.position, Quaternion.identity);
			Vector3 fellowPos = pos + (new Vector3(0,-120,0) * (openMaxSlot-1));

			_fellow.SetActive (true);
			// The clone is reparented before its scale and local position are set, so the
			// placement is relative to the dummy's parent.
			_fellow.transform.parent = _fellowDummy.transform.parent;
			//set size
			_fellow.transform.localScale = _fellowDummy.transform.localScale;
			//position
			_fellow.transform.localPosition = fellowPos;
			
			_fellow.transform.name = (openMaxSlot - 1).ToString ();
			
		}
		//펠로우 리스트 갱신 예약 명령
		fellowListInitialize ();
		
		
	}
	
	/// <summary>
	/// Resets fellowZenCount and caches the spawn interval and the fellowList array from the user's
	/// fellowInfo. When the list is not empty, CreateReZenFellow is stopped and restarted by name,
	/// so only one copy runs.
	/// </summary>
	public void setFellowInfo()
	{
		fellowZenCount = 0;
		
		string fellowInfoPath = "/DB/tables/user/fellowInfo";
		DMSimpleJSON.JSONNode fellowInfo = CDTables.instance.GetData (fellowInfoPath.Substring(4));
		
		//zenTime : 0.0,
		fellowZenTime = fellowInfo ["zenTime"].AsFloat;
		//fellowList : [{...},{...}...]
		fellowList = fellowInfo ["fellowList"].AsArray;
		

		//펠로우 몬스터 등장 코루틴

		int length = fellowList.Count;
		if(length>0){
			StopCoroutine ("CreateReZenFellow");
			StartCoroutine ("CreateReZenFellow");
		}
	}
	
	
	/// <summary>
	/// The stage is cleared first, then fellow data is reloaded, and only then is the new stage
	/// started.
	/// </summary>
	public void stageInit()
    {
        stageClear();
        
        setFellowInfo();
		startStage();
	}
}
