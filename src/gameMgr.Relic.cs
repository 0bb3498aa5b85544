/*
 * Reads relic definitions from the relicInfo/relicArray table and the player's owned relics from
 * the tables/user/relic object, then rolls drops, grants or raises relics, and fills relic rows
 * and popups. Owned relics are keyed by their array index as a string, and each entry holds "lv"
 * and "maxLevel". relicAddAndLevelup either raises the cap of an owned relic or calls relicAdd,
 * which clones a row, and both paths end with a user data upload. relicInit and
 * relicUserListPopupInitializeInit clear relicSortList and rebuild it through relicRowInit. The
 * remaining methods fill stone and package dungeon reward pages, hide the door object after a
 * delay, and instantiate popups at the popupPoision anchor.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public partial class gameMgr : MonoBehaviour {
    /// <summary>
    /// If a relicInfoPopup already exists, it is refilled from the index in the selectRelicInfo
    /// table and returned, so no second copy is made. Otherwise the prefab is instantiated at the
    /// world position of position. The new instance is not filled by this method. Returns null when
    /// the prefab cannot be loaded.
    /// </summary>
    public GameObject loadRelicInfoPopupPrefab(GameObject position) {
        GameObject popup = GameObject.Find("relicInfoPopup");
        if (popup != null) {
            string CDtablesPath = "/DB/selectRelicInfo";
            // Substring(4) strips the leading "/DB/" from every table path in this class, so
            // "/DB/selectRelicInfo" becomes "selectRelicInfo" before GetData.
            DMSimpleJSON.JSONNode jsRelicInfo = CDTables.instance.GetData(CDtablesPath.Substring(4));
            relicInfoPopupInit(jsRelicInfo["index"].AsInt);
            return popup;
        }

        GameObject loadResources = Resources.Load("prefab/popup/relicInfoPopup") as GameObject;
        if (loadResources == null) {
            return null;
        }

        GameObject info = GameObject.Instantiate(loadResources, position.transform.position, Quaternion.identity);
        // Renaming drops Unity's "(Clone)" suffix, so later GameObject.Find("relicInfoPopup")
        // calls, including relicInfoPopupInit, can locate this instance.
        info.name = loadResources.name;
        return info;
    }

    /// <summary>
    /// Fills the open relicInfoPopup with the icon, translated name and effect text of
    /// relicArray[index]. It needs the popup and its relicIcon, name and spec1 children to exist,
    /// and it always shows level 1.
    /// </summary>
    public void relicInfoPopupInit(int index) {
        string CDtablesPath = "/DB/relicInfo/relicArray";
        DMSimpleJSON.JSONNode jsRelicInfo = CDTables.instance.GetData(CDtablesPath.Substring(4));
        DMSimpleJSON.JSONArray jsArray = jsRelicInfo.AsArray;

        GameObject popup = GameObject.Find("relicInfoPopup");
        Transform popupTr = popup.transform;
        DMSimpleJSON.JSONNode node = jsRelicInfo[index];
        // With the level fixed at 1, the "Lv.1" prefix is shown and the upgrade term below is
        // zero.
        int lv = 1;

        Transform button = popupTr.transform.FindChild("relicIcon");
        UISprite buttonSprite = button.GetComponent<UISprite>();
        buttonSprite.spriteName = node["icon"].Value;

        Transform nameTr = popupTr.transform.FindChild("name");

        UILabel buttonLabel = nameTr.GetComponent<UILabel>();
        buttonLabel.text = string.Format("Lv.{0} {1}",
                                         lv,
                                         CDTables.rootJson["language"]["arrayTranslation"][node["name"].Value][globalGameData.getLanguage()].Value
                                         );

        Transform spec = popupTr.transform.FindChild("spec1");
        UILabel specLabel = spec.GetComponent<UILabel>();

        float initValue = node["initValue"].AsFloat;
        float upgradeValue = node["upgradeValue"].AsFloat;
        // Effect = initValue + upgradeValue * (lv - 1). For example, initValue 5 and upgradeValue
        // 2 give 5 at level 1 and 9 at level 3.
        float relicFinalValue = initValue + upgradeValue * (lv - 1);

        // The translated effect text is used as a format string, and its {0} receives the computed
        // value.
        specLabel.text = string.Format(CDTables.rootJson["language"]["arrayTranslation"][node["text"].Value][globalGameData.getLanguage()].Value, relicFinalValue);
    }
    /// <summary>
    /// Returns the relicArray index of a dropped relic. Only entries with dungeonDrop 1 are
    /// eligible. They are grouped by "rare": 1 is rare, 2 is epic, and any other value is normal.
    /// The tier is chosen against the relicDropRate table, and the relic is then chosen uniformly
    /// within that tier.
    /// </summary>
    public int relicDrop() {
        string CDtablesPath = "/DB/relicInfo/relicArray";
        DMSimpleJSON.JSONNode jsRelicInfo = CDTables.instance.GetData(CDtablesPath.Substring(4));
        DMSimpleJSON.JSONArray jsArray = jsRelicInfo.AsArray;

        CDtablesPath = "/DB/playData/relicDropRate";
        DMSimpleJSON.JSONNode jsTable = CDTables.instance.GetData(CDtablesPath.Substring(4));

        // The table rates are percentages. Multiplying by 100 puts them on the same 0-9999 scale
        // as the roll below.
        float normal = jsTable["normal"].AsFloat * 100f;
        float rare = jsTable["rare"].AsFloat * 100f;
        float epic = jsTable["epic"].AsFloat * 100f;

        List<int> normalList = new List<int>();
        List<int> rareList = new List<int>();
        List<int> epicList = new List<int>();
        for (int i = 0; i < jsArray.Count; ++i) {
            if (jsArray[i]["dungeonDrop"].AsInt == 1) {
                if (jsArray[i]["rare"].AsInt == 1) {
                    rareList.Add(i);
                } else if (jsArray[i]["rare"].AsInt == 2) {
                    epicList.Add(i);
                } else {
                    normalList.Add(i);
                }
            }
        }
        int index = 0;
        // The integer overload of Random.Range excludes its maximum, so the roll runs from 0 to
        // 9999.
        int relicDrop = Random.Range(0, 10000);
        // Rolls at or above the scaled normal and rare rates pick from the epic pool, those at or
        // above the normal rate from the rare pool. With normal 70 and rare 25, rolls 9500-9999
        // are epic (5 percent) and 7000-9499 rare (25 percent).
        if (relicDrop >= normal + rare) {
            // The list position is drawn first and then mapped back to the relicArray index stored
            // at that position.
            index = Random.Range(0, epicList.Count);
            index = epicList[index];
        } else if (relicDrop >= normal) {
            index = Random.Range(0, rareList.Count);
            index = rareList[index];
        } else {
            index = Random.Range(0, normalList.Count);
            index = normalList[index];
        }

        return index;
    }

    /// <summary>
    /// Searches the owned relic keys for index. An owned relic gets its stored cap raised by one. A
    /// relic that is not owned is added through relicAdd. The user data upload is requested on
    /// every path.
    /// </summary>
    public void relicAddAndLevelup(int index) {
        string CDtablesPath = "/DB/tables/user/relic";
        DMSimpleJSON.JSONNode jsUserRelic = CDTables.instance.GetData(CDtablesPath.Substring(4));
        DMSimpleJSON.JSONClass jsUserRelicClass = jsUserRelic as DMSimpleJSON.JSONClass;

        CDtablesPath = "/DB/relicInfo/relicArray";
        DMSimpleJSON.JSONNode jsRelicInfo = CDTables.instance.GetData(CDtablesPath.Substring(4));
        DMSimpleJSON.JSONArray jsArray = jsRelicInfo.AsArray;

        bool isRelic = false;
        string key = string.Empty;
        // The null guard makes a missing user relic object count as not owned, so relicAdd runs
        // and creates that object.
        for (int i = 0; jsUserRelicClass != null && i < jsUserRelicClass.Count; ++i) {
            key = jsUserRelicClass.GetKey(i);
            // Keys are parsed as integers because they are array indices stored as strings. A key
            // that is not numeric makes int.Parse throw a FormatException.
            if (int.Parse(key) == index) {
                isRelic = true;
                break;
            }
        }
        if (isRelic) {
            int lv = jsUserRelicClass[key]["lv"].AsInt;
            int maxLevel = jsArray[index]["maxLevel"].AsInt;
            if (jsUserRelicClass[key]["maxLevel"] == null) {
                // A missing maxLevel is seeded from the table first, so the increment starts from
                // the table cap. For example, table cap 10 is stored as 10 and then becomes 11.
                jsUserRelicClass[key]["maxLevel"].AsInt = maxLevel;
            }
            int userRelicMaxLevel = jsUserRelicClass[key]["maxLevel"].AsInt;

            // Only for index 51, once its stored cap has reached 100, the cap stays unchanged and
            // payRise is called with cash and 5 instead.
            if (index == 51 && userRelicMaxLevel >= 100) {
                payRise(globalGameData.payType.cash, 5, string.Empty, true, 3);
            } else {
                // A duplicate raises only the cap, not "lv". The relic manager and the panel rows
                // are then refreshed so the new cap is shown.
                jsUserRelicClass[key]["maxLevel"].AsInt= userRelicMaxLevel + 1;
                relicManager.instance.relicUpdate();
                relicInit();
            }
        } else {
            relicAdd(index);
        }

        CDnetworkMgr.instance.requsetSetUserData(false);
    }

    /// <summary>
    /// Adds a relic that is not yet owned. A negative index is ignored. The tables/user/relic
    /// object is created when missing. The relicDummy row on the main relic panel is cloned and
    /// filled, and the relic rows are then refreshed.
    /// </summary>
    void relicAdd(int index) {
        if (index < 0) {
            return;
        }

        string CDtablesPath = "/DB/tables/user/relic";
        DMSimpleJSON.JSONNode jsUserRelic = CDTables.instance.GetData(CDtablesPath.Substring(4));
        DMSimpleJSON.JSONClass jsUserRelicClass = jsUserRelic as DMSimpleJSON.JSONClass;
        if (jsUserRelicClass == null) {
            jsUserRelicClass = new DMSimpleJSON.JSONClass();
            // Attaching the new object under tables/user lets later GetData("tables/user/relic")
            // calls return it.
            CDTables.rootJson["tables"]["user"].Add("relic", jsUserRelicClass);
        }

        GameObject relicScroll = GameObject.Find("/root/UI Root/uiCamera/main/ui/relicPanel/relicScorll");
        GameObject baseChild = relicScroll.transform.FindChild("relicDummy").gameObject;
        Transform parent = relicScroll.transform;

        // The count is taken before the new key is written, so each row sits 120 units below the
        // previous one. The first relic sits at the dummy's position, and with 3 owned relics the
        // new row is 360 units lower.
        Vector3 offsetPos = new Vector3(0f, -(jsUserRelicClass.Count * 120), 0f);

        GameObject addObj = GameObject.Instantiate(baseChild, baseChild.transform.localPosition, Quaternion.Euler(Vector3.zero));
        if (eventMgr.instance.currentEventStep == eventMgr.EEVENTSTEP.eventStep1)
        {
            // During event step 1, the completion check receives the owned count as it stands
            // before this relic is written.
            eventMgr.instance.eventStep1CompleteCheck(eventMgr.EEVENTSTEP1_TYPE.relic, jsUserRelicClass.Count);
        }

        string key = index.ToString();
        // An existing positive "lv" is incremented. Otherwise "lv" is set to "1".
        if (jsUserRelicClass[key]["lv"].AsInt > 0) {
            int lv = jsUserRelicClass[key]["lv"].AsInt;
            jsUserRelicClass[key]["lv"].AsInt = lv + 1;
        } else {
            jsUserRelicClass[key]["lv"] = "1";
        }

        // A missing cap is seeded from the relic's table maxLevel, matching the seeding in
        // relicAddAndLevelup and relicRowInit.
        if (jsUserRelicClass[key]["maxLevel"] == null) {
            CDtablesPath = "/DB/relicInfo/relicArray";
            DMSimpleJSON.JSONNode jsRelicInfo = CDTables.instance.GetData(CDtablesPath.Substring(4));
            DMSimpleJSON.JSONArray jsArray = jsRelicInfo.AsArray;
            int maxLevel = jsArray[index]["maxLevel"].AsInt;
            jsUserRelicClass[key]["maxLevel"].AsInt = maxLevel;
        }

        // The row is named by its key. relicInit finds it by the path ".../relicScorll/<index>",
        // and relicUserListPopupInitializeInit finds it with FindChild(index).
        addObj.name = key;
        addObj.transform.parent = parent;
        addObj.transform.localPosition = baseChild.transform.localPosition + offsetPos;
        addObj.transform.localScale = baseChild.transform.localScale;
        // Activating the clone makes it visible whatever the active state of the dummy it was
        // copied from.
        addObj.SetActive(true);

        // The refresh runs after both the data entry and the named row exist, so relicInit can
        // find the new row.
        relicManager.instance.relicUpdate();
        relicInit();
    }

    /// <summary>
    /// Reports whether any candidate relic remains unowned, using the same candidate rules as
    /// relicRandom without cheatAll. No relic is picked. Returns true when the player owns nothing.
    /// When no candidate is left, it shows the relicFail message and returns false.
    /// </summary>
    public bool checkRelic() {
        string CDtablesPath = "/DB/tables/user/relic";
        DMSimpleJSON.JSONNode jsUserRelic = CDTables.instance.GetData(CDtablesPath.Substring(4));
        DMSimpleJSON.JSONClass jsUserRelicClass = jsUserRelic as DMSimpleJSON.JSONClass;
        if (jsUserRelicClass == null) {
            return true;
        }

        CDtablesPath = "/DB/relicInfo/relicArray";
        DMSimpleJSON.JSONNode jsRelicInfo = CDTables.instance.GetData(CDtablesPath.Substring(4));
        DMSimpleJSON.JSONArray jsArray = jsRelicInfo.AsArray;

        List<string> relicArray = new List<string>();
        for (int i = 0; i < jsArray.Count; ++i) {
            // Entries with rare 0 are candidates at all times.
            if (jsArray[i]["rare"].AsInt == 0) {
                relicArray.Add(i.ToString());
            }
            // An entry whose text key equals this literal is a candidate whatever its rarity.
            if (jsArray[i]["text"].Value == "relic_text_str68") {
                relicArray.Add(i.ToString());
            }
            // During each of the three listed event types, entries with eventType above 0 also
            // become candidates.
            if (globalGameData.gameEventType == globalGameData.eventType.halloween2017 && jsArray[i]["eventType"].AsInt > 0) {
                relicArray.Add(i.ToString());
            }
            if (globalGameData.gameEventType == globalGameData.eventType.firstSnow2017 && jsArray[i]["eventType"].AsInt > 0) {
                relicArray.Add(i.ToString());
            }
            if (globalGameData.gameEventType == globalGameData.eventType.event2018 && jsArray[i]["eventType"].AsInt > 0) {
                relicArray.Add(i.ToString());
            }
        }

        for (int i = 0; i < jsUserRelicClass.Count; ++i) {
            // Owned keys have the same i.ToString() form as the candidate entries, so each owned
            // relic's entry is removed by value.
            relicArray.Remove(jsUserRelicClass.GetKey(i));
        }

        if (relicArray.Count > 0) {
            return true;
        } else {
            string message = stringMgr.instance.getJsonToStringData("relicFail");
            systemMessage(message, 1f);
            return false;
        }
    }

    /// <summary>
    /// Builds candidates like checkRelic, where cheatAll admits every entry. It drops owned relics,
    /// picks one list slot uniformly, stores the pick in the relicIndex field and asks userDataMgr
    /// to create it. An index that matches several conditions is added once per match, so it fills
    /// more slots in the draw.
    /// </summary>
    public bool relicRandom(DMSimpleJSON.JSONArray jsArray, DMSimpleJSON.JSONClass jsUserRelic, bool cheatAll = false) {
        List<string> relicArray = new List<string>();
        for (int i = 0; i < jsArray.Count; ++i) {
            if (jsArray[i]["rare"].AsInt == 0 || cheatAll) {
                relicArray.Add(i.ToString());
            }
            if (jsArray[i]["text"].Value == "relic_text_str68") {
                relicArray.Add(i.ToString());
            }
            if (globalGameData.gameEventType == globalGameData.eventType.halloween2017 && jsArray[i]["eventType"].AsInt > 0) {
                relicArray.Add(i.ToString());
            }
            if (globalGameData.gameEventType == globalGameData.eventType.firstSnow2017 && jsArray[i]["eventType"].AsInt > 0) {
                relicArray.Add(i.ToString());
            }
            if (globalGameData.gameEventType == globalGameData.eventType.event2018 && jsArray[i]["eventType"].AsInt > 0) {
                relicArray.Add(i.ToString());
            }
        }

        // A null jsUserRelic means nothing is owned, so every candidate stays in the list.
        if(jsUserRelic != null) {
            for(int i = 0; i < jsUserRelic.Count; ++i) {
                relicArray.Remove(jsUserRelic.GetKey(i));
            }
        }

        if (relicArray.Count > 0) {
            int index = Random.Range(0, relicArray.Count);
            // The pick is kept in the relicIndex field so getRelicIndex can return it after this
            // call.
            relicIndex = relicArray[index];

            if (jsUserRelic != null) {
                userDataMgr.instance.createRelic(relicIndex);

                int value = 0;
                int.TryParse(relicIndex, out value);
                // TryParse leaves value at 0 on failure. Only a pick of 67 also sets the
                // autoSkillOnOff preference to 0, saves the preferences and calls autoSkillView
                // and autoSkillStart with true.
                if(value == 67) {
                    PlayerPrefs.SetInt(globalGameData.autoSkillOnOff, 0);
                    PlayerPrefs.Save();
                    autoSkillView(true);
                    autoSkillStart(true);
                }
            } else {
                // When no owned object was passed, a relic node whose text reads "null" is removed
                // before createRelic runs.
                if (CDTables.rootJson["tables"]["user"]["relic"].Value == "null") {
                    CDTables.rootJson["tables"]["user"].Remove("relic");
                }
                userDataMgr.instance.createRelic(relicIndex);
            }
            return true;
        }

        string message = stringMgr.instance.getJsonToStringData("relicFail");
        systemMessage(message, 1f);
        // On failure, relicIndex is cleared so getRelicIndex does not return an earlier pick.
        relicIndex = string.Empty;
        return false;
    }

    public string getRelicIndex() {
        return relicIndex;
    }

    /// <summary>
    /// Fills the relicUserListPopup panel. The four currency labels are set from the user table:
    /// cash, mapae, history highMapae and history eventPay. When relics are owned, it also sets an
    /// owned/total count, such as "3/70" for 3 owned of 70, and refreshes each owned row.
    /// </summary>
    public void relicUserListPopupInitializeInit() {
        string CDtablesPath = "/DB/relicInfo/relicArray";
        DMSimpleJSON.JSONNode jsRelicInfo = CDTables.instance.GetData(CDtablesPath.Substring(4));

        CDtablesPath = "/DB/tables/user";
        DMSimpleJSON.JSONNode jsUser = CDTables.instance.GetData(CDtablesPath.Substring(4));
        DMSimpleJSON.JSONNode jsUserRelic = jsUser["relic"];

        GameObject relicPopup = GameObject.Find("relicUserListPopup/panel");
        Transform cashTr = relicPopup.transform.FindChild("pay1/label");
        Transform mapaeTr = relicPopup.transform.FindChild("pay2/label");
        Transform highMapaeTr = relicPopup.transform.FindChild("pay3/label");
        Transform eventTr = relicPopup.transform.FindChild("pay4/label");
        gameObjectSetMgr.instance.setGameObjectLabel(cashTr, jsUser["cash"].Value);
        gameObjectSetMgr.instance.setGameObjectLabel(mapaeTr, jsUser["mapae"].Value);
        gameObjectSetMgr.instance.setGameObjectLabel(highMapaeTr, jsUser["history"]["highMapae"].Value);
        gameObjectSetMgr.instance.setGameObjectLabel(eventTr, jsUser["history"]["eventPay"].Value);
        // The currency labels are written before this early return, so they are filled even when
        // no relics are owned.
        if (jsUserRelic == null || jsUserRelic.Count == 0) {
            return;
        }

        DMSimpleJSON.JSONArray jsArray = jsRelicInfo.AsArray;
        DMSimpleJSON.JSONClass jsUserRelicClass = jsUserRelic as DMSimpleJSON.JSONClass;

        Transform countTr = relicPopup.transform.FindChild("count");
        string str = string.Format("{0}/{1}", jsUserRelicClass.Count, jsArray.Count);
        gameObjectSetMgr.instance.setGameObjectLabel(countTr, str);

        if (jsUserRelicClass == null) {
            return;
        }

        // relicRowInit appends to relicSortList, so the list is cleared before each rebuild to
        // avoid duplicate entries.
        relicSortList.Clear();
        int relicIndex = 0;
        string key = string.Empty;
        Transform relicScorll = relicPopup.transform.FindChild("relicScorll");
        Transform child;
        // The loop position i is passed as the row index and the parsed key as relicIndex.
        // Negative keys are skipped. Each remaining key needs a child row of that name under
        // relicScorll.
        for (int i = 0; i < jsUserRelicClass.Count; ++i) {
            key = jsUserRelicClass.GetKey(i);
            relicIndex = int.Parse(key);
            if (relicIndex < 0) {
                continue;
            }
            child = relicScorll.FindChild(relicIndex.ToString());
            relicRowInit(i, relicIndex, jsArray[relicIndex], jsUserRelicClass[key], child.gameObject);
        }
    }

    /// <summary>
    /// Refreshes every owned relic row on the main relic panel, locating each row by its full scene
    /// path. Returns early when the user relic object is missing, empty or not an object.
    /// </summary>
    public void relicInit() {
        string CDtablesPath = "/DB/relicInfo/relicArray";
        DMSimpleJSON.JSONNode jsRelicInfo = CDTables.instance.GetData(CDtablesPath.Substring(4));

        CDtablesPath = "/DB/tables/user/relic";
        DMSimpleJSON.JSONNode jsUserRelic = CDTables.instance.GetData(CDtablesPath.Substring(4));
        if (jsUserRelic == null || jsUserRelic.Count == 0) {
            return;
        }

        DMSimpleJSON.JSONArray jsArray = jsRelicInfo.AsArray;
        DMSimpleJSON.JSONClass jsUserRelicClass = jsUserRelic as DMSimpleJSON.JSONClass;

        if (jsUserRelicClass == null) {
            return;
        }

        relicSortList.Clear();
        string path = "/root/UI Root/uiCamera/main/ui/relicPanel/relicScorll";
        int relicIndex = 0;
        string key = string.Empty;
        string rowPath = string.Empty;
        GameObject child;
        for (int i = 0; i < jsUserRelicClass.Count; ++i) {
            key = jsUserRelicClass.GetKey(i);
            relicIndex = int.Parse(key);

            // For example, key "12" gives "/root/UI
            // Root/uiCamera/main/ui/relicPanel/relicScorll/12".
            rowPath = string.Format("{0}/{1}", path, relicIndex);
            child = GameObject.Find(rowPath);

            if (relicIndex < 0)
            {
                continue;
            }
            relicRowInit(i, relicIndex, jsArray[relicIndex], jsUserRelicClass[key], child);
        }
    }

    /// <summary>
    /// Fills one relic row: icon, translated name, "Lv now/max", tinted effect text and the upgrade
    /// cost for the relic's pay type. It shows maxBtn instead of btn at the cap and appends a sort
    /// entry to relicSortList. It also writes the reconciled cap back into the user node.
    /// </summary>
    void relicRowInit(int index, int relicIndex, DMSimpleJSON.JSONNode node, DMSimpleJSON.JSONNode userRelicNode, GameObject obj) {
        Transform icon = obj.transform.FindChild("relicIcon");
        UISprite iconSprite = icon.GetComponent<UISprite>();
        iconSprite.spriteName = node["icon"].Value;

        Transform name = obj.transform.FindChild("name");

        UILabel buttonLabel = name.GetComponent<UILabel>();
        buttonLabel.text = CDTables.rootJson["language"]["arrayTranslation"][node["name"].Value][globalGameData.getLanguage()].Value;

        Transform spec = obj.transform.FindChild("spec1");
        UILabel specLabel = spec.GetComponent<UILabel>();

        Transform lvTr = obj.transform.FindChild("lv");
        UILabel lv = lvTr.GetComponent<UILabel>();

        Transform btn = obj.transform.FindChild("btn");
        UIButton button = btn.GetComponent<UIButton>();
        // Rows are reused on every refresh, so the button, pay label and pay icon are re-enabled
        // before their state is decided again.
        button.isEnabled = true;

        Transform maxBtnTr = obj.transform.FindChild("maxBtn");
        UIButton maxBtn = maxBtnTr.GetComponent<UIButton>();

        Transform payLabelTransform = obj.transform.FindChild("btn/value");
        UILabel payLabel = payLabelTransform.GetComponent<UILabel>();
        payLabel.gameObject.SetActive(true);

        Transform payIconTransform = obj.transform.FindChild("btn/icon");
        UISprite payIcon = payIconTransform.GetComponent<UISprite>();
        payIcon.gameObject.SetActive(true);

        int payType = node["type"].AsInt;
        int rare = node["rare"].AsInt;
        int nowLv = userRelicNode["lv"].AsInt;

        if(userRelicNode["maxLevel"] == null) {
            userRelicNode["maxLevel"].AsInt = node["maxLevel"].AsInt;
        }
        int userRelicMaxLevel = userRelicNode["maxLevel"].AsInt;
        // A stored cap below the table cap is raised to it, and a higher stored cap is kept. With
        // a table cap of 10, a stored 8 becomes 10, while 12 from duplicates stays 12.
        if (userRelicMaxLevel < node["maxLevel"].AsInt)
        {
            userRelicNode["maxLevel"].AsInt = node["maxLevel"].AsInt;
            userRelicMaxLevel = node["maxLevel"].AsInt;
        }

        string payValue = node["payValue"].Value;

        // Gold costs the flat payValue. Cash and event pay cost payValue times the level, for
        // example 50 at level 3 gives 150.
        if (payType == (int)globalGameData.payType.gold) {
            payIcon.spriteName = "19_gold_icon_00";
            payLabel.text = payValue;
        } else if (payType == (int)globalGameData.payType.cash) {
            payIcon.spriteName = "21_jewelry_icon_00";
            payLabel.text = (int.Parse(payValue) * nowLv).ToString();
        } else if(payType == (int)globalGameData.payType.eventType) {
            payIcon.spriteName = "eventPay";
            payLabel.text = (int.Parse(payValue) * nowLv).ToString();
        } else if (payType == (int)globalGameData.payType.highMapae) {
            payIcon.spriteName = "highMapae";
            // Up to the table cap the cost is linear. Each level past the cap costs ten times
            // payValue. With payValue 20, cap 10 and level 12, the cost is 200 + 20*2*10 = 600. At
            // exactly level 10 it is 200.
            if(node["maxLevel"].AsInt <= nowLv) {
                int value = int.Parse(payValue);
                payLabel.text = (value * node["maxLevel"].AsInt + (value * (nowLv - node["maxLevel"].AsInt) * 10)).ToString();
            } else {
                payLabel.text = (int.Parse(payValue) * nowLv).ToString();
            }
            
        } else if (payType == (int)globalGameData.payType.mapae) {
            payIcon.spriteName = "20_Mapae_icon_00";
            // Same shape as highMapae, but each level past the cap costs 100 times payValue. With
            // payValue 20, cap 10 and level 12, the cost is 200 + 4000 = 4200.
            if (node["maxLevel"].AsInt <= nowLv) {
                int value = int.Parse(payValue);
                payLabel.text = (value * node["maxLevel"].AsInt + (value * (nowLv - node["maxLevel"].AsInt) * 100)).ToString();
            } else {
                payLabel.text = (int.Parse(payValue) * nowLv).ToString();
            }

        }
        // The level is shown against the user's cap, which can exceed the table's maxLevel.
        lv.text = string.Format("Lv {0}/{1}", nowLv, userRelicMaxLevel);
        float initValue = node["initValue"].AsFloat;
        float upgradeValue = node["upgradeValue"].AsFloat;
        float nowValue = initValue + upgradeValue * (nowLv - 1);
        // The "[9FAFB0]" prefix is an NGUI colour tag, so the effect text renders in that grey.
        specLabel.text = "[9FAFB0]" + string.Format(CDTables.rootJson["language"]["arrayTranslation"][node["text"].Value][globalGameData.getLanguage()].Value, nowValue);

        button.gameObject.SetActive(true);
        maxBtn.gameObject.SetActive(false);

        // At or above the user's cap, the upgrade button is hidden and maxBtn is shown in its
        // place.
        if (nowLv >= userRelicMaxLevel) {
            button.gameObject.SetActive(false);
            maxBtn.gameObject.SetActive(true);
        }

        // Sort key = array index + rare*1000, plus 10000 when the level exactly equals the cap.
        // For example, index 12 with rare 1 gives 1012, or 11012 when maxed.
        relicIndex = relicIndex + (rare * 1000);
        
        relicSortInfo sort = new relicSortInfo();
        if(userRelicMaxLevel == nowLv) {
            relicIndex = relicIndex + 10000;
        }
        sort.index = relicIndex;
        sort.tr = obj.transform;
        relicSortList.Add(sort);
    }

    /// <summary>
    /// Starts a coroutine that deactivates doorObj after endTime divided by gameSpeed.
    /// </summary>
    public void endDoorAniStart(float endTime) {
        StartCoroutine(endDoorAni(endTime));
    }

    IEnumerator endDoorAni(float endTime) {
        // WaitForSeconds uses scaled time. Dividing by gameSpeed shortens the wait as speed rises,
        // so endTime 2 at speed 2 waits 1.
        yield return new WaitForSeconds(endTime / gameSpeed);
        doorObj.SetActive(false);
    }

    /// <summary>
    /// Fills five fixed slots named "0" to "4" under stoneRewardView with entries currentPage to
    /// currentPage+4. With currentPage 8 and 10 entries, slots 0 and 1 show entries 8 and 9, and
    /// slots 2 to 4 are hidden.
    /// </summary>
    public void stoneDestoryRewardViewUiUpdate(int currentPage, DMSimpleJSON.JSONArray array) {
        GameObject stoneDestoryRewardViewUi = GameObject.Find("/root/UI Root/uiCamera/main/ui/warPanel/stoneRewardView");
        DMSimpleJSON.JSONNode node = null;
        Transform  t;
        for(int i = 0; i < 5; ++i) {
            t = stoneDestoryRewardViewUi.transform.FindChild(i.ToString());
            t = t.transform.FindChild("obj");
            node = null;
            if (currentPage + i < array.Count) {
                node = array[currentPage + i];
            }
            stoneDestoryRewardInit(currentPage + i, currentPage, t, node);
        }
    }

    /// <summary>
    /// A null node hides the slot. Otherwise it shows "index+1" plus the stoneStep text, the mapae
    /// reward in "pay" and the cash reward in "pay1". The fellow and relic panels stay hidden.
    /// </summary>
    void stoneDestoryRewardInit(int index, int currentPage, Transform Tr, DMSimpleJSON.JSONNode node) {
        if(node == null) {
            Tr.gameObject.SetActive(false);
            return;
        }
        Tr.gameObject.SetActive(true);
        string stageText = stringMgr.instance.getJsonToStringData("stoneStep");
        stageText = string.Format("{0}{1}", index + 1, stageText);
        // 스테이지.
        Transform obj = Tr.FindChild("stage");
        gameObjectSetMgr.instance.setGameObjectLabel(obj, stageText);
        // 현재 스테이지 표시할지 말지.
        obj = Tr.FindChild("nowIcon");
        // The caller passes currentPage + i as index, so nowIcon is shown only in the first slot
        // of the page.
        obj.gameObject.SetActive(currentPage == index);

        // 보상 panel.
        Transform rewardPanel = Tr.FindChild("pay1");
        Transform rewardPanel2 = Tr.FindChild("pay");
        Transform fellowPanel = Tr.FindChild("fellow");
        Transform relicPanel = Tr.FindChild("relic");

        rewardPanel.gameObject.SetActive(true);
        fellowPanel.gameObject.SetActive(false);
        relicPanel.gameObject.SetActive(false);

        int rewardValue = node["mapaeReward"].AsInt;
        int rewardType = (int)globalGameData.payType.mapae;
        Transform reward = rewardPanel2.FindChild("rewardIcon");
        Transform label = rewardPanel2.FindChild("reward");
        gameObjectSetMgr.instance.setGameObjectLabel(label, rewardValue.ToString());
        gameObjectSetMgr.instance.setGameObjectSprite(reward, getPayIcon(rewardType));

        rewardValue = node["cashReward"].AsInt;
        rewardType = (int)globalGameData.payType.cash;
        reward = rewardPanel.FindChild("rewardIcon");
        label = rewardPanel.FindChild("reward");
        gameObjectSetMgr.instance.setGameObjectLabel(label, rewardValue.ToString());
        gameObjectSetMgr.instance.setGameObjectSprite(reward, getPayIcon(rewardType));
    }

    /// <summary>
    /// Same five-slot paging as the stone destroy view, using the same stoneRewardView object but
    /// filling each slot through stoneDefenceRewardInit.
    /// </summary>
    public void stoneDefenceRewardViewUiUpdate(int currentPage, DMSimpleJSON.JSONArray array) {
        GameObject stoneDefenceRewardViewUi = GameObject.Find("/root/UI Root/uiCamera/main/ui/warPanel/stoneRewardView");
        DMSimpleJSON.JSONNode node = null;
        Transform t;
        for (int i = 0; i < 5; ++i) {
            t = stoneDefenceRewardViewUi.transform.FindChild(i.ToString());
            t = t.transform.FindChild("obj");
            node = null;
            if (currentPage + i < array.Count) {
                node = array[currentPage + i];
            }
            stoneDefenceRewardInit(currentPage + i, currentPage, t, node);
        }
    }

    /// <summary>
    /// Hides all four panels and then shows only "pay", with the entry's own payType icon and
    /// payValue.
    /// </summary>
    void stoneDefenceRewardInit(int index, int currentPage, Transform Tr, DMSimpleJSON.JSONNode node) {
        if (node == null) {
            Tr.gameObject.SetActive(false);
            return;
        }
        Tr.gameObject.SetActive(true);
        string stageText = stringMgr.instance.getJsonToStringData("stoneStep");
        stageText = string.Format("{0}{1}", index + 1, stageText);
        // 스테이지.
        Transform obj = Tr.FindChild("stage");
        gameObjectSetMgr.instance.setGameObjectLabel(obj, stageText);
        // 현재 스테이지 표시할지 말지.
        obj = Tr.FindChild("nowIcon");
        obj.gameObject.SetActive(currentPage == index);

        // 보상 panel.
        Transform rewardPanel = Tr.FindChild("pay1");
        Transform rewardPanel2 = Tr.FindChild("pay");
        Transform fellowPanel = Tr.FindChild("fellow");
        Transform relicPanel = Tr.FindChild("relic");

        int rewardValue = node["payValue"].AsInt;

        rewardPanel.gameObject.SetActive(false);
        rewardPanel2.gameObject.SetActive(false);
        fellowPanel.gameObject.SetActive(false);
        relicPanel.gameObject.SetActive(false);

        int rewardType = node["payType"].AsInt;
        Transform reward = rewardPanel2.FindChild("rewardIcon");
        Transform label = rewardPanel2.FindChild("reward");
        gameObjectSetMgr.instance.setGameObjectLabel(label, rewardValue.ToString());
        gameObjectSetMgr.instance.setGameObjectSprite(reward, getPayIcon(rewardType));
        rewardPanel2.gameObject.SetActive(true);
    }

    /// <summary>
    /// Pages four slots under dungeonRewardView. The fellow table is read once per call and passed
    /// to each slot for fellow lookups.
    /// </summary>
    public void packageDungeonRewardViewUiUpdate(int currentPage, DMSimpleJSON.JSONArray array) {
        GameObject packageDungeonRewardViewUi = GameObject.Find("/root/UI Root/uiCamera/main/ui/dungeonPanel/dungeonTab/dungeonRewardView");
        string fellowPath = "/DB/baseStateFellowList/arrayFellow";
        DMSimpleJSON.JSONNode jsonFellow = CDTables.instance.GetData(fellowPath.Substring(4));
        DMSimpleJSON.JSONNode node = null;
        Transform t;
        for (int i = 0; i < 4; ++i) {
            t = packageDungeonRewardViewUi.transform.FindChild(i.ToString());
            t = t.transform.FindChild("obj");
            node = null;
            if (currentPage + i < array.Count) {
                node = array[currentPage + i];
            }
            rewardInit(currentPage + i, currentPage, t, node, jsonFellow);
        }
    }

    /// <summary>
    /// Shows at most one reward panel per slot, in priority order: relic if takeRelicRatio is
    /// positive, else fellow if takeFellowRatio is positive, else currency if rewardValue is
    /// positive. When all three are zero, every panel stays hidden.
    /// </summary>
    void rewardInit(int index, int currentPage, Transform Tr, DMSimpleJSON.JSONNode node, DMSimpleJSON.JSONNode jsonFellowTable) {
        if (node == null) {
            Tr.gameObject.SetActive(false);
            return;
        }
        Tr.gameObject.SetActive(true);
        string stageText = stringMgr.instance.getJsonToStringData("zzog");
        stageText = string.Format("{0}{1}", index + 1, stageText);
        // 스테이지.
        Transform obj = Tr.FindChild("stage");
        gameObjectSetMgr.instance.setGameObjectLabel(obj, stageText);
        // 현재 스테이지 표시할지 말지.
        obj = Tr.FindChild("nowIcon");
        obj.gameObject.SetActive(currentPage == index);

        // 보상 panel.
        Transform rewardPanel = Tr.FindChild("pay");
        Transform fellowPanel = Tr.FindChild("fellow");
        Transform relicPanel = Tr.FindChild("relic");
        long takeRelicRatio = node["takeRelicRatio"].AsInt;
        int takeFellowRatio = node["takeFellowRatio"].AsInt;
        int rewardValue = node["rewardValue"].AsInt;

        rewardPanel.gameObject.SetActive(false);
        fellowPanel.gameObject.SetActive(false);
        relicPanel.gameObject.SetActive(false);

        if (takeRelicRatio > 0) {
            relicPanel.gameObject.SetActive(true);
            Transform relicText = relicPanel.FindChild("text");
            gameObjectSetMgr.instance.setGameObjectLabel(relicText, stringMgr.instance.getJsonToStringData("rewardPackageDunRelic"));
        } else if(takeFellowRatio > 0) {
            fellowPanel.gameObject.SetActive(true);
            string fellowPrefab = node["takeFellowName"].Value;

            Transform fellowText = fellowPanel.FindChild("text");

            Transform fellowIconTransform = fellowPanel.FindChild("fellowIcon");
            UISprite fellowSprite = fellowIconTransform.GetComponent<UISprite>();
            // takeFellowName serves as the sprite name and as the key into the fellow table for
            // grade and charName.
            fellowSprite.spriteName = fellowPrefab;

            Transform frameTrans = fellowIconTransform.transform.FindChild("bg");
            UISprite framSprite = frameTrans.GetComponent<UISprite>();

            Transform edgeTrans = fellowIconTransform.transform.FindChild("edge");
            UISprite edgeSprite = edgeTrans.GetComponent<UISprite>();

            int grade = jsonFellowTable[fellowPrefab]["grade"].AsInt;
            string fellowName = jsonFellowTable[fellowPrefab]["charName"].Value;
            fellowName = CDTables.rootJson["language"]["arrayTranslation"][fellowName][globalGameData.getLanguage()].Value;
            setCharacterGradeFrameImg(grade, framSprite, edgeSprite);
            // The grade colour string is placed directly before the name in the label text below.
            string fellowGradeColor = instance.setCharacterGradeText(null, grade);

            // The displayed chance is takeFellowRatio minus 10, raised to 1 when not positive. A
            // ratio of 25 shows "15%", and a ratio of 10 or 8 shows "1%".
            float rate = takeFellowRatio - 10;
            if(rate <= 0) {
                rate = 1;
            }

            string takeFellowText = stringMgr.instance.getJsonToStringData("fellowDropText");
            string text = string.Format("{0}{1}   {2}{3}%", fellowGradeColor, fellowName, takeFellowText, rate);
            gameObjectSetMgr.instance.setGameObjectLabel(fellowText, text);
        } else if (rewardValue > 0) {
            int rewardType = node["rewardType"].AsInt;
            Transform reward = rewardPanel.FindChild("rewardIcon");
            Transform label = rewardPanel.FindChild("reward");
            gameObjectSetMgr.instance.setGameObjectLabel(label, rewardValue.ToString());
            gameObjectSetMgr.instance.setGameObjectSprite(reward, getPayIcon(rewardType));
            rewardPanel.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Uses the "UI Root_width" hierarchy when resolutionelusPortrait is set, and "UI Root"
    /// otherwise. The season reward popup is instantiated at that root's popupPoision anchor and
    /// keeps the prefab name. Returns without action when the prefab is missing.
    /// </summary>
    public void loadSaintLeageSeasonRewardPopupPopupPrefab() {
        string path = "UI Root";
        if (resolutionelusPortrait) {
            path = "UI Root_width";
        }

        string str = string.Format("/root/{0}/popupPoision", path);
        GameObject popup = GameObject.Find(str);

        GameObject loadResources = Resources.Load("prefab/popup/saintLeageSeasonRewardPopup") as GameObject;
        if (loadResources == null) {
            return;
        }

        GameObject info = GameObject.Instantiate(loadResources, popup.transform.position, Quaternion.identity);
        info.name = loadResources.name;
    }

    /// <summary>
    /// Same anchor selection and instantiation as the season reward loader, for the chePopup
    /// prefab.
    /// </summary>
    public void loadChePopupPrefab() {
        string str = "UI Root";
        if (resolutionelusPortrait) {
            str = "UI Root_width";
        }

        str = string.Format("/root/{0}/popupPoision", str);
        GameObject popup = GameObject.Find(str);

        GameObject loadResources = Resources.Load("prefab/popup/chePopup") as GameObject;
        if (loadResources == null) {
            return;
        }

        GameObject info = GameObject.Instantiate(loadResources, popup.transform.position, Quaternion.identity);
        info.name = loadResources.name;
    }

    /// <summary>
    /// Same anchor selection and instantiation as the season reward loader, for the saintLeagePopup
    /// prefab.
    /// </summary>
    public void loadSaintLeagePopupPrefab() {
        string str = "UI Root";
        if (resolutionelusPortrait) {
            str = "UI Root_width";
        }

        str = string.Format("/root/{0}/popupPoision", str);
        GameObject popup = GameObject.Find(str);

        GameObject loadResources = Resources.Load("prefab/popup/saintLeagePopup") as GameObject;
        if (loadResources == null) {
            return;
        }

        GameObject info = GameObject.Instantiate(loadResources, popup.transform.position, Quaternion.identity);
        info.name = loadResources.name;
    }
}
