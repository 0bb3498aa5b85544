/*
 * Runs the life cycle of a normal stage: building it, moving to the next or previous stage, timing
 * the portal warning attacks, and spawning the player and the two gargoyle portals. startStage
 * reads the mission and stage counters from the CDTables user table and fills the header labels in
 * both UI roots. It then picks the stage row through getCurrentStageStep and spawns the characters
 * into playerPool and monsterPool. nextStage and prevStage stop the warning timer, write back the
 * counters, call fileSave, destroy every pooled character through stageClear, and then call
 * startStage again. Waits are divided by gameSpeed, so a faster game shortens every delay.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using DMSimpleJSON;
using Spine.Unity;
    
public partial class gameMgr : MonoBehaviour 
{
	
	/// <summary>
	/// Builds the current stage from saved progress. Later steps read currentMission and
	/// currentStage, so those are parsed first. Spawning must come after stageClear, because the
	/// new characters are added to playerPool and monsterPool.
	/// </summary>
	private void startStage ()
	{
		// ga: SCENE show
		googleAnalyticsMgr.instance._ga.LogScreen("일반 스테이지 진행");
		
		string root = "UI Root";
		string path = string.Format("/root/{0}/uiCamera/main/topUi/topTextBg", root);
		// GameObject.Find only returns active objects, so this header must already be active in
		// the scene for the lookups below to work.
		GameObject background =  GameObject.Find(path);
		
		Transform titleT = background.transform.FindChild("titleLabel");
		Transform stageT = background.transform.FindChild("stageLabel");
		Transform missionT = background.transform.FindChild("missionLabel");
		
		background.SetActive(true);
		missionT.gameObject.SetActive(true);
		
		UILabel titleLabel = titleT.GetComponent<UILabel>();
		UILabel missionLabel = missionT.GetComponent<UILabel>();
		UILabel stageLabel = stageT.GetComponent<UILabel>();        
		
		
		string getKeyPath = "/DB/tables/user/currentMission";
		// Substring(4) drops the four-character "/DB/" prefix, so the key passed on is
		// "tables/user/currentMission". The same pattern is used for every path in this file.
		JSONNode currentMissionJs = CDTables.instance.GetData(getKeyPath.Substring(4));
		
		// int.Parse throws if the stored value is not numeric. The label is one-based, so a saved
		// mission 0 shows as "1" followed by the localized "gun" suffix.
		currentMission = int.Parse(currentMissionJs.Value);
		missionLabel.text = (currentMissionJs.AsInt + 1) + stringMgr.instance.getJsonToStringData("gun");
		missionT.gameObject.SetActive(true);
        
        
		getKeyPath = "/DB/tables/user/currentStage";
		JSONNode currentStageJs = CDTables.instance.GetData(getKeyPath.Substring(4));
		
		currentStage = int.Parse(currentStageJs.Value);
		stageLabel.text = (currentStageJs.AsInt + 1) + stringMgr.instance.getJsonToStringData("zzog");
		

		getKeyPath = "/DB/string/missionTitleText";
		JSONNode titleTextListArrayJs = CDTables.instance.GetData(getKeyPath.Substring(4));
		JSONArray titleTextListArray = titleTextListArrayJs.AsArray;
		
		 
		// The title is found in two lookups. missionTitleText[currentMission] gives a translation
		// key, and arrayTranslation[key][language] gives the text to show.
		string titleValue = CDTables.rootJson["language"]["arrayTranslation"][titleTextListArray[currentMissionJs.AsInt].Value][globalGameData.getLanguage()].Value; 
		titleLabel.text = titleValue;
        
        
        // The same header exists under the alternative "UI Root_width" layout. It is filled with
        // the same values so both layouts agree whichever one is visible.
        root = "UI Root_width";
        path = string.Format("/root/{0}/uiCamera/main/topUi/topTextBg", root);
        background =  GameObject.Find(path);
        titleT = background.transform.FindChild("titleLabel");
        stageT = background.transform.FindChild("stageLabel");
        missionT = background.transform.FindChild("missionLabel");
        titleLabel = titleT.GetComponent<UILabel>();
        missionLabel = missionT.GetComponent<UILabel>();
        stageLabel = stageT.GetComponent<UILabel>(); 
        
        titleLabel.text = titleValue;
        missionLabel.text = (currentMissionJs.AsInt + 1) + stringMgr.instance.getJsonToStringData("gun");
		missionT.gameObject.SetActive(true);
        currentStage = int.Parse(currentStageJs.Value);
		stageLabel.text = (currentStageJs.AsInt + 1) + stringMgr.instance.getJsonToStringData("zzog");
        
        
        getKeyPath = "/DB/tables/user/bestStage";
		JSONNode bestStageJs = CDTables.instance.GetData(getKeyPath.Substring(4));
		
		bestStage = int.Parse(bestStageJs.Value);
		
		
		// These per-stage counters start again from zero on every stage build.
		currentStageStoneSkillStep = 0;
		
		
		monsterZenCount = 0;
		
		
		int stageUpgradeStep = getStageUpgradeStep();
		// This index wraps every maxStage steps (see getCurrentStageStep), so the stage rows are
		// reused once the player passes the end of the table.
		int arrayDataStage = getCurrentStageStep();
		
		
		JSONNode currentStageJson = jsStageArray[arrayDataStage];
		JSONArray currentStageBossList = currentStageJson["bossList"].AsArray;
		
		
		getKeyPath = "/DB/stageDataArray/enemyGroup";
		JSONNode enemyGroupJs = CDTables.instance.GetData(getKeyPath.Substring(4));
		JSONArray enemyGroupArray = enemyGroupJs.AsArray;
		
		
		// The stage row holds only a group number. The actual enemy list comes from the shared
		// enemyGroup table at that index and is passed on to createBossEnemy.
		int enemyGroupNum = currentStageJson["enemyGroup"].AsInt;
		JSONArray enemyArray = enemyGroupArray[enemyGroupNum]["enemy"].AsArray;
		
		
		Texture bgTexture; 
		// Every UITexture under the map gets the same background, loaded from Resources at
		// "bg/<stageName>". Resources.Load returns null when no such asset exists.
		UITexture[] newImage = GameObject.Find("game Root/gameMap").GetComponentsInChildren<UITexture>();
		for(int i = 0; i < newImage.Length; i++)
		{
			bgTexture = Resources.Load("bg/" + currentStageJson["stageName"].Value, typeof(Texture)) as Texture;
			newImage[i].mainTexture = bgTexture;
		}

		// The player is created first so that playerCharacterObj is set before the saint check
		// below uses its position.
		createPlayer();
		
		createPotal();

        createFellow();
        
		createBossEnemy(currentStageJson, currentStageBossList, enemyArray);
        
        
		getKeyPath = "/DB/tables/user/player/skillSummonEndCollTime";
		JSONNode summonEndCollTimeJs = CDTables.instance.GetData(getKeyPath.Substring(4));
		
		// This amounts to current = stored - summonCoolTime. For example, with summonCoolTime 60,
		// summonSecAdd 5, summonTime 30 and a stored value of 80: real = 95 - 80 = 15, and current
		// = 35 - 15 = 20. The saint then returns with 20 seconds left. A stored value of 50 gives
		// -10, which takes the else branch.
		int realSummonCoolTime = (globalGameData.summonCoolTime + relicManager.instance.summonSecAdd + globalGameData.summonTime) - summonEndCollTimeJs.AsInt;
		int currentsaintSummonTime = (globalGameData.summonTime + relicManager.instance.summonSecAdd) - realSummonCoolTime;
		if(currentsaintSummonTime > 0)
		{
			// The saint is only recreated when a player exists to place it next to.
			if(playerCharacterObj)
			{
				createFellowSaint(playerCharacterObj.transform.position, false, currentsaintSummonTime);
			}
		}
        else
        {
            // With no summon time left, the buff label is hidden and the saint buff is cleared.
            buffLabel.gameObject.SetActive(false);    
            setSaintBuff(string.Empty);
        }
        
        // Fellow stats are recomputed after all spawns, so the new fellows get current values.
        characterStateDataMgr.instance.updateFellowStat();
	}
   
   
    /// <summary>
    /// Restarts the warning timer from step 0. It stops first so only one timer runs. The timer is
    /// started by its string name because stopWarningCoroutine can only stop it by that name.
    /// </summary>
    public void startWarningTimeGo()
    {
        stopWarningCoroutine();
		StartCoroutine("startWarningTime");
    }
    
    
    /// <summary>
    /// Stores the saint's current HP in the user player node whenever a saint is equipped. A length
    /// greater than 3 is used as the test that a dungeon name is stored in saintEquip. The first
    /// pooled object with a bossExtend component is taken as the saint. nextStage and prevStage
    /// call fileSave later, which persists the value.
    /// </summary>
    public void saintHpSave()
    {
        string getKeyPath = "/DB/tables/user/player";
        JSONNode userPlayerJs = CDTables.instance.GetData(getKeyPath.Substring(4));
        
        JSONNode userSaintEquipJs = userPlayerJs["saintEquip"];
        JSONNode userSaintHpJs = userPlayerJs["saintHp"];
        
        //성자장비 체크.
        if(userSaintEquipJs.Value.Length > 3)
        {
            bossExtend selectedPlayer = null;
            for(int i = 0; i < playerPool.Count; i++)
            {
                selectedPlayer = playerPool[i].GetComponent<bossExtend>();
                if(selectedPlayer)
                {
                    userSaintHpJs.Value = selectedPlayer._characterCtrl._hp.getNumToString();
                    break;
                }
            }
        }
    }
   
   
	/// <summary>
	/// Shows the brush object and plays its "page swap" Spine animation once on track 0. endTime
	/// sets how long the brush stays visible. A second coroutine hides the black fade overlay 0.1
	/// seconds later.
	/// </summary>
	public void startBrushAni()
	{
		// 1. 브러시는 보이게 한다.
		SkeletonAnimation skeleton = null;
        float time = 0;
        brushObj.SetActive(true);
        
        Transform brushT = brushObj.transform.FindChild("brushAni");
        skeleton = brushT.GetComponent<SkeletonAnimation>();
		
        Spine.TrackEntry tr = skeleton.state.SetAnimation(0, "page swap", false);
		time = tr.endTime;
        
        StartCoroutine(endBrush(time));
        StartCoroutine(endNextStageBlackBg());
	}
   
   
    /// <summary>
    /// Does the same restart as startWarningTimeGo, so the warning escalation drops back to step 0.
    /// </summary>
    public void stoneSkillReset()
    {
        stopWarningCoroutine();
		StartCoroutine("startWarningTime");
    }
   
   
    /// <summary>
    /// Counts seconds during a stage and sends escalating gargoyle attacks until
    /// stopWarningCoroutine stops it.
    /// </summary>
    IEnumerator startWarningTime()
    {
        int arrayDataStage = getCurrentStageStep();
        // && binds tighter than ||, so this reads as (index < 100 and not a dungeon) or a saint
        // dungeon. Early normal stages and saint dungeons therefore get no warnings at all.
        if(arrayDataStage < 100 && !isDungeon || dungeonManager.instance._isSaintDungeon)
        {
            yield break;
        }
        
        int step = 0;
        int time = 0;
        float damagePer = 0;
        
        while (true)
		{
			// Each tick lasts 1/gameSpeed seconds, so at gameSpeed 2 a "second" passes every half
			// second.
			yield return new WaitForSeconds(1f / gameSpeed);
			time++;
            if(step > 0)
            {
                // After the first pulse, pulses come every warningUpgradeTime + 1 ticks, because
                // the test is strict.
                if(time > globalGameData.warningUpgradeTime)
                {
                    time = 0;
                    step++;
                    // Damage grows linearly with the pulse count. The third pulse, for example,
                    // uses 3 × warningUpgradeDamageValue.
                    damagePer = step * globalGameData.warningUpgradeDamageValue;
                    
                    // Only the newest pulse handle is kept, and that is the one
                    // stopWarningCoroutine can cancel.
                    startWarningBgCoroutine = StartCoroutine(startWarningBg(damagePer));
                }
            }
            else
            {
                // The first pulse needs warningTime + 1 ticks. With a warningTime of 30, it fires
                // on the 31st tick with step 1.
                if(time > globalGameData.warningTime)
                {
                    time = 0;
                    step++;
                    damagePer = step * globalGameData.warningUpgradeDamageValue;
                    
                    startWarningBgCoroutine = StartCoroutine(startWarningBg(damagePer));
                }
            }
		}
    }
   
   
    /// <summary>
    /// Fades the warning overlay in over 0.7 seconds and holds it for warningAttackDelay. It then
    /// hides the overlay, waits 2 more seconds, and starts the portal attack. Every wait is scaled
    /// by gameSpeed.
    /// </summary>
    IEnumerator startWarningBg(float damagePer)
    {
        TweenAlpha tween = warningBg.GetComponent<TweenAlpha>();
        warningBg.SetActive(true);
        tween.duration = 0.7f / gameSpeed;
        tween.from = 0;
        tween.to = 1f;
        tween.ResetToBeginning();
        tween.enabled = true;
        
        yield return new WaitForSeconds(globalGameData.warningAttackDelay / gameSpeed);
        warningBg.SetActive(false);
        yield return new WaitForSeconds(2f / gameSpeed);
        
        enemyPotalSkillStart(damagePer);
    }
    
    
    void enemyPotalSkillStart(float damagePer)
    {
         // With no enemy portal spawned, there is nothing to attack from, so the pulse ends here.
         if(enemyPotalObj == null)
         {
             return;
         }
         
        enemyPotalObj.enemyPotalStartSkill();
        // The handle is kept so that stopWarningCoroutine can cancel damage that is still pending.
        enemyGargoyleSkillStartCoroutine = StartCoroutine(enemyGargoyleSkillStart(damagePer));
    }
   
   
    IEnumerator enemyGargoyleSkillStart(float damagePer)
    {
        // The damage lands about two-thirds of a second after the portal's skill starts, scaled by
        // gameSpeed.
        yield return new WaitForSeconds(0.6666f / gameSpeed);
        
        for(int i = 0; i < playerPool.Count; i++)
        {
            GameObject player = playerPool[i];
            if(player != null)
            {
                characterCtrl playerCtrl = player.GetComponent<characterCtrl>();
                // Every non-null pooled player object takes the hit, with the enemy portal passed
                // as its source.
                playerCtrl.gargoyleUnderAttack(damagePer, enemyPotalObj);
            }
        }
    }
   
   
	IEnumerator endNextStageBlackBg()
	{
		yield return new WaitForSeconds(0.1f / gameSpeed);
	    nextStageBlackBg.SetActive(false);
	}
    
    
	IEnumerator endBrush(float endTime)
	{
		// The brush is hidden once its animation time has passed, with that time divided by
		// gameSpeed to match the sped-up animation.
		yield return new WaitForSeconds(endTime / gameSpeed);
	    brushObj.SetActive(false);
	}
    
    
    /// <summary>
    /// Hides the overlay and cancels the timer, the latest pulse and any pending gargoyle damage.
    /// Stage changes call this first, so no delayed hit reaches the next stage's freshly spawned
    /// players.
    /// </summary>
    public void stopWarningCoroutine()
    {
         warningBg.SetActive(false);
        StopCoroutine("startWarningTime");
        if(startWarningBgCoroutine != null)
        {
            StopCoroutine(startWarningBgCoroutine);
        }
        if(enemyGargoyleSkillStartCoroutine != null)
        {
            StopCoroutine(enemyGargoyleSkillStartCoroutine);
        }
    }
    
    
    /// <summary>
    /// Applies a random equipment level-up.
    /// </summary>
    private void equipLevelUp()
    {
        string getKeyPath = "/DB/tables/user/player";
		JSONNode userPlayerJs = CDTables.instance.GetData(getKeyPath.Substring(4));
		
        int userWeaponLv = userPlayerJs["weaponLv"].AsInt;
		int userArmorLv = userPlayerJs["armorLv"].AsInt; 
        
        getKeyPath = "/DB/equip/weaponInfo";
		JSONNode weaponInfoJs = CDTables.instance.GetData(getKeyPath.Substring(4));
        getKeyPath = "/DB/equip/armorInfo";
		JSONNode armorInfoJs = CDTables.instance.GetData(getKeyPath.Substring(4));
        
        JSONArray weaponInfoArray = weaponInfoJs.AsArray;
        JSONArray armorInfoArray = armorInfoJs.AsArray;
        
        int rand = UnityEngine.Random.Range(0, 2);
        // Random.Range with ints excludes its upper bound. rand is therefore 0 or 1, and
        // successNum below 40 out of 0–99 gives a 40% success chance.
        int successNum = UnityEngine.Random.Range(0, 100);
        if(successNum < 40)
        {
            if(rand == 0)
            {
                userWeaponLv++;
                //업그레이드 가능 할경우만 저장한다.
                if(weaponInfoArray.Count > userWeaponLv)
                {
                    userPlayerJs["weaponLv"].AsInt = userWeaponLv;
                }
            }
            else
            {
                userArmorLv++;
                //업그레이드 가능 할경우만 저장한다.
                if(armorInfoArray.Count > userArmorLv)
                {
                    userPlayerJs["armorLv"].AsInt = userArmorLv;
                }
            }
        }
    }
	
   
	/// <summary>
	/// Advances to the next stage. It stops timers, saves saint HP, pays rewards for the stage just
	/// cleared, advances and saves the counters, and rebuilds the stage after 0.6 seconds.
	/// </summary>
	IEnumerator nextStage()
	{
        // 다음스테이지로 진행할 때 경고창 종료.
        stopWarningCoroutine();
       
        stopCoroutineZen();
        
        saintHpSave();
       
		string uiRootStr = "UI Root";
        // The skill button is looked up under the root that matches the current layout flag.
        if(resolutionelusPortrait)
		{
			uiRootStr = "UI Root_width";
		}
        
		string path = string.Format("/root/{0}/uiCamera/main/ui/skillBtn", uiRootStr);
		GameObject skillBtn =  GameObject.Find(path);
		skillBtn.SetActive(true);
		
		
		// 다음 스테이지 블랙 알파.
		TweenAlpha tween = nextStageBlackBg.GetComponent<TweenAlpha>();
		nextStageBlackBg.SetActive(true);
		tween.delay = 0.2f / gameSpeed;
		tween.duration = 0.4f / gameSpeed;
		tween.from = 0;
		tween.to = 1f;
		tween.ResetToBeginning();
		tween.enabled = true;
		
		// isStageClear stays true for the whole transition and is cleared just before the old
		// characters are destroyed.
		isStageClear = true;
		isSkillStart = false;
		specialSkillBg.SetActive(false);
		
		// Sets monster HP to zero and puts every pooled player object into its idle animation.
		stageClearMonsterAllDie();
		
		if(currentStage >= 0)
		{
            //다음 스테이지로 넘어갈 때 전투비용 지급.
            string clearGoldPath = "/DB/stageDataArray/stageDataArray";
			JSONNode clearGoldPathJs = CDTables.instance.GetData(clearGoldPath.Substring(4));
			
			JSONArray clearGoldArray = clearGoldPathJs.AsArray;
            
            // Clear gold is read as a string into numUnitAlphabet, then multiplied by the gold
            // bonus before being paid. Rewards use the step of the stage just cleared, because the
            // counters have not advanced yet.
            numUnitAlphabet clearGoldNum = new numUnitAlphabet(clearGoldArray[getCurrentStageStep()]["clearGold"].Value);
            
            clearGoldNum *= characterStateDataMgr.instance.stageClearGoldUpAdd;
            
            string clearGold = clearGoldNum.getNumToString();
            payRise(globalGameData.payType.gold, 0, clearGold, false, 3);
            
			//다음 스테이지로 넘어갈 때 경험치 지급.
			string userExpPath = "/DB/tables/user/player/exp";
			JSONNode userCurrentExpJs = CDTables.instance.GetData(userExpPath.Substring(4));
			
			path = "/DB/stageDataArray/stageDataArray";
			JSONNode stageClearExpTableJs = CDTables.instance.GetData(path.Substring(4));
			
			JSONArray expArray = stageClearExpTableJs.AsArray;
			
			long userCurrentExp = userCurrentExpJs.AsLong;
			int stageStep = getCurrentStageStep ();
			int stageClearExp = expArray[stageStep]["clearExp"].AsInt;
			
			// For example, a clearExp of 200 with expPlusPer 1.5 adds 300 experience. The cast to
			// long drops any fractional part.
			long userExp = userCurrentExp + (long)(stageClearExp * (double)relicManager.instance.expPlusPer);
			
			CDTables.instance.SetData(userExpPath.Substring(4) , userExp.ToString());
            
            int stage = getCurrentStageStep();
            
            // Both values are wrapped step indexes, so the best-stage record and the leaderboard
            // report that index; the leaderboard gets it plus 100.
            if(bestStage < stage)
            {
                CDsocial.instance.onSendLeaderboardBestStage(stage + 100);
                
                bestStage = stage;
			    
                path = "/DB/tables/user/bestStage";
                CDTables.instance.SetData(path.Substring(4) , bestStage.ToString());
                
                //1~500  1캐시
                //501~1000  2캐시
                //1001~    3캐시
                
                int cashReward = 1;   
                // Cash tiers: step 500 or lower pays 1, step 501 to 1000 pays 2, and anything
                // higher pays 3. Step 750, for example, pays 2.
                if(stage <= 500)
                {
                    cashReward = 1;   
                }
                else if(stage <= 1000)
                {
                    cashReward = 2;   
                }
                else
                {
                    cashReward = 3;   
                } 
                
                payRise(globalGameData.payType.cash, cashReward, string.Empty, false, 3);
                if(enemyPotalObj)
                {
                    soundMgr.instance.PlaySound(string.Empty, globalGameData.soundVolume);   
                    getUpAni((int)globalGameData.payType.cash, cashReward.ToString(), enemyPotalObj._poisonEffectTransform.position);
                }
            }
			
			// Soul stones come from the same stage row as the clear experience.
			int soulStone = expArray[stageStep]["soulStone"].AsInt;
			
			payRise(globalGameData.payType.soulStone, soulStone, string.Empty, false, 3); 
            
            if(enemyPotalObj)
            {
                getUpAni((int)globalGameData.payType.soulStone, soulStone.ToString(), enemyPotalObj._fireEffectTransform.position);   
                getUpAni((int)globalGameData.payType.gold, clearGoldNum.getAlphabetStr(), enemyPotalObj._iceEffectTransform.position);   
            }
		}
        
		fellowZenCount = 0;
		monsterZenCount = 0;
		
		// For example, with maxStageCount 100, stage 99 wraps to stage 0 of the next mission.
		currentStage++;
		if(currentStage >= globalGameData.maxStageCount)
		{
			currentStage = 0;
			currentMission++;
		}
		
		if((eventMgr.instance.currentEventStep == eventMgr.EEVENTSTEP.eventStep1))
		{
			eventMgr.instance.eventStep1CompleteCheck(eventMgr.EEVENTSTEP1_TYPE.stage, getCurrentStageStep(), 0, false);
		}
		
		// page is the step of the new stage, used for the achievement, event, story and popup
		// checks below.
		int page = getCurrentStageStep();
		
		achievementMgr.instance.pageAchievmentCheck(page);
		
		// 페이지 검사
		if(storyManager.instance.checkSceneStart(page))
		{
			// When a story scene starts, the coroutine stops here. The save of the new counters
			// and the stage rebuild below are skipped, and only the in-memory counters have
			// advanced.
			yield break;
		}
			
		path = "/DB/tables/user/currentMission";
		CDTables.instance.SetData(path.Substring(4) , currentMission.ToString());
        
		path = "/DB/tables/user/currentStage";
		CDTables.instance.SetData(path.Substring(4) , currentStage.ToString()); 
		
		
		// This logs at pages 0, 20, 40 and so on.
		if(page % 20 == 0)
		{
			googleAnalyticsMgr.instance._ga.LogEvent("stage", "normal", page.ToString(), (long)page);
		}
		
		// Persists the rewards, the experience, the best stage, the saint HP and the new counters
		// together.
		fileMgr.instance.fileSave();
		
		yield return new WaitForSeconds(0.6f / gameSpeed);
		
		soundMgr.instance.PlaySound("next", globalGameData.soundVolume);
		startBrushAni();
        userLevelUpdate();
		isStageClear = false;
		// The old characters are destroyed before startStage spawns the new ones into the emptied
		// pools.
		stageClear();
        setFellowInfo();
		startStage();
		
        achievementBtnNewImgCheck();
        
        
		followCam.instance.setStartPos();
        
        
	    // 스테이지 보스 진입시 튜토리얼 프리팹.
		if(currentMission == 0 && currentStage == 0)
		{
            GameObject opening =  GameObject.Find("/root/UI Root/uiCamera/sceneEffect");
            opening.SetActive(false);
        
			// 보스 첫 진입시 상호작용 팝업 버튼 프리팹 로드
			loadTutorialPopupPrefab();
		}
		
       // 튜토리얼 스테이지가 종료되면 어프리에 리뷰 팝업을 띄운다.
        if(currentMission == 0 && currentStage == 34 && CDTables.rootJson["tables"]["user"]["history"]["review"].AsInt == 0)
        {
            CDTables.rootJson["tables"]["user"]["history"]["review"].AsInt = 1;
            string comment = stringMgr.instance.getJsonToStringData("review"); 
            loadNoticePopupPrefab(comment, reviewStart);
        }
        
		// The configured stage is compared minus one, so a configured 10 triggers on page 9. The
		// view flag is not set here.
		if (page == CDTables.rootJson["playData"]["freeItem"]["freeRelicStage"].AsInt - 1 && 
            !(CDTables.rootJson["tables"]["user"]["history"]["freeRelicView"].AsBool))
		{
			loadRelicPopupPrefab();
		}
		
		if(page == CDTables.rootJson["playData"]["freeItem"]["freeFellowShopRandomStage"].AsInt - 1  &&
		   !(CDTables.rootJson["tables"]["user"]["history"]["freeFellowShopRandomView"].AsBool))
		{
			loadFellowShopPopupPrefab();
		}
		
		// The start message appears once, on page 1, and its flag is set before the popup opens.
		if(page == 1 && !CDTables.rootJson["tables"]["user"]["history"]["startGameMent"].AsBool)
		{
			CDTables.rootJson["tables"]["user"]["history"]["startGameMent"].AsBool = true; 
			loadNoticePopupPrefab(stringMgr.instance.getJsonToStringData("gameMent"));
		}
        
		dungeonPanelLock.SetActive(false);
	}
    
    
    private void reviewStart()
    {
        Application.OpenURL(globalGameData.reviewUrl);
    }
	
   
	/// <summary>
	/// Goes back one stage with the same fade and rebuild as nextStage, but pays no rewards. Player
	/// HP is set to zero instead of monster HP.
	/// </summary>
	IEnumerator prevStage()
	{
        stopWarningCoroutine();
       
        stopCoroutineZen();
        
        saintHpSave();
		
		stageClearPlayerAllDie();
		
		// 다음 스테이지 블랙 알파.
		TweenAlpha tween = nextStageBlackBg.GetComponent<TweenAlpha>();
		nextStageBlackBg.SetActive(true);
		tween.delay = 0.2f / gameSpeed;
		tween.duration = 0.4f / gameSpeed;
		tween.from = 0;
		tween.to = 1f;
		tween.ResetToBeginning();
		tween.enabled = true;
		
		isStageClear = true;
		isSkillStart = false;
		specialSkillBg.SetActive(false);
		
		fellowZenCount = 0;
		monsterZenCount = 0;
		
		currentStage --;
		// For example, with maxStageCount 100, going back from stage 0 of mission 2 gives stage 99
		// of mission 1. From mission 0 stage 0, the counters clamp back to 0/0.
		if(currentStage < 0)
		{
			currentStage = globalGameData.maxStageCount + currentStage;
			currentMission --;
			if(currentMission < 0)
			{
				currentMission = 0;
				currentStage = 0;
			}
		}
		
		string path = "/DB/tables/user/currentMission";
		CDTables.instance.SetData(path.Substring(4) , currentMission.ToString());
		
		path = "/DB/tables/user/currentStage";
		CDTables.instance.SetData(path.Substring(4) , currentStage.ToString()); 
		
		fileMgr.instance.fileSave();
		
		yield return new WaitForSeconds(0.6f / gameSpeed);
		
		soundMgr.instance.PlaySound("next", globalGameData.soundVolume);
		startBrushAni();
		isStageClear = false;
		stageClear();
        setFellowInfo();
		startStage();
		dungeonPanelLock.SetActive(false);
		
		followCam.instance.setStartPos();
	}
	
   
	/// <summary>
	/// Used as the RemoveAll predicate. It destroys each non-null object, but returns false in both
	/// branches, so RemoveAll keeps every entry. Setting obj to null only changes the local
	/// parameter.
	/// </summary>
	private bool removeCharacter(GameObject obj) 
	{
		if (obj != null)
		{
			Destroy(obj.gameObject);
			obj = null;
			return false;
			
		}
		else 
		{
			return false;
		}
	}
	
   
	/// <summary>
	/// Starts or stops speech on every non-null character in both pools.
	/// </summary>
	public void speechOn(bool on)
	{
		characterCtrl chractor;
		int i;
		for(i = 0; i < playerPool.Count;i++)
		{
			if(playerPool[i] == null) continue;
			
			chractor = playerPool[i].GetComponent<characterCtrl>();
			if(on)chractor.startSpeech();
			else chractor.stopSpeech();
		}
		
		for(i = 0; i < monsterPool.Count;i++)
		{
			if(monsterPool[i] == null) continue;
			
			chractor = monsterPool[i].GetComponent<characterCtrl>();
			if(on)chractor.startSpeech();
			else chractor.stopSpeech();
		}
	}
	
   
	/// <summary>
	/// Sets HP to zero on every pooled player object except those with bossExtend (the saint), and
	/// puts every monster into its idle animation.
	/// </summary>
	public void stageClearPlayerAllDie()
	{
		characterCtrl chractor;
		for(int i = 0; i < playerPool.Count;i++)
		{
		    if(playerPool[i] == null) continue;
            //성자는 죽지 않는다.
            bossExtend saint = playerPool[i].GetComponent<bossExtend>();
            if(saint)
            {
                continue;   
            }
            chractor = playerPool[i].GetComponent<characterCtrl>();
            chractor._hp = new numUnitAlphabet("0");
		}
		
		for(int i = 0; i < monsterPool.Count;i++)
		{
			if(monsterPool[i] == null) continue;
			
			chractor = monsterPool[i].GetComponent<characterCtrl>();
			chractor._aniMgr.setIdleAni();
		}
	}
	
   
	/// <summary>
	/// The mirror of stageClearPlayerAllDie: player-side objects go idle and every monster's HP is
	/// set to zero.
	/// </summary>
	public void stageClearMonsterAllDie()
	{
		characterCtrl chractor;
		for(int i = 0; i < playerPool.Count;i++)
		{
		    if(playerPool[i] == null) continue;
			chractor = playerPool[i].GetComponent<characterCtrl>();
			chractor._aniMgr.setIdleAni();
		}
		
		for(int i = 0; i < monsterPool.Count;i++)
		{
			if(monsterPool[i] == null) continue;
			
			chractor = monsterPool[i].GetComponent<characterCtrl>();
			chractor._hp = new numUnitAlphabet("0");
		}
	}
	
   
	public void stageClear()
	{
		// Destroy takes effect at the end of the frame. The following Clear calls are what
		// actually empty the pools.
		playerPool.RemoveAll(removeCharacter);
		monsterPool.RemoveAll(removeCharacter);
		
		playerPool.Clear();
		monsterPool.Clear();
	}
	
   
	public void nextStageClear()
	{
	 	// Started by name, so it can also be stopped by name.
	 	StartCoroutine("nextStage");
	}
	
   
	public void prevStageClear()
	{
	 	StartCoroutine("prevStage");
	}
	
   
	public void stopStagecoroutione()
	{
	}
	
   
	public void fellowDieCount()
	{
		// The count never goes below zero.
		fellowZenCount--;
		if(fellowZenCount <= 0)
		{
			fellowZenCount = 0;	
		}
	}
   
   
	public int getCurrentStageStep()
	{
		// Gives a global stage number that wraps at maxStage. For example, with maxStageCount 100
		// and maxStage 1500, mission 16 stage 3 gives 1603, and 1603 % 1500 = 103.
		int result = (currentMission * globalGameData.maxStageCount + currentStage) % maxStage;
		return result;
	}
	
	
	public int getStageUpgradeStep()
	{
		// This counts full passes through the stage table. The same example gives 1603 / 1500 = 1.
		int result = (currentMission * globalGameData.maxStageCount + currentStage) / maxStage;
		return result;
	}
   
   
	public void cfView()
	{
	    // Starts a video ad. cfViewComplete receives the result.
	    cfMgr.instance.startVideoAds(cfViewComplete);
	}
	
   
	public void cfadmob()
	{
		int iapTotalPrice = CDTables.rootJson["tables"]["user"]["iapTotalPrice"].AsInt;
		// No banner ad is shown once the user has made any in-app purchase, or when the googlePlus
		// flag is set.
		if(iapTotalPrice > 0)return;
		
		if(globalGameData.googlePlus)return;
		
	    cfMgr.instance.startAdmob(admobComplete);
	}
	
	
	/// <summary>
	/// Unpauses and unlocks the menu whatever the outcome.
	/// </summary>
	void cfViewComplete(bool ok)
	{
        pauseUnity(false);
        setMenuLock(false);
		
		//full 지면에 어드멥 노출. 
		//영상 시청 우선 처리
		if(ok)
		{
			// On success, increments the saved view count, checks event step 1 with it, spawns a
			// player, requests an AdMob ad and saves. On failure, it shows a message for 5
			// seconds.
			int cfViewCount = CDTables.rootJson["tables"]["user"]["history"]["cfViewCount"].AsInt;     
			cfViewCount ++;
            CDTables.rootJson["tables"]["user"]["history"]["cfViewCount"].AsInt = cfViewCount;
			
			if((eventMgr.instance.currentEventStep == eventMgr.EEVENTSTEP.eventStep1))
			{
				eventMgr.instance.eventStep1CompleteCheck(eventMgr.EEVENTSTEP1_TYPE.cfView, cfViewCount, 0, false);
			}
			
			createPlayer();
			cfadmob();
			fileMgr.instance.fileSave();
		}
		else 
		{
			systemMessage(stringMgr.instance.getJsonToStringData("cfViewFail"), 5f);
		}
	}
	
	 
	public void videoFialAndcfadmob(bool gameSpeedUp)
	{
		// The flag picks which reward callback runs after the AdMob ad. Both wrappers below always
		// report success.
		if(gameSpeedUp)
		{
			cfMgr.instance.startAdmob(videoFialAndcfadmobCompleteForGameSpeed);
		}
		else
		{
			cfMgr.instance.startAdmob(videoFialAndcfadmobCompleteForConnectReward);
		}
	}
	
   
	void videoFialAndcfadmobCompleteForGameSpeed()
	{
		cfViewCompleteForGameSpeedUp(true);
	}
	
   
	void videoFialAndcfadmobCompleteForConnectReward()
	{
		onShowVideoAds(true);
	}
	
	
	/// <summary>
	/// Resumes the game and clears the loading and lock states. Speed mode starts only when the
	/// view succeeded.
	/// </summary>
	void cfViewCompleteForGameSpeedUp(bool ok)
	{
        pauseUnity(false);
        setMenuLock(false);
        networkLoading(false);
		
		if(ok)
		{
			speedGameStart();
		}
		else 
		{
		}
	}
	
	
	void admobComplete()
	{
		fileMgr.instance.fileSave();
	}
	
	
	/// <summary>
	/// Waits out the entry animation, scaled by gameSpeed, then clears the start flag and switches
	/// to walk or idle.
	/// </summary>
	IEnumerator playerStartAni(characterCtrl ctrl,float endTime, bool walk = true)
	{
		yield return new WaitForSeconds(endTime / gameSpeed);
		
		ctrl._playerStartAni = false;
		
		if(ctrl._aniMgr != null)
		{
			if(!walk)ctrl._aniMgr.setIdleAni();
			else ctrl._aniMgr.setWalkAni();
		}
	}
	
	/// <summary>
	/// Respawns the player after the configured revive delay.
	/// </summary>
	IEnumerator createPlayerAutoZenStart()
	{
		float zenTime = CDTables.rootJson["playData"]["time"]["playerReviveZenTimeSec"].AsFloat;
		
		yield return new WaitForSeconds(zenTime / gameSpeed);
		
		createPlayer();
	}
	
	public  void createPlayerAutoZen()
	{
		StartCoroutine("createPlayerAutoZenStart");
	}
	
   
	public void createPlayer()
	{
		// A direct spawn cancels any pending automatic respawn, so only one player is created.
		StopCoroutine("createPlayerAutoZenStart");
		skillSilinceLock.SetActive(false);
        skillSilinceLock_width.SetActive(false);
		if(globalGameData.feverValue >= 3)
		{
			feverBar.SetActive(true);
		}
		
		// The int Range excludes its upper bound, so the index is 1 to Length - 1 and point 0 is
		// never chosen. The first stage always uses point 5, which needs at least six points.
		int i = UnityEngine.Random.Range(1, playerPoints.Length);
		if(currentMission == 0 && currentStage == 0)
		{
			i = 5;
		}
		
		GameObject _player = Instantiate(resourceLoadMgr.instance.player, playerPoints[i].position, Quaternion.identity);
		_player.transform.parent  = GameObject.Find("game Root").transform;
		_player.transform.localScale = getCharacterSize(resourceLoadMgr.instance.player.name);
		_player.name = resourceLoadMgr.instance.player.name;
		
		characterCtrl ctrl = _player.GetComponent<characterCtrl>();
		// The spawn index also sets the sort order.
		ctrl.oderSort(i);
		ctrl._aniMgr._skeletonAni.timeScale = gameSpeed;
        
		playerCtrl pCtrl = _player.GetComponent<playerCtrl>();
		

		playerCharacterObj = pCtrl;

		// The player is inserted at index 0, ahead of the portal and any other player-side
		// objects.
		playerPool.Insert(0,_player);
		
        //현재 성자 버프가 있을 경우 플레이어에 반영
        if(_saintBuff != ESAINTBUFF.none)
        {
            setSaintBuff(_saintBuff);   
        }
        
        
		followCam.instance.cameraTargetChange();
		
		string path = "/DB/tables/user/player/exp";
		JSONNode userExpJs = CDTables.instance.GetData(path.Substring(4));
		//첫 진입 testmode 무시.
		if(userExpJs.AsLong > 0 && currentMission == 0 && currentStage == 0 && !isDungeon)
		{
			float time = ctrl._aniMgr.setFormerAni();
			ctrl._playerStartAni = true;
			StartCoroutine(playerStartAni(ctrl, time));
			followCam.instance.startFormer();
		}
		
		
		playerCharacterTotalHp = characterStateDataMgr.instance.getPlayerTotalHpState();
	
        playerSkillColliderPool.Clear();
		updatePlayerStat();
		
		// Stored as a fraction of the total damage state. A total of 250, for example, gives 2.5.
		playerDamage = characterStateDataMgr.instance.getPlayerTotalDamageState() * 0.01f;
	}
	
	
	/// <summary>
	/// Copies the player's HP, damage, critical and deadly values into the HUD. It does nothing
	/// while no player exists.
	/// </summary>
	public void updatePlayerStat()
	{
		numUnitAlphabet damage = null;
		numUnitAlphabet hp = null;
		numUnitAlphabet totalHp = null;
		float critical = 0;
		float deadly = 0;
		if(playerCharacterObj)
		{
			critical = characterStateDataMgr.instance.getPlayerTotalCritical();
			deadly = characterStateDataMgr.instance.getPlayerTotalDeadly();
			
			damage = playerCharacterObj._characterCtrl._damage;
			hp = playerCharacterObj._characterCtrl._hp;
			totalHp = playerCharacterObj._characterCtrl._totalHp;
			
			playerSlider.value = playerCharacterObj._characterCtrl._hpSlider.value;
			playerHpText.text = hp.getAlphabetStr() + "/" + totalHp.getAlphabetStr();
			playerDamageText.text = damage.getAlphabetStr();
			playerCriticalText.text = critical.ToString() + "(%)";
			playerDeadlyText.text = deadly.ToString() + "(%)";
		}
		else
		{

		}
	}
	
	
	public void createPotal(JSONArray array = null, int dungeonStage = 0)
	{
		// The gargoyle skin comes from currentStage / 100, capped at 14. Stage 250 gives skin "2",
		// and any stage from 1400 up gives skin "14".
		int potalNum = currentStage / 100;
		
        //어떤 몬스터가 나오든 마지막 가고일은 동일하다.
        if(potalNum >= 14)
        {
            potalNum = 14;   
        }
		
		JSONNode potalPlayerJs = null;
		// Stat data is used only when a dungeon array is passed. Otherwise setCharState receives
		// null.
		if(array != null)
		{
			potalPlayerJs = array[dungeonStage];
		}
		GameObject gargoyle = resourceLoadMgr.instance.gargoyle;
		SkeletonAnimation ske = gargoyle.GetComponent<SkeletonAnimation>();
		
		// The skin is set on the shared prefab before Instantiate, so both copies below use it.
		ske.initialSkinName = potalNum.ToString();
		
		GameObject _playerPotal = Instantiate(gargoyle, potalPoints[1].position, Quaternion.identity);
		_playerPotal.transform.parent  =  GameObject.Find("game Root").transform;
		_playerPotal.transform.localScale = new Vector3(70,70,70);
		_playerPotal.name = gargoyle.name;
		
		int num = 4;
		
		characterCtrl rCtrl = _playerPotal.GetComponent<characterCtrl>();
		rCtrl.characterType(characterCtrl.ECHARACTERTYPE.playerPotal,num);
		rCtrl.oderSort(num);
		rCtrl.stopSpeech();
		rCtrl.setCharState(potalPlayerJs);
		rCtrl._aniMgr._skeletonAni.timeScale = gameSpeed;
		// The player-side portal gets the player's total HP as both current and maximum HP. The
		// enemy portal keeps what setCharState gave it.
		rCtrl._hp = characterStateDataMgr.instance.getPlayerTotalHpState();
		rCtrl._totalHp = rCtrl._hp;

		playerPotalObj = rCtrl;
		playerPool.Add(_playerPotal);
		
		GameObject _enemyPotal = Instantiate(gargoyle, potalPoints[2].position, Quaternion.identity);
		_enemyPotal.transform.parent  =  GameObject.Find("game Root").transform;
		_enemyPotal.transform.localScale = new Vector3(70, 70, 70);
		_enemyPotal.name = gargoyle.name;
		
		rCtrl = _enemyPotal.GetComponent<characterCtrl>();
        rCtrl.characterType(characterCtrl.ECHARACTERTYPE.enemyPotal, num);
		rCtrl.oderSort(num);
		rCtrl.stopSpeech();
		rCtrl.setCharState(potalPlayerJs);
		rCtrl._aniMgr._skeletonAni.timeScale = gameSpeed;
		
		// enemyPotalObj is the attack source for the warning pulses and the anchor for the reward
		// pop-ups.
		enemyPotalObj = rCtrl;
		monsterPool.Add(_enemyPotal);
	}
    
    
    /// <summary>
    /// Maps the equipped saint's dungeon name to its boss prefab name. Any other value, including
    /// an empty one, returns string.Empty.
    /// </summary>
    public string getSaintEquipToPrefab()
    {
        
        string getKeyPath = "/DB/tables/user/player";
        JSONNode userPlayerJs = CDTables.instance.GetData(getKeyPath.Substring(4));
        
        JSONNode userSaintEquipJs = userPlayerJs["saintEquip"];
        string userDungeonName = userSaintEquipJs.Value; 
        
        string saintPrefabName = string.Empty;
        
        switch(userDungeonName)
        {
            case "animalDungeon":
                saintPrefabName = "boss1000";
                break;
            case "religiousBodyDungeon":
                saintPrefabName = "boss1001";
                break;
            case "indieDungeon":
                saintPrefabName = "boss1002";
                break;
            case "driftingDungeon":
                saintPrefabName = "boss1003";
                break;
            case "hsiYuChiDungeon":
                saintPrefabName = "boss1004";
                break;
        }
        
        return saintPrefabName;
    }
}
