/*
 * Keeps the HUD and list panels in step with the save data held by CDTables. Most refresh methods
 * read one node by path, dropping the leading "/DB/" before GetData, then find their widget by
 * scene path and write the value. The level and soul stone updates turn stored experience into
 * levels by walking threshold tables, pay out for the levels gained, and redraw the level bar.
 * Rebirth runs formerLife and then the formerLifeDelay coroutine, which rewrites the user node,
 * adds mapae from getFormerMapage, refreshes the HUD from the rewritten data and loads the title
 * scene. Relic and fellow lists are sorted and stacked in 120-unit rows under a dummy anchor.
 */
using System.Collections;
using System.Collections.Generic;
using DMSimpleJSON;
using UnityEngine;
using UnityEngine.SceneManagement;

public partial class gameMgr : MonoBehaviour
{
    /// <summary>
    /// Turns the stored soul stone total into a count of rows passed by subtracting each
    /// arrayStoneExp row's levelUpExp in turn. It then zeroes the total and pays soul stones for
    /// those rows. Example: a total of 250 against thresholds 100, 100, 100 passes two rows
    /// (250→150→50) and stops at the third, paying (2 + 1) * 100 = 300.
    /// </summary>
    public void userStoneLevelUpdate()
    {
        string path = "/DB/tables/user/soulStone";
        JSONNode jsStoneLevel = CDTables.instance.GetData(path.Substring(4));

        path = "/DB/stoneExp/arrayStoneExp";
        JSONNode arrayStoneExp = CDTables.instance.GetData(path.Substring(4));
        JSONArray arrExp = arrayStoneExp.AsArray;
        int count = arrExp.Count;

        long totalExp = jsStoneLevel.AsLong;
        long levelUpExp = 0;
        int levelUp = 0;
        int arrCount = 0;
        long sumExp = 0;
        float plusPer = 0;

        while (true)
        {
            // Past the last row, arrCount is clamped to the final index. A total that clears every
            // row therefore pays count * 100, and the leftover is dropped.
            if (count <= arrCount)
            {
                arrCount = count - 1;
                totalExp = 0;
                levelUpExp = 0;
                break;
            }
            levelUpExp = arrExp[arrCount]["levelUpExp"].AsInt;
            plusPer += arrExp[arrCount]["damageValuePer"].AsFloat;
            sumExp = totalExp - levelUpExp;

            // A negative remainder means this row's threshold is not reached, so arrCount now
            // equals the number of rows fully passed.
            if (sumExp < 0)
            {
                break;
            }

            totalExp = sumExp;
            levelUp++;
            arrCount++;
        }

        // This is zeroed before the early return below, so a total that never clears the first row
        // is consumed with no reward.
        CDTables.rootJson["tables"]["user"]["soulStone"].AsInt = 0;

        if (arrCount == 0)
        {
            return;
        }

        int soulStoneReward = (arrCount + 1) * 100;
        payRise(globalGameData.payType.soulStone, soulStoneReward, string.Empty, true, 5);
    }
    /// <summary>
    /// Recomputes the player level from total exp against arrayPlayerExp. If the level rose above
    /// the stored lv, it grants stat points and runs the level-up side effects. It then saves the
    /// level and redraws the top level bar, label and percentage. The stored lv counts thresholds
    /// passed, so the display shows lv + 1.
    /// </summary>
    public void userLevelUpdate()
    {
        string path = "/DB/tables/user/player/exp";
        JSONNode jsUserExp = CDTables.instance.GetData(path.Substring(4));
        path = "/DB/exp/arrayPlayerExp";
        JSONNode arrayExp = CDTables.instance.GetData(path.Substring(4));
        path = "/DB/tables/user/player/lv";
        JSONNode jsCurrentLv = CDTables.instance.GetData(path.Substring(4));

        long totalExp = jsUserExp.AsLong;
        JSONArray arrExp = arrayExp.AsArray;
        int currentLv = int.Parse(jsCurrentLv.Value);
        int level = 0;
        int arrCount = 0;
        long levelUpExp = 0;
        long sumExp = 0;
        int count = arrExp.Count;

        while (true)
        {
            // Exp beyond the end of the table keeps paying the last row's cost per level. Example:
            // thresholds 100 and 200 with 1000 exp leave 700 after two levels; 700 / 200 adds 3
            // more (level 5) and leaves 100, so progress is 100 / 200 = 0.5.
            if (count <= arrCount)
            {
                arrCount = count - 1;
                long setLevel = totalExp / levelUpExp;
                level += (int)setLevel;
                totalExp -= levelUpExp * setLevel;
                break;
            }
            levelUpExp = arrExp[arrCount]["levelUpExp"].AsLong;
            sumExp = totalExp - levelUpExp;

            if (sumExp < 0)
            {
                // On break, levelUpExp holds the next level's cost and totalExp holds the exp
                // already earned toward it. The progress bar below divides these two.
                break;
            }

            totalExp = sumExp;
            level++;
            arrCount++;
        }

        // This block runs only when the level rises. A level equal to or below the stored lv just
        // rewrites lv and redraws the bar.
        if (currentLv < level)
        {
            path = "/DB/tables/user/player/currentStatPoint";
            JSONNode jsStatPoint = CDTables.instance.GetData(path.Substring(4));
            int currentStatPoint = jsStatPoint.AsInt;

            // While in event step 2 with eventStep1Day equal to 3, each gained level gives two
            // stat points instead of one, plus a single cash payout of 5 per call.
            if (eventMgr.instance.currentEventStep == eventMgr.EEVENTSTEP.eventStep2 && eventMgr.instance.eventStep1Day == 3)
            {
                currentStatPoint += (level - currentLv) * 2;
                payRise(globalGameData.payType.cash, 5, string.Empty, false, 3);
            }
            else
            {
                currentStatPoint += level - currentLv;
            }

            CDTables.instance.SetData(path.Substring(4), currentStatPoint.ToString());

            if (eventMgr.instance.currentEventStep == eventMgr.EEVENTSTEP.eventStep1)
            {
                eventMgr.instance.eventStep1CompleteCheck(eventMgr.EEVENTSTEP1_TYPE.level, level);
            }

            path = "/DB/tables/user/player/totalUsePoint";
            JSONNode jsTotalStatPoint = CDTables.instance.GetData(path.Substring(4));
            int currentTotalStatPoint = jsTotalStatPoint.AsInt;

            // Raised by exactly one per call, however many levels were gained at once.
            currentTotalStatPoint++;

            CDTables.instance.SetData(path.Substring(4), currentTotalStatPoint.ToString());

            GameObject pointObj = GameObject.Find("/root/UI Root/uiCamera/main/ui/heroPanel/myStateCount/stateLabel");
            UILabel stateLabel = pointObj.GetComponent<UILabel>();
            stateLabel.text = currentStatPoint.ToString();

            // Refreshes the menu caption that shows the point count; it runs after the new count
            // was saved above.
            userStatPointUpdate();

            achievementMgr.instance.levelAchievmentCheck(level);

            CDsocial.instance.onSendLeaderboardLevel(level);

            // Analytics are throttled: every level below 50 is logged, then only multiples of 10
            // below 100, then only multiples of 50.
            if (level < 50)
            {
                googleAnalyticsMgr.instance._ga.LogEvent("user", "LevelUp", level.ToString(), level);
            }
            else if (level < 100)
            {
                if (level % 10 == 0)
                {
                    googleAnalyticsMgr.instance._ga.LogEvent("user", "LevelUp", level.ToString(), level);
                }
            }
            else
            {
                if (level % 50 == 0)
                {
                    googleAnalyticsMgr.instance._ga.LogEvent("user", "LevelUp", level.ToString(), level);
                }
            }
        }

        path = "/DB/tables/user/player/lv";
        CDTables.instance.SetData(path.Substring(4), level.ToString());
        float progress = (float)totalExp / (float)levelUpExp;
        GameObject parentObj = GameObject.Find("/root/UI Root/uiCamera/main/topUi/lv");
        Transform tr = parentObj.transform.FindChild("lvProgressBar");
        UIProgressBar progressbar = tr.GetComponent<UIProgressBar>();
        Transform lvLabel = parentObj.transform.FindChild("lvLabel");
        UILabel lvLabelText = lvLabel.GetComponent<UILabel>();

        Transform lvLabel1 = parentObj.transform.FindChild("lvLabel1");
        UILabel lvLabelText1 = lvLabel1.GetComponent<UILabel>();

        tr = parentObj.transform.FindChild("expPercentLabel");
        UILabel expPercentLabel = tr.GetComponent<UILabel>();

        // The shown level is split into its hundreds and the rest. Example: level 149 shows 150 as
        // "Lv. 1" and "50", and level 104 shows "Lv. 1" and "05" through the two-digit format.
        // When the shown level is under 100, the first label reads just "Lv." and the second has
        // no padding.
        int lv = level + 1;
        int lv1;
        int lv2;
        lv1 = lv / 100;
        lv2 = (lv % 100);

        if (lvLabelText != null && lvLabelText1 != null)
        {
            if (lv1 == 0)
            {
                lvLabelText.text = string.Format("Lv.");
                lvLabelText1.text = string.Format("{0}", lv2);
            }
            else
            {
                lvLabelText.text = string.Format("Lv. {0}", lv1);
                lvLabelText1.text = string.Format("{0:00}", lv2);
            }
        }

        if (expPercentLabel != null)
        {
            // {0:0} rounds the percent to a whole number, so progress 0.456 shows "(46%)".
            expPercentLabel.text = string.Format("({0:0}%)", progress * 100.0f);
        }

        progressbar.value = progress;
    }

    /// <summary>
    /// Shows the localized heroMenu caption followed by the unspent stat points in parentheses,
    /// read fresh from the save data.
    /// </summary>
    public void userStatPointUpdate()
    {
        string path = "/DB/tables/user/player/currentStatPoint";
        JSONNode jsStatpoint = CDTables.instance.GetData(path.Substring(4));
        
        menuStatLabel.text = string.Format("{0}({1})", stringMgr.instance.getJsonToStringData("heroMenu"), jsStatpoint.AsInt);
    }

    /// <summary>
    /// Copies the stored cash string to the HUD as is, with no number formatting.
    /// </summary>
    public void userCashUpdate()
    {
        string path = "/DB/tables/user/cash";
        JSONNode jsCash = CDTables.instance.GetData(path.Substring(4));
        GameObject obj = GameObject.Find("/root/UI Root/uiCamera/main/ui/userInfo/cash/cashLabel");
        UILabel cashLabel = obj.GetComponent<UILabel>();

        cashLabel.text = jsCash.Value;
    }

    public void userMapaeUpdate()
    {
        string path = "/DB/tables/user/mapae";
        JSONNode jsMapae = CDTables.instance.GetData(path.Substring(4));
        GameObject obj = GameObject.Find("/root/UI Root/uiCamera/main/ui/userInfo/relic/mapaeLabel");
        UILabel mapaeLabel = obj.GetComponent<UILabel>();

        mapaeLabel.text = jsMapae.Value;
    }

    /// <summary>
    /// Shows the highMapae history value on the highRelic label, separate from the current mapae
    /// shown by userMapaeUpdate.
    /// </summary>
    public void userHighMapaeUpdate()
    {
        string path = "/DB/tables/user/history/highMapae";
        JSONNode jsMapae = CDTables.instance.GetData(path.Substring(4));
        GameObject obj = GameObject.Find("/root/UI Root/uiCamera/main/ui/userInfo/highRelic/mapaeLabel");
        UILabel mapaeLabel = obj.GetComponent<UILabel>();

        mapaeLabel.text = jsMapae.Value;
    }

    /// <summary>
    /// Unlike the string overload below, this formats the stored gold through numUnitAlphabet
    /// before display.
    /// </summary>
    public void userGoldUpdate()
    {
        string path = "/DB/tables/user/gold";
        JSONNode jsGold = CDTables.instance.GetData(path.Substring(4));
        GameObject obj = GameObject.Find("/root/UI Root/uiCamera/main/ui/userInfo/gold/goldLabel");

        numUnitAlphabet numUnit = new numUnitAlphabet(jsGold.Value);

        UILabel goldLabel = obj.GetComponent<UILabel>();
        goldLabel.text = numUnit.getAlphabetStr();
    }

    public void userEventPayUpdate()
    {
        string path = "/DB/tables/user/history/eventPay";
        JSONNode jsEventPay = CDTables.instance.GetData(path.Substring(4));
        GameObject obj = GameObject.Find("/root/UI Root/uiCamera/main/ui/relicPanel/eventPay/eventPayLabel");
        UILabel eventPayLabel = obj.GetComponent<UILabel>();

        eventPayLabel.text = jsEventPay.Value;
    }

    /// <summary>
    /// Writes the given text straight to the gold label without reading save data; rebirth uses it
    /// to show "0".
    /// </summary>
    public void userGoldUpdate(string gold)
    {
        string name = string.Format("/root/UI Root/uiCamera/main/ui/userInfo/gold/goldLabel");
        GameObject obj = GameObject.Find(name);
        UILabel goldLabel = obj.GetComponent<UILabel>();
        goldLabel.text = gold;
    }

    /// <summary>
    /// Writes the same reward to both the UI Root and UI Root_width copies of the top bar, so
    /// whichever layout is shown is current.
    /// </summary>
    public void stageClearRewardUpdate(globalGameData.payType type, int value, string gold = "")
    {
        string rootName = "UI Root";
        string path = string.Format("/root/{0}/uiCamera/main/topUi/rewardGold", rootName);

        GameObject obj = GameObject.Find(path);
        Transform tr = obj.transform.FindChild("label");
        UILabel rewardGoldLabel = tr.GetComponent<UILabel>();
        // A value above zero is shown; zero or below shows the gold string instead, which defaults
        // to empty.
        if (value > 0)
        {
            rewardGoldLabel.text = value.ToString();
        }
        else
        {
            rewardGoldLabel.text = gold;
        }

        tr = obj.transform.FindChild("icon");
        UISprite rewardGoldIcon = tr.GetComponent<UISprite>();
        rewardGoldIcon.spriteName = getPayIcon((int)type);

        rootName = "UI Root_width";
        path = string.Format("/root/{0}/uiCamera/main/topUi/rewardGold", rootName);

        obj = GameObject.Find(path);
        tr = obj.transform.FindChild("label");
        rewardGoldLabel = tr.GetComponent<UILabel>();
        if (value > 0)
        {
            rewardGoldLabel.text = value.ToString();
        }
        else
        {
            rewardGoldLabel.text = gold;
        }

        tr = obj.transform.FindChild("icon");
        rewardGoldIcon = tr.GetComponent<UISprite>();
        rewardGoldIcon.spriteName = getPayIcon((int)type);
    }

    public void userQuestUpdate(int index, float remainTime, float completeTime, int questLv)
    {
        // progress is the remaining share of the quest time, so the bar drains from 1 toward 0 as
        // remainTime falls.
        float progress = remainTime / completeTime;

        string name = string.Format("/root/UI Root/uiCamera/main/ui/questPanel/questScroll/{0}", index);

        GameObject obj = GameObject.Find(name);
        Transform tr = obj.transform.FindChild("barBg");
        UIProgressBar progressbar = tr.GetComponent<UIProgressBar>();

        tr = obj.transform.FindChild("lv");
        UILabel lvLabel = tr.GetComponent<UILabel>();
        tr = obj.transform.FindChild("time");
        UILabel timeLabel = tr.GetComponent<UILabel>();

        if (lvLabel != null)
        {
            lvLabel.text = string.Format("Lv. {0}", questLv);
        }

        if (timeLabel != null)
        {
            // Truncates and then adds one, so 4.7 s is passed as 5, 0.2 s as 1, and an exact 3.0
            // as 4.
            timeLabel.text = getStringTime3((int)remainTime + 1);
        }

        progressbar.value = progress;
    }

    public void setMenuLock(bool setLock)
    {
        lockMenu.SetActive(setLock);
    }

    /// <summary>
    /// Rebirth step started by formerLife. It locks the menu, waits, resets the user node, grants
    /// mapae, refreshes the HUD from the new data and loads the formerTitle scene.
    /// </summary>
    IEnumerator formerLifeDelay(int formerLifeType)
    {
        lockMenu.SetActive(true);
        // The wait scales with gameSpeed: at speed 2 it lasts 1.2 s.
        yield return new WaitForSeconds(2.4f / gameSpeed);

        string path = "/DB/playData/formerLife";
        JSONNode jsFormerLife = CDTables.instance.GetData(path.Substring(4));
        path = "/DB/tables/user";
        JSONNode jsUserInfo = CDTables.instance.GetData(path.Substring(4));

        jsUserInfo["currentMission"] = 0.ToString();
        jsUserInfo["currentStage"] = 0.ToString();
        jsUserInfo["player"]["weaponLv"] = 1.ToString();
        jsUserInfo["player"]["armorLv"] = 1.ToString();

        // The hell type restarts at mission 9 with weapon and armor at 90 instead of the defaults
        // set above.
        if (formerLifeType == (int)globalGameData.eFORMER_LIFE_TYPE.hell)
        {
            jsUserInfo["currentMission"] = 9.ToString();
            jsUserInfo["currentStage"] = 0.ToString();
            jsUserInfo["player"]["weaponLv"] = 90.ToString();
            jsUserInfo["player"]["armorLv"] = 90.ToString();
        }

        jsUserInfo["gold"] = 0.ToString();

        // The six skill end-time keys come from globalSkillData, and each of those entries is set
        // to 0 below.
        string fireStr = globalGameData.globalSkillData.skillFireEndCollTime;
        string iceStr = globalGameData.globalSkillData.skillIceEndCollTime;
        string posionStr = globalGameData.globalSkillData.skillPoisonEndCollTime;
        string stunStr = globalGameData.globalSkillData.skillStunEndCollTime;
        string summonStr = globalGameData.globalSkillData.skillSummonEndCollTime;
        string gargoyleStr = globalGameData.globalSkillData.skillGargoyleEndCollTime;

        jsUserInfo["player"][fireStr] = 0.ToString();
        jsUserInfo["player"][iceStr] = 0.ToString();
        jsUserInfo["player"][posionStr] = 0.ToString();
        jsUserInfo["player"][stunStr] = 0.ToString();
        jsUserInfo["player"][summonStr] = 0.ToString();
        jsUserInfo["player"][gargoyleStr] = 0.ToString();

        jsUserInfo["resultTime"].AsInt = 0;

        JSONArray jsQuest = jsUserInfo["quest"].AsArray;
        // Only types ordered before hell rebuild quests; a hell rebirth keeps quest levels and
        // timers as they were. Quests within questOpenStep restart at level 1 with a fresh cost,
        // reward and time, and the rest are zeroed.
        if (formerLifeType < (int)globalGameData.eFORMER_LIFE_TYPE.hell)
        {
            for (int i = 0; i < jsQuest.Count; i++)
            {
                if (relicManager.instance.questOpenStep >= (i + 1))
                {
                    jsQuest[i]["lv"] = 1.ToString();

                    string lvUpStr;
                    string rewardStr;
                    string timeStr;
                    relicQuestGetData(i, out lvUpStr, out rewardStr, out timeStr);
                    jsQuest[i]["rewardGold"] = rewardStr;
                    jsQuest[i]["upgradeGold"] = lvUpStr;
                    jsQuest[i]["remainTime"] = timeStr;
                }
                else
                {
                    jsQuest[i]["lv"] = 0.ToString();
                    jsQuest[i]["rewardGold"] = 0.ToString();
                    jsQuest[i]["upgradeGold"] = 0.ToString();
                    jsQuest[i]["remainTime"] = 0.ToString();
                }
            }
        }

        long mapae = jsUserInfo["mapae"].AsLong;
        long highMapae = jsUserInfo["history"]["highMapae"].AsLong;
        int stage = getCurrentStageStep();
        bool eventOff = false;

        long plusMapae = 0;
        long plusHighMapae = 0;

        // Rebirth rewards are added to the existing mapae balances rather than replacing them.
        getFormerMapage(formerLifeType, out plusMapae, out plusHighMapae, out eventOff);

        long totalMapae = mapae + plusMapae;

        jsUserInfo["mapae"] = totalMapae.ToString();
        totalMapae = highMapae + plusHighMapae;
        jsUserInfo["history"]["highMapae"] = totalMapae.ToString();

        eventPopStep2Reward();

        skillBtnUpdate(globalGameData.globalSkillData.skillFire, 0);
        skillBtnUpdate(globalGameData.globalSkillData.skillIce, 0);
        skillBtnUpdate(globalGameData.globalSkillData.skillPoison, 0);
        skillBtnUpdate(globalGameData.globalSkillData.skillStun, 0);
        skillBtnUpdate(globalGameData.globalSkillData.skillSummon, 0);
        skillBtnUpdate(globalGameData.globalSkillData.skillGargoyle, 0);

        // These refreshes read back the values just written, so they must follow the resets.
        // userLevelUpdate also redraws the level bar from the stored exp.
        userMapaeUpdate();
        userHighMapaeUpdate();
        userLevelUpdate();
        userEventPayUpdate();
        userGoldUpdate(0.ToString());

        stopCoroutineZen();

        // Clears startGame and the fever state before leaving for formerTitle.
        CDTables.rootJson["tables"]["user"]["startGame"].AsBool = false;
        globalGameData.feverValue = 0;
        feverBar.SetActive(false);

        SceneManager.LoadScene("formerTitle");
    }

    /// <summary>
    /// Computes a quest's level-1 values from questArray row index, using numUnitAlphabet
    /// arithmetic. The upgrade cost is valueGold * (1 + addValuePercent / 100), and the reward is
    /// (setGold + valueGold) * questGoldPlusPer. Example: valueGold 100, addValuePercent 10,
    /// setGold 50 and questGoldPlusPer 1.5 give a cost of 110 and a reward of 225. The time string
    /// is copied unchanged.
    /// </summary>
    public void relicQuestGetData(int index, out string lvUpStr, out string rewardStr, out string timeStr)
    {
        string path = string.Format("/DB/quest/questArray/{0}", index);
        JSONNode jsQuest = CDTables.instance.GetData(path.Substring(4));

        int currentLv = 1;
        string valueGold = string.Empty;
        string setGold = string.Empty;
        float plusPer = 0;

        //세트 골드
        setGold = jsQuest["setGold"].Value;
        //상승 골드
        valueGold = jsQuest["valueGold"].Value;
        //상승수치
        plusPer = jsQuest["addValuePercent"].AsFloat;

        numUnitAlphabet setGoldNum = new numUnitAlphabet(setGold);
        numUnitAlphabet valueGoldNum = new numUnitAlphabet(valueGold);

        numUnitAlphabet lvUpGold = valueGoldNum + (valueGoldNum * (currentLv * (plusPer / 100)));

        lvUpStr = lvUpGold.getNumToString();
        timeStr = jsQuest["time"].Value;

        numUnitAlphabet valueGoldLv = valueGoldNum * currentLv;
        lvUpGold = (setGoldNum + valueGoldLv) * relicManager.instance.questGoldPlusPer;
        rewardStr = lvUpGold.getNumToString();
    }

    /// <summary>
    /// Works out the rebirth payout. Stages up to 899 feed mapae and stages beyond 899 feed
    /// highMapae, each through a cubic formula with integer division, scaled by mapaePlusPer at the
    /// end. A completed event step 3 doubles both and reports eventOff as true.
    /// </summary>
    public void getFormerMapage(int formerLifeType, out long mapae, out long highMapae, out bool eventOff)
    {
        long curMapae = 0;
        long curHighMapae = 0;
        long stage = getCurrentStageStep();
        long hellStage = 0;
        long eventMapaePlus = 1;

        eventOff = false;

        if (eventMgr.instance.currentEventStep == eventMgr.EEVENTSTEP.eventStep3)
        {
            bool stepComplete = eventPopupCompleteCheck2();

            if (stepComplete == true)
            {
                eventMapaePlus = 2;
                eventOff = true;
            }
        }

        // Splits progress at 899. Example: stage 999 becomes stage 899 plus hellStage 100.
        if (stage > 899)
        {
            hellStage = stage - 899;
            stage = 899;
        }

        // The integer math truncates left to right, so small stages earn nothing. Stage 9 gives
        // 1000 * 4 / 5000 = 0, stage 10 gives 5324 / 5000 = 1, and stage 99 gives 800. hutBattle
        // doubles the value before the division, hell pays only highMapae, and any other type
        // leaves both at 0.
        if (formerLifeType == (int)globalGameData.eFORMER_LIFE_TYPE.noHell)
        {
            curMapae = (stage + 1) * (stage + 1) * (stage + 1) * 4 / 5000 * eventMapaePlus;
            curHighMapae = hellStage * hellStage * hellStage * 4 / 5000 * eventMapaePlus;
        }
        else if (formerLifeType == (int)globalGameData.eFORMER_LIFE_TYPE.hutBattle)
        {
            curMapae = (stage + 1) * (stage + 1) * (stage + 1) * 4 * 2 / 5000 * eventMapaePlus;
            curHighMapae = hellStage * hellStage * hellStage * 4 * 2 / 5000 * eventMapaePlus;
        }
        else if (formerLifeType == (int)globalGameData.eFORMER_LIFE_TYPE.hell)
        {
            curMapae = 0;
            curHighMapae = hellStage * hellStage * hellStage * 4 * 2 / 5000 * eventMapaePlus;
        }

        // The multiplier is applied in double, and the result is truncated back to long.
        mapae = (long)((double)curMapae * relicManager.instance.mapaePlusPer);
        highMapae = (long)((double)curHighMapae * relicManager.instance.mapaePlusPer);
    }

    /// <summary>
    /// The user data request is issued before the coroutine starts, so it comes ahead of the reset
    /// in formerLifeDelay.
    /// </summary>
    public void formerLife(int formerLifeType)
    {
        CDnetworkMgr.instance.requsetSetUserData();
        StartCoroutine(formerLifeDelay(formerLifeType));
    }

    /// <summary>
    /// Plays the rebirth animation. It removes the popup, spawns the past-life model under UI Root
    /// at scale 130, and destroys the model when the clip time returned by setformerLifeAni ends.
    /// The popup is destroyed even when no model is loaded.
    /// </summary>
    public void formerLifeAni()
    {
        GameObject formerPopup = GameObject.Find("formerLifePopup");
        Destroy(formerPopup);
        GameObject oldPlayer = resourceLoadMgr.instance.playerPastLife;

        if (oldPlayer == null)
        {
            return;
        }

        GameObject cloneObj = Instantiate(oldPlayer, Vector3.zero, Quaternion.identity);
        cloneObj.transform.parent = GameObject.Find("/root/UI Root").transform;
        cloneObj.transform.localScale = new Vector3(130, 130, 130);
        cloneObj.transform.localPosition = Vector3.zero;
        characterCtrl cc = cloneObj.GetComponent<characterCtrl>();
        cc._playerStartAni = true;
        playerCtrl playerCc = cloneObj.GetComponent<playerCtrl>();
        playerCc.playerCos(0);
        animationMgr aniMgr = cloneObj.GetComponent<animationMgr>();

        float animationTime = aniMgr.setformerLifeAni();

        Destroy(cloneObj, animationTime);
    }

    /// <summary>
    /// Shows or hides both layout copies of the revive popup; showing it also empties the fever
    /// gauge.
    /// </summary>
    public void playerRevivePopupView(bool view)
    {
        if (view == true)
        {
            globalGameData.feverValue = 0;
            feverBar.SetActive(false);
        }

        GameObject noWidthObj = GameObject.Find("/root/UI Root/uiCamera/main/playerRevive");
        GameObject widthObj = GameObject.Find("/root/UI Root_width/uiCamera/main/playerRevive");

        noWidthObj.SetActive(view);
        widthObj.SetActive(view);

        // The dungeon panel lock follows the popup, except in a dungeon, where it is forced on
        // even when hiding.
        dungeonPanelLock.SetActive(view);
        if (isDungeon == true)
        {
            dungeonPanelLock.SetActive(true);
        }
    }

    /// <summary>
    /// Reports the copy for the active layout: the UI Root_width one when resolutionelusPortrait is
    /// true, otherwise the UI Root one.
    /// </summary>
    public bool isPlayerRevivePopupView()
    {
        GameObject noWidthObj = GameObject.Find("/root/UI Root/uiCamera/main/playerRevive");
        GameObject widthObj = GameObject.Find("/root/UI Root_width/uiCamera/main/playerRevive");

        if (resolutionelusPortrait == true)
        {
            return widthObj.activeSelf;
        }

        return noWidthObj.activeSelf;
    }

    /// <summary>
    /// Orders relicSortList by index, largest first, then stacks rows 120 units apart below
    /// relicDummy. State 0 places rows from the end of the list, so the smallest index is on top;
    /// any other state puts the largest on top. Example: indices 3, 1, 2 sort to 3, 2, 1, and state
    /// 0 puts 1 at the dummy, 2 at -120 and 3 at -240.
    /// </summary>
    public void relicSort()
    {
        relicSortList.Sort(relicIndexAscending);

        GameObject dummyObj = GameObject.Find("relicUserListPopup/panel/relicScorll/relicDummy");
        Vector3 dummyPos = dummyObj.transform.localPosition;
        Vector3 plusVal = new Vector3(0, -120, 0);

        if (relicSortState == 0)
        {
            int arrCount = 0;
            for (int i = relicSortList.Count - 1; i >= 0; --i)
            {
                relicSortList[i].tr.localPosition = dummyPos + (plusVal * arrCount);
                arrCount++;
            }
        }
        else
        {
            int arrCount = 0;
            for (int i = 0; i < relicSortList.Count; ++i)
            {
                relicSortList[i].tr.localPosition = dummyPos + (plusVal * arrCount);
                arrCount++;
            }
        }
    }

    public int relicIndexAscending(relicSortInfo a, relicSortInfo b)
    {
        int comp = 0;

        comp = b.index.CompareTo(a.index);

        return comp;
    }

    /// <summary>
    /// Compares b to a, so the larger max sorts first.
    /// </summary>
    public int relicMaxAscending(relicSortInfo a, relicSortInfo b)
    {
        int comp = 0;

        comp = b.max.CompareTo(a.max);

        return comp;
    }

    public void fellowSortListClear()
    {
        fellowSortList.Clear();
    }

    /// <summary>
    /// Flips the state between 0 and 1 and re-lays the list; fellowSort saves the new state.
    /// </summary>
    public void fellowSortBtn()
    {
        if (fellowSortState == 0) //내림차순
        {
            fellowSortState = 1;
        }
        else
        {
            fellowSortState = 0;
        }

        fellowSort();
    }

    /// <summary>
    /// Sorts by grade, lowest first, then lays rows 120 units apart. State 0 walks the list
    /// backward, so the highest grade is on top and the button reads descending; state 1 puts the
    /// lowest on top. List.Sort is unstable, so fellows of equal grade may swap places between
    /// calls.
    /// </summary>
    void fellowSort()
    {
        fellowSortList.Sort(ascending);

        GameObject dummyObj = GameObject.Find("/root/UI Root/uiCamera/main/ui/fellowPanel/fellowList/fellowScroll/fellowDummy");
        GameObject sortBtn = GameObject.Find("/root/UI Root/uiCamera/main/ui/fellowPanel/fellowList/sortBtn");
        UIButton btn = sortBtn.GetComponent<UIButton>();

        UILabel lab = btn.transform.FindChild("text").GetComponent<UILabel>();

        Vector3 dummyPos = dummyObj.transform.localPosition;
        Vector3 plusVal = new Vector3(0, -120, 0);

        if (fellowSortState == 0) //내림차순
        {
            int arrCount = 0;
            for (int i = fellowSortList.Count - 1; i >= 0; --i)
            {
                fellowSortList[i].tr.localPosition = dummyPos + (plusVal * arrCount);
                arrCount++;
            }

            btn.normalSprite = "26_fall_bt";
            lab.text = stringMgr.instance.getJsonToStringData("descending");
        }
        else
        {
            int arrCount = 0;
            for (int i = 0; i < fellowSortList.Count; ++i)
            {
                fellowSortList[i].tr.localPosition = dummyPos + (plusVal * arrCount);
                arrCount++;
            }

            btn.normalSprite = "26_rise_bt";
            lab.text = stringMgr.instance.getJsonToStringData("ascending");
        }

        // Persists the chosen direction in PlayerPrefs under globalGameData.fellowSort, and Save
        // writes it to disk immediately.
        PlayerPrefs.SetInt(globalGameData.fellowSort, fellowSortState);
        PlayerPrefs.Save();
    }

    int ascending(fellowSortInfo a, fellowSortInfo b)
    {
        // CompareTo는 자신이 크면 1, same이면 0, 작으면 -1
        return a.grade.CompareTo(b.grade);
    }

    /// <summary>
    /// Rebuilds the fellow panel. It shows owned fellows against open slots, then gives each of the
    /// openMaxSlot rows one of three looks before sorting.
    /// </summary>
    public void fellowListInitialize()
    {
        // Empties fellowSortList, so the fellowSort call at the end works only on entries present
        // after this rebuild.
        fellowSortListClear();

        string path = "/DB/tables/user/fellowInfo";
        string fellowTablePath = "/DB/baseStateFellowList/arrayFellow";
        string fellowPath = "/DB/playData/fellowInfo";
        JSONNode jsFellowInfo = CDTables.instance.GetData(path.Substring(4));
        JSONNode jsFellowTable = CDTables.instance.GetData(fellowTablePath.Substring(4));
        JSONNode jsFellow = CDTables.instance.GetData(fellowPath.Substring(4));

        int openMaxCount = jsFellowInfo["openMaxSlot"].AsInt;
        int openCount = jsFellowInfo["openSlot"].AsInt;
        int openSlotCash = jsFellow["openSlotCash"].AsInt;
        JSONNode fellowListNode = jsFellowInfo["fellowList"];
        JSONArray userFellowNode = fellowListNode.AsArray;

        GameObject uiObj = GameObject.Find("/root/UI Root/uiCamera/main/ui/fellowPanel/fellowList");
        Transform fellowCount = uiObj.transform.FindChild("fellowCount");
        UILabel fellowCountLabel = fellowCount.GetComponent<UILabel>();
        fellowCountLabel.text = string.Format("{0}/{1}", userFellowNode.Count, openCount);

        string name = string.Format("/root/UI Root/uiCamera/main/ui/fellowPanel/fellowList/fellowScroll");

        GameObject fellowObj = GameObject.Find(name);
        Transform tr = fellowObj.transform.FindChild("fellowDummy");
        Vector3 dummyPos = tr.localPosition;
        Vector3 plusVal = new Vector3(0, -120, 0);

        // Slot i is the child named by its number. Example: openMaxSlot 5, openSlot 3 and two
        // owned fellows give rows 0 and 1 as fellows, row 2 as a buy button, and rows 3 and 4
        // locked with the openSlotCash price.
        for (int i = 0; i < openMaxCount; ++i)
        {
            tr = fellowObj.transform.FindChild(i.ToString());
            // Rows are placed by slot number here; fellowSort may move the ones in fellowSortList
            // again.
            tr.localPosition = dummyPos + (plusVal * i);

            if (fellowListNode.Count > i)
            {
                uiFellowInit(i, userFellowNode, jsFellowTable, tr);
                fellowInfoUpdate(i, userFellowNode, jsFellowTable, tr);
            }
            else if (openCount > i)
            {
                uiFellowBuyBtn(tr);
            }
            else
            {
                uiFellowSlotLock(openSlotCash, tr);
            }
        }

        fellowSort();
    }

    /// <summary>
    /// Returns battery charge as a percentage. On Android it reads the sticky BATTERY_CHANGED
    /// intent, which registerReceiver returns when given a null receiver, and divides level by
    /// scale, so level 45 of scale 100 gives 45. Missing extras give 50, and other platforms or any
    /// exception give 100.
    /// </summary>
    public static float GetBatteryLevel()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            try
            {
                using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
                {
                    if (jc != null)
                    {
                        using (AndroidJavaObject currentActivity = jc.GetStatic<AndroidJavaObject>("currentActivity"))
                        {
                            if (currentActivity != null)
                            {
                                using (AndroidJavaObject ifilter = new AndroidJavaObject("android.content.IntentFilter", "android.intent.action.BATTERY_CHANGED"))
                                {
                                    using (AndroidJavaObject batteryIntent = currentActivity.Call<AndroidJavaObject>("registerReceiver", null, ifilter))
                                    {
                                        int level = batteryIntent.Call<int>("getIntExtra", "level", -1);
                                        int scale = batteryIntent.Call<int>("getIntExtra", "scale", -1);

                                        if (level == -1 || scale == -1)
                                        {
                                            return 50f;
                                        }

                                        return ((float)level / (float)scale) * 100.0f;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (System.Exception)
            {
            }
        }
        return 100f;
    }

    /// <summary>
    /// Each slot holds three children, and exactly one is shown. Here it is the buy button,
    /// captioned with the localized fellowShopPopupTitle text.
    /// </summary>
    void uiFellowBuyBtn(Transform tr)
    {
        Transform buyBtn = tr.FindChild("fellowBuyBtn");
        Transform disableBuyBtn = tr.FindChild("disableFellowBuyBtn");
        Transform fellow = tr.FindChild("fellowInfo");

        Transform text = buyBtn.FindChild("text");
        gameObjectSetMgr.instance.setGameObjectLabel(text, stringMgr.instance.getJsonToStringData("fellowShopPopupTitle"));

        buyBtn.gameObject.SetActive(true);
        disableBuyBtn.gameObject.SetActive(false);
        fellow.gameObject.SetActive(false);
    }

    /// <summary>
    /// Shows the disabled buy button, labelled with the cash needed to open the slot.
    /// </summary>
    void uiFellowSlotLock(int openSlotCash, Transform tr)
    {
        Transform buyBtn = tr.FindChild("fellowBuyBtn");
        Transform disableBuyBtn = tr.FindChild("disableFellowBuyBtn");
        Transform fellow = tr.FindChild("fellowInfo");

        buyBtn.gameObject.SetActive(false);
        disableBuyBtn.gameObject.SetActive(true);
        fellow.gameObject.SetActive(false);

        Transform lockBtnText = disableBuyBtn.transform.FindChild("text");
        UILabel lockBtnTextLabel = lockBtnText.GetComponent<UILabel>();
        lockBtnTextLabel.text = openSlotCash.ToString();
    }

    /// <summary>
    /// Fills an owned fellow's row. The prefab name serves as both the icon sprite name and the
    /// table key, and grade picks the frame. The attribute icon is set only when the table has an
    /// entry for that name.
    /// </summary>
    void uiFellowInit(int index, JSONArray userFellowNode, JSONNode jsonFellowTable, Transform tr)
    {
        Transform buyBtn = tr.FindChild("fellowBuyBtn");
        Transform disableBuyBtn = tr.FindChild("disableFellowBuyBtn");
        Transform fellow = tr.FindChild("fellowInfo");

        buyBtn.gameObject.SetActive(false);
        disableBuyBtn.gameObject.SetActive(false);
        fellow.gameObject.SetActive(true);

        string charName = userFellowNode[index]["prefab"].Value;
        Transform fellowIcon = fellow.transform.FindChild("fellowIcon");
        UISprite icon = fellowIcon.GetComponent<UISprite>();
        icon.spriteName = charName;

        Transform bg = fellowIcon.transform.FindChild("bg");
        UISprite bgIcon = bg.GetComponent<UISprite>();
        Transform ed = fellowIcon.transform.FindChild("edge");
        UISprite edIcon = ed.GetComponent<UISprite>();

        int grade = userFellowNode[index]["grade"].AsInt;
        setCharacterGradeFrameImg(grade, bgIcon, edIcon);

        JSONNode jsFellow = jsonFellowTable[charName];

        if (jsFellow != null)
        {
            Transform attrIcon = fellow.transform.FindChild("attrIcon");
            UISprite attr = attrIcon.GetComponent<UISprite>();
            attr.spriteName = jsFellow["attribute"].Value;
        }

        Transform powerText = fellow.transform.FindChild("powerText");
        gameObjectSetMgr.instance.setGameObjectLabel(powerText, stringMgr.instance.getJsonToStringData("warMenu"));
    }
}
