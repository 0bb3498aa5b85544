/*
 * Sets up the main game scene and handles what the player is granted outside of play. Start runs
 * once: it repairs saved user JSON in CDTables.rootJson (bad fellows, out-of-range relic keys),
 * sets LOCAL_SECOND, hands out one-time bonuses, builds the shop and restores saved settings, and
 * its last step asks the server for user data. iapInitialize fills each shop row through
 * shopInitialize and reads the bought flags that the IAP callbacks set. getMailComplete turns a
 * mail or coupon item into grants, reusing those callbacks with success true. Update applies a
 * layout switch requested by setResolutionelusPortraitBtn, and clears resolutionelusSwitch so that
 * it runs once per request.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections.Generic;
using DMSimpleJSON;

public partial class gameMgr : MonoBehaviour
{

    void Start()
    {
        isChe = false;

        // With oneCheck set and the errorUserInit history flag false, the scene goes back to
        // mainTitle before any other setup step runs.
        if (globalGameData.oneCheck)
        {
            if (!CDTables.rootJson["tables"]["user"]["history"]["errorUserInit"].AsBool)
            {
                SceneManager.LoadScene("mainTitle");
                return;
            }
        }
        // With this false, a switch request takes Update's second branch, the 720×1280 layout.
        resolutionelusPortrait = false;
        addNewJsonKey();
        gameEventCheck();

        // 대미지표시/말풍선 표시 설정
        int onOff = PlayerPrefs.GetInt(globalGameData.damageOnOff);
        // A stored 0 means on, so a key that was never saved (read as 0) leaves damage numbers on.
        // The speech setting below works the same way.
        isDamageEffectOn = onOff == 0;

        onOff = PlayerPrefs.GetInt(globalGameData.speechOnOff);
        isSpeechOn = onOff == 0;

        // 유물정렬
        relicSortState = PlayerPrefs.GetInt(globalGameData.relicSort);

        // 등급체크
        checkFellowGradeError();

        // 에베트 현재 스텝 체크
        string jsonPath = "/DB/tables/user/eventInfo";
        // Substring(4) drops "/DB/", so GetData receives "tables/user/eventInfo". Every path below
        // is trimmed the same way.
        JSONNode eventInfoData = CDTables.instance.GetData(jsonPath.Substring(4));
        // eventMgr is made before the step is read: its Awake corrects a stored step 1.
        eventMgr events = eventMgr.instance;
        // The stored int is cast straight to EEVENTSTEP, so the saved number must match the enum's
        // values.
        int currentEventStep = eventInfoData["eventStep"].AsInt;
        events.currentEventStep = (eventMgr.EEVENTSTEP)currentEventStep;

        // 로컬 시간 셋팅
        LOCAL_SECOND = CDTables.rootJson["tables"]["user"]["lastConnectTime"].AsInt + (utcTime * 3600);
        // This runs once, because the flag is set before the reward is paid. int.Parse throws if
        // bestStage does not hold a plain integer.
        if (!CDTables.rootJson["tables"]["user"]["history"]["bestStageCash"].AsBool)
        {
            CDTables.rootJson["tables"]["user"]["history"]["bestStageCash"].AsBool = true;
            jsonPath = "/DB/tables/user/bestStage";
            JSONNode bestStageData = CDTables.instance.GetData(jsonPath.Substring(4));
            int bestStageInit = int.Parse(bestStageData.Value);
            int rewardCash = 0;
            // Up to stage 500 the reward equals the stage. Above that it is 500 plus 2 per extra
            // stage: stage 620 gives 120 × 2 + 500 = 740, and stage 300 gives 300. A result of 0
            // or less grants nothing.
            int bestStageInitOverCount = bestStageInit - 500;
            if (bestStageInitOverCount > 0)
            {
                rewardCash = rewardCash + (bestStageInitOverCount * 2);
                rewardCash += 500;
            }
            else
            {
                rewardCash = bestStageInit;
            }
            if (rewardCash > 0)
            {
                payRise(globalGameData.payType.cash, rewardCash, string.Empty, true, 5);
            }
        }

        MadIAP.instance.userId = CDTables.rootJson["tables"]["user"]["id"].Value;

        globalGameData.mainTitleScene = false;
        globalGameData.loadGusetID = false;

        // A relic entry is dropped if its key is negative or is past the end of relicArray.
        // myRelicClass is null when the stored node is not a JSONClass, and then the pruning is
        // skipped.
        jsonPath = "/DB/tables/user/relic";
        JSONNode myRelic = CDTables.instance.GetData(jsonPath.Substring(4));
        JSONClass myRelicClass = myRelic as JSONClass;

        jsonPath = "/DB/relicInfo/relicArray";
        JSONNode relicDBList = CDTables.instance.GetData(jsonPath.Substring(4));

        JSONArray relicDBArray = relicDBList.AsArray;

        string relicKey = string.Empty;
        int intKey = 0;
        List<string> removeKeyList = new List<string>();
        if (myRelicClass != null)
        {
            for (int i = 0; i < myRelicClass.Count; i++)
            {
                relicKey = myRelicClass.GetKey(i);
                intKey = int.Parse(relicKey);

                if (intKey < 0)
                {
                    // This removes by index and then steps i back, so the next pass checks the
                    // entry that moved into slot i.
                    myRelicClass.Remove(i--);
                }
                else if (relicDBArray.Count <= intKey)
                {
                    // These keys are only collected here and removed after the loop, so that the
                    // index walk above is not disturbed. int.Parse throws on a non-numeric key.
                    removeKeyList.Add(relicKey);
                }
            }
            for (int i = 0; i < removeKeyList.Count; i++)
            {
                myRelicClass.Remove(removeKeyList[i]);
            }
        }


        animalDungeonOneCheck();
        saintDungeonKeyNameCheck();

        checkBouCostumCount();
        // 실제 플레이타임 있는 곳에서 갱신되어야 하므로 false
        dayInit(false);

        // The cf boost state is restored before the connect reward check and the shop text that
        // read it.
        userCfBoostCheck();
        userConnectRewardCheck();
        hotTimeCheck();
        changeWidthUi();
        skillCoolTimeCheck("skillFire");
        skillCoolTimeCheck("skillIce");
        skillCoolTimeCheck("skillPoison");
        skillCoolTimeCheck("skillStun");
        skillCoolTimeCheck("skillSummon");
        skillCoolTimeCheck("skillGargoyle");

        setFellowInfo();

        // On the first launch the flag is set and the story's scene 0 plays instead of startStage.
        int firstStart = CDTables.rootJson["tables"]["user"]["history"]["firstStart"].AsInt;
        if (firstStart == 0)
        {
            CDTables.rootJson["tables"]["user"]["history"]["firstStart"].AsInt = 1;
            storyManager.instance.sceneStart(0);
        }
        else
        {
            startStage();
        }

        // localCurrentTime is started by name, which lets currentTimeReStart stop it by the same
        // string. The two coroutines started from an IEnumerator cannot be stopped that way.
        StartCoroutine("localCurrentTime");
        StartCoroutine(questIng());
        StartCoroutine(dungeonInitTime());
        userMapaeUpdate();
        userHighMapaeUpdate();
        userCashUpdate();
        userGoldUpdate();
        userEventPayUpdate();
        checkAllEvent();
        // One-time refresh of the stone level, guarded by a history flag that is set first.
        if (!CDTables.rootJson["tables"]["user"]["history"]["stoneDefenceFirstResult"].AsBool)
        {
            CDTables.rootJson["tables"]["user"]["history"]["stoneDefenceFirstResult"].AsBool = true;
            userStoneLevelUpdate();
        }

        packageDungeonOpenUi();

        // A fixed hierarchy path. If the object is absent, Find returns null and the next line
        // throws.
        GameObject _freeViewPositionObj = GameObject.Find("/root/UI Root/uiCamera/main/ui/dungeonPanel/cosPanel/bg/postion");
        GameObject playerFreeViewClone = loadPlayerModelPrefab(_freeViewPositionObj.transform.position);
        playerFreeViewObj = playerFreeViewClone.GetComponent<playerCtrl>();
		playerFreeViewObj._characterCtrl._aniMgr.setIdleAni ();
		playerFreeViewObj._characterCtrl._playerStartAni = true;

        // The shop is built before any purchases still waiting to be consumed are replayed, so the
        // callbacks they trigger find the shop rows in place.
        iapInitialize();
        if (IAPMgr.instance._notYetConsumeIdList.Count > 0)
        {
            startRunNotYetConsum();
        }

        fellowSortState = PlayerPrefs.GetInt(globalGameData.fellowSort);
        achievementBtnNewImgCheck();

        noConnectResult();
        userStatPointUpdate();

        StartCoroutine(checkMail());

        GameObject gpgBtn = GameObject.Find("/root/UI Root/uiCamera/main/topUi/gpgBtn/btn");
            string userNormalImgPath = "18_google-icon_bt_00";
            UIButton gpgBtnComp = gpgBtn.GetComponent<UIButton>();
            gpgBtnComp.normalSprite = userNormalImgPath;


        // Option 1 gives 0.8, option 2 gives 1 and option 3 gives 1.2. Any other value, including
        // an unsaved 0, keeps 1.
        int cameraSizeOption = PlayerPrefs.GetInt(globalGameData.cameraSizeOption);
        float cameraSizeOptionFloat = 1f;

        switch (cameraSizeOption) {
            case 1:
                cameraSizeOptionFloat = 0.8f;
                break;
            case 2:
                cameraSizeOptionFloat = 1f;
                break;
            case 3:
                cameraSizeOptionFloat = 1.2f;
                break;
        }



        cameraSizeChanging( cameraSizeOptionFloat );

        autoSkillLabel.text = stringMgr.instance.getJsonToStringData("autoSkill");
        widthAutoSkillLabel.text = stringMgr.instance.getJsonToStringData("autoSkill");

        // As with the other toggles, a stored 0 means auto skill is on.
        int autoSkillDataInt = PlayerPrefs.GetInt(globalGameData.autoSkillOnOff);

        autoSkillStart(autoSkillDataInt == 0);

        // The auto skill view is shown only when relic "67" exists and its lv is above 0. The null
        // check covers a player who does not own it.
        if (myRelicClass != null) {
            if (myRelicClass["67"] != null)
            {
                autoSkillView( myRelicClass["67"]["lv"].AsInt > 0);
            }
        }

        // Past stage 30, the animal dungeon opens for free if its package has not been bought.
        if (bestStage > 30)
        {
            jsonPath = "/DB/tables/user/cartoonNormalDungeon";
            JSONNode cartoonNormalDungeonData = CDTables.instance.GetData(jsonPath.Substring(4));
            string dungeonKey = "animalDungeon";
            if (!cartoonNormalDungeonData[dungeonKey]["thisPackageBuy"].AsBool)
            {
                packageDungeonOpenComplete(dungeonKey);
            }
        }
        saintDungeonErrorCheck();

        globalGameData.feverValue = 0f;

        // This runs last, after every local change to the user data above.
        CDnetworkMgr.instance.requsetGetUserData(false, true);

    }

    /// <summary>
    /// The first loop removes at most one fellow with an empty prefab, because it breaks after the
    /// first match. The second loop raises a fellow's grade to the table grade when the stored one
    /// is lower, and never lowers it.
    /// </summary>
    void checkFellowGradeError() {
        string fellowListJsonPath = "/DB/tables/user/fellowInfo/fellowList";
        JSONNode fellowListJson = CDTables.instance.GetData(fellowListJsonPath.Substring(4));

        JSONArray fellowArr = fellowListJson.AsArray;

        string fellowTablePath = "/DB/baseStateFellowList/arrayFellow";
        JSONNode definFellowList = CDTables.instance.GetData(fellowTablePath.Substring(4));

        string prefabName;

        for (int i = 0; i < fellowArr.Count; i++) {
            prefabName = fellowArr[i]["prefab"].Value;

            if (prefabName.Length == 0) {


                // A copy is kept in fellowListDel only while that list holds 5 or fewer entries,
                // so at most 6 copies (indexes 0 to 5) are stored.
                int listCount = CDTables.rootJson["tables"]["user"]["history"]["fellowListDel"].Count;
                if (listCount <= 5) {
                    CDTables.rootJson["tables"]["user"]["history"]["fellowListDel"][listCount] = fellowArr[i];
                }

                fellowArr.Remove(i);
                break;

            }
        }
        // This walks the list after the removal, so the indexes match the shortened array.
        for (int i = 0; i < fellowArr.Count; i++) {
            prefabName = fellowArr[i]["prefab"].Value;

            if (definFellowList[prefabName]["grade"].AsInt > fellowArr[i]["grade"].AsInt) {
                fellowArr[i]["grade"].AsInt = definFellowList[prefabName]["grade"].AsInt;
            }
        }

    }

    /// <summary>
    /// Shows the offline result popup once per session, and only when a former-life mission id is
    /// set.
    /// </summary>
    public void noConnectResult() {
        string playDataPath = "/DB/playData/formerLife";
        JSONNode fromerLifeData = CDTables.instance.GetData(playDataPath.Substring(4));

        int normalMissionId = fromerLifeData["normalFormerLifeMission"].AsInt;
        int cashMissionId = fromerLifeData["cashFormerLifeMission"].AsInt;
        int transcendMissionId = fromerLifeData["transcendFormerLifeMission"].AsInt;

        if (normalMissionId > 0 || cashMissionId > 0 || transcendMissionId > 0)
        {
            int resultTime = CDTables.rootJson["tables"]["user"]["resultTime"].AsInt;
            int resultMinute = resultTime / 60;

            // resultMinute uses integer division, so more than 10 minutes means at least 660
            // seconds. noConnectResultCheck blocks a second popup until OnApplicationPause clears
            // it on resume.
            if (resultTime > 0 && resultMinute > 10 && bestStage > 1 && !noConnectResultCheck)
            {
                noConnectResultCheck = true;
                loadNotConnectResultPopupPopupPrefab();
            }
        }






    }
    /// <summary>
    /// After a 4 second wait, shows a fixed notice, grants 300 cash and saves the file at once.
    /// </summary>
    IEnumerator jpCashReward()
    {
        yield return new WaitForSeconds(4f);
        loadNoticePopupPrefab("リリースプレゼント：宝石300個", null);

        payRise(globalGameData.payType.cash, 300, string.Empty, false, 3);
        fileMgr.instance.fileSave();
    }



    // 메일함 체크
    IEnumerator checkMail()
    {
        // Waits 2 seconds before requesting the mail list.
        yield return new WaitForSeconds(2);
        CDnetworkMgr.instance.requsetGetMailList();
    }





    /// <summary>
    /// A message of "saintLeageReward" gives the season path (cash, relics and a popup). Any other
    /// message reads a generic item, where a missing field reads as 0 or an empty string and grants
    /// nothing.
    /// </summary>
    public void getMailComplete(JSONNode item, string message, bool coupon = false)
    {

        if (message.Equals("saintLeageReward"))
        {
            message = stringMgr.instance.getJsonToStringData("saintLeageReward");
            int cash = item["cash"].AsInt;
            if (cash > 0)
            {
                payRise(globalGameData.payType.cash, cash, string.Empty, coupon, 3);
            }

            JSONArray relics = item["relic"].AsArray;
            for (int i = 0; i < relics.Count; i++)
            {
                relicAddAndLevelup(relics[i].AsInt);
            }
            // The whole item is stored at the JSON root, where the season reward popup loaded next
            // can read it.
            CDTables.rootJson["SaintLeageSeasonReward"] = item;
            loadSaintLeageSeasonRewardPopupPopupPrefab();
        }
        else
        {
            int payType = item["payType"].AsInt;
            long payValue = item["payValue"].AsLong;
            int package1 = item["package1"].AsInt;
            int package2 = item["package2"].AsInt;
            int package3 = item["package3"].AsInt;
            int mileagePackage = item["mileagePackage"].AsInt;
            int indieBook = item["indie_book"].AsInt;
            int driftingBook = item["drifting_book"].AsInt;
            int gameSpeed = item["gameSpeed"].AsInt;
            int speedGameReset = item["speedGameReset"].AsInt;
            int cfBoost = item["cfBoost"].AsInt;
            string fellowName = item["fellowName"].Value;
            int relic = item["relic"].AsInt;
            int fixedCharge = item["fixedCharge"].AsInt;

            int statPoint = item["statPoint"].AsInt;



            // gold is passed as a string amount with a numeric 0 and always with false. The other
            // listed types pass the long value and the coupon flag. A payType not listed here is
            // ignored.
            if (payValue > 0)
            {
                globalGameData.payType payType2 = (globalGameData.payType)payType;
                switch (payType2)
                {
                    case globalGameData.payType.gold:
                        payRise(payType2, 0, payValue.ToString(), false, 3);
                        break;
                    case globalGameData.payType.cash:
                    case globalGameData.payType.mapae:
                    case globalGameData.payType.mileage:
                    case globalGameData.payType.soulStone:
                    case globalGameData.payType.jungsu:
                    case globalGameData.payType.exp:
                    case globalGameData.payType.cfBoost:
                    case globalGameData.payType.eventType:
                    case globalGameData.payType.highMapae:
                        payRise(payType2, payValue, string.Empty, coupon, 3);
                        break;
                }
            }

            // Stat points go straight into the player node, and the file is saved before the label
            // is refreshed.
            if (statPoint > 0) {
                int hasPoint = CDTables.rootJson["tables"]["user"]["player"]["currentStatPoint"].AsInt;
                hasPoint += statPoint;
                CDTables.rootJson["tables"]["user"]["player"]["currentStatPoint"].AsInt = hasPoint;
                fileMgr.instance.fileSave();

                userStatPointUpdate();
            }



            // The package and book grants reuse the store callbacks with success true. Each one
            // returns early once its bought flag is 1, so mailing an owned package grants nothing
            // twice. Each grant also adds to iapTotalPrice.
            if (package1 == 1)
            {
                iapCharacterPackage1(true);
            }
            if (package2 == 1)
            {
                iapCharacterPackage2(true);
            }
            if (package3 == 1)
            {
                iapCharacterPackage3(true);
            }

            if (mileagePackage == 1)
            {
                iapMileagePackage(true);
            }




            if (indieBook == 1)
            {
                iapIndieBook(true);
            }
            if (driftingBook == 1)
            {
                iapDriftingBook(true);
            }

            // gameSpeed is passed unchanged as the argument of iapSpeedGameStart, the value the
            // store callbacks give as 0 or 604800.
            if (gameSpeed > 0)
            {
                iapSpeedGameStart(gameSpeed);
            }
            if (speedGameReset == 1)
            {
                speedGameResetStart();
            }
            if (cfBoost > 0)
            {
                cfBoostCountUp(cfBoost);
            }





            // iapFixedCharge has no bought flag, so each such mail resets its day window and pays
            // its cash again.
            if (fixedCharge == 1)
            {
                iapFixedCharge(true);
            }



            // With a coupon, the take message is built from the fellow's grade and name. Mail
            // shows its own popup instead.
            if (fellowName.Length > 0)
            {
                addTakeFellow(fellowName);
                
                if(coupon) {
                    int grade = 0;
                    string charName = string.Empty;
					string iapFellowMsg = stringMgr.instance.getJsonToStringData("fellowTakeMsg");
					getFellowInfo(fellowName, out grade, out charName);
                    fellowRelicTakeMessage(string.Empty, fellowName, grade, charName + iapFellowMsg, 3f);
                }
            }

            // The mail value is one higher than the relic index: relic 1 adds index 0, and 0 means
            // no relic.
            if (relic > 0)
            {
                relicAdd(relic - 1);
            }

            // This clears only the local parameter, not the caller's node.
            item = null;

            // 쿠폰의 경우
            if (!coupon)
            {
                loadMailPopupPrefab(message);
            }
        }
    }
    /// <summary>
    /// Up to three daily windows each pay cash once, when the last connect time falls inside the
    /// window and that window's hotTime flag is still 0. The flag is written as "1" before paying.
    /// </summary>
    public void hotTimeCheck()
    {
        int lastConnectTime = CDTables.rootJson["tables"]["user"]["lastConnectTime"].AsInt;
        // lastConnectTime modulo 86400 is the second of the day. For example, 90000 gives 3600, so
        // a window from 0 to 7200 matches. Both ends of each window are inclusive.
        int lastConnectTimeSec = lastConnectTime % 86400;

        string jsonPath = "/DB/playData/time";
        JSONNode hotTimePlayData = CDTables.instance.GetData(jsonPath.Substring(4));

        int hotTimeStartSec1 = hotTimePlayData["hotTimeStartSec1"].AsInt;
        int hotTimeEndSec1 = hotTimePlayData["hotTimeEndSec1"].AsInt;
        int hotTimeStartSec2 = hotTimePlayData["hotTimeStartSec2"].AsInt;
        int hotTimeEndSec2 = hotTimePlayData["hotTimeEndSec2"].AsInt;

        int hotTimeStartSec3 = hotTimePlayData["hotTimeStartSec3"].AsInt;
        int hotTimeEndSec3 = hotTimePlayData["hotTimeEndSec3"].AsInt;

        jsonPath = "/DB/tables/user/hotTime1";
        string hotTimeRewardStr = string.Empty;
        JSONNode hotTimeBehavior = CDTables.instance.GetData(jsonPath.Substring(4));
        if (hotTimeBehavior.AsInt == 0 && lastConnectTimeSec >= hotTimeStartSec1 && lastConnectTimeSec <= hotTimeEndSec1)
        {
            hotTimeBehavior.Value = "1";
            jsonPath = "/DB/playData/time/hotTimeRewardCash1";
            JSONNode hotTimeRewardCash = CDTables.instance.GetData(jsonPath.Substring(4));
            int hotTimeRewardCashInt = hotTimeRewardCash.AsInt;
            payRise(globalGameData.payType.cash, hotTimeRewardCashInt, string.Empty, false, 3);
            hotTimeRewardStr = string.Format(stringMgr.instance.getJsonToStringData("hotTimeRewardStr"), hotTimeRewardCashInt);
            loadNoticePopupPrefab(hotTimeRewardStr, null);
        }
        jsonPath = "/DB/tables/user/hotTime2";
        JSONNode hotTimeBehavior2 = CDTables.instance.GetData(jsonPath.Substring(4));
        if (hotTimeBehavior2.AsInt == 0 && lastConnectTimeSec >= hotTimeStartSec2 && lastConnectTimeSec <= hotTimeEndSec2)
        {
            hotTimeBehavior2.Value = "1";
            jsonPath = "/DB/playData/time/hotTimeRewardCash2";
            JSONNode hotTimeRewardCash = CDTables.instance.GetData(jsonPath.Substring(4));
            int hotTimeRewardCashInt = hotTimeRewardCash.AsInt;
            payRise(globalGameData.payType.cash, hotTimeRewardCashInt, string.Empty, false, 3);
            hotTimeRewardStr = string.Format(stringMgr.instance.getJsonToStringData("hotTimeRewardStr"), hotTimeRewardCashInt);
            loadNoticePopupPrefab(hotTimeRewardStr, null);
        }


        jsonPath = "/DB/tables/user/hotTime3";
        JSONNode hotTimeBehavior3 = CDTables.instance.GetData(jsonPath.Substring(4));
        // Only the third flag is checked for null. The first two are read directly.
        if (hotTimeBehavior3 != null && hotTimeBehavior3.AsInt == 0 && lastConnectTimeSec >= hotTimeStartSec3 && lastConnectTimeSec <= hotTimeEndSec3)
        {
            hotTimeBehavior3.Value = "1";
            jsonPath = "/DB/playData/time/hotTimeRewardCash3";
            JSONNode hotTimeRewardCash3 = CDTables.instance.GetData(jsonPath.Substring(4));
            int hotTimeRewardCashInt = hotTimeRewardCash3.AsInt;
            payRise(globalGameData.payType.cash, hotTimeRewardCashInt, string.Empty, false, 3);
            hotTimeRewardStr = string.Format(stringMgr.instance.getJsonToStringData("hotTimeRewardStr"), hotTimeRewardCashInt);
            loadNoticePopupPrefab(hotTimeRewardStr, null);
        }

    }

    /// <summary>
    /// Builds every shop row. A missing IAPFail node counts as false. Only the three character
    /// packages and the mileage package can show as sold out.
    /// </summary>
    public void iapInitialize()
    {
        string iapFailPath = "/DB/IAPFail";
        JSONNode iapFailData = CDTables.instance.GetData(iapFailPath.Substring(4));
        bool iapFail = false;
        if (iapFailData != null)
        {
            iapFail = iapFailData.AsBool;
        }

        GameObject shopScroll = GameObject.Find("/root/UI Root/uiCamera/main/ui/shopPanel/shopScroll");

        int package1Buy = CDTables.rootJson["tables"]["user"]["iapBuy"]["package1"].AsInt;
        int package2Buy = CDTables.rootJson["tables"]["user"]["iapBuy"]["package2"].AsInt;
        int package3Buy = CDTables.rootJson["tables"]["user"]["iapBuy"]["package3"].AsInt;
        int mileagePackageBuy = CDTables.rootJson["tables"]["user"]["iapBuy"]["mileagePackage"].AsInt;

        // The second argument is the row's child name under shopScroll, and the third is the store
        // product id passed to IAPMgr.
        shopInitialize(shopScroll, "shop2", "gameSpeedUp", iapFail, false);
        shopInitialize(shopScroll, "shop3", "autoGameUp", iapFail, false);
        shopInitialize(shopScroll, "shop4", "cfRewardUp", iapFail, false);
        shopInitialize(shopScroll, "shop5", "characterPackage1", iapFail, package1Buy == 1);
        shopInitialize(shopScroll, "shop6", "characterPackage2", iapFail, package2Buy == 1);
        shopInitialize(shopScroll, "shop7", "characterPackage3", iapFail, package3Buy == 1);
        shopInitialize(shopScroll, "shop8", "cash1", iapFail, false);
        shopInitialize(shopScroll, "shop9", "cash2", iapFail, false);
        shopInitialize(shopScroll, "shop10", "cash3", iapFail, false);
        shopInitialize(shopScroll, "shop11", "cash4", iapFail, false);
        shopInitialize(shopScroll, "shop12", "fixedCharge", iapFail, false);
        shopInitialize(shopScroll, "shop13", "gameSUpExtend", iapFail, false);
        shopInitialize(shopScroll, "shop14", "mileagePackage", iapFail, mileagePackageBuy == 1);

        cfBoostCountTextUpdate();
    }

    /// <summary>
    /// Each branch runs once per request because it clears resolutionelusSwitch. A true
    /// resolutionelusPortrait moves the UI to the width root at 1280×720 with offsetY 257. False
    /// returns it to the 720×1280 root with offsetY 0.
    /// </summary>
    void Update()
    {
        // The labels, effects and fever bar are found again under the active root, because the
        // fields would otherwise still point at the hidden UI.
        if (resolutionelusPortrait && resolutionelusSwitch)
        {

            uiCamera.SetActive(false);
            widthUi.SetActive(true);

            Camera cam = widthUi.GetComponent<Camera>();
            if (globalGameData.iphonX)
            {
                cam.orthographicSize = 1.1f;
            }
            else
            {
                cam.orthographicSize = 1f;
            }




            resolutionelusSwitch = false;

            UIRoot uiInitRoot = GameObject.Find("/root/game Root").GetComponent<UIRoot>();

            uiInitRoot.manualWidth = 1280;
            uiInitRoot.manualHeight = 720;
            offsetY = 257f;

            nextStageBlackBg = GameObject.Find("/root/UI Root_width/uiCamera/nextStageEffect");
            nextStageBlackBg.SetActive(false);
            warningBg = GameObject.Find("/root/UI Root_width/uiCamera/warningMessage");
            feverBar.transform.parent = GameObject.Find("UI Root_width").transform;
            feverBar.transform.localPosition = new Vector3(-182f, 412f, 0f);
            feverBar.transform.localScale = new Vector3(0.741f, 0.741f, 0.741f);

            string autoTimeLabelPath = string.Format("/root/UI Root_width/uiCamera/main/ui/autoGameBtn/timeLabel");
            autoTimeLabel = GameObject.Find(autoTimeLabelPath).GetComponent<UILabel>();

            autoTimeLabelPath = string.Format("/root/UI Root_width/uiCamera/main/ui/speedBtn/speedLabel");
            gameSpeedLabel = GameObject.Find(autoTimeLabelPath).GetComponent<UILabel>();

            changeWidthUi();
            dungeonManager.instance.dungeonUIChange(isDungeon);

            Screen.orientation = ScreenOrientation.LandscapeLeft;
            // Passing height as the width swaps the current screen dimensions to match the new
            // orientation.
            Screen.SetResolution(Screen.height, Screen.width, true);
        }
        else if (!resolutionelusPortrait && resolutionelusSwitch)
        {

            uiCamera.SetActive(true);
            widthUi.SetActive(false);
            resolutionelusSwitch = false;



            UIRoot uiInitRoot = GameObject.Find("/root/game Root").GetComponent<UIRoot>();

            uiInitRoot.manualWidth = 720;
            uiInitRoot.manualHeight = 1280;
            offsetY = 0f;

            nextStageBlackBg = GameObject.Find("/root/UI Root/uiCamera/nextStageEffect");
            nextStageBlackBg.SetActive(false);
            warningBg = GameObject.Find("/root/UI Root/uiCamera/warningMessage");
            feverBar.transform.parent = GameObject.Find("UI Root").transform;
            feverBar.transform.localPosition = new Vector3(-104f, 560f, 0f);
            feverBar.transform.localScale = new Vector3(0.741f, 0.741f, 0.741f);

            string autoTimeLabelPath = string.Format("/root/UI Root/uiCamera/main/ui/autoGameBtn/timeLabel");
            autoTimeLabel = GameObject.Find(autoTimeLabelPath).GetComponent<UILabel>();
            autoTimeLabelPath = string.Format("/root/UI Root/uiCamera/main/ui/speedBtn/speedLabel");
            gameSpeedLabel = GameObject.Find(autoTimeLabelPath).GetComponent<UILabel>();

            changeWidthUi();
            dungeonManager.instance.dungeonUIChange(isDungeon);

            Screen.orientation = ScreenOrientation.Portrait;
            Screen.SetResolution(Screen.height, Screen.width, true);


        }
    }

    /// <summary>
    /// Maps size to slider with 1.2 − size: size 0.8 gives 0.4 and size 1.2 gives 0.2.
    /// changeCameraSize reverses this, so a round trip gives back the same size.
    /// </summary>
    public void cameraSizeChanging(float size)
    {
        cameraSize.orthographicSize = size;
        cameraSlider.value = 1 - (size - 0.2f);
    }
    /// <summary>
    /// A slider at 0 gives size 1.2 and a slider at 1 gives size 0.2. A larger slider value means a
    /// smaller orthographic size.
    /// </summary>
    public void changeCameraSize()
    {
        cameraSize.orthographicSize = 0.2f + ( 1f - cameraSlider.value );
    }

    /// <summary>
    /// Refreshes the timers and skill buttons after a layout change. The soul stone count is
    /// refreshed only when DHVer is set.
    /// </summary>
    void changeWidthUi()
    {

        if (globalGameData.DHVer)
        {

            updateSouleStoneCount();
        }

        userSpeedTimeCheck();
        userAutoTimeCheck();
        skillBtnInit("skillFire");
        skillBtnInit("skillIce");
        skillBtnInit("skillPoison");
        skillBtnInit("skillStun");
        skillBtnInit("skillSummon");
        skillBtnInit("skillGargoyle");
    }


    /// <summary>
    /// Fills one shop row from the store metadata and then applies the per-product text, icon and
    /// click handler. soltOut shows the sold-out cover, and fail disables the button. If no child
    /// has that name, the row is skipped, but the metadata was already fetched.
    /// </summary>
    void shopInitialize(GameObject shopPath, string name, string iapName, bool fail, bool soltOut = false)
    {
        ProductMetadata product = IAPMgr.instance.getIAPProductMetadata(iapName);

        Transform thisTr = shopPath.transform.FindChild(name);
        if (thisTr == null)
        {
            return;
        }

        Transform valueObj = thisTr.FindChild("btn/value");
        UILabel valueLabel = valueObj.GetComponent<UILabel>();
        // This is the default price text. Rows that open a popup replace it with "viewBtn", and
        // autoGameUp replaces it with its cash cost.
        valueLabel.text = globalGameData.payStr + product.localizedPriceString;
        Transform titleObj = thisTr.transform.FindChild("title");
        UILabel titleLabel = titleObj.GetComponent<UILabel>();
        titleLabel.text = product.localizedTitle;

        Transform commentObj = thisTr.transform.FindChild("comment");
        UILabel commentLabel = commentObj.GetComponent<UILabel>();

        Transform button = thisTr.FindChild("btn");
        UIButton btn = button.GetComponent<UIButton>();

        Transform soltBtnObj = thisTr.FindChild("soltBtn");
        Transform soltLabelObj = soltBtnObj.FindChild("value");
        gameObjectSetMgr.instance.setGameObjectLabel(soltLabelObj, stringMgr.instance.getJsonToStringData("soldOut"));
        soltBtnObj.gameObject.SetActive(soltOut);

        int iapRawCheck = CDTables.rootJson["tables"]["user"]["iapTotalPrice"].AsInt;

        Transform shopIconTr = thisTr.FindChild("shopIcon");
        UISprite shopIconSprite = shopIconTr.GetComponent<UISprite>();

        string imgName = string.Empty;

        // Old handlers are cleared first, so calling iapInitialize again does not stack click
        // handlers.
        btn.onClick.Clear();
        string commentStr = string.Empty;
        switch (iapName)
        {
            case "autoGameUp":
                imgName = "00_AUTO";
                string playTimeDataPath = "/DB/playData/time";
                JSONNode playTimeData = CDTables.instance.GetData(playTimeDataPath.Substring(4));
                int autoTimeToTimeAdd = playTimeData["autoTimeToTimeSec"].AsInt;
                int basicAutoTime = playTimeData["autoTime"].AsInt;
                string userLvDataPath = "/DB/tables/user/player/autoTimeLv";
                JSONNode autoTimeLv = CDTables.instance.GetData(userLvDataPath.Substring(4));
                // The title shows the next level (current level + 1) and the seconds each level
                // adds.
                titleLabel.text = string.Format(stringMgr.instance.getJsonToStringData("autoGameTitle"), autoTimeLv.AsInt + 1, autoTimeToTimeAdd);
                btn.onClick.Add(new EventDelegate(autoGameTimeUp));
                // For example, a base of 60, 10 per level and level 2 gives 60 + 10 × 2 = 80
                // seconds.
                string autoTimeStr = (basicAutoTime + (autoTimeToTimeAdd * autoTimeLv.AsInt)).ToString();
                commentLabel.text = stringMgr.instance.getJsonToStringData("autoGameComment") + autoTimeStr + stringMgr.instance.getJsonToStringData("sec");

                int autoTimeUpCash = playTimeData["autoTimeUpCash"].AsInt;
                valueLabel.text = autoTimeUpCash.ToString();

                break;
            case "cash1":
                imgName = "00_cash60";
                titleLabel.text = stringMgr.instance.getJsonToStringData("shoptitle6");
                btn.onClick.Add(new EventDelegate(cashIAPBtn1));
                commentStr = "shopComment1";
                commentLabel.text = stringMgr.instance.getJsonToStringData(commentStr);
                break;
            case "cash2":
                imgName = "00_cash150";
                titleLabel.text = stringMgr.instance.getJsonToStringData("shoptitle7");
                btn.onClick.Add(new EventDelegate(cashIAPBtn2));
                commentStr = "shopComment1";
                commentLabel.text = stringMgr.instance.getJsonToStringData(commentStr);
                break;
            case "cash3":
                imgName = "00_cash600";
                titleLabel.text = stringMgr.instance.getJsonToStringData("shoptitle8");
                btn.onClick.Add(new EventDelegate(cashIAPBtn3));
                commentStr = "shopComment1";
                commentLabel.text = stringMgr.instance.getJsonToStringData(commentStr);
                break;
            case "cash4":
                imgName = "00_cash2200";
                titleLabel.text = stringMgr.instance.getJsonToStringData("shoptitle9");
                btn.onClick.Add(new EventDelegate(cashIAPBtn4));
                commentStr = "shopComment1";
                commentLabel.text = stringMgr.instance.getJsonToStringData(commentStr);
                break;
            case "gameSpeedUp":
                imgName = "00_X2";
                titleLabel.text = stringMgr.instance.getJsonToStringData("shoptitle1");
                btn.onClick.Add(new EventDelegate(IAPgameSpeedBtn));
                commentStr = "shopComment1";
                commentLabel.text = stringMgr.instance.getJsonToStringData(commentStr);
                break;
            case "gameSUpExtend":
                imgName = "00_X2";
                titleLabel.text = stringMgr.instance.getJsonToStringData("shoptitle11");
                btn.onClick.Add(new EventDelegate(IAPgameSpeedExtendBtn));
                commentStr = "shopComment1";
                commentLabel.text = stringMgr.instance.getJsonToStringData(commentStr);
                break;
            case "cfRewardUp":
                imgName = "00_booster";
                titleLabel.text = stringMgr.instance.getJsonToStringData("shoptitle2");
                valueLabel.text = stringMgr.instance.getJsonToStringData("viewBtn");
                btn.onClick.Add(new EventDelegate(loadIapCfBoostPopupPrefab));
                commentStr = "shopComment2";
                commentLabel.text = stringMgr.instance.getJsonToStringData(commentStr);
                break;
            case "characterPackage1":
                titleLabel.text = stringMgr.instance.getJsonToStringData("shoptitle3");
                valueLabel.text = stringMgr.instance.getJsonToStringData("viewBtn");
                imgName = "00_Beginner";
                btn.onClick.Add(new EventDelegate(loadIapPackage1PopupPrefab));
                commentStr = "shopComment3";
                commentLabel.text = stringMgr.instance.getJsonToStringData(commentStr);
                break;
            case "characterPackage2":
                titleLabel.text = stringMgr.instance.getJsonToStringData("shoptitle4");
                valueLabel.text = stringMgr.instance.getJsonToStringData("viewBtn");
                imgName = "00_Intermediate";
                btn.onClick.Add(new EventDelegate(loadIapPackage2PopupPrefab));
                commentStr = "shopComment4";
                commentLabel.text = stringMgr.instance.getJsonToStringData(commentStr);
                break;
            case "characterPackage3":
                titleLabel.text = stringMgr.instance.getJsonToStringData("shoptitle5");
                valueLabel.text = stringMgr.instance.getJsonToStringData("viewBtn");
                imgName = "00_special";
                btn.onClick.Add(new EventDelegate(loadIapPackage3PopupPrefab));
                commentStr = "shopComment5";
                commentLabel.text = stringMgr.instance.getJsonToStringData(commentStr);
				break;
            case "fixedCharge":
                titleLabel.text = stringMgr.instance.getJsonToStringData("shoptitle10");
                valueLabel.text = stringMgr.instance.getJsonToStringData("viewBtn");
                imgName = "04_fixedicon_1";
                btn.onClick.Add(new EventDelegate(loadIapFixedChargePopupPrefab));
                commentStr = "shopComment6";
                commentLabel.text = stringMgr.instance.getJsonToStringData(commentStr);
                break;
            case "mileagePackage":
                titleLabel.text = stringMgr.instance.getJsonToStringData("shoptitle12");
                valueLabel.text = stringMgr.instance.getJsonToStringData("viewBtn");
                imgName = "21_Mileage_icon_00";
                btn.onClick.Add(new EventDelegate(loadIapMileagePackagePopupPrefab));
                commentStr = "shopComment7";
                commentLabel.text = stringMgr.instance.getJsonToStringData(commentStr);
						break;
					}

        // Once any purchase has added to the total spend, rows using shopComment1 hide their
        // comment. Nothing in this method shows it again.
        if (iapRawCheck > 0 && commentStr.Equals("shopComment1")) 
        {
            commentLabel.gameObject.SetActive(false);
        }
        // A store failure overrides the price and comment text set above and disables the button.
        if (fail)
        {
            btn.isEnabled = false;
            valueLabel.text = stringMgr.instance.getJsonToStringData("iapFail1");
            commentLabel.text = stringMgr.instance.getJsonToStringData("iapFail2");
        }
        shopIconSprite.spriteName = imgName;

    }

    void cfBoostCountTextUpdate()
    {
        int cfBoostCount = CDTables.rootJson["tables"]["user"]["cfBoostCount"].AsInt;
        string cfBoostCountStr = stringMgr.instance.getJsonToStringData("cfBoostCountText") + cfBoostCount.ToString();
        cfBoostCountLabel.text = cfBoostCountStr;
    }

    /// <summary>
    /// A count of 0 or less uses cfBufOriginValue. Any positive count uses cfBufValue.
    /// </summary>
    public void userCfBoostCheck()
    {
        int cfBoostCount = CDTables.rootJson["tables"]["user"]["cfBoostCount"].AsInt;
        if (cfBoostCount <= 0)
        {
            gameCfBuf = globalGameData.cfBufOriginValue;
        }
        else
        {
            gameCfBuf = globalGameData.cfBufValue;
        }

    }

    /// <summary>
    /// Uses one boost per call. At zero or below nothing is taken and the original value is kept.
    /// </summary>
    void cfBoostRewardUse()
    {
        int cfBoostCount = CDTables.rootJson["tables"]["user"]["cfBoostCount"].AsInt;
        if (cfBoostCount <= 0)
        {
            gameCfBuf = globalGameData.cfBufOriginValue;
            return;
        }

        // When this use empties the count, the multiplier drops back to the original and the
        // connect reward restarts.
        cfBoostCount--;
        CDTables.rootJson["tables"]["user"]["cfBoostCount"].AsInt = cfBoostCount;
        cfBoostCountTextUpdate();
        if (cfBoostCount <= 0)
        {
            gameCfBuf = globalGameData.cfBufOriginValue;
            connectRewardInit();
        }

    }

    /// <summary>
    /// Opens a fixed, prebuilt share address in the external browser through Application.OpenURL.
    /// </summary>
    public void setTestPushBtn()
    {
        Application.OpenURL("https://twitter.com/intent/tweet?text=[マンガダンジョン https://link.example/app  <<Android Free]&hashtags=マンガダンジョン&url=https://post.example/status&original_referer=");

    }

    /// <summary>
    /// The pref is saved at once and the title scene is reloaded, so the scene loads again with the
    /// new language type.
    /// </summary>
    public void changeLanguage(globalGameData.languageType type)
    {
        PlayerPrefs.SetInt(globalGameData.language, (int)type);
        PlayerPrefs.Save();
        globalGameData.gameLanguageType = type;
        SceneManager.LoadScene("mainTitle");
    }
    /// <summary>
    /// Only records the request. Update applies it on its next frame.
    /// </summary>
    public void setResolutionelusPortraitBtn()
    {
        resolutionelusPortrait = !resolutionelusPortrait;
        resolutionelusSwitch = true;
    }

    /// <summary>
    /// The analytics session is stopped on both pause and resume.
    /// </summary>
    void OnApplicationPause(bool pauseStatus)
    {
        googleAnalyticsMgr.instance._ga.StopSession();
        if (pauseStatus)
        {
            // Records the moment of pausing in LOCAL_SECOND terms.
            CDTables.rootJson["tables"]["user"]["noConnectTime"].AsInt = LOCAL_SECOND;
        }
        else
        {
            // IAP 창이 열릴 때는 네트워크 확인 과정을 하지 않도록
            if (!IAPMgr.instance.iapPause)
            {
                // Clearing this lets noConnectResult show its popup again after the server time
                // returns.
                noConnectResultCheck = false;
                CDnetworkMgr.instance.requsetGetServerTime(true);
            }
        }
    }

    /// <summary>
    /// Stopping by name works because Start started this coroutine with the same string.
    /// </summary>
    public void currentTimeReStart()
    {
        StopCoroutine("localCurrentTime");
        StartCoroutine("localCurrentTime");
    }

    /// <summary>
    /// Sets two static flags as the application quits.
    /// </summary>
    void OnApplicationQuit() {
        startScene.notStart = true;
        resourceLoadMgr.notCreate = true;
    }




}
