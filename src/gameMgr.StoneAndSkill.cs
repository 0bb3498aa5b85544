/*
 * Builds and updates several UI panels from JSON tables held by CDTables: a fellow info row, the
 * 20-slot stone grid and its summon, move, swap and fusion actions, the stone upgrade bars, and
 * skill cooldown buttons. Stone state lives in the user stoneDefence table: stoneCompomentList
 * holds a step per slot, currentStoneSlot and maxStoneSlot count summons, and stoneList holds an
 * lv per step. Button handlers change that JSON first and then redraw through stoneManagerInit,
 * stoneUpgradeInit or stoneUpgradeInitBar. Slot moves are animated with SpringPosition; the
 * coroutines set stoneCompmentLock, poll until the springs stop, reset icon positions, redraw, and
 * clear the lock. Skill buttons store a cooldown under "<stateName>EndCollTime" in the player
 * table and pass it to startSkill.
 */
using System;

using System.Security.Cryptography;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DMSimpleJSON;

using Spine;
using Spine.Unity;

public partial class gameMgr : MonoBehaviour
{
	/// <summary>
	/// Fills the "fellowInfo" child of tr from the fellow entry at index and its row in
	/// jsonFellowTable: name, grade, level, combat or rest state, total stat score, and level-up
	/// cost. Every child looked up by FindChild must exist, because each lookup is used without a
	/// null check.
	/// </summary>
	public void fellowInfoUpdate(int index, JSONArray userFellowNode, JSONNode jsonFellowTable, Transform tr)
    {
	    Transform target;
	    target = tr.transform.FindChild("fellowInfo");

        string prefab;
        prefab = userFellowNode[index]["prefab"].Value;

        // An empty prefab means no fellow is at this index. The method returns before it changes
        // any label or adds to fellowSortList.
        if(prefab == string.Empty)
        {
            return;
        }

        JSONNode node;
        node = jsonFellowTable[prefab];

        Transform nameLabel;
        nameLabel = target.transform.FindChild("name");
        UILabel nameLb;
        nameLb = nameLabel.GetComponent<UILabel>();

		int grade;
		grade = userFellowNode[index]["grade"].AsInt;
		Transform gradeLabel;
		gradeLabel = target.transform.FindChild("grade");

		UILabel gradeLb;
		gradeLb = gradeLabel.GetComponent<UILabel>();
		setCharacterGradeText(gradeLb, grade);

        string cName;
        // The display name comes from the language table, keyed by the fellow row's charName and
        // then by the current language from globalGameData.
        cName = CDTables.rootJson["language"]["arrayTranslation"][node["charName"].Value][globalGameData.getLanguage()].Value;
        int characterUpgradeValue;
        characterUpgradeValue = userFellowNode[index]["upgradeValue"].AsInt;
		// Only a positive upgradeValue adds a suffix. For example, 3 gives "Name +3", while 0 or a
		// negative value shows the plain name.
		if(0 < characterUpgradeValue)    {
			nameLb.text = string.Format("{0} +{1}", cName, characterUpgradeValue);
		}
		else	{
			nameLb.text = cName;
		}
		// Each call that passes the empty-prefab check appends one entry with the grade and the
		// row transform, so the list grows by one per refreshed row.
		fellowSortInfo sortInfo;
		sortInfo = new fellowSortInfo();
		sortInfo.grade = grade;
		sortInfo.tr = tr;
		fellowSortList.Add(sortInfo);

        int lv;
        lv = userFellowNode[index]["level"].AsInt;
        Transform lvLabel;
        lvLabel = target.transform.FindChild("lv");

        UILabel lvLb;
        lvLb = lvLabel.GetComponent<UILabel>();

        // The stored level is zero-based and is shown plus one, so a stored 0 reads "Lv 1". The
        // cost and the max check below use the same lv + 1.
        lvLb.text = string.Format("Lv {0}", lv + 1);

		string BtnValue;
		BtnValue = string.Empty;
		string ReverseBtnValue;
		ReverseBtnValue = string.Empty;

        bool combat;
		// Any positive combat value counts as in combat; zero or a missing value counts as
		// resting.
		combat = (0 < userFellowNode[index]["combat"].AsInt);

        Transform txtLabel;
        txtLabel = target.transform.FindChild("text");
        UILabel txtLb;
        txtLb = txtLabel.GetComponent<UILabel>();

        Transform revTxtLabel;
        revTxtLabel = target.transform.FindChild("assignText");
        UILabel revTxtLb;
        revTxtLb = revTxtLabel.GetComponent<UILabel>();

		Transform runbtnLabel;
		runbtnLabel = target.transform.FindChild("runbtn");
		UIButton runBtnBtn;
		runBtnBtn = runbtnLabel.GetComponent<UIButton>();
        // "text" shows the fellow's current state and "assignText" shows the opposite action. The
        // run button's three sprites are swapped to match the state.
        if (combat)
        {
            BtnValue =  stringMgr.instance.getJsonToStringData("combat");
            ReverseBtnValue =  stringMgr.instance.getJsonToStringData("restBtn");

			runBtnBtn.normalSprite = "13_upgrade_normal_05";
			runBtnBtn.pressedSprite = "13_upgrade_select_06";
            runBtnBtn.disabledSprite = "13_upgrade_disable_04";
        }
        else
        {		
            BtnValue = stringMgr.instance.getJsonToStringData("rest");
            ReverseBtnValue = stringMgr.instance.getJsonToStringData("combatBtn");

			runBtnBtn.normalSprite = "13_upgrade_normal_04";
			runBtnBtn.pressedSprite = "13_upgrade_select_05";
            runBtnBtn.disabledSprite = "13_upgrade_disable_03";
        }
        txtLb.text = BtnValue;
        revTxtLb.text = ReverseBtnValue;

        Transform damageLabel;
        damageLabel = target.transform.FindChild("damage");
        UILabel damageLb;
        damageLb = damageLabel.GetComponent<UILabel>();

		numUnitAlphabet damage;
		// The damage label shows the combined score from getTotalState, which includes hp and move
		// speed as well as damage terms.
		damage = getTotalState(prefab);
        damageLb.text = damage.getAlphabetStr();

		Transform BtnTr;
		BtnTr = target.transform.FindChild("btn");
		UIButton levelUpBtn;
		levelUpBtn = BtnTr.GetComponent<UIButton>();
		// The button is re-enabled on every refresh, so it stays disabled only when the max-level
		// check at the end disables it again.
		levelUpBtn.isEnabled = true;

        int maxLevel;
        maxLevel = node["maxLevel"].AsInt;

		Transform mapaeTr;
		mapaeTr = target.transform.FindChild("btn/mapae");
		UILabel mapaeLb;
		mapaeLb = mapaeTr.GetComponent<UILabel>();
		mapaeLb.gameObject.SetActive(true);

		int mapae;
		mapae = 0;
		int DefaultMapae;
		DefaultMapae = 0;
		int addMapae;
		addMapae = 0;

		// Grades 1 to 6 each set a base cost and a per-level cost of the same size. Any other
		// grade leaves both at 0, so the cost shown is 0.
		switch(grade)
		{
		case 1:
			DefaultMapae = 10;
			addMapae = 10;
			break;
		case 2:
			DefaultMapae = 50;
			addMapae = 50;
			break;
		case 3:
			DefaultMapae = 100;
			addMapae = 100;
			break;
		case 4:
			DefaultMapae = 300;
			addMapae = 300;
			break;
		case 5:
			DefaultMapae = 900;
			addMapae = 900;
			break;
		case 6:
			DefaultMapae = 3000;
			addMapae = 3000;
			break;
		}

		// For example, grade 2 with stored lv 4 gives 50 + (5 * 50) = 300. Because both amounts
		// are equal per grade, this is addMapae * (lv + 2).
		mapae = DefaultMapae + ((lv + 1) * addMapae);

		mapaeLb.text = mapae.ToString();

		Transform mapaeIconTr;
		mapaeIconTr = target.transform.FindChild("btn/mapaeIcon");
		UISprite mapaeIconSp;
		mapaeIconSp = mapaeIconTr.GetComponent<UISprite>();
		mapaeIconSp.gameObject.SetActive(true);

		// The max label starts hidden and replaces the cost label and icon only when the fellow
		// has reached its max level.
		Transform maxTr;
		maxTr = target.transform.FindChild("btn/maxLabel");
		maxTr.gameObject.SetActive(false);

		// The shown level lv + 1 is compared with maxLevel. With maxLevel 10, a stored lv of 9
		// disables the button and shows the max label.
		if(lv + 1 >= maxLevel)	{
			levelUpBtn.isEnabled = false;
			mapaeLb.gameObject.SetActive(false);
			mapaeIconSp.gameObject.SetActive(false);
			maxTr.gameObject.SetActive(true);
		}
	}

    /// <summary>
    /// Redraws the stone grid: the "current/max" summon count on the summon button and each of the
    /// 20 slot children from stoneCompomentList. The animation coroutines and stoneSummonComplete
    /// call this once a change has finished.
    /// </summary>
    public void stoneManagerInit() 
	{

		string jsonFilePath;
		jsonFilePath = "/DB/tables/user/history/stoneDefence";
		string tableName;
		// Substring(4) removes the leading "/DB/", so the key passed to GetData is
		// "tables/user/history/stoneDefence". The same pattern builds every table key in this
		// class.
		tableName = jsonFilePath.Substring(4);
		
		JSONNode stoneDefence;
		stoneDefence = CDTables.instance.GetData(tableName);

        JSONArray stoneList;
        stoneList = stoneDefence["stoneCompomentList"].AsArray;

        GameObject stoneComponet;
        stoneComponet = GameObject.Find("stoneDefenceManagerPopup/panel/stoneComponet");

        Transform slotTr;
        slotTr = stoneComponet.transform.FindChild("summonBtn/value");

        string stoneSlotValue;
        // For example, currentStoneSlot 3 and maxStoneSlot 5 show "3/5".
        stoneSlotValue = string.Format("{0}/{1}", stoneDefence["currentStoneSlot"].AsInt, stoneDefence["maxStoneSlot"].AsInt);
        gameObjectSetMgr.instance.setGameObjectLabel(slotTr, stoneSlotValue);
        
        int step;
        step = 0;

        Transform compTr;

        // The slot count is fixed at 20. Slot children are named "0" to "19", and
        // stoneCompomentList must have at least 20 entries.
        for(int i = 0; i < 20; ++i)
        {
            step = stoneList[i].AsInt;
            compTr = stoneComponet.transform.FindChild(i.ToString());
            stoneManagerComp(i, step, compTr);
        }
	}

    /// <summary>
    /// Draws one slot from its step, where step 0 means an empty slot. The step label, number
    /// label, icon and select icon must all exist under tr.
    /// </summary>
    public void stoneManagerComp(int index, int step, Transform tr)
    {
        Transform stepTr;
        stepTr = tr.FindChild("stepLabel");
        Transform numTr;
        numTr = tr.FindChild("numLabel");

        Transform iconTr;
        iconTr = tr.FindChild("icon");

        Transform selectIconTr;
        selectIconTr = tr.FindChild("selectIcon");

        // The slot number is visible only for the first eight slots, and only while the slot is
        // empty. The label text is still set for every slot.
        numTr.gameObject.SetActive(index < 8 && step == 0);
        gameObjectSetMgr.instance.setGameObjectLabel(numTr, (index + 1).ToString());

        string stepLv;
        if(step == 0)
        {
            // The bracketed hex prefix is an NGUI label color tag: grey for an empty slot and blue
            // for a filled one. A filled label reads as the step number followed by the stoneStep
            // text.
            stepLv = string.Format("[9D9D9DFF]{0}", stringMgr.instance.getJsonToStringData("emptySlot"));
        }
        else
        {
            stepLv = string.Format("[00C0FFFF]{0}{1}", step, stringMgr.instance.getJsonToStringData("stoneStep"));
        }
        gameObjectSetMgr.instance.setGameObjectLabel(stepTr, stepLv);

        string spriteName;
        // The sprite name is zero-padded to two digits. Step 3 gives "07_GargoyleUI_03", and an
        // empty slot uses "07_GargoyleUI_00".
        spriteName = string.Format("07_GargoyleUI_{0:00}", step);
        gameObjectSetMgr.instance.setGameObjectSprite(iconTr, spriteName);
        gameObjectSetMgr.instance.setGameObjectSprite(selectIconTr, spriteName);
        // The select icon gets the same sprite but is hidden on every redraw. Only the highlight
        // pass in stoneCompomentBtn shows it again.
        selectIconTr.gameObject.SetActive(false);
    }

    /// <summary>
    /// Handles a tap on a slot using two taps. The first tap selects a filled slot; the second tap
    /// on any slot merges, moves or swaps. It updates stoneCompomentList right away and starts an
    /// animation coroutine that redraws the grid when it ends. If stoneCompmentLock is set, a
    /// second tap skips the action block, so the highlight pass hides the select icons and the
    /// selection stays as it was.
    /// </summary>
    public void stoneCompomentBtn(int index)
    {
        soundMgr.instance.PlaySound("buttonSound", globalGameData.soundVolume);

		string jsonFilePath;
		jsonFilePath = "/DB/tables/user/history/stoneDefence";
		string tableName;
		tableName = jsonFilePath.Substring(4);
		
		JSONNode stoneDefence;
		stoneDefence = CDTables.instance.GetData(tableName);

        JSONArray stoneList;
        stoneList = stoneDefence["stoneCompomentList"].AsArray;

        int step;
        int accordanceStep;

        bool selectIconActive;
        selectIconActive = false;
        bool fusion;
        fusion = false;

        GameObject stoneComponet;
        stoneComponet = GameObject.Find("stoneDefenceManagerPopup/panel/stoneComponet");

        // stoneSelectCompoment is -1 when nothing is selected. The first tap selects a slot; if
        // that slot is empty, the selection is cancelled at once. The lock is left to the
        // animation that holds it.
        if(stoneSelectCompoment == -1)
        {
            selectIconActive = true;
            stoneSelectCompoment = index;
            step = stoneList[stoneSelectCompoment].AsInt;

            if(step <= 0)
            {
                stoneSelectCompoment = -1;
                return;
            }
        }
        else if(!stoneCompmentLock)
        {
            // fusion marks that the selection should be cleared after the action. Only the
            // max-step case sets it back to false, and that case returns early, keeping the
            // selection and skipping the redraw.
            fusion = true;
            jsonFilePath = "/DB/stoneState/stoneStateList";
            tableName = jsonFilePath.Substring(4);
            JSONNode jsonStoneStateListP;
            jsonStoneStateListP = CDTables.instance.GetData(tableName);

            step = stoneList[stoneSelectCompoment].AsInt;
            accordanceStep = stoneList[index].AsInt;

            Transform setCompTr;
            Transform compTr;
            Transform compIconTr;
            Transform compSelectIconTr;

            setCompTr = stoneComponet.transform.FindChild(index.ToString());
            compTr = stoneComponet.transform.FindChild(stoneSelectCompoment.ToString());
            compIconTr = setCompTr.FindChild("icon");
            compSelectIconTr = compTr.FindChild("icon");

            UISprite sp;
            sp = compIconTr.GetComponent<UISprite>();
            // Both icons are reset to depth 11 before the moving icons are raised to 15. This way
            // an icon raised by an earlier animation does not stay on top.
            sp.depth = 11;
            sp = compSelectIconTr.GetComponent<UISprite>();
            sp.depth = 11;

            // Tapping the selected slot again does nothing here. fusion stays true, so the
            // selection is cleared and the highlight pass hides every select icon.
            if(stoneSelectCompoment == index)
            {
            }
            else if(step == accordanceStep)
            {
                // Two stones of the same step merge into the tapped slot at the next step. For
                // example, two step-2 stones become one step-3 stone, and the selected slot
                // becomes empty. The merge is allowed only while the new step is no higher than
                // the number of entries in stoneStateList.
                int lastStep;
                lastStep = accordanceStep + 1;
                if(lastStep <= jsonStoneStateListP.Count)
                {
                    stoneList[stoneSelectCompoment].AsInt = 0;
                    stoneList[index].AsInt = lastStep;

                    // stoneList is indexed by step minus one. The first time a step is reached,
                    // its lv is raised from 0 to 1, and the upgrade panel is rebuilt so that
                    // step's bar unlocks.
                    if(CDTables.rootJson["tables"]["user"]["history"]["stoneDefence"]["stoneList"][lastStep - 1]["lv"].AsInt == 0)
                    {
                        CDTables.rootJson["tables"]["user"]["history"]["stoneDefence"]["stoneList"][lastStep - 1]["lv"].AsInt = 1;
                        stoneUpgradeInit();
                    }

                    sp = compSelectIconTr.GetComponent<UISprite>();
                    sp.depth = 15;
                    SpringPosition sprP;
                    sprP = compSelectIconTr.GetComponent<SpringPosition>();
                    // The spring moves the selected slot's icon onto the tapped slot's icon.
                    // stoneCompomentFusion waits for the spring, then snaps the icon back and
                    // redraws.
                    sprP.target = compIconTr.position;

                    sprP.enabled = true;
                    StartCoroutine(stoneCompomentFusion(setCompTr, compSelectIconTr, compSelectIconTr.position, sprP));
                }
                else
                {
                    string maxStep;
                    maxStep = stringMgr.instance.getJsonToStringData("stoneHelp8");
                    systemMessage(maxStep, 2.0f);
                    // At the top step, only a message is shown. Turning off fusion makes the
                    // method return below with the selection still in place.
                    fusion = false;
                }
            }
            else if(accordanceStep == 0)
            {
                // Tapping an empty slot moves the stone there. The JSON is updated right after the
                // animation starts, and the grid shows the new layout only when stoneCompomentMove
                // redraws.
                sp = compSelectIconTr.GetComponent<UISprite>();
                sp.depth = 15;
                SpringPosition sprP;
                sprP = compSelectIconTr.GetComponent<SpringPosition>();
                sprP.target = compIconTr.position;

                sprP.enabled = true;
                StartCoroutine(stoneCompomentMove(compSelectIconTr, compSelectIconTr.position, sprP));

                stoneList[stoneSelectCompoment].AsInt = 0;
                stoneList[index].AsInt = step;
            }
            else
            {
                // Two stones of different steps swap places. Both icons are raised and each spring
                // targets the other icon's position; stoneCompomentChange waits until both have
                // stopped.
                sp = compSelectIconTr.GetComponent<UISprite>();
                sp.depth = 15;
                sp = compIconTr.GetComponent<UISprite>();
                sp.depth = 15;

                SpringPosition sprP;
                sprP = compSelectIconTr.GetComponent<SpringPosition>();
                sprP.target = compIconTr.position;

                sprP.enabled = true;

                SpringPosition sprPs;
                sprPs = compIconTr.GetComponent<SpringPosition>();
                sprPs.target = compSelectIconTr.position;

                sprPs.enabled = true;
                StartCoroutine(stoneCompomentChange(compSelectIconTr, compSelectIconTr.position, compIconTr, compIconTr.position, sprP, sprPs));

                stoneList[stoneSelectCompoment].AsInt = accordanceStep;
                stoneList[index].AsInt = step;
            }

            // Only the max-step case reaches this return. Every other action clears the selection
            // and hides the highlights in the pass below.
            if(!fusion)    return;

            stoneSelectCompoment = -1;
            selectIconActive = false;
        }

        // Highlight pass over all 20 slots. It runs after a first-tap selection, after a completed
        // action, and after a tap made while the lock is held. Note that the loop reuses the index
        // parameter as its counter.
        int accordanceStep2;
        accordanceStep2 = 0;

        int activeIconIndex;
        activeIconIndex = 0;

        for(index = 0; index < 20; index++)
        {
            accordanceStep2 = stoneList[index].AsInt;

            Transform stepTr;
            stepTr = stoneComponet.transform.FindChild(index.ToString());
            Transform numTr;
            numTr = stepTr.FindChild("stepLabel");

            Transform iconTr;
            iconTr = stepTr.FindChild("icon");

            Transform selectIconTr;
            selectIconTr = stepTr.FindChild("selectIcon");

            // Every select icon is shown while a selection is active, and every one is hidden
            // otherwise. Each icon's alpha tween is reset to run from 1 to 0.
            selectIconTr.gameObject.SetActive(selectIconActive);

            TweenAlpha ta;
            ta = selectIconTr.GetComponent<TweenAlpha>();
            ta.from = 1;
            ta.to = 0;
            ta.ResetToBeginning();

            UISprite sp;
            sp = selectIconTr.GetComponent<UISprite>();

            // The highlight sprite number is 1 for the selected slot and 2 for slots with the same
            // step, which are possible merges; those slots also fade in a loop. All other slots
            // get 0. For example, a merge candidate gets "08_selectUI_02".
            if(selectIconActive)
            {
                if(stoneSelectCompoment == index)
                {
                    ta.enabled = false;
                    sp.alpha = 1.0f;
                    activeIconIndex = 1;
                }
                else if(accordanceStep2 == stoneList[stoneSelectCompoment].AsInt)
                {
                    ta.enabled = true;
                    sp.alpha = 0.0f;
                    activeIconIndex = 2;
                }
                else
                {
                    ta.enabled = false;
                    sp.alpha = 1.0f;
                    activeIconIndex = 0;
                }

                string spriteName;
                spriteName = string.Format("08_selectUI_{0:00}", activeIconIndex);
                gameObjectSetMgr.instance.setGameObjectSprite(selectIconTr, spriteName); 
            }
        }
    }

    /// <summary>
    /// Holds the lock while the moved icon's spring runs, checking every 0.02 seconds. When the
    /// spring is no longer active and enabled, it puts the icon back at its start position, because
    /// the redraw shows the stone through the sprites rather than by moving the transform. It then
    /// redraws and releases the lock.
    /// </summary>
    IEnumerator stoneCompomentMove(Transform tr, Vector3 ori, SpringPosition sp)
    {
        stoneCompmentLock = true;

        soundMgr.instance.PlaySound("boss2_hit", globalGameData.soundVolume);

        while(true)
        {
            if(!sp.isActiveAndEnabled)
            {
                tr.position = ori;
                stoneManagerInit();

                soundMgr.instance.PlaySound("boss7_skill", globalGameData.soundVolume);

                stoneCompmentLock = false;

                yield break;
            }

            yield return new WaitForSeconds(.02f);
        }
    }

    /// <summary>
    /// Works like stoneCompomentMove, but it also plays the release and hammer effect at the merged
    /// slot before the redraw, and it uses a different finishing sound.
    /// </summary>
    IEnumerator stoneCompomentFusion(Transform stoneComponetTr, Transform tr, Vector3 ori, SpringPosition sp)
    {
        stoneCompmentLock = true;

        soundMgr.instance.PlaySound("boss2_hit", globalGameData.soundVolume);

        while(true)
        {
            if(!sp.isActiveAndEnabled)
            {
                stoneSummonAni(false, stoneComponetTr.position);
                
                tr.position = ori;
                stoneManagerInit();

                soundMgr.instance.PlaySound("boss29_skill", globalGameData.soundVolume);

                stoneCompmentLock = false;

                yield break;
            }

            yield return new WaitForSeconds(.02f);
        }
    }

    /// <summary>
    /// Waits until both swapped icons' springs have stopped. It then restores both icons to their
    /// start positions, redraws, and releases the lock.
    /// </summary>
    IEnumerator stoneCompomentChange(Transform tr, Vector3 ori, Transform tr1, Vector3 ori1, SpringPosition sp, SpringPosition sp1)
    {
        stoneCompmentLock = true;

        soundMgr.instance.PlaySound("boss2_hit", globalGameData.soundVolume);

        while(true)
        {
            if(!sp.isActiveAndEnabled && !sp1.isActiveAndEnabled)
            {
                tr.position = ori;
                tr1.position = ori1;
                stoneManagerInit();

                soundMgr.instance.PlaySound("boss7_skill", globalGameData.soundVolume);

                stoneCompmentLock = false;

                yield break;
            }

            yield return new WaitForSeconds(.02f);
        }
    }

    /// <summary>
    /// Puts a step-1 stone into the first empty slot, using up one summon charge. The loop always
    /// stops at the first empty slot, whether or not the summon succeeds. If no slot is empty,
    /// summon stays false and the stoneHelp9 message is shown.
    /// </summary>
    public void stoneSummonBtn()
    {
        soundMgr.instance.PlaySound("hit_beat01", globalGameData.soundVolume);

		string jsonFilePath;
		jsonFilePath = "/DB/tables/user/history/stoneDefence";
		string tableName;
		tableName = jsonFilePath.Substring(4);
		
		JSONNode stoneDefence;
		stoneDefence = CDTables.instance.GetData(tableName);

        JSONArray stoneList;
        stoneList = stoneDefence["stoneCompomentList"].AsArray;

	    bool summon;
	    summon = false;

        for(int i = 0; i < stoneList.Count; ++i)
        {
            if(stoneList[i].AsInt == 0)
            {
	            GameObject stoneComponet;
	            stoneComponet = GameObject.Find("stoneDefenceManagerPopup/panel/stoneComponet");

	            summon = true;

		        int slot;
		        slot = stoneDefence["currentStoneSlot"].AsInt;
		        // For example, currentStoneSlot 0 gives -1: the stoneHelp10 message is shown and
		        // nothing changes. A value of 1 gives 0: the stone is placed and the summon button
		        // is disabled below.
		        --slot;

				if(slot < 0)    {
                    string errorMessage;
                    errorMessage = stringMgr.instance.getJsonToStringData("stoneHelp10");
                    systemMessage(errorMessage, 2.0f);
				}
				else	{
                    stoneList[i].AsInt = 1;
                    stoneDefence["currentStoneSlot"].AsInt = slot;

                    // The first summon unlocks step 1 in stoneList (index 0) and rebuilds the
                    // upgrade panel, the same way fusion unlocks higher steps.
                    if(CDTables.rootJson["tables"]["user"]["history"]["stoneDefence"]["stoneList"][0]["lv"].AsInt == 0)
                    {
                        CDTables.rootJson["tables"]["user"]["history"]["stoneDefence"]["stoneList"][0]["lv"].AsInt = 1;
                        stoneUpgradeInit();
                    }

		            // Using the last charge disables the summon button. The button is not
		            // re-enabled anywhere in this class.
		            if(slot == 0)
		            {
		                UIButton btn;
                        btn = stoneComponet.transform.FindChild("summonBtn").GetComponent<UIButton>();
    	                btn.isEnabled = false;
		            }

                    Transform tr;
                    tr = stoneComponet.transform.FindChild(i.ToString());

                    stoneSummonAni(true, tr.position);
				}
                break;
            }
            
        }

        if(!summon)    {
            string errorMessage;
            errorMessage = stringMgr.instance.getJsonToStringData("stoneHelp9");
            systemMessage(errorMessage, 2.0f);
        }
    }

	/// <summary>
	/// Plays the stone effect at a slot position: "summon" for a new stone, or "release" plus a
	/// hammer effect for a merge. The redraw after the effect is scheduled only when
	/// getDamageEffectItem returns a usable object.
	/// </summary>
	void stoneSummonAni(bool summon, Vector3 position) 
    {
        string aniName;
        aniName = string.Empty;

		if(summon)
		{
			aniName = "summon";
		}
		else
		{
			aniName = "release";
		}


        if(!summon)
        {

        	// The hammer effect is a new instance parented to "game Root". It is destroyed after
        	// its hammer track's endTime, and its sorting order of 26 draws it above the damage
        	// effect at 25.
        	GameObject effect = Instantiate(resourceLoadMgr.instance.uiEffect, position, Quaternion.identity);
        	effect.transform.parent = GameObject.Find("game Root").transform;
        	effect.transform.localScale = new Vector3(80,80,80);
        	effect.transform.position = position + new Vector3(0.05f, -0.03f, 0);
        	SkeletonAnimation ani = effect.gameObject.GetComponent<SkeletonAnimation>();
        	Renderer rendererer =  ani.GetComponent<Renderer>();
        	rendererer.sortingOrder = 26;

        	ani.state.SetAnimation(0, "hammer", false);
        	TrackEntry data =  ani.state.GetCurrent(0);
        	Destroy(effect, data.endTime);
        }

    	// The damage effect comes from resourceLoadMgr. It is handed back through
    	// setDamageEffectItem together with the animation's endTime.
    	GameObject damageItem = resourceLoadMgr.instance.getDamageEffectItem();

    	if(damageItem) {

	    	damageItem.transform.parent = GameObject.Find("game Root").transform;
	    	damageItem.transform.localScale = new Vector3(25,25,25);
	    	damageItem.transform.position = position + new Vector3(-0.02f, -0.06f, 0);
	    	SkeletonAnimation ani = damageItem.gameObject.GetComponent<SkeletonAnimation>();
	    	Renderer rendererer =  ani.GetComponent<Renderer>();
	    	rendererer.sortingOrder = 25;

	    	ani.state.SetAnimation(0, aniName, false);
	    	TrackEntry data =  ani.state.GetCurrent(0);

			resourceLoadMgr.instance.setDamageEffectItem(damageItem, data.endTime);
	    	// The grid is redrawn after 0.1 seconds, without waiting for the effect animation to
	    	// end.
	    	StartCoroutine(stoneSummonComplete(.1f));
    	}
    }

    /// <summary>
    /// Waits endTime seconds, then redraws the stone grid.
    /// </summary>
    IEnumerator stoneSummonComplete(float endTime)
    {
        yield return new WaitForSeconds(endTime);

        stoneManagerInit();
    }

    /// <summary>
    /// Refreshes the soul stone count and every upgrade bar. Before that, it makes the per-step lv
    /// values continuous from step 1 up to the highest unlocked step.
    /// </summary>
    public void stoneUpgradeInit()
    {
		string jsonFilePath;
		jsonFilePath = "/DB/stoneState/stoneStateList";
		string tableName;
		tableName = jsonFilePath.Substring(4);
		
		JSONNode stoneStateNode;
		stoneStateNode = CDTables.instance.GetData(tableName);

        GameObject stoneLabel;
        stoneLabel = GameObject.Find("stoneDefenceManagerPopup/panel/stonePay/stoneLabel");

        string stoneValue;
        stoneValue = CDTables.rootJson["tables"]["user"]["soulStone"].Value;
        
        gameObjectSetMgr.instance.setGameObjectLabel(stoneLabel.transform, stoneValue);

        JSONArray jsonStoneStateList;
        jsonStoneStateList = stoneStateNode.AsArray;

		jsonFilePath = "/DB/tables/user/history/stoneDefence/stoneList";
		tableName = jsonFilePath.Substring(4);
		
		JSONNode userStoneNode;
		userStoneNode = CDTables.instance.GetData(tableName);
		JSONArray userStoneList;
		userStoneList = userStoneNode.AsArray;

		bool zeroNum;
		zeroNum = false;

		// The loop scans from the highest step down. Once any step with lv above 0 has been seen,
		// every lower step still at 0 is set to 1. For example, lv [0, 0, 2, 0] becomes [1, 1, 2,
		// 0].
		for(int i = userStoneList.Count - 1; i >= 0; --i)
		{
			if(zeroNum && userStoneList[i]["lv"].AsInt == 0)
			{
				userStoneList[i]["lv"].AsInt = 1;
			}

			if(0 < userStoneList[i]["lv"].AsInt)	{
				zeroNum = true;
			}
		}

        // One bar is drawn per stoneStateList entry, so the user stoneList must have at least that
        // many entries.
        for(int index = 0; index < jsonStoneStateList.Count; ++index)
        {
            stoneUpgradeInitBar(index);
        }
    }

    /// <summary>
    /// Draws the upgrade bar for one step from its lv: icon, name, a lock overlay while lv is 0,
    /// upgrade cost, and current versus next-level damage and hp.
    /// </summary>
    void stoneUpgradeInitBar(int index)
    {
		string jsonFilePath;
		jsonFilePath = "/DB/stoneState/stoneStateList";
		string tableName;
		tableName = jsonFilePath.Substring(4);
		
		JSONNode stoneStateNode;
		stoneStateNode = CDTables.instance.GetData(tableName);

        JSONArray jsonStoneStateList;
        jsonStoneStateList = stoneStateNode.AsArray;

        GameObject stoneUpgradeScroll;
        stoneUpgradeScroll = GameObject.Find("stoneDefenceManagerPopup/panel/stoneUpgrade/stoneUpgradeScroll");
        Transform stoneUpgradeBar;
        stoneUpgradeBar = stoneUpgradeScroll.transform.FindChild(index.ToString());

        string spriteName;
        // Steps are numbered from 1, so bar index 0 shows "07_GargoyleUI_01", the same sprite as a
        // step-1 stone in the grid.
        spriteName = string.Format("07_GargoyleUI_{0:00}", (index + 1));

        Transform iconTr;
        iconTr = stoneUpgradeBar.transform.FindChild("icon");
        gameObjectSetMgr.instance.setGameObjectSprite(iconTr, spriteName);

        Transform nameTr;
        nameTr = stoneUpgradeBar.transform.FindChild("name");

        int lv;
        lv = CDTables.rootJson["tables"]["user"]["history"]["stoneDefence"]["stoneList"][index]["lv"].AsInt;

        string nameValue;
        string nameMessage;
        nameMessage = stringMgr.instance.getJsonToStringData("stoneStep");
        string stoneMessage;
        stoneMessage = stringMgr.instance.getJsonToStringData("stone");
        // For example, index 0 at lv 2 reads "1", then the stoneStep text, then the stone text,
        // then " Lv.2".
        nameValue = string.Format("{0}{1}{2} Lv.{3}", (index + 1), nameMessage, stoneMessage, lv);
        gameObjectSetMgr.instance.setGameObjectLabel(nameTr, nameValue);

        Transform disibleTr;
        disibleTr = stoneUpgradeBar.transform.FindChild("disibleBar");
        disibleTr.gameObject.SetActive(lv == 0);

        Transform upgradeBtn;
        upgradeBtn = stoneUpgradeBar.FindChild("btn");
        Transform btnValue;
        btnValue = upgradeBtn.transform.FindChild("value");
        Transform btnText;
        btnText = upgradeBtn.transform.FindChild("text");

        nameValue = stringMgr.instance.getJsonToStringData("fellowUpgradeBtn");
        gameObjectSetMgr.instance.setGameObjectLabel(btnText, nameValue);

        // The cost is payValue times the current lv, which matches the amount stoneUpgradeBtn
        // charges.
        nameValue = (jsonStoneStateList[index]["payValue"].AsInt * lv).ToString();
        gameObjectSetMgr.instance.setGameObjectLabel(btnValue, nameValue);

        Transform barBg;
        barBg = stoneUpgradeBar.FindChild("barBg");

        Transform beforeDamageTr;
        beforeDamageTr = barBg.transform.FindChild("Avalue");
        Transform afterDamageTr;
        afterDamageTr = barBg.transform.FindChild("AupgradeValue");

        Transform beforeHpTr;
        beforeHpTr = barBg.transform.FindChild("Dvalue");
        Transform afterHpTr;
        afterHpTr = barBg.transform.FindChild("DupgradeValue");

	    numUnitAlphabet STONE_DAMAGE;
	    numUnitAlphabet STONE_HP;

        // get stone damage and stone hp
        getStoneDamageHp(index, lv, out STONE_DAMAGE, out STONE_HP);

        gameObjectSetMgr.instance.setGameObjectLabel(beforeDamageTr, STONE_DAMAGE.getAlphabetStr());
        gameObjectSetMgr.instance.setGameObjectLabel(beforeHpTr, STONE_HP.getAlphabetStr());

        // The preview uses lv + 1. For a locked step at lv 0, the current stats are 0 and the
        // preview shows base plus one upgrade.
        getStoneDamageHp(index, lv+1, out STONE_DAMAGE, out STONE_HP);

        gameObjectSetMgr.instance.setGameObjectLabel(afterDamageTr, STONE_DAMAGE.getAlphabetStr());
        gameObjectSetMgr.instance.setGameObjectLabel(afterHpTr, STONE_HP.getAlphabetStr());
    }

	/// <summary>
	/// Computes a step's stats at level lv: base damage plus damageValue times lv, and base hp plus
	/// hpValue times lv. All values are read as strings into numUnitAlphabet.
	/// </summary>
	void getStoneDamageHp(int index, int lv, out numUnitAlphabet damage, out numUnitAlphabet hp)
	{
		string jsonFilePath;
		jsonFilePath = "/DB/stoneState/stoneStateList";
		string tableName;
		tableName = jsonFilePath.Substring(4);
		
		JSONNode stoneStateNode;
		stoneStateNode = CDTables.instance.GetData(tableName);

        JSONArray jsonStoneStateList;
        jsonStoneStateList = stoneStateNode.AsArray;

		string damageValue;
		string hpValue;
		string damageUpgradeValue;
		string hpUpgradeValue;

        damageValue = jsonStoneStateList[index]["damage"].Value;
        hpValue = jsonStoneStateList[index]["hp"].Value;
        damageUpgradeValue = jsonStoneStateList[index]["damageValue"].Value;
        hpUpgradeValue = jsonStoneStateList[index]["hpValue"].Value;

        numUnitAlphabet dValue;
        dValue = new numUnitAlphabet(damageValue);
        numUnitAlphabet hValue;
        hValue = new numUnitAlphabet(hpValue);

        numUnitAlphabet duValue;
        duValue = new numUnitAlphabet(damageUpgradeValue);
        numUnitAlphabet huValue;
        huValue = new numUnitAlphabet(hpUpgradeValue);

        // For example, lv 3 gives damage + 3 * damageValue. The float cast is applied before the
        // multiplication.
        damage = dValue + (duValue * (float)lv);
        hp = hValue + (huValue * (float)lv);

        // A step at lv 0 is locked, so both stats are forced to "0" instead of using the base
        // values from the formula.
        if(lv == 0)
        {
            damage = new numUnitAlphabet("0");
            hp = new numUnitAlphabet("0");
        }
	}

    /// <summary>
    /// Raises one step's lv by 1 after charging soul stones equal to payValue times the current lv.
    /// If payment fails, nothing changes.
    /// </summary>
    public void stoneUpgradeBtn(int index)
    {
        int lv;
        lv = CDTables.rootJson["tables"]["user"]["history"]["stoneDefence"]["stoneList"][index]["lv"].AsInt;

        string jsonFilePath;
        jsonFilePath = "/DB/stoneState/stoneStateList";
        string tableName;
        tableName = jsonFilePath.Substring(4);
        
        JSONNode stoneStateNode;
        stoneStateNode = CDTables.instance.GetData(tableName);

        JSONArray jsonStoneStateList;
        jsonStoneStateList = stoneStateNode.AsArray;

        int payValue;
        payValue = jsonStoneStateList[index]["payValue"].AsInt;
        payValue *= lv;

        bool paid;
        paid = payment(globalGameData.payType.soulStone, payValue, string.Empty, null);

        if(paid)
        {
            GameObject stoneLabel;
            stoneLabel = GameObject.Find("stoneDefenceManagerPopup/panel/stonePay/stoneLabel");

            string stoneValue;
            stoneValue = CDTables.rootJson["tables"]["user"]["soulStone"].Value;
            
            gameObjectSetMgr.instance.setGameObjectLabel(stoneLabel.transform, stoneValue);

            // lv is written only after payment succeeds. Only this step's bar is redrawn; other
            // bars and the grid stay as they were.
            CDTables.rootJson["tables"]["user"]["history"]["stoneDefence"]["stoneList"][index]["lv"].AsInt = lv + 1;

            stoneUpgradeInitBar(index);
        }
    }

	/// <summary>
	/// Builds a single score for a fellow from its base stats at level 0. It adds up damage,
	/// expected skill damage, critical and deadly terms, scales the result by attack speed, and
	/// then adds hp, hp scaled by evasion, and move speed.
	/// </summary>
	public numUnitAlphabet getTotalState(string prefabName)
    {
		numUnitAlphabet totalDamage;
		totalDamage = new numUnitAlphabet();

        globalGameData.characterState baseState;
        baseState = characterStateDataMgr.instance.getCharacterBaseState(characterCtrl.ECHARACTERTYPE.fellow, prefabName, 0, null, false);

        totalDamage = baseState.damage + ((baseState.skillDamage * (baseState.skillChance * 0.01f)));
        totalDamage = totalDamage + (baseState.damage * (1 + (baseState.critical * 0.01f)));
        // The deadly term counts twice per percent. For example, deadly 10 multiplies damage by
        // 1.2, while critical 10 multiplies it by 1.1.
        totalDamage = totalDamage + (baseState.damage * (1 + (baseState.deadly * 0.01f * 2)));

        float apsF;
        apsF = baseState.attackSpeed * 100.0f;
        int apsI;
        // Attack speed is scaled by 100 and truncated before the division. For example, 1.5 gives
        // 150 and 1.234 gives 123.
        apsI = (int)apsF;

        numUnitAlphabet aps;
        aps = new numUnitAlphabet(apsI.ToString());

        float result;
        // The result is multiplied by 100 and truncated to an int, so any fraction smaller than
        // 0.01 of the quotient is dropped.
        result = totalDamage / aps;
        result *= 100;
        int resultInt;
        resultInt = (int)result;

	    totalDamage = new numUnitAlphabet(resultInt.ToString());

        float msF;
        msF = baseState.moveSpeed * 100.0f;
        int msI;
        msI = (int)msF;

        numUnitAlphabet ms;
        ms = new numUnitAlphabet(msI.ToString());
        
        // Move speed is added after scaling by 100 and truncating, in the same way as attack
        // speed.
        totalDamage = totalDamage + (baseState.hp) + (baseState.hp * (1 + (baseState.evasion * 0.01f))) + ms;

		return totalDamage;
	}

	/// <summary>
	/// Restarts the countdown coroutine for a skill whose stored "&lt;stateName&gt;EndCollTime"
	/// value is still positive.
	/// </summary>
	void skillCoolTimeCheck(string stateName)
	{
		string jsonFilePath;
		jsonFilePath = "/DB/tables/user/player";
		string tableName;
		tableName = jsonFilePath.Substring(4);
		
		JSONNode table;
		table = CDTables.instance.GetData(tableName);

		string keyString;
		keyString = string.Format("{0}EndCollTime", stateName);
		int coolTime;
		coolTime = table[keyString].AsInt;

		if(0 < coolTime)	{
			StartCoroutine(startSkill(stateName, table));
		}
	}

    /// <summary>
    /// Sets a skill's cooldown and starts its countdown. Names containing "Summon" or "Gargoyle"
    /// use global durations; any other name reads a per-level coolTime from
    /// skillInfo/&lt;stateName&gt;.
    /// </summary>
    public void startSkillBtn(string stateName)
    {
		string jsonFilePath;
		jsonFilePath = "/DB/tables/user/player";
		string tableName;
		tableName = jsonFilePath.Substring(4);

        JSONNode table;
        table = CDTables.instance.GetData(tableName);

        string keyString;
        keyString = string.Empty;
        int coolTime;
        coolTime = 0;
        int minusCoolTime;
        minusCoolTime = 0;

        keyString = string.Format("{0}EndCollTime", stateName);

        if(stateName.Contains("Summon"))
        {
            // The summon cooldown is the sum of the summon cool time, the summon duration and the
            // relic bonus.
            coolTime = globalGameData.summonCoolTime + globalGameData.summonTime + relicManager.instance.summonSecAdd;
        }
        else if(stateName.Contains("Gargoyle"))
        {
            coolTime = globalGameData.gargoyleEndCoolTime;
        }
        else
        {
            jsonFilePath = "/DB/tables/user/stateInfo";
            tableName = jsonFilePath.Substring(4);
            JSONNode stateInfo;
            stateInfo = CDTables.instance.GetData(tableName);

            jsonFilePath = string.Format("/DB/skillInfo/{0}", stateName);
            tableName = jsonFilePath.Substring(4);
            JSONNode skillInfo;
            skillInfo = CDTables.instance.GetData(tableName);

            int level;
            level = 0;
            
            level = stateInfo[stateName].AsInt;

            JSONArray levelArray;
            levelArray = skillInfo.AsArray;
            JSONNode levelNode;
            // The level in stateInfo is 1-based, while the skillInfo array is 0-based. Level 1
            // reads entry 0.
            levelNode = levelArray[level - 1];

            coolTime = levelNode["coolTime"].AsInt;

            minusCoolTime = 0;

            // Only these four skills get a relic reduction. Any other name keeps minusCoolTime at
            // 0.
            switch(stateName)
            {
                case "skillFire":
                minusCoolTime = relicManager.instance.fireSkillCoolTimeMinus;
                break;
                case "skillIce":
                minusCoolTime = relicManager.instance.iceSkillCoolTimeMinus;
                break;
                case "skillPoison":
                minusCoolTime = relicManager.instance.poisonSkillCoolTimeMinus;
                break;
                case "skillStun":
                minusCoolTime = relicManager.instance.stunSkillCoolTimeMinus;
                break;
            }
        }

        // The cooldown is stored as a string under, for example, "skillFireEndCollTime". A
        // coolTime of 30 with a reduction of 5 stores "25".
        table[keyString] = (coolTime - minusCoolTime).ToString();

        StartCoroutine(startSkill(stateName, table));
    }

	/// <summary>
	/// Sets up a skill button in both UI roots, the landscape one and the "_width" one, then shows
	/// its stored cooldown. Both buttons and their "lock" children must exist.
	/// </summary>
	public void skillBtnInit(string stateName)
	{
		string jsonFilePath;
		jsonFilePath = "/DB/tables/user/stateInfo";
		string tableName;
		tableName = jsonFilePath.Substring(4);
		
		JSONNode stateInfo;
		stateInfo = CDTables.instance.GetData(tableName);

		jsonFilePath = "/DB/tables/user/player";
		tableName = jsonFilePath.Substring(4);
		
		JSONNode player;
		player = CDTables.instance.GetData(tableName);

		string objectPath;
		objectPath = string.Empty;
		GameObject target;
		int saveState;
		saveState = 0;

		jsonFilePath = string.Format("/root/UI Root/uiCamera/main/ui/skillBtn");
		objectPath = string.Format("{0}/{1}", jsonFilePath, stateName);
		target = GameObject.Find(objectPath);

		Transform lockBtn;
		lockBtn = target.transform.FindChild("lock");




		jsonFilePath = string.Format("/root/UI Root_width/uiCamera/main/ui/skillBtn");
		objectPath = string.Format("{0}/{1}", jsonFilePath, stateName);
		target = GameObject.Find(objectPath);

		Transform lockBtn2;
		lockBtn2 = target.transform.FindChild("lock");

		string equipList;
		equipList = string.Empty;

		if(stateName.Contains("Summon"))
		{
			jsonFilePath = "/DB/tables/user/player/saintEquip";
			tableName = jsonFilePath.Substring(4);
			
			JSONNode saintEquip;
			saintEquip = CDTables.instance.GetData(tableName);

			equipList = saintEquip.Value;

			// A summon button stays locked while the saintEquip string is shorter than three
			// characters.
			lockBtn.gameObject.SetActive(equipList.Length < 3);
			lockBtn2.gameObject.SetActive(equipList.Length < 3);
		}
		else
		{
			saveState = stateInfo[stateName].AsInt;

		    // Other skills unlock once their stateInfo level is above 0. For a level of 0 this
		    // method leaves the lock unchanged.
		    if(saveState > 0)
		    {
		        lockBtn.gameObject.SetActive(false);
				lockBtn2.gameObject.SetActive(false);
		    }
		}

		string keyString;
        keyString = string.Format("{0}EndCollTime", stateName);
        int time;
        time = player[keyString].AsInt;

        skillBtnUpdate(stateName, time);
	}

	/// <summary>
	/// Shows a skill's remaining cooldown on the button in the UI root chosen by
	/// resolutionelusPortrait. If that button is not found, the method returns without changing
	/// anything.
	/// </summary>
	public void skillBtnUpdate(string stateName, int time)
	{
        string jsonFilePath;
        jsonFilePath = "/DB/tables/user/stateInfo";
        string tableName;
        tableName = jsonFilePath.Substring(4);
        
        JSONNode temp;
        temp = CDTables.instance.GetData(tableName);

        jsonFilePath = "/DB/tables/user/player";
        tableName = jsonFilePath.Substring(4);

        string objectPath;
        objectPath = string.Empty;
        GameObject target;

        string uiRootName;
        uiRootName = "UI Root";

		if(resolutionelusPortrait)	{
			uiRootName = "UI Root_width";
		}


        jsonFilePath = string.Format("/root/{0}/uiCamera/main/ui/skillBtn", uiRootName);
        objectPath = string.Format("{0}/{1}", jsonFilePath, stateName);
        target = GameObject.Find(objectPath);

        if(target == null)
        {
            return;
        }

        Transform timeImg;
        timeImg = target.transform.FindChild("coolTime");

        Transform timeLabel;
        timeLabel = target.transform.FindChild("timeLabel");
        UILabel timeLabelLb;
        timeLabelLb = timeLabel.GetComponent<UILabel>();

        // The label text is set even when time is 0 or less, but both the label and the coolTime
        // overlay are visible only while time is above 0.
        timeLabelLb.text = time.ToString();

        if(time > 0)
        {
            timeLabel.gameObject.SetActive(true);
            timeImg.gameObject.SetActive(true);
        }
        else
        {
            timeLabel.gameObject.SetActive(false);
            timeImg.gameObject.SetActive(false);
        }
	}
}
