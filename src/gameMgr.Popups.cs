/*
 * Builds the game's popups and on-screen messages. Each one loads a prefab, places it at an anchor
 * object found by hierarchy path, and fills in labels, sprites, callbacks and shared JSON values.
 * Most loaders take the anchor under "UI Root_width" when resolutionelusPortrait is set and under
 * "UI Root" otherwise, but several always use the "UI Root" path. Model loaders clone character
 * prefabs, freeze them and parent them inside a popup that is already open, so that popup must
 * exist first. The three message methods reuse objects already in the scene and restart a
 * TweenAlpha fade instead of creating anything, and the notice and nickname loaders replace any
 * copy already shown.
 */
using DMSimpleJSON;
using System;
using System.Collections;
using UnityEngine;

public partial class gameMgr : MonoBehaviour
{
    //application [x] popup
    public void loadApplicationQuitPopupPrefab()
    {
        // Chooses the root by the orientation flag, then clones the quit prefab at the
        // popupPoision anchor without giving it a parent. GameObject.Find only returns active
        // objects, so the anchor must be active. A null anchor makes the transform read below
        // throw, while a missing prefab just returns.
        string root;
        if (resolutionelusPortrait)
        {
            root = "UI Root_width";
        }
        else
        {
            root = "UI Root";
        }

        string poisionText = string.Format("/root/{0}/popupPoision", root);

        GameObject popupPoision = GameObject.Find(poisionText);

        GameObject resource = Resources.Load("prefab/popup/applicationQuitPopup") as GameObject;

        if (resource == null)
        {
            return;
        }

        GameObject popup =
            GameObject.Instantiate(resource, popupPoision.transform.position, Quaternion.identity);

        // Instantiate names the clone "<name>(Clone)". Resetting it to the asset name lets other
        // code find the popup by its plain name.
        popup.transform.name = resource.name;
    }

    //fellow upgrade [o] popup
    public GameObject loadFellowPrefab(string fellowName, int popupType, int upgradeValue, int grade, string characterName, int sellPrice = 0)
    {
        // Builds in two stages. It first clones the shared fellowUpgrade panel at the doorPoision
        // anchor under /root, then clones the fellow's character prefab into that panel, fills the
        // labels and writes a result text chosen by popupType. It returns the character clone, or
        // null if either prefab is missing.
        GameObject obj = resourceLoadMgr.instance.fellowUpgrade;

        if (obj == null)
        {
            return null;
        }

        GameObject popupPoision = GameObject.Find("/root/UI Root/doorPoision");
        Vector3 pos = popupPoision.transform.position;

        GameObject upgradePanel =
            GameObject.Instantiate(obj, pos, Quaternion.identity);

        upgradePanel.transform.parent = GameObject.Find("/root").transform;

        // Later Find calls on "/root/fellowUpgrade/..." locate the panel by this fixed name, so
        // renaming it would break the character parenting and label lookups below.
        upgradePanel.transform.name = "fellowUpgrade";


        // If the fellow prefab is missing, the method returns null here after the upgrade panel
        // above has already been created, and that panel stays in the scene.
        obj = resourceLoadMgr.instance.getPrefab(fellowName);
        if (obj == null)
        {
            return null;
        }


        GameObject popup =
            GameObject.Instantiate(obj, pos, Quaternion.identity);


        // Turns the clone into a display model: it hides the hp bar, zeroes the move speed, plays
        // the walk animation, stops speech and calls oderSort(20).
        popup.transform.FindChild("hp").gameObject.SetActive(false);
        characterCtrl _characterCtrl = popup.GetComponent<characterCtrl>();
        _characterCtrl._moveSpeed = 0;
        _characterCtrl._aniMgr.setWalkAni();
        _characterCtrl.stopSpeech();
        _characterCtrl.oderSort(20);

        popup.transform.parent = GameObject.Find("/root/fellowUpgrade/character").transform;
        // Scale is set after parenting, so 80 is relative to the character slot's transform.
        popup.transform.localScale = new Vector3(80, 80, 80);

        GameObject upGrade = GameObject.Find("/root/fellowUpgrade");

        Transform okBtnLabel = upGrade.transform.FindChild("okBtn/label");
        gameObjectSetMgr.instance.setGameObjectLabel(okBtnLabel, stringMgr.instance.getJsonToStringData("ok"));

        Transform textPanelLabel = upGrade.transform.FindChild("textPanel/text");
        gameObjectSetMgr.instance.setGameObjectLabel(textPanelLabel, stringMgr.instance.getJsonToStringData("fellowUpgradeSuccess"));

        // helpText is only looked up here. Its text is written near the end, once destext has been
        // built for the chosen popupType.
        Transform helpText = upGrade.transform.FindChild("textPanel/helpText");

        GameObject.Find("/root/fellowUpgrade/effect").SetActive(true);


        // gradeText is prefixed to, or formatted into, the text of every branch below.
        string gradeText = setCharacterGradeText(null, grade);


        string destext = string.Empty;

        // popupType 0 builds a scout text, with an extra first line when grade is 4 or more. Type
        // 1 builds an upgrade text with "+upgradeValue", and types 2 and 3 build a grade text. Any
        // other value leaves destext empty. Example: type 1 with upgradeValue 3 gives gradeText +
        // characterName + "\n+3" + the localized suffix.
        if (popupType == 0)
        {
            if (grade >= 4)
            {
                destext = stringMgr.instance.getJsonToStringData("fellowSGradeTakeMsg") + "\n";
            }
            destext = destext + gradeText + characterName + "\n" + stringMgr.instance.getJsonToStringData("fellowScout");
        }
        else if (popupType == 1)
        {
            if (eventMgr.instance.currentEventStep == eventMgr.EEVENTSTEP.eventStep1)
            {
                eventMgr.instance.eventStep1CompleteCheck(eventMgr.EEVENTSTEP1_TYPE.fellowUpgrade, 0, 0, true);
            }
            destext = gradeText + characterName + "\n+" + upgradeValue.ToString() + stringMgr.instance.getJsonToStringData("fellowUpgradeText");
        }
        else if (popupType == 2)
        {
            destext = string.Format(stringMgr.instance.getJsonToStringData("fellowGradeText"), gradeText);
            if (eventMgr.instance.currentEventStep == eventMgr.EEVENTSTEP.eventStep1)
            {
                eventMgr.instance.eventStep1CompleteCheck(eventMgr.EEVENTSTEP1_TYPE.fellowUpgrade, 0, 2, true);
            }
        }
        else if (popupType == 3)
        {
            destext = string.Format(stringMgr.instance.getJsonToStringData("fellowGradeText"), gradeText);

            // The sell line is appended only for a positive sellPrice, so the default of 0 shows
            // the grade text alone.
            if (sellPrice > 0)
            {
                destext += "\n";
                destext += string.Format(stringMgr.instance.getJsonToStringData("fellowUpgradeChangeSell"), sellPrice);
            }

            if (eventMgr.instance.currentEventStep == eventMgr.EEVENTSTEP.eventStep1)
            {
                eventMgr.instance.eventStep1CompleteCheck(eventMgr.EEVENTSTEP1_TYPE.fellowUpgrade, 0, 2, true);
            }
            // Substring(4) strips the leading "/DB/", so GetData receives
            // "tables/user/fellowBook". The fellow's name is then appended to that array, but only
            // for popupType 3. No check for an existing entry is made, so the same name can be
            // added again.
            string dataPath = "/DB/tables/user/fellowBook";
            JSONNode fellowBook = CDTables.instance.GetData(dataPath.Substring(4));

            JSONArray fellowBookArray = fellowBook.AsArray;
            fellowBookArray.Add(fellowName);
        }

        // Runs for every popupType while the event is at eventStep1, after any type-specific check
        // above, and passes the grade.
        if (eventMgr.instance.currentEventStep == eventMgr.EEVENTSTEP.eventStep1)
        {
            eventMgr.instance.eventStep1CompleteCheck(eventMgr.EEVENTSTEP1_TYPE.fellowTakeGrade, grade, 0, false);
        }

        soundMgr.instance.PlaySound("useItem", globalGameData.soundVolume);
        gameObjectSetMgr.instance.setGameObjectLabel(helpText, destext);

        // Refreshes the fellow list and then restarts the fellow shop setup, in that order, once
        // the popup has been filled.
        fellowListInitialize();

        fellowShopInitStart();

        return popup;
    }

    //tutorial popup [o]
    public GameObject loadTutorialPopupPrefab()
    {
        // Uses the fixed "UI Root" anchor whatever the orientation. Returns the new clone, or null
        // when the prefab cannot be loaded.
        GameObject popupPoision = GameObject.Find("/root/UI Root/popupPoision");

        GameObject resource = Resources.Load("prefab/popup/tutorialPopup") as GameObject;

        if (resource == null)
        {
            return null;
        }

        GameObject popup =
            GameObject.Instantiate(resource, popupPoision.transform.position, Quaternion.identity);

        popup.transform.name = resource.name;
        return popup;
    }


    //player popup [o]
    public GameObject loadPlayerModelPrefab(Vector3 pos)
    {
        // Clones the cached player prefab at the given world position and reparents it into the
        // dungeon panel's cosPanel background. Assigning transform.parent keeps the world
        // position, and the scale of 100 then applies relative to that parent.
        GameObject resource = resourceLoadMgr.instance.player;

        if (resource == null)
        {
            return null;
        }

        GameObject popup =
            GameObject.Instantiate(resource, pos, Quaternion.identity);

        popup.transform.name = resource.name;

        popup.transform.parent = GameObject.Find("/root/UI Root/uiCamera/main/ui/dungeonPanel/cosPanel/bg").transform;
        popup.transform.localScale = new Vector3(100, 100, 100);
        // Hides the hp bar and stops movement and speech so the clone stays still. _playerStartAni
        // is set to true, and the animation choice is left to characterCtrl.
        popup.transform.FindChild("hp").gameObject.SetActive(false);
        characterCtrl _characterCtrl = popup.GetComponent<characterCtrl>();
        _characterCtrl._moveSpeed = 0;
        _characterCtrl._playerStartAni = true;
        _characterCtrl.stopSpeech();

        return popup;
    }

    //Fellow popup [o]
    public GameObject loadFellowModelPrefab(string name, Vector3 pos)
    {
        // The model goes under fellowInfoPopup/fellowBg/fellowModel, so that object must already
        // exist and be active. The clone is named after the requested prefab and typed as a fellow
        // before being frozen.
        GameObject resource = resourceLoadMgr.instance.getPrefab(name);

        if (resource == null)
        {
            return null;
        }

        GameObject popup =
            GameObject.Instantiate(resource, pos, Quaternion.identity);

        popup.transform.parent = GameObject.Find("fellowInfoPopup/fellowBg/fellowModel").transform;

        popup.transform.name = name;

        characterCtrl _characterCtrl = popup.GetComponent<characterCtrl>();
        _characterCtrl.characterType(characterCtrl.ECHARACTERTYPE.fellow, 0);
        _characterCtrl._moveSpeed = 0;

        // These five prefab names get scale 60 and every other name gets 80. Add a name here to
        // shrink another model the same way.
        if (name.Equals("boss8") || name.Equals("boss23") || name.Equals("boss1000") || name.Equals("boss1001") || name.Equals("boss1002"))
        {
            popup.transform.localScale = new Vector3(60, 60, 60);
        }
        else
        {
            popup.transform.localScale = new Vector3(80, 80, 80);
        }

        popup.transform.FindChild("hp").gameObject.SetActive(false);

        bossExtend _bossExtend = popup.GetComponent<bossExtend>();

        if (_bossExtend)
        {
            _characterCtrl._aniMgr.setWalkAni();
        }
        else
        {
            _characterCtrl._aniMgr.setWalkAni();
        }

        _characterCtrl.stopSpeech();
        _characterCtrl.oderSort(20);


        return popup;
    }

    //saint Popup [o]
    public GameObject loadBossModelPrefab(string name)
    {
        // Swaps the model shown in the raid info popup. The first object under
        // raidInfoPopup/backGround/position whose name contains "boss" is destroyed, then the new
        // prefab is cloned at that spot and parented there.
        GameObject resource = resourceLoadMgr.instance.getPrefab(name);

        if (resource == null)
        {
            return null;
        }

        GameObject parent = GameObject.Find("raidInfoPopup/backGround/position");

        Transform[] datas = parent.transform.GetComponentsInChildren<Transform>();
        for (int i = 0; i < datas.Length; i++)
        {
            // The break means only the first match is removed. GetComponentsInChildren also
            // returns the parent's own transform, so its name is tested too. Destroy only takes
            // effect at the end of the frame.
            if (datas[i].name.Contains("boss"))
            {
                GameObject.Destroy(datas[i].gameObject);
                break;
            }
        }

        GameObject popup =
            GameObject.Instantiate(resource, parent.transform.position, Quaternion.identity);

        popup.transform.parent = parent.transform;

        popup.transform.name = name;
        // Scale comes from getCharacterSize_SaintInfo rather than a fixed value. The model uses
        // the idle animation and sort order 19.
        popup.transform.localScale = getCharacterSize_SaintInfo(name);

        popup.transform.FindChild("hp").gameObject.SetActive(false);
        characterCtrl _characterCtrl = popup.GetComponent<characterCtrl>();
        _characterCtrl._moveSpeed = 0;
        _characterCtrl._playerStartAni = true;
        _characterCtrl._aniMgr.setIdleAni();
        _characterCtrl.stopSpeech();
        _characterCtrl.oderSort(19);
        // The controller is stored in saintUpgradeCtrl, so each call replaces that reference with
        // the newest model's.
        saintUpgradeCtrl = _characterCtrl;
        return popup;
    }

    //relic popup [o]
    public void loadRelicPopupPrefab()
    {
        // Does nothing unless checkRelic passes. Otherwise it first makes the PlayMaker FSM named
        // "mainFSM" on "/root/UI Root" fire "relicTabMove", then opens the relic popup at the
        // orientation-dependent anchor.
        if (!checkRelic())
        {
            return;
        }

        GameObject root = GameObject.Find("/root/UI Root");

        if (root)
        {
            string mainFsm = "mainFSM";
            PlayMakerFSM[] fsms = root.GetComponents<PlayMakerFSM>();

            // Only the first FSM with that name receives the event. If "/root/UI Root" is not
            // found, the event is skipped but the popup is still created.
            for (int i = 0; i < fsms.Length; i++)
            {
                if (fsms[i].FsmName != mainFsm) continue;
                fsms[i].SendEvent("relicTabMove");
                break;
            }
        }


        string path;
        if (resolutionelusPortrait)
        {
            path = "UI Root_width";
        }
        else
        {
            path = "UI Root";
        }

        string poisionText = string.Format("/root/{0}/popupPoision", path);

        GameObject popupPoision = GameObject.Find(poisionText);

        GameObject resource = Resources.Load("prefab/popup/relicPopup") as GameObject;

        if (resource == null)
        {
            return;
        }


        GameObject popup =
            GameObject.Instantiate(resource, popupPoision.transform.position, Quaternion.identity);

        popup.transform.name = resource.name;
    }

    //fellow shop popup
    public void loadFellowShopPopupPrefab()
    {
        // Opens the fellow shop popup at the orientation-dependent anchor. A missing prefab
        // returns without any effect.
        string path;
        if (resolutionelusPortrait)
        {
            path = "UI Root_width";
        }
        else
        {
            path = "UI Root";
        }

        string poisionText = string.Format("/root/{0}/popupPoision", path);

        GameObject popupPoision = GameObject.Find(poisionText);

        GameObject resource = Resources.Load("prefab/popup/fellowShopPopup") as GameObject;

        if (resource == null)
        {
            return;
        }

        GameObject popup =
            GameObject.Instantiate(resource, popupPoision.transform.position, Quaternion.identity);

        popup.transform.name = resource.name;
    }

    //fellow upgrade popup [강화] [o]
    public GameObject loadFellowUpgradePopupPrefab(noticePopup.noticePopupClosed delegateClosed)
    {
        // Hands delegateClosed to the clone's noticePopup component right after instantiation, so
        // the prefab must carry that component.
        GameObject popupPoision = GameObject.Find("/root/UI Root/popupPoision");

        GameObject resource = Resources.Load("prefab/popup/fellowUpGradePopup") as GameObject;

        if (resource == null)
        {
            return null;
        }

        GameObject popup =
            GameObject.Instantiate(resource, popupPoision.transform.position, Quaternion.identity);

        popup.transform.name = resource.name;

        noticePopup _helpPopup = popup.GetComponent<noticePopup>();

        _helpPopup.setDelegate(delegateClosed);

        return popup;
    }


    /// <summary>
    /// Each wrapper takes no arguments and fixes the package type: 1, 2 and 3 for the numbered
    /// packages and 4 for the mileage package. The booster wrapper goes to its own loader instead.
    /// </summary>
    private void loadIapPackage1PopupPrefab()
    {
        loadIapPackagePopupPrefab(1);
    }
    private void loadIapPackage2PopupPrefab()
    {
        loadIapPackagePopupPrefab(2);
    }

    private void loadIapPackage3PopupPrefab()
    {
        loadIapPackagePopupPrefab(3);
    }
    private void loadIapMileagePackagePopupPrefab()
    {
        loadIapPackagePopupPrefab(4);
    }
    private void loadIapCfBoostPopupPrefab()
    {
        loadIapCfBoosterPopupPrefab();
    }

    //packagePopup [o] [패키지]
    public void loadIapPackagePopupPrefab(int type)
    {
        GameObject popupPoision = GameObject.Find("/root/UI Root/popupPoision");

        GameObject resource = Resources.Load("prefab/popup/packagePopup") as GameObject;

        if (resource == null)
        {
            return;
        }

        // The type is written into the shared rootJson under "iapPackage" before Instantiate, so
        // scripts on the clone can see it from Awake on. When the prefab is missing, the value is
        // not written.
        CDTables.rootJson["iapPackage"].AsInt = type;

        GameObject popup =
            GameObject.Instantiate(resource, popupPoision.transform.position, Quaternion.identity);

        popup.transform.name = resource.name;
    }

    //notConnectResult popup
    public void loadNotConnectResultPopupPopupPrefab()
    {
        // Uses the doorPoision anchor under the fixed "UI Root" rather than popupPoision.
        Vector3 pos = GameObject.Find("/root/UI Root/doorPoision").transform.position;

        GameObject resource = Resources.Load("prefab/popup/notConnectResultPopup") as GameObject;

        if (resource == null)
        {
            return;
        }

        GameObject popup =
            GameObject.Instantiate(resource, pos, Quaternion.identity);

        popup.transform.name = resource.name;

        popup.transform.position = pos;
    }

    public void loadStoneManagerPopupPrefab()
    {
        // Opens the stone info popup at the fixed "UI Root" anchor.
        GameObject popupPoision = GameObject.Find("/root/UI Root/popupPoision");

        GameObject resource = Resources.Load("prefab/popup/stoneInfoPopup") as GameObject;

        if (resource == null)
        {
            return;
        }

        GameObject popup =
            GameObject.Instantiate(resource, popupPoision.transform.position, Quaternion.identity);

        popup.transform.name = resource.name;
    }

    //fixedChargePopup [o] [필상]
    public void loadIapFixedChargePopupPrefab()
    {
        // Opens the fixed charge popup at the fixed "UI Root" anchor.
        GameObject popupPoision = GameObject.Find("/root/UI Root/popupPoision");

        GameObject resource = Resources.Load("prefab/popup/fixedChargePopup") as GameObject;

        if (resource == null)
        {
            return;
        }

        GameObject popup =
            GameObject.Instantiate(resource, popupPoision.transform.position, Quaternion.identity);

        popup.transform.name = resource.name;
    }

    //cfBoosterPopup [o] [마장]
    public void loadIapCfBoosterPopupPrefab()
    {
        GameObject popupPoision = GameObject.Find("/root/UI Root/popupPoision");

        // Loads the same packagePopup prefab as loadIapPackagePopupPrefab but leaves "iapPackage"
        // as it was. It sets "iapCfbooster" to 1 only after Instantiate, so the flag can be read
        // from the clone's Start but not from its Awake.
        GameObject resource = Resources.Load("prefab/popup/packagePopup") as GameObject;

        if (resource == null)
        {
            return;
        }

        GameObject popup =
            GameObject.Instantiate(resource, popupPoision.transform.position, Quaternion.identity);

        popup.transform.name = resource.name;

        CDTables.rootJson["iapCfbooster"].AsInt = 1;
    }

    //saint defence ResultPopup [o]
    public void loadStoneDefenceResultPopupPrefab()
    {

        // Opens the stone defence result popup at the orientation-dependent anchor.
        string path;
        if (resolutionelusPortrait)
        {
            path = "UI Root_width";
        }
        else
        {
            path = "UI Root";
        }

        string poisionText = string.Format("/root/{0}/popupPoision", path);

        GameObject popupPoision = GameObject.Find(poisionText);


        GameObject resource = Resources.Load("prefab/popup/stoneDefenceResultPopup") as GameObject;

        if (resource == null)
        {
            return;
        }

        GameObject popup =
            GameObject.Instantiate(resource, popupPoision.transform.position, Quaternion.identity);

        popup.transform.name = resource.name;
    }


    //dungeon ResultPopup [o]
    public void loadDungeonResultPopupPrefab()
    {

        // Opens the dungeon result popup at the orientation-dependent anchor.
        string path;
        if (resolutionelusPortrait)
        {
            path = "UI Root_width";
        }
        else
        {
            path = "UI Root";
        }

        string poisionText = string.Format("/root/{0}/popupPoision", path);

        GameObject popupPoision = GameObject.Find(poisionText);

        GameObject resource = Resources.Load("prefab/popup/DungeonResultPopup") as GameObject;

        if (resource == null)
        {
            return;
        }

        GameObject popup =
            GameObject.Instantiate(resource, popupPoision.transform.position, Quaternion.identity);

        popup.transform.name = resource.name;
    }

    //saintDungeonResultPopup [o] [성지]
    public void saintDungeonResultPopup()
    {
        // Opens the saint dungeon result popup at the orientation-dependent anchor.
        string path;
        if (resolutionelusPortrait)
        {
            path = "UI Root_width";
        }
        else
        {
            path = "UI Root";
        }

        string poisionText = string.Format("/root/{0}/popupPoision", path);

        GameObject popupPoision = GameObject.Find(poisionText);

        GameObject resource = Resources.Load("prefab/popup/saintDungeonResultPopup") as GameObject;

        if (resource == null)
        {
            return;
        }

        GameObject popup =
            GameObject.Instantiate(resource, popupPoision.transform.position, Quaternion.identity);

        popup.transform.name = resource.name;
    }

    //packageDungeonResultPopup [o] [던전]
    public void packageDungeonResultPopup()
    {
        // Opens the package dungeon result popup at the orientation-dependent anchor.
        string path;
        if (resolutionelusPortrait)
        {
            path = "UI Root_width";
        }
        else
        {
            path = "UI Root";
        }

        string poisionText = string.Format("/root/{0}/popupPoision", path);

        GameObject popupPoision = GameObject.Find(poisionText);

        GameObject resource = Resources.Load("prefab/popup/packageDungeonResultPopup") as GameObject;

        if (resource == null)
        {
            return;
        }

        GameObject popup =
            GameObject.Instantiate(resource, popupPoision.transform.position, Quaternion.identity);

        popup.transform.name = resource.name;
    }

    //mail [o]
    public GameObject loadMailPopupPrefab(string comment)
    {
        // Opens the mail popup and writes comment into its "comment" label. Unlike the notice
        // loader, it neither removes an earlier copy nor resizes anything. Returns the clone, or
        // null if the prefab is missing.
        string path;
        if (resolutionelusPortrait)
        {
            path = "UI Root_width";
        }
        else
        {
            path = "UI Root";
        }

        string poisionText = string.Format("/root/{0}/popupPoision", path);

        GameObject popupPoision = GameObject.Find(poisionText);

        GameObject resource = Resources.Load("prefab/popup/mailPopup") as GameObject;

        if (resource == null)
        {
            return null;
        }

        GameObject popup =
            GameObject.Instantiate(resource, popupPoision.transform.position, Quaternion.identity);

        Transform messageLabel = popup.transform.FindChild("comment");
        UILabel uiLabel = messageLabel.GetComponent<UILabel>();

        uiLabel.text = comment;

        return popup;
    }




    //faceBook
    public void faceBookLinkBtn()
    {
        // Shows a notice with the "faceBookLink" text and passes faceBookComplete to it as the
        // notice's close delegate.
        string cashPath = "/DB/playData/faceBookCash/cash";
        JSONNode faceBookCash = CDTables.instance.GetData(cashPath.Substring(4));
        int cash = faceBookCash.AsInt;

        string msg = stringMgr.instance.getJsonToStringData("faceBookLink");

        loadNoticePopupPrefab(msg, faceBookComplete);
    }

    /// <summary>
    /// Hides the share button under topUi, then opens a share page chosen by gameLanguageType: kr,
    /// jp, tw, or a default for every other language. Finally it starts the delayed reward.
    /// </summary>
    void faceBookComplete()
    {
        GameObject faceBookLink = GameObject.Find("/root/UI Root/uiCamera/main/topUi/cashFaceBook");
        faceBookLink.SetActive(false);
        if (globalGameData.gameLanguageType == globalGameData.languageType.kr)
        {
            Application.OpenURL("https://www.facebook.com/sharer/sharer.php?u=https://studio.example/videos/kr/");
        }
        else if (globalGameData.gameLanguageType == globalGameData.languageType.jp)
        {
            Application.OpenURL("https://twitter.com/intent/tweet?text=[マンガダンジョン https://studio.example/app  <<Android Free]&hashtags=マンガダンジョン&url=https://studio.example/status/jp&original_referer=");
        }
        else if (globalGameData.gameLanguageType == globalGameData.languageType.tw)
        {
            Application.OpenURL("https://www.facebook.com/sharer/sharer.php?u=https://studio.example/videos/tw");
        }
        else
        {
            Application.OpenURL("https://www.facebook.com/sharer/sharer.php?u=https://studio.example/videos/global");
        }

        StartCoroutine(faceBookCompleteDelay());
    }

    /// <summary>
    /// Waits two seconds, then reads the reward amount from "playData/faceBookCash/cash"
    /// (Substring(4) drops "/DB/"). It grants that amount through payRise, marks the link in the
    /// user history and shows a notice with the amount. The amount is read again after the wait, so
    /// a change during those two seconds is what gets paid.
    /// </summary>
    IEnumerator faceBookCompleteDelay()
    {
        yield return new WaitForSeconds(2f);
        string cashPath = "/DB/playData/faceBookCash/cash";
        JSONNode faceBookCash = CDTables.instance.GetData(cashPath.Substring(4));
        int cash = faceBookCash.AsInt;
        payRise(globalGameData.payType.cash, cash, string.Empty, false, 3);
        CDTables.rootJson["tables"]["user"]["history"]["faceBookLink"].AsBool = true;

        string message = string.Format(stringMgr.instance.getJsonToStringData("faceBookLinkComplete"), cash);
        loadNoticePopupPrefab(message, null);
    }

    public void payHelpPopup()
    {
        // Shows the localized "payHelp" text with no close delegate.
        loadNoticePopupPrefab(stringMgr.instance.getJsonToStringData("payHelp"), null);
    }


    //tutorial, iap [o]
    public GameObject loadNoticePopupPrefab(string comment, noticePopup.noticePopupClosed delegateClosed = null)
    {

        // Replaces any notice already open. An active object named "noticePopup" is destroyed, and
        // the new clone is given the prefab's name so the next call finds it the same way. Destroy
        // is deferred to the end of the frame, so the old and new notices coexist until then.
        string path;
        if (resolutionelusPortrait)
        {
            path = "UI Root_width";
        }
        else
        {
            path = "UI Root";
        }

        string poisionText = string.Format("/root/{0}/popupPoision", path);

        GameObject popupPoision = GameObject.Find(poisionText);

        GameObject popupExist = GameObject.Find("noticePopup");

        if (popupExist != null)
        {
            GameObject.Destroy(popupExist);
        }

        GameObject resource = Resources.Load("prefab/popup/noticePopup") as GameObject;

        if (resource == null)
        {
            return null;
        }

        GameObject popup =
            GameObject.Instantiate(resource, popupPoision.transform.position, Quaternion.identity);
        popup.transform.name = resource.name;


        Transform messageLabels = popup.transform.FindChild("comment");
        UILabel uiLabel = messageLabels.GetComponent<UILabel>();

        uiLabel.text = comment;


        noticePopup nPopup = popup.GetComponent<noticePopup>();


        // A null delegate is passed on unchanged when the caller gives none.
        nPopup.setDelegate(delegateClosed);


        // Height grows by two units per character, with a floor of 500. For example, 30 characters
        // give 460, which is raised to 500, and 100 characters give 600. comment must be non-null,
        // because its Length is read here.
        int height = (comment.Length * 2) + 400;

        if (height < 500)
            height = 500;


        Transform Background = popup.transform.FindChild("backGround/bg");
        UISprite popupBg = Background.GetComponent<UISprite>();
        popupBg.height = height;

        Transform panelPosition = popup.transform.FindChild("panel");
        // The panel sits at -(height / 2) + 210 with integer division. For 500 that is -250 + 210
        // = -40, and for 600 it is -90.
        panelPosition.localPosition = new Vector3(panelPosition.localPosition.x, -(height / 2) + 210, panelPosition.localPosition.z);

        Transform uiLabelsPosition = popup.transform.FindChild("comment");
        UILabel uiLabels = uiLabelsPosition.GetComponent<UILabel>();
        // The label is 300 shorter than the background and placed at (height - 200) / 2, so a
        // height of 500 gives a label 200 high at y 150. Its z is taken from the panel, not from
        // the label.
        uiLabels.height = height - 300;
        uiLabelsPosition.localPosition = new Vector3(uiLabelsPosition.localPosition.x, (height - 200) / 2, panelPosition.localPosition.z);

        // Saves through fileMgr every time a notice is shown, so shared data written before the
        // call is persisted with it.
        fileMgr.instance.fileSave();
        return popup;
    }


    /// <summary>
    /// 닉네임 변경
    /// </summary>
    public GameObject loadNickNameCreatePopupPrefab(string comment, nickNameCreateCheck.nickNameCreateCheckClosed delegateClosed)
    {

        string path;
        if (resolutionelusPortrait)
        {
            path = "UI Root_width";
        }
        else
        {
            path = "UI Root";
        }

        string poisionText = string.Format("/root/{0}/popupPoision", path);

        GameObject popupPoision = GameObject.Find(poisionText);

        // Like the notice loader, it removes an existing "nickNameCreatePopup" first. The clone is
        // then renamed to that literal so later Find calls keep working, and the delegate goes to
        // its nickNameCreateCheck component.
        GameObject popupExist = GameObject.Find("nickNameCreatePopup");

        if (popupExist != null)
        {
            GameObject.Destroy(popupExist);
        }

        GameObject resource = Resources.Load("prefab/popup/nickNameCreatePopup") as GameObject;

        if (resource == null)
        {
            return null;
        }

        GameObject popup =
            GameObject.Instantiate(resource, popupPoision.transform.position, Quaternion.identity);


        Transform messageLabels = popup.transform.FindChild("comment");
        popup.transform.name = "nickNameCreatePopup";


        UILabel uiLabel = messageLabels.GetComponent<UILabel>();

        uiLabel.text = comment;

        nickNameCreateCheck nPopup = popup.GetComponent<nickNameCreateCheck>();

        nPopup.setDelegate(delegateClosed);

        fileMgr.instance.fileSave();
        return popup;
    }


    //systemMessage (상단 메세지) [o]
    public void systemMessage(string msg, float delay = 1)
    {
        // Reuses the systemMessage object under uiCamera rather than cloning one. It sets the
        // text, activates the object and restarts its TweenAlpha to fade from 1 to 0 after delay
        // seconds, which defaults to 1. GameObject.Find only sees active objects, so the object
        // must be active when it is looked up.
        string path;
        if (resolutionelusPortrait)
        {
            path = "UI Root_width";
        }
        else
        {
            path = "UI Root";
        }

        string messagePath = string.Format("/root/{0}/uiCamera/systemMessage", path);

        GameObject popup = GameObject.Find(messagePath);

        Transform messageLabel = popup.transform.FindChild("systemMsgLabel");
        UILabel uiLabel = messageLabel.GetComponent<UILabel>();

        uiLabel.text = msg;

        popup.SetActive(true);

        TweenAlpha tween = popup.GetComponent<TweenAlpha>();
        tween.delay = delay;
        tween.from = 1;
        tween.to = 0;

        // ResetToBeginning rewinds the tween, so a message shown in the middle of a fade starts
        // again from full opacity.
        tween.ResetToBeginning();
        tween.enabled = true;
    }

    //fellow relic Take message [o]
    public void fellowRelicTakeMessage(string relicIcon, string fellowName, int grade, string msg, float delay = 3)
    {
        // Same reuse and fade as systemMessage, applied to fellowTakeMessage, with a default delay
        // of 3.
        string path;
        if (resolutionelusPortrait)
        {
            path = "UI Root_width";
        }
        else
        {
            path = "UI Root";
        }

        string messagePath = string.Format("/root/{0}/uiCamera/fellowTakeMessage", path);

        GameObject popup = GameObject.Find(messagePath);

        Transform messageLabel = popup.transform.FindChild("msgLabel");
        UILabel uiLabel = messageLabel.GetComponent<UILabel>();
        uiLabel.text = msg;


        Transform ChildIcon = popup.transform.FindChild("fellowIcon");
        UISprite icon = ChildIcon.GetComponent<UISprite>();

        Transform ChildBg = popup.transform.FindChild("fellowIcon/bg");
        UISprite bg = ChildBg.GetComponent<UISprite>();

        Transform ChildEdge = popup.transform.FindChild("fellowIcon/edge");
        UISprite edge = ChildEdge.GetComponent<UISprite>();

        // A non-empty fellowName wins and shows the grade frame through setCharacterGradeFrameImg.
        // Otherwise a non-empty relicIcon is shown with bg and edge hidden. If both are empty, the
        // icon keeps whatever an earlier call set, and a null string throws on Length.
        if (fellowName.Length > 0)
        {
            icon.spriteName = fellowName;
            ChildBg.gameObject.SetActive(true);
            ChildEdge.gameObject.SetActive(true);
            setCharacterGradeFrameImg(grade, bg, edge);
        }
        else if (relicIcon.Length > 0)
        {
            icon.spriteName = relicIcon;
            ChildBg.gameObject.SetActive(false);
            ChildEdge.gameObject.SetActive(false);
        }

        popup.SetActive(true);

        TweenAlpha tween = popup.GetComponent<TweenAlpha>();
        tween.delay = delay;
        tween.from = 1;
        tween.to = 0;

        tween.ResetToBeginning();
        tween.enabled = true;
    }

    //paytakeMessage [o] [필상]
    public void payTakeMessage(globalGameData.payType type, string msg, float delay = 3)
    {
        string path;
        if (resolutionelusPortrait)
        {
            path = "UI Root_width";
        }
        else
        {
            path = "UI Root";
        }

        // Reuses the payMessage object under uiCamera with the same fade as the other messages.
        string messagePath = string.Format("/root/{0}/uiCamera/payMessage", path);

        GameObject popup = GameObject.Find(messagePath);


        string textType = stringMgr.instance.getJsonToStringData("payTakeText");

        Transform messageLabel = popup.transform.FindChild("msgLabel");
        UILabel uiLabel = messageLabel.GetComponent<UILabel>();
        // The localized "payTakeText" is appended after msg.
        uiLabel.text = msg + textType;

        Transform icon = popup.transform.FindChild("icon");

        // The icon child is optional. Only when it exists does getPayIcon turn the payType's
        // integer value into a sprite name for it.
        if (icon)
        {
            UISprite sp = icon.GetComponent<UISprite>();
            sp.spriteName = getPayIcon((int)type);
        }

        popup.SetActive(true);

        TweenAlpha tween = popup.GetComponent<TweenAlpha>();
        tween.delay = delay;
        tween.from = 1;
        tween.to = 0;

        tween.ResetToBeginning();
        tween.enabled = true;
    }
}
