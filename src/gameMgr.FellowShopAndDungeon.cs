/*
 * Rolls and shows a five-slot fellow shop, keeps its popup labels current, labels the dungeon
 * panel and its enter buttons, and resets daily dungeon entry counters. All data is read and
 * written through CDTables.instance.GetData, and every path drops its leading "/DB/" with
 * Substring(4) before the lookup. setFellowShopUpdate writes a new fellowShopList and
 * shopUpdateEndTime, then pushes the user data. Later, fellowShopInitStart reads that list and
 * passes each entry to fellowShopInit together with the base fellow table. The dungeonInitTime
 * coroutine ticks once a second and calls dungeonEnterDataInit when LOCAL_SECOND reaches a day
 * boundary; that method resets normal and saint dungeon counters and then saves to file.
 */
using UnityEngine;
using System.Collections;
using System;
using DMSimpleJSON;
using System.Collections.Generic;

public partial class gameMgr : MonoBehaviour
{
	/// <summary>
	/// Draws five fellow ids for the shop, writes them into the user's fellowShopList with "buy"
	/// cleared, and sets the next refresh time. A negative remainTime means the previous period has
	/// already run past its end.
	/// </summary>
	public void setFellowShopUpdate(int remainTime = 0)
	{
		// Each grade list collects the table keys of fellows whose "shop" value is positive.
		// Grades other than 1 to 4 are never offered.
		List <string> grade4Fellows = new List <string> ();
		List <string> grade3Fellows = new List <string> ();
		List <string> grade2Fellows = new List <string> ();
		List <string> grade1Fellows = new List <string> ();
		List <string> tempFellowShopList = new List <string> ();
		string path = "/DB/baseStateFellowList/arrayFellow";
		JSONNode fellowArray;
		fellowArray = CDTables.instance.GetData (path.Substring (4));
		// The table is used as a JSONClass so each entry can be reached by position and its key
		// read with GetKey. That key is the fellow id, which is later used as the prefab and
		// sprite name.
		JSONClass fellowTable = fellowArray as JSONClass;
		int tempGrade = 0;
		
		for(int loop = 0; loop < fellowTable.Count; loop++)
		{
			tempGrade = fellowTable[loop]["grade"].AsInt;
			if(fellowTable[loop]["shop"].AsInt > 0)
			{
				switch(tempGrade)
				{
				case 1 :
					grade1Fellows.Add(fellowTable.GetKey(loop));
					break;
				case 2 :
					grade2Fellows.Add(fellowTable.GetKey(loop));
					break;
				case 3 :
					grade3Fellows.Add(fellowTable.GetKey(loop));
					break;
				case 4 :
					grade4Fellows.Add(fellowTable.GetKey(loop));
					break;
				}
			}
			
		}
		
		int randomIndex = 0;
		string fellowid = string.Empty;
		
		
		// Event roll, used while the event is at eventStep2 and eventStep1Day is 0. fellowShopInit
		// checks the same condition to halve the price of base grade-4 fellows.
		if(eventMgr.instance.currentEventStep == eventMgr.EEVENTSTEP.eventStep2 && eventMgr.instance.eventStep1Day == 0)
		{
			// Slot 0 comes from grade 4, slots 1-2 from grade 3 and slots 3-4 from grade 2. Each
			// drawn id is removed from its list, so no id repeats. Each list must therefore hold
			// at least as many ids as are drawn from it.
			for (int index = 0; index < 5; index++)
			{
				if(index < 1)
				{
					randomIndex = UnityEngine.Random.Range (0, grade4Fellows.Count);
					fellowid = grade4Fellows [randomIndex];
					grade4Fellows.Remove (fellowid);
				} else if(index < 3)
				{
					randomIndex = UnityEngine.Random.Range (0, grade3Fellows.Count);
					fellowid = grade3Fellows [randomIndex];
					grade3Fellows.Remove (fellowid);
				} else
				{
					randomIndex = UnityEngine.Random.Range (0, grade2Fellows.Count);
					fellowid = grade2Fellows [randomIndex];
					grade2Fellows.Remove (fellowid);
				}
				tempFellowShopList.Add(fellowid);
			}
		}else
		{
			for (int index = 0; index < 5; index++)
			{ 
				if (index < 1) {
					
					// Random.Range(0, 10) returns 0 to 9, so slot 0 is a grade-4 fellow with a 1
					// in 10 chance and a grade-3 fellow otherwise.
					if (UnityEngine.Random.Range (0, 10) < 1) {
						
						randomIndex = UnityEngine.Random.Range (0, grade4Fellows.Count);
						fellowid = grade4Fellows [randomIndex];
						grade4Fellows.Remove (fellowid);
					} else {
						
						randomIndex = UnityEngine.Random.Range (0, grade3Fellows.Count);
						fellowid = grade3Fellows [randomIndex];
						grade3Fellows.Remove (fellowid);
					}
				} else if (index < 3) {
					
					randomIndex = UnityEngine.Random.Range (0, grade2Fellows.Count);
					fellowid = grade2Fellows [randomIndex];
					grade2Fellows.Remove (fellowid);
				} else {
					
					randomIndex = UnityEngine.Random.Range (0, grade1Fellows.Count);
					fellowid = grade1Fellows [randomIndex];
					grade1Fellows.Remove (fellowid);
				}
				tempFellowShopList.Add(fellowid);
			}
		}

		path = "/DB/tables/user/fellowInfo/fellowShopList";
		JSONNode userFellowShopNode = CDTables.instance.GetData(path.Substring(4));
		// The five new ids overwrite positions 0 to 4 of the stored shop array.
		JSONArray userFellowShopArray = userFellowShopNode.AsArray;
		string prefabString = string.Empty;
		for(int loop = 0; loop < 5; loop++)
		{
			prefabString = tempFellowShopList[loop];
			
			// Ids shorter than three characters fall back to "enemy1". For example, "ab" is stored
			// as "enemy1".
			if (prefabString == string.Empty || prefabString.Length<3)
			{
				prefabString = "enemy1";
			}
			userFellowShopArray[loop]["prefab"] = prefabString;
			// Clearing "buy" makes every slot of the new roll purchasable again.
			userFellowShopArray[loop]["buy"].AsBool = false;
		}

		path = "/DB/tables/user/fellowInfo";
		JSONNode fellowInfoNode = CDTables.instance.GetData(path.Substring(4));
		// shopUpdateTime is the refresh period in seconds.
		int fellowTime = fellowInfoNode["shopUpdateTime"].AsInt;

		// C# % keeps the sign of the dividend, so the overrun is taken off the next period. With a
		// period of 3600 and remainTime of -4000, the remainder is -400 and the next refresh comes
		// 3200 seconds from now. fellowTime must be non-zero on this path.
		if(remainTime<0)
		{
			remainTime = remainTime % fellowTime;
			fellowTime += remainTime;

		}

		// The end time is stored as a string of absolute seconds: the period plus LOCAL_SECOND.
		fellowInfoNode["shopUpdateEndTime"] = (fellowTime + LOCAL_SECOND).ToString();
		CDnetworkMgr.instance.requsetSetUserData(false);
	}

	/// <summary>
	/// Copies the user's cash and mapae values into the popup's "cash/label" and "mapae/label". It
	/// does nothing when no fellowShopPopup is in the scene, so it can be called at any time.
	/// </summary>
	public void fellowShopPayUpdate()
	{
		GameObject shopPopup = GameObject.Find("fellowShopPopup");

		if(shopPopup == null)
		{
			return;
		}

		string path = "/DB/tables/user/cash";

		JSONNode cashNode = CDTables.instance.GetData(path.Substring(4));

		path = "/DB/tables/user/mapae";

		JSONNode mapaeNode = CDTables.instance.GetData(path.Substring(4));

		Transform cashTr = shopPopup.transform.FindChild("cash/label");

		Transform mapaeTr = shopPopup.transform.FindChild("mapae/label");

		gameObjectSetMgr.instance.setGameObjectLabel(cashTr,cashNode.Value);

		gameObjectSetMgr.instance.setGameObjectLabel(mapaeTr,mapaeNode.Value);
	}

	/// <summary>
	/// Builds the fellow shop popup. It marks the free random shop as viewed, shows either the free
	/// or the paid random panel with matching speech text, refreshes the currency labels, and then
	/// fills each fellow slot.
	/// </summary>
	public void fellowShopInitStart()
	{
		string path = "/DB/tables/user/fellowInfo/fellowShopList";
		JSONNode userFellowShopNode = CDTables.instance.GetData(path.Substring(4));
		path = "/DB/baseStateFellowList/arrayFellow";
		JSONNode fellowArray = CDTables.instance.GetData(path.Substring(4));
		Transform slotTr;
		
		JSONArray userFellowShopArray = userFellowShopNode.AsArray;

		GameObject shopPopup = GameObject.Find("fellowShopPopup");
		
		if(shopPopup == null)
		{
			return;
		}
		
		path = "/DB/tables/user/history";

		JSONNode historyNode = CDTables.instance.GetData(path.Substring(4));

		path = "/DB/playData/freeItem";
		
		JSONNode freeItemNode = CDTables.instance.GetData(path.Substring(4));
		
		Transform speechTr = shopPopup.transform.FindChild("backGround/bg6/speech");

		Transform freeTr = shopPopup.transform.FindChild("panel/freeRandomShop");

		Transform freeButtonLabelTr = freeTr.transform.FindChild("buyBtn/text");

		Transform freeTextTr = freeTr.transform.FindChild("label");

		Transform freeText2Tr = freeTr.transform.FindChild("label2");

		Transform randomTr = shopPopup.transform.FindChild("panel/randomShop");
		
		bool firstView = historyNode["freeFellowShopRandomView"].AsBool;

		// On first opening, this flag is set in the user history.
		if(!firstView)
		{
			historyNode["freeFellowShopRandomView"].AsBool = true;
		}
		
		int freeItemFellowShopRandom = freeItemNode["freeFellowShopRandom"].AsInt;

		int historyFellowShopRandom = historyNode["freeFellowShopRandom"].AsInt;

		bool enableFellowRamdomFree = true;

		string speechData = string.Empty;

		// Free random draws remain while the allowance in playData exceeds the count used in
		// history. For example, allowance 3 and used 1 gives a button reading the localized "free"
		// text, then "2/3". When used reaches the allowance, the paid panel and "fellowShopSpeech"
		// are shown instead.
		if(freeItemFellowShopRandom <= historyFellowShopRandom)
		{
			speechData = "fellowShopSpeech";
			enableFellowRamdomFree = false;
		}else
		{
			string buttonString = string.Format("{0}\n{1}/{2}",stringMgr.instance.getJsonToStringData("free"),freeItemFellowShopRandom - historyFellowShopRandom,freeItemFellowShopRandom);

			gameObjectSetMgr.instance.setGameObjectLabel(freeButtonLabelTr,buttonString);

			gameObjectSetMgr.instance.setGameObjectLabel(freeTextTr,stringMgr.instance.getJsonToStringData("freeText"));

			gameObjectSetMgr.instance.setGameObjectLabel(freeText2Tr,stringMgr.instance.getJsonToStringData("freeFellowShopRandom"));

			speechData = "fellowShopSpeech1";

		}

		// Exactly one of the two random-shop panels is active at a time.
		freeTr.gameObject.SetActive(enableFellowRamdomFree);

		randomTr.gameObject.SetActive(!enableFellowRamdomFree);
		gameObjectSetMgr.instance.setGameObjectLabel(speechTr,stringMgr.instance.getJsonToStringData(speechData));
	

		fellowShopPayUpdate();
		// Slots are children named panel/0, panel/1 and so on. An index without a matching child
		// is skipped, so the stored array can be longer than the number of slots.
		for(int i = 0; i < userFellowShopArray.Count; i++)
		{
			path = string.Format("panel/{0}",i);
			
			slotTr = shopPopup.transform.FindChild(path);
			
			if(slotTr == null)
			{
				continue;
			}
			
			fellowShopInit(i, userFellowShopArray, fellowArray, slotTr);
		}
	}
	
	/// <summary>
	/// Fills one shop slot from entry index of the user shop array and the base fellow table.
	/// Whether the player already owns the fellow decides between buy and upgrade presentation.
	/// </summary>
	private void fellowShopInit(
		int index, 
		JSONArray userFellowShopNode, 
		JSONNode jsonFellowTable, 
		Transform tr)	
	{
		string prefab = userFellowShopNode[index]["prefab"].Value;

		bool buy = userFellowShopNode[index]["buy"].AsBool;

		// An empty prefab is repaired to "enemy1" both in the stored data and locally, so the
		// lookups below use a real id.
		if (prefab == string.Empty || prefab.Length == 0)
		{
			userFellowShopNode[index]["prefab"].Value = "enemy1";
			prefab = "enemy1";
		}

		Transform iconTr = tr.FindChild("fellowIcon");

		UISprite iconSprite = iconTr.GetComponent<UISprite>();

		iconSprite.spriteName = prefab;

		Transform bgTr = iconTr.transform.FindChild("bg");
		UISprite bgImage = bgTr.GetComponent<UISprite>();
		
		Transform edgeTr = iconTr.transform.FindChild("edge");
		UISprite edgeImage = edgeTr.GetComponent<UISprite>();

		// The id must exist in arrayFellow, because attribute, grade, maxUpgrade, name, price and
		// pay type are all read from this node.
		JSONNode fellowNode = jsonFellowTable[prefab];

		Transform attrIconTr = tr.FindChild("attrIcon");

		UISprite attrIcon = attrIconTr.GetComponent<UISprite>();

		attrIcon.spriteName = fellowNode["attribute"].Value;

		Transform completeTr = tr.FindChild("completeIcon");

		Transform buyTr = tr.FindChild("buyBtn");

		Transform upgradeTr = tr.FindChild("upgradeIcon");

		int maxLv = 0;
		int upgradeValue = 0;

		int grade = fellowNode["grade"].AsInt;
		// originalGrade keeps the table grade for the event discount, while grade may be replaced
		// by the owned fellow's current grade.
		int originalGrade = fellowNode["grade"].AsInt;
		FellowObj fellowTemp = getMyFellowObj(prefab);
		
		bool fellowUpgradeIcon = false;
		// A non-null result means the player owns this fellow. The slot then shows the upgrade
		// icon and the upgrade button text, and uses the owned level, upgrade value and grade.
		if(fellowTemp!=null)
		{
			fellowUpgradeIcon = true;
			maxLv = fellowTemp.level;
			upgradeValue = fellowTemp.upgradeValue;
			grade = fellowTemp.grade;

		}	
		upgradeTr.gameObject.SetActive(fellowUpgradeIcon);

		string gradeStr = "C";
		// Grades 1 to 6 map to C, B, A, S, R and U, and any other value maps to C. For example,
		// grade 4 gives the box sprite "05_Scharacterbox".
		switch(grade)
		{
		case 1 :
			gradeStr = "C";
			break;
		case 2 :
			gradeStr = "B";
			break;
		case 3 :
			gradeStr = "A";
			break;
		case 4 :
			gradeStr = "S";
			break;
		case 5 :
			gradeStr = "R";
			break;
		case 6 :
			gradeStr = "U";
			break;
		default :
			gradeStr = "C";
			break;
		}

		UISprite sprite = tr.GetComponent<UISprite>();
		sprite.spriteName = string.Format("{0}{1}characterbox","05_",gradeStr);

		setCharacterGradeFrameImg(grade,bgImage,edgeImage);


		int maxUpgrade = fellowNode["maxUpgrade"].AsInt;

		Transform completeLabelTr = completeTr.FindChild("complete");

		string completeData = stringMgr.instance.getJsonToStringData("fellowBuyComplete");
		// The completion text says "upgrade complete" when upgradeValue equals the table's
		// maxUpgrade, and "bought" otherwise.
		if(upgradeValue == maxUpgrade)
		{
			completeData = stringMgr.instance.getJsonToStringData("fellowUpgradeComplete");
		}

		gameObjectSetMgr.instance.setGameObjectLabel(completeLabelTr,completeData);

		// The buy button is hidden and the completion mark shown when the fellow is fully upgraded
		// or this slot was already bought in the current roll.
		if(upgradeValue == maxUpgrade || buy)
		{
			completeTr.gameObject.SetActive(true);
			buyTr.gameObject.SetActive(false);
		}else
		{
			completeTr.gameObject.SetActive(false);
			buyTr.gameObject.SetActive(true);
		}

		Transform nameTr = tr.FindChild("name");

		UILabel nameLabel = nameTr.GetComponent<UILabel>();

		string gradeColorStr = setCharacterGradeText(null,grade);

		// The name is built from the grade colour prefix, the fixed colour code [00C4D0FF], and
		// the translation of charName for the current language.
		nameLabel.text = gradeColorStr + "[00C4D0FF]" + CDTables.rootJson["language"]["arrayTranslation"][fellowNode["charName"].Value][globalGameData.getLanguage()].Value;

		Transform valueTr = tr.FindChild("buyBtn/value");

		UILabel valueLabel = valueTr.GetComponent<UILabel>();

		valueLabel.text = fellowNode["buyValue"].Value;
		
		
		
		// During the event, base grade-4 fellows cost half, rounded down by integer division: 1500
		// becomes 750 and 999 becomes 499. buyValue must parse as an integer here.
		if( eventMgr.instance.currentEventStep == eventMgr.EEVENTSTEP.eventStep2 && eventMgr.instance.eventStep1Day == 0 && originalGrade == 4)
		{
			
			valueLabel.text = (int.Parse(valueLabel.text) / 2).ToString();
		}
		
		
		Transform btnTextTr = tr.FindChild("buyBtn/text");
		
		UILabel btnTextLabel = btnTextTr.GetComponent<UILabel>();
		
		// An owned fellow gets the upgrade caption; otherwise the slot shows the buy caption.
		if(fellowUpgradeIcon)
		{
			
			btnTextLabel.text = stringMgr.instance.getJsonToStringData("fellowUpgradeBtn");
		}else
		{
			btnTextLabel.text = stringMgr.instance.getJsonToStringData("fellowBuyBtn");
		}
		
		Transform payTypeTr = tr.FindChild("buyBtn/icon");
		
		UISprite payTypeSprite = payTypeTr.GetComponent<UISprite>();
		
		// The currency icon comes from the fellow's buyType.
		payTypeSprite.spriteName = getPayIcon(fellowNode["buyType"].AsInt);


	}


	/// <summary>
	/// Maps a numeric pay type, cast to globalGameData.payType, to its currency sprite name. Values
	/// outside the listed cases return an empty string.
	/// </summary>
	public string getPayIcon(int type)
	{
		string iconName = string.Empty;
		switch((globalGameData.payType)type)
		{
		case globalGameData.payType.gold: iconName = "19_gold_icon_00";
			break;
			
		case globalGameData.payType.cash: iconName = "21_jewelry_icon_00";
			break;
			
		case globalGameData.payType.mapae: iconName = "20_Mapae_icon_00";
			break;
			
		case globalGameData.payType.mileage: iconName = "21_Mileage_icon_00";
			break;
			
		case globalGameData.payType.soulStone: iconName = "21_Fragments_icon_00";
			break;
			
		case globalGameData.payType.jungsu: iconName = "21_essence_icon_00";
			break;

		case globalGameData.payType.exp: iconName = "21_EXP_icon_00";
			break;
		case globalGameData.payType.cfBoost: iconName = "00_booster";
			break;
		case globalGameData.payType.eventType: iconName = "eventPay";
			break;	
		case globalGameData.payType.highMapae: iconName = "highMapae";
			break;	
		default :iconName = string.Empty;
			break;			
		}


		return iconName;


	}	

	/// <summary>
	/// Makes each of the five saint dungeon entries carry a "name" equal to its own key, rewriting
	/// only those that differ.
	/// </summary>
	private void saintDungeonErrorCheck()
	{

		string rootPath = "/DB/tables/user/cartoonSaintDungeon";
		
		
		JSONNode cartoonSaintDunInfo = CDTables.instance.GetData(rootPath.Substring(4));

		if(cartoonSaintDunInfo["animalDungeon"]["name"].Value != "animalDungeon")
		{
			cartoonSaintDunInfo["animalDungeon"]["name"] = "animalDungeon";
		}

		if(cartoonSaintDunInfo["religiousBodyDungeon"]["name"].Value != "religiousBodyDungeon")
		{
			cartoonSaintDunInfo["religiousBodyDungeon"]["name"] = "religiousBodyDungeon";
		}

		if(cartoonSaintDunInfo["indieDungeon"]["name"].Value != "indieDungeon")
		{
			cartoonSaintDunInfo["indieDungeon"]["name"] = "indieDungeon";
		}

		if(cartoonSaintDunInfo["driftingDungeon"]["name"].Value != "driftingDungeon")
		{
			cartoonSaintDunInfo["driftingDungeon"]["name"] = "driftingDungeon";
		}

		if(cartoonSaintDunInfo["hsiYuChiDungeon"]["name"].Value != "hsiYuChiDungeon")
		{
			cartoonSaintDunInfo["hsiYuChiDungeon"]["name"] = "hsiYuChiDungeon";
		}

	}
	/// <summary>
	/// Hides the comment object on the dungeon course panel and labels the five dungeon entries
	/// under dungeonScorll. GameObject.Find only finds active objects, so both panels must be
	/// active when this runs.
	/// </summary>
	public void dungeonInit()
	{

		GameObject dungeonRoot = GameObject.Find("/root/UI Root/uiCamera/main/ui/dungeonPanel/cosPanel");

		Transform commentTr = dungeonRoot.transform.FindChild("bg/comment");
		commentTr.gameObject.SetActive(false);

		GameObject dungeonObj = GameObject.Find("/root/UI Root/uiCamera/main/ui/dungeonPanel/dungeonTab/dungeonScorll");

		string path = "/DB/tables/user/cartoonNormalDungeon";

		JSONNode cartoonNormalDunInfo = CDTables.instance.GetData(path.Substring(4));

		normalDungeonInit(dungeonObj,"animalDungeon");
		
		normalDungeonInit(dungeonObj,"religiousBodyDungeon");
		
		normalDungeonInit(dungeonObj,"indieDungeon");
		
		normalDungeonInit(dungeonObj,"driftingDungeon");
		
		normalDungeonInit(dungeonObj,"hsiYuChiDungeon");

	}


	/// <summary>
	/// Labels one dungeon entry, whose child is named dungeonNmae: Lv.1 and Lv.2 progress from the
	/// user's page counters, the title, and the open button texts.
	/// </summary>
	private void normalDungeonInit(GameObject objRoot, string dungeonNmae)
	{
		Transform closeBgTr = null;

		Transform currentLabelTr = null;

		Transform freeBtnTextTr = null;

		Transform nameTr = null;

		int MAX_DUNGEON_PAGE = 100;

		int page = 0;

		string currentString = string.Empty;
		
		string path = string.Empty;

		path = "/DB/playData/cartoonNormalDungeon/" + dungeonNmae;
		
		JSONNode dungeonInfo = CDTables.instance.GetData(path.Substring(4));

		Transform openBgTr = objRoot.transform.FindChild(dungeonNmae + "/openBg");

		path = "/DB/tables/user/cartoonNormalDungeon/" + dungeonNmae;

		JSONNode jsondungeonInfo = CDTables.instance.GetData(path.Substring(4));

		// Progress labels are written only when the user has data for this dungeon.
		if(jsondungeonInfo != null)
		{
			// Pages are zero-based and shown plus one. For example, currentPage 4 becomes "Lv.1("
			// plus the currentStageView text formatted with 5, then ")". A page equal to
			// MAX_DUNGEON_PAGE (100) replaces the whole text with the dungeonComplete string.
			page = jsondungeonInfo["currentPage"].AsInt;
			
			currentString = string.Format(stringMgr.instance.getJsonToStringData("currentStageView"), page + 1);

			currentString = "Lv.1(" + currentString + ")";
			
			currentLabelTr = openBgTr.FindChild("currentStageText1");

			if(page == MAX_DUNGEON_PAGE)
			{
				currentString = stringMgr.instance.getJsonToStringData("dungeonComplete");
			}

			gameObjectSetMgr.instance.setGameObjectLabel(currentLabelTr, currentString);
			
			// Hard mode follows the same rule, using hardCurrentPage and the Lv.2 label in
			// currentStageText2.
			page = jsondungeonInfo["hardCurrentPage"].AsInt;
			
			currentString = string.Format(stringMgr.instance.getJsonToStringData("currentStageView"), page + 1);

			currentString = "Lv.2(" + currentString + ")";

			currentLabelTr = openBgTr.FindChild("currentStageText2");
			
			if(page == MAX_DUNGEON_PAGE)
			{
				currentString = stringMgr.instance.getJsonToStringData("dungeonComplete");
			}			

			gameObjectSetMgr.instance.setGameObjectLabel(currentLabelTr, currentString);

		}				

		nameTr = objRoot.transform.FindChild(dungeonNmae + "/name");
		gameObjectSetMgr.instance.setGameObjectLabel(nameTr,stringMgr.instance.getJsonToStringData(dungeonNmae+"Title"));


		freeBtnTextTr = openBgTr.FindChild("freeBtn/text");
		
		gameObjectSetMgr.instance.setGameObjectLabel(freeBtnTextTr, stringMgr.instance.getJsonToStringData("openDungeonBtnText"));


		// closeBg is the locked view. Its buy button uses the same "openDungeonBtnText" caption as
		// the free button in openBg.
		closeBgTr = objRoot.transform.FindChild(dungeonNmae + "/closeBg");

		Transform closeBtnTextTr = closeBgTr.FindChild("buyBtn/text");

		string closeBtnText = stringMgr.instance.getJsonToStringData("openDungeonBtnText");

		gameObjectSetMgr.instance.setGameObjectLabel(closeBtnTextTr, closeBtnText);

		Transform helpTextTr = closeBgTr.FindChild("helpText");

		gameObjectSetMgr.instance.setGameObjectLabel(helpTextTr, stringMgr.instance.getJsonToStringData("packageDungeonHelpText"));
	}
	
	/// <summary>
	/// Sets up the free and paid enter buttons for normal (Lv1) and, where its children exist, hard
	/// (Lv2) mode. It shows remaining free entries and a paid cost based on challengeCash. The raid
	/// and stone flags change the cost rule and drop the level prefixes. It returns at once for
	/// null jsonDungeonInfo.
	/// </summary>
	public void dungeonEnterBtnInit(
		JSONNode jsonDungeonInfo, 
		JSONNode jsonPlayData,
		Transform Tr,
		bool raidType = false, 
		bool stonDestroy = false,
		bool stoneDefence = false)
	{
		if(jsonDungeonInfo == null)
		{
			return;
		}
		
		
		int currentEnterCount = jsonDungeonInfo["currentEnterCount"].AsInt;
		
		
		int freeEnterCount = jsonDungeonInfo["freeEnterCount"].AsInt;
		
		int hardCurrentEnterCount = jsonDungeonInfo["hardCurrentEnterCount"].AsInt;
		
		
		int hardFreeEnterCount = jsonDungeonInfo["hardFreeEnterCount"].AsInt;
		
		int itemCount = jsonPlayData["challengeCash"].AsInt;

		// Hard mode uses the same base cost, challengeCash, as normal mode.
		int hardItemCount = jsonPlayData["challengeCash"].AsInt;

		// A hard free count of 0 or 1 is replaced by the normal free count and written back. For
		// example, normal 3 and hard 0 gives hard 3.
		if(hardFreeEnterCount <= 1)
		{
			jsonDungeonInfo["hardFreeEnterCount"].AsInt = freeEnterCount;
			hardFreeEnterCount = freeEnterCount;
		}

		Transform freeEnterCountTr = Tr.FindChild("freeBtn/enterText");
		
		UILabel freeEnterCountLabel = freeEnterCountTr.GetComponent<UILabel>();
		
		
		// The remaining count is free minus used, clamped at 0. For example, 3 free with 5 used
		// shows "0/3".
		int enterRemainCount = freeEnterCount - currentEnterCount;
		if(enterRemainCount < 0)
		{
			enterRemainCount = 0;
		}
		
		freeEnterCountLabel.text = string.Format("{0}/{1}",enterRemainCount, freeEnterCount);
		
		Transform hardFreeEnterCountTr = Tr.FindChild("hardFreeBtn/enterText");
		// Unity's Transform-to-bool conversion is false for a missing child, so hard-mode objects
		// are optional and are only touched when present.
		if(hardFreeEnterCountTr)
		{
			UILabel hardFreeEnterCountLabel = hardFreeEnterCountTr.GetComponent<UILabel>();
			
			
			 enterRemainCount = hardFreeEnterCount - hardCurrentEnterCount;
			if(enterRemainCount < 0)
			{
				enterRemainCount = 0;
			}
			
			hardFreeEnterCountLabel.text = string.Format("{0}/{1}",enterRemainCount, hardFreeEnterCount);
		}
		
		
		Transform freeOverCome = Tr.FindChild("freeBtn");
		
		Transform cashOverCome = Tr.FindChild("btn");
		
		Transform cashValueTr = freeOverCome.FindChild("value");
		string level1 = string.Empty;
		string level2 = string.Empty;
		// Only plain dungeons get the "Lv1." and "Lv2." prefixes. Raid and stone variants leave
		// them empty.
		if(!raidType && !stonDestroy && !stoneDefence)
		{
			level1 = "Lv1.";
			level2 = "Lv2.";
		}
		gameObjectSetMgr.instance.setGameObjectLabel(cashValueTr,level1 + stringMgr.instance.getJsonToStringData("overcome"));
		
		
		Transform cashValueText = cashOverCome.FindChild("value");
		
		UILabel cashCountLabel = cashValueText.GetComponent<UILabel>();
		
		
		Transform btnNameTr = cashOverCome.FindChild("text");
		
		gameObjectSetMgr.instance.setGameObjectLabel(btnNameTr,level1 + stringMgr.instance.getJsonToStringData("dungeonEnter"));
		
		
		
		
		Transform hardFreeOverCome = Tr.FindChild("hardFreeBtn");
		
		Transform hardCashOverCome = Tr.FindChild("hardBtn");
		
		if(hardFreeOverCome)
		{		
			Transform hardCashValueTr = hardFreeOverCome.FindChild("value");

			gameObjectSetMgr.instance.setGameObjectLabel(hardCashValueTr,level2 + stringMgr.instance.getJsonToStringData("overcome"));
			
			Transform hardBtnNameTr = hardCashOverCome.FindChild("text");
			
			gameObjectSetMgr.instance.setGameObjectLabel(hardBtnNameTr,level2 + stringMgr.instance.getJsonToStringData("dungeonEnter"));
			
		}
		
		UILabel hardCashCountLabel = null;
		
		if(hardCashOverCome)
		{
			
			Transform hardCashValueText = hardCashOverCome.FindChild("value");
			
			hardCashCountLabel = hardCashValueText.GetComponent<UILabel>();
		}
		
		// Stone destroy costs a flat challengeCash. Stone defence doubles the cost once per entry
		// past the free count: base 10, free 2 and used 5 gives three doublings, or 80.
		if(stonDestroy)
		{
			cashCountLabel.text = itemCount.ToString();
		}else if(stoneDefence)
		{
			int permanentCount = currentEnterCount - freeEnterCount;
			for(int loop = 0; loop < permanentCount; loop++)
			{
				itemCount = itemCount * 2;
			}
			
			cashCountLabel.text = itemCount.ToString();
			
		}else
		{
			// For other dungeons, the cost is base times the number of the next paid entry. For
			// example, base 10, free 2 and used 3 gives 10 × 2 = 20.
			itemCount = itemCount * (currentEnterCount + 1 - freeEnterCount);
			
			cashCountLabel.text = itemCount.ToString();
			
			if(hardCashCountLabel)
			{
				
				hardItemCount = hardItemCount * (hardCurrentEnterCount + 1 - hardFreeEnterCount);
				
				hardCashCountLabel.text = hardItemCount.ToString();
			}
		}		
		
		// With a free count of exactly 1, the free button always stays visible whatever the used
		// count. Otherwise, the free button shows until used reaches the free count, and then the
		// paid button replaces it.
		if(freeEnterCount == 1)
		{
			freeOverCome.gameObject.SetActive(true);
			
			cashOverCome.gameObject.SetActive(false);
		}else
		{
			if(currentEnterCount < freeEnterCount)
			{
				freeOverCome.gameObject.SetActive(true);
				
				cashOverCome.gameObject.SetActive(false);
			}else
			{
				// In raid mode, running out of normal free entries hides the hard free counter
				// text. The hard-mode block below likewise hides the normal counter when hard
				// entries run out.
				if(raidType)
				{
					
					if(hardFreeEnterCountTr)
					{
						hardFreeEnterCountTr.gameObject.SetActive(false);
					}
				}
				
				
				freeOverCome.gameObject.SetActive(false);
				
				cashOverCome.gameObject.SetActive(true);
			}
		}
		
		
		// The hard buttons follow the same visibility rule as the normal ones, using the hard
		// counts.
		if(hardFreeOverCome)
		{
			if(hardFreeEnterCount == 1)
			{
				hardFreeOverCome.gameObject.SetActive(true);
				
				hardCashOverCome.gameObject.SetActive(false);
			}else
			{
				if(hardCurrentEnterCount < hardFreeEnterCount)
				{
					hardFreeOverCome.gameObject.SetActive(true);
					
					hardCashOverCome.gameObject.SetActive(false);
				}else
				{
					if(raidType)
					{
						freeEnterCountTr.gameObject.SetActive(false);
					}
					
					hardFreeOverCome.gameObject.SetActive(false);
					
					hardCashOverCome.gameObject.SetActive(true);
				}
			}
		}
		
		
		
	}	

	/// <summary>
	/// Maps each of the five dungeon keys to its saint table path, numbered 1 to 5 in the same
	/// order as dungeonEnterDataInit. An unknown name returns an empty string.
	/// </summary>
	public string getSaintTableName(string dunName)
	{
		string path = string.Empty;
		
		switch(dunName)
		{
		case "animalDungeon": path = "/DB/saintDungeon1/arraySaint";
			break;
		case "religiousBodyDungeon": path = "/DB/saintDungeon2/arraySaint";
			break;
		case "indieDungeon": path = "/DB/saintDungeon3/arraySaint";
			break;
		case "driftingDungeon": path = "/DB/saintDungeon4/arraySaint";
			break;
		case "hsiYuChiDungeon": path = "/DB/saintDungeon5/arraySaint";
			break;
			
		}
		
		return path;
	}
	
	/// <summary>
	/// Maps each dungeon key to its normal package table path, numbered 1 to 5. An unknown name
	/// returns an empty string.
	/// </summary>
	public string getNormalDungeonTableName(string dunName)
	{
		string path = string.Empty;
		
		switch(dunName)
		{
		case "animalDungeon": path = "/DB/packageDungeon1";
			break;
		case "religiousBodyDungeon": path = "/DB/packageDungeon2";
			break;
		case "indieDungeon": path = "/DB/packageDungeon3";
			break;
		case "driftingDungeon": path = "/DB/packageDungeon4";
			break;
		case "hsiYuChiDungeon": path = "/DB/packageDungeon5";
			break;
			
		}
		
		return path;
	}
	
	/// <summary>
	/// Maps each dungeon key to its hard package table path, numbered 1 to 5. An unknown name
	/// returns an empty string.
	/// </summary>
	public string getHardNormalDungeonTableName(string dunName)
	{
		string path = string.Empty;
		
		switch(dunName)
		{
		case "animalDungeon": path = "/DB/hardPackageDungeon1";
			break;
		case "religiousBodyDungeon": path = "/DB/hardPackageDungeon2";
			break;
		case "indieDungeon": path = "/DB/hardPackageDungeon3";
			break;
		case "driftingDungeon": path = "/DB/hardPackageDungeon4";
			break;
		case "hsiYuChiDungeon": path = "/DB/hardPackageDungeon5";
			break;
			
		}
		
		return path;
	}	

	/// <summary>
	/// Daily reset. It zeroes the counters of the user dungeon and the stoneDefence history, resets
	/// each present normal and saint dungeon, stamps today's date, and saves the file once at the
	/// end.
	/// </summary>
	private void dungeonEnterDataInit()
	{
		string path = "/DB/tables/user/dungeon"; 
		
		JSONNode dunInfo = CDTables.instance.GetData(path.Substring(4));

		dunInfo["currentEnterCount"] = 0.ToString();
		
		dunInfo["currentStage"] = 0.ToString();
		
		
		// The date is stored as year × 10000 + month × 100 + day, so month 3, day 7 ends in 0307.
		int nowDate = DateTime.Now.Year * 10000 + DateTime.Now.Month * 100 + DateTime.Now.Day;
		
		dunInfo["lastInitTimeDay"] = nowDate.ToString();

		path = "/DB/tables/user/history/stoneDefence";
		
		
		JSONNode raidInfo = CDTables.instance.GetData(path.Substring(4));
		
		raidInfo["currentEnterCount"] = 0.ToString();

		raidInfo["currentStage"] = 0.ToString();
		
		
		 nowDate = DateTime.Now.Year * 10000 + DateTime.Now.Month * 100 + DateTime.Now.Day;
		
		raidInfo["lastInitTimeDay"] = nowDate.ToString();

		path = "/DB/tables/user/cartoonNormalDungeon";

		JSONNode dungeons = CDTables.instance.GetData(path.Substring(4));
		
		// Each normal dungeon is reset only if the user has an entry for it.
		if(dungeons != null)
		{
			dunInfo = dungeons["animalDungeon"];
			
			if(dunInfo != null)
			{
				normalDungeonEnterInit(dunInfo);
			}
			
			dunInfo = dungeons["religiousBodyDungeon"];
			
			if(dunInfo != null)
			{
				normalDungeonEnterInit(dunInfo);
			}

			dunInfo = dungeons["indieDungeon"];
			
			if(dunInfo != null)
			{
				normalDungeonEnterInit(dunInfo);
			}

			dunInfo = dungeons["driftingDungeon"];
			
			if(dunInfo != null)
			{
				normalDungeonEnterInit(dunInfo);
			}

			dunInfo = dungeons["hsiYuChiDungeon"];
			
			if(dunInfo != null)
			{
				normalDungeonEnterInit(dunInfo);
			}


		}
		path = "/DB/tables/user/cartoonSaintDungeon"; 

		dungeons = CDTables.instance.GetData(path.Substring(4));
		
		// Saint dungeons are paired with saintDungeon1 to saintDungeon5 in the same order as
		// getSaintTableName.
		if(dungeons != null)
		{
			dunInfo = dungeons["animalDungeon"];
			
			if(dunInfo != null)
			{
				saintDungeonEnterInit(dunInfo,"saintDungeon1");
			}
			
			dunInfo = dungeons["religiousBodyDungeon"];
			
			if(dunInfo != null)
			{
				saintDungeonEnterInit(dunInfo,"saintDungeon2");
			}
			
			dunInfo = dungeons["indieDungeon"];
			
			if(dunInfo != null)
			{
				saintDungeonEnterInit(dunInfo,"saintDungeon3");
			}
			
			dunInfo = dungeons["driftingDungeon"];
			
			if(dunInfo != null)
			{
				saintDungeonEnterInit(dunInfo,"saintDungeon4");
			}
			
			dunInfo = dungeons["hsiYuChiDungeon"];
			
			if(dunInfo != null)
			{
				saintDungeonEnterInit(dunInfo,"saintDungeon5");
			}

			
		}

		
		
		fileMgr.instance.fileSave();
		
		
	}
	
	/// <summary>
	/// Clears the normal and hard entry counts and page progress of one dungeon, then stamps
	/// today's date.
	/// </summary>
	private void normalDungeonEnterInit(JSONNode jsonDungeonInfo)
	{
		if(jsonDungeonInfo!=null)
		{
			jsonDungeonInfo["currentEnterCount"] = 0.ToString();

			jsonDungeonInfo["currentPage"] = 0.ToString();

			jsonDungeonInfo["hardCurrentEnterCount"] = 0.ToString();
			
			jsonDungeonInfo["hardCurrentPage"] = 0.ToString();
			
			
			int nowDate = DateTime.Now.Year * 10000 + DateTime.Now.Month * 100 + DateTime.Now.Day;
			
			jsonDungeonInfo["lastInitTimeDay"] = nowDate.ToString();
		}
		
	}	
	
	/// <summary>
	/// Clears the entry counters of one saint dungeon and refills currentHp from the "hp" of the
	/// saint table row at the dungeon's lv. lv must be a valid index into that array.
	/// </summary>
	private void saintDungeonEnterInit(JSONNode jsonDungeonInfo, string saintDunName)
	{
		int dunLv = jsonDungeonInfo["lv"].AsInt;
		string saintPath = "/DB/" + saintDunName + "/arraySaint";
		JSONNode saintArr = CDTables.instance.GetData(saintPath.Substring(4));
		JSONArray jsonSaintArr = saintArr.AsArray;

		jsonDungeonInfo["currentEnterCount"] = 0.ToString();
		jsonDungeonInfo["currentHp"] = jsonSaintArr[dunLv]["hp"].Value;

		jsonDungeonInfo["enterInitCount"].AsInt = 0;
		
		int nowDate = DateTime.Now.Year * 10000 + DateTime.Now.Month * 100 + DateTime.Now.Day;
		
		jsonDungeonInfo["lastInitTimeDay"] = nowDate.ToString();
		
	}	
	
	/// <summary>
	/// Coroutine that shows the time left until the next multiple of 86400 in LOCAL_SECOND and runs
	/// the daily reset there.
	/// </summary>
	IEnumerator dungeonInitTime()
	{
		int remainTime = 0;					

		while (true)
		{
			int second = LOCAL_SECOND;

			// For example, LOCAL_SECOND of 86000 leaves 400 seconds. An exact multiple gives a
			// remainder of 0 and so 86400, which is the only value that triggers the reset.
			remainTime = 86400 - (second % 86400);
			
			dungeonTimeUpdateLabel.text = getStringTime3(remainTime);

			if(remainTime == 86400)
			{
				dungeonEnterDataInit();
				
			}
			

			// The coroutine polls once a second, so the reset runs only on a tick where
			// LOCAL_SECOND falls exactly on the boundary.
			yield return new WaitForSeconds(1.0f);
			
		}
		
	}
}
