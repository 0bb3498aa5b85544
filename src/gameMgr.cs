using UnityEngine;
using System;
using System.Collections.Generic;
using DMSimpleJSON;

using UnityEngine.SceneManagement;
#if UNITY_5_3_7 || UNITY_5_5 || UNITY_5_6
using UnityEngine.Advertisements;
#endif
using UnityEngine.UI;

using static MadIAP;


public partial class gameMgr : MonoBehaviour {
	public static gameMgr instance = null;
	public int LOCAL_SECOND;
	#region flase
	public bool isAutoGame;
	public bool isGamePause;
	public bool isGameOver;
	public bool isStageClear;
	public bool isDungeon;
	public bool isSkillStart;
	public bool isChe;
	public bool saveBtnLock;
	#endregion

	#region GameObject
	public GameObject nextStageBlackBg;
	public GameObject warningBg;
	public GameObject lockMenu;
	public GameObject warPanelLock;
	public GameObject dungeonPanelLock;
	public GameObject formerBtnLock;
	public GameObject dungeonExitLock1;
	public GameObject dungeonExitLock2;
	public GameObject questGetupPoision;
	#endregion

	#region characterCtrl
	public characterCtrl saintUpgradeCtrl;
	public characterCtrl playerPotalObj;
	public characterCtrl enemyPotalObj;
	#endregion

	#region playerCtrl
	public playerCtrl playerCharacterObj;
	public playerCtrl playerFreeViewObj;
	#endregion

	#region global game data
	public float gameSpeed = 2.0f;
	public bool isDamageEffectOn = true;
	public bool isSpeechOn = true;
	public ESAINTBUFF _saintBuff = ESAINTBUFF.none;
	public List<GameObject> monsterPool = new List<GameObject>();
	public List<GameObject> playerPool = new List<GameObject>();
	public List<GameObject> playerSkillColliderPool = new List<GameObject>();
	public int gameCfBuf = globalGameData.cfBufOriginValue;
	public int stoneSelectCompoment = -1;
	public numUnitAlphabet playerCharacterTotalHp;
	public numUnitAlphabet playerDamage;
	#endregion
	#region UILabel
	public UILabel buffLabel;
	public UILabel menuStatLabel;
	public UILabel cfBoostCountLabel;
	public UILabel autoTimeLabel;
	public UILabel gameSpeedLabel;
	public UILabel autoSkillLabel;
	public UISprite autoSkillSprite;
	public UILabel widthAutoSkillLabel;
	public UISprite widthAutoSkillSprite;
	public bool _autoSkillOn;
	public UILabel dungeonTimeUpdateLabel;
	#endregion

	#region UISlider
	public UISlider playerSlider;
	#endregion

	#region UIText
	public UILabel playerHpText;
	public UILabel playerDamageText;
	public UILabel playerCriticalText;
	public UILabel playerDeadlyText;
	#endregion

	#region Camera
	public Camera cameraSize;
	#endregion

	#region UISlier
	public UISlider cameraSlider;
	#endregion

	#region GameObject
	public GameObject widthUi;
	public GameObject uiCamera;
	public GameObject achievemenNewIcon;
	public GameObject eventNewIcon;
	private Transform eventRemainTimeTr;
	public GameObject specialSkillBg;
	public GameObject feverBar;
	public UISlider feverSlider;
	public UILabel feverLabel;

	public GameObject skillSilinceLock;
	public GameObject skillSilinceLock_width;

	public GameObject doorObj;
	public GameObject brushObj;
	#endregion
	public int currentStageStoneSkillStep;
	public int currentMission;
	public int currentStage;

	public int bestStage;

	private Transform[] enemyPoints;
	private Transform[] playerPoints;
	private Transform[] potalPoints;

	private JSONArray jsStageArray;
	private JSONNode jsUserQuestData;
	private JSONArray fellowList;
	private JSONNode achievementTotalTouchCountJs;
	public int achievementTotalTouchCount;
	private List<int> questCompleteTimeArray = new List<int>();

	private void Awake () {
		instance = this;
		globalGameData.endGame = false;
		enemyPoints = GameObject.Find ("/root/game Root/gameMap/SpawnPoint").GetComponentsInChildren<Transform> ();
		playerPoints = GameObject.Find ("/root/game Root/gameMap/PlayerSpawnPoint").GetComponentsInChildren<Transform> ();
		potalPoints = GameObject.Find ("/root/game Root/gameMap/PotalSpawnPoint").GetComponentsInChildren<Transform> ();
		#region 2016.10.28 치트버전
		if (globalGameData.cheVer) {
			GameObject cheBtn = GameObject.Find ("/root/UI Root/uiCamera/main/topUi/cheBtn");
			cheBtn.SetActive (true);
			GameObject menuStat = GameObject.Find ("/root/UI Root/uiCamera/hiddnedBtn");
			menuStat.SetActive (true);
		}
		#endregion
		#region
		string key = "/DB/stageDataArray/stageDataArray";
		JSONNode node = CDTables.instance.GetData(key.Substring(4));
		jsStageArray = node.AsArray;
		maxStage = jsStageArray.Count;

		key = "/DB/quest/questArray";
		node = CDTables.instance.GetData(key.Substring(4));
		JSONArray questArray = node.AsArray;
		for (int i = 0; i < questArray.Count; i++) {
			questCompleteTimeArray.Add(questArray[i]["time"].AsInt);
		}

		key = "/DB/tables/user/quest";
		jsUserQuestData = CDTables.instance.GetData(key.Substring(4));

		key = "/DB/tables/user/fellowInfo";
		node = CDTables.instance.GetData(key.Substring(4));
		if (node["shopUpdateEndTime"].AsInt == 0) {
			var shopTime = node["shopUpdateTime"].AsInt;
			node["shopUpdateEndTime"] = (shopTime + LOCAL_SECOND).ToString();
		}

		key = "/DB/tables/user/achievementTotalTouchCount";
		achievementTotalTouchCountJs = CDTables.instance.GetData(key.Substring(4));
		achievementTotalTouchCount = achievementTotalTouchCountJs.AsInt;
		#endregion
		resourceLoadMgr.instance.initPool();
	}

	public void pauseUnity (bool isGameShown) {
		IAPMgr.instance.iapPause = false;
		networkLoading(false);
		if (isGameShown) {
			Time.timeScale = 0.0f;
		} else {
			Time.timeScale = 1.0f;
		}
	}

	#region 서버시간 데이타 초기화
	public void dayInit(bool che = false) {
		// 데일리 던전 초기화
		string key = "/DB/tables/user/dungeon/lastInitTimeDay";
		var node = CDTables.instance.GetData(key.Substring(4));
		if (node == null) {
			CDTables.rootJson["tables"]["user"]["dungeon"]["lastInitTimeDay"].AsInt = 0;
			node = CDTables.instance.GetData(key.Substring(4));
		}
		int today = DateTime.Now.Year * 10000 + DateTime.Now.Month * 100 + DateTime.Now.Day;
		if (che || node.AsInt < today) {
			dungeonEnterDataInit();
		}

		#region 2017.02.26 일일 접속 초기화
		key = "/DB/tables/user/dayConnectLastInitTimeDay";
		node = CDTables.instance.GetData(key.Substring(4));
		if (node == null) {
			CDTables.rootJson["tables"]["user"]["dayConnectLastInitTimeDay"].AsInt = 0;
			node = CDTables.instance.GetData(key.Substring(4));
		}
		if (che || node.AsInt < today) {
			key = "/DB/tables/user/dayConnect";
			var dayConnectNode = CDTables.instance.GetData(key.Substring(4));
			dayConnectNode.AsInt = 0;
			key = "/DB/tables/user/dayConnectCoolTime";
			var dayConnectCoolTimeNode = CDTables.instance.GetData(key.Substring(4));
			dayConnectCoolTimeNode.AsInt = 0;
			node.Value = today.ToString();
		}
		#endregion

		#region 
		key = "/DB/tables/user/hotTimeLastInitTimeDay";
		node = CDTables.instance.GetData(key.Substring(4));
		if (che || node == null) {
			CDTables.rootJson["tables"]["user"]["hotTimeLastInitTimeDay"].AsInt = 0;
			node = CDTables.instance.GetData(key.Substring(4));
		}
		if (che || node.AsInt < today) {
			key = "/DB/tables/user";
			CDTables.rootJson["tables"]["user"]["hotTime1"].AsInt = 0;
			CDTables.rootJson["tables"]["user"]["hotTime2"].AsInt = 0;
			CDTables.rootJson["tables"]["user"]["hotTime3"].AsInt = 0;
			node.Value = today.ToString();
		}
		#endregion
	}

	private void eventOneDayCheck() {
		string key = "/DB/tables/user/eventInfo";
		var node = CDTables.instance.GetData(key.Substring(4));
		int eventStep = node["eventStep"].AsInt;
		key = "/DB/tables/user/eventInfo/eventStep1";
		node = CDTables.instance.GetData(key.Substring(4));
		int eventStartDaySec = node["eventStartDaySec"].AsInt;
		if (eventStartDaySec == 0 && eventStep > 2) {
			node["start"].AsBool = false;
			node["end"].AsBool = false;
			CDTables.rootJson["tables"]["user"]["eventInfo"]["eventStep1"]["cosRelease"].AsBool = false;
		}
	}

	private void relicOneCheck() {
		#region 2017.03.24 유물상점에 유물 중복 지급 유물상점 타입의 고대의 죽간, 땅의의서, 물의 의서, 불의 의서 유물 중복 체크 하여 죽간갯수 * 10 젬 지급
		bool isReward = false;
		if (CDTables.rootJson["tables"]["user"]["history"]["relicOneInit"].AsInt == 0) {
			CDTables.rootJson["tables"]["user"]["history"]["relicOneInit"].AsInt = 1;
			string key = "/DB/tables/user/relic";
			var node = CDTables.instance.GetData (key.Substring (4));
			int sendJamCount = 0;
			int relicLv = 1;
			string sendRelicName = string.Empty;
			if (node["0"] != null) {
				#region 고대의 죽간
				relicLv = node["0"]["lv"].AsInt;
				if (relicLv > 1) {
					node["0"]["lv"].AsInt = 1;
					sendJamCount += (relicLv - 1) * 10;
					isReward = true;
					sendRelicName = "고대의 죽간";
				}
				#endregion
			}
			if (node["27"] != null) {
				#region 땅의서
				relicLv = node["27"]["lv"].AsInt;
				if (relicLv > 1) {
					node["27"]["lv"].AsInt = 1;
					sendJamCount += (relicLv - 1) * 30;
					isReward = true;
					if (sendRelicName.Length > 0) {
						sendRelicName += ", ";
					}
					sendRelicName += "땅 의서";
				}
				#endregion
			}
			if (node["28"] != null) {
				#region 독의서
				relicLv = node["28"]["lv"].AsInt;
				if (relicLv > 1) {
					node["28"]["lv"].AsInt = 1;
					sendJamCount += (relicLv - 1) * 30;
					isReward = true;
					if (sendRelicName.Length > 0) {
						sendRelicName += ", ";
					}
					sendRelicName += "독 의서";
				}
				#endregion
			}
			if (node["29"] != null) {
				#region 물의서
				relicLv = node["29"]["lv"].AsInt;
				if (relicLv > 1) {
					node["29"]["lv"].AsInt = 1;
					sendJamCount += (relicLv - 1) * 30;
					isReward = true;
					if (sendRelicName.Length > 0) {
						sendRelicName += ", ";
					}
					sendRelicName += "물 의서";
				}
				#endregion
			}
			if (node["30"] != null) {
				#region 불의서
				relicLv = node["30"]["lv"].AsInt;
				if (relicLv > 1) {
					node["30"]["lv"].AsInt = 1;
					sendJamCount += (relicLv - 1) * 30;
					isReward = true;
					if (sendRelicName.Length > 0) {
						sendRelicName += ", ";
					}
					sendRelicName += "불 의서";
				}
				#endregion
			}
			sendRelicName += "\n\n";
			#region 지급 멘트
			string sendText = string.Format(stringMgr.instance.getJsonToStringData("relicRewardComment"), sendRelicName, sendJamCount);

			if (isReward) {
				payRise(globalGameData.payType.cash, sendJamCount);
				loadNoticePopupPrefab(sendText);
			}
			#endregion
		}

		#endregion
	}

	private void animalDungeonOneCheck()
	{
		#region 2017.07.04 단행본 던전 1번 클리어 체크해서 프리미엄 단행본 던전3개 업데이트되기전 유저 단행본 던전 다시 계산해서 날리기
		if (CDTables.rootJson["tables"]["user"]["history"]["oneAnimaldungeonResult"].AsInt == 0)
		{
			string key = "/DB/tables/user/cartoonNormalDungeon";
			var node = CDTables.instance.GetData(key.Substring(4));
			string keyType;

			keyType = "animalDungeon";

			if (node[keyType] != null)
			{
				if (node[keyType]["thisPackageBuy"].AsBool)
				{
					payRise(globalGameData.payType.cash, 300, string.Empty, true, 5);
				}
			}
			CDTables.rootJson["tables"]["user"]["history"]["oneAnimaldungeonResult"].AsInt = 1;
		}

		#endregion
	}

	private void addNewJsonKey() {
		int sendValue = 0;
		bool sendResult = false;
		float sendFloat = 0.0f;
		sendValue = CDTables.rootJson["tables"]["user"]["history"]["eventPay"].AsInt;
		sendValue = CDTables.rootJson["tables"]["user"]["history"]["highMapae"].AsInt;
		sendValue = CDTables.rootJson["tables"]["user"]["history"]["freeFixedChargeDayTime"].AsInt;
		sendValue = CDTables.rootJson["tables"]["user"]["history"]["iapFixedChargeDayTime"].AsInt;
		sendValue = CDTables.rootJson["tables"]["user"]["history"]["freeFixedChargeReward"].AsInt;
		sendValue = CDTables.rootJson["tables"]["user"]["history"]["iapFixedChargeReward"].AsInt;
		sendResult = CDTables.rootJson["tables"]["user"]["history"]["startGameMent"].AsBool;
		sendValue = CDTables.rootJson["tables"]["user"]["history"]["freeFellowShopRandom"].AsInt;
		sendResult = CDTables.rootJson["tables"]["user"]["history"]["freeFellowShopRandomView"].AsBool;
		sendValue = CDTables.rootJson["tables"]["user"]["history"]["freeRelic"].AsInt;
		sendResult = CDTables.rootJson["tables"]["user"]["history"]["freeRelicView"].AsBool;
		sendValue = CDTables.rootJson["tables"]["user"]["player"]["autoTimeLv"].AsInt;
		sendValue = CDTables.rootJson["tables"]["user"]["history"]["storyStep"].AsInt;
		sendValue = CDTables.rootJson["tables"]["user"]["history"]["oneAnimaldungeonResult"].AsInt;
		sendResult = CDTables.rootJson["tables"]["user"]["history"]["bestStageCash"].AsBool;
		sendResult = CDTables.rootJson["tables"]["user"]["history"]["faceBookLink"].AsBool;
		sendResult = CDTables.rootJson["tables"]["user"]["history"]["jpCashComplete"].AsBool;
		sendValue = CDTables.rootJson["tables"]["user"]["history"]["heroDieCount"].AsInt;
		sendResult = CDTables.rootJson["tables"]["user"]["history"]["iosJapanCash"].AsBool;
		sendResult = CDTables.rootJson["tables"]["user"]["history"]["googlePlus"].AsBool;
		sendResult = CDTables.rootJson["tables"]["user"]["history"]["saintUpgradeSkillReward"].AsBool;
		if (globalGameData.googlePlus && !CDTables.rootJson["tables"]["user"]["history"]["googlePlus"].AsBool) {
			payRise(globalGameData.payType.cash, 100, string.Empty, true, 9);
			CDTables.rootJson["tables"]["user"]["history"]["googlePlus"].AsBool = true;
		}
		sendResult = CDTables.rootJson["tables"]["user"]["history"]["saintLeage"]["nickNameCreate"].AsBool;
		sendValue = CDTables.rootJson["tables"]["user"]["history"]["saintLeage"]["rank"].AsInt;
		sendValue = CDTables.rootJson["tables"]["user"]["history"]["saintLeage"]["score"].AsInt;
		sendValue = CDTables.rootJson["tables"]["user"]["history"]["saintLeage"]["winwin"].AsInt;
		sendValue = CDTables.rootJson["tables"]["user"]["history"]["saintLeage"]["win"].AsInt;
		sendValue = CDTables.rootJson["tables"]["user"]["history"]["saintLeage"]["lose"].AsInt;
		sendValue = CDTables.rootJson["tables"]["user"]["history"]["saintLeage"]["enterTicket"].AsInt;
		sendValue = CDTables.rootJson["tables"]["user"]["history"]["saintLeage"]["ticketChargeStartTime"].AsInt;
		sendValue = CDTables.rootJson["tables"]["user"]["history"]["saintLeage"]["seasonEndTime"].AsInt;
		sendValue = CDTables.rootJson["tables"]["user"]["history"]["saintLeage"]["stat"]["damage"].AsInt;
		sendValue = CDTables.rootJson["tables"]["user"]["history"]["saintLeage"]["stat"]["hp"].AsInt;
		sendFloat = CDTables.rootJson["tables"]["user"]["history"]["saintLeage"]["stat"]["critical"].AsFloat;
		sendFloat = CDTables.rootJson["tables"]["user"]["history"]["saintLeage"]["stat"]["attackSpeed"].AsFloat;
		sendFloat = CDTables.rootJson["tables"]["user"]["history"]["saintLeage"]["stat"]["skillDamage"].AsFloat;
		sendFloat = CDTables.rootJson["tables"]["user"]["history"]["saintLeage"]["stat"]["skillChance"].AsFloat;


		if (!CDTables.rootJson["tables"]["user"]["history"]["saintLeage"]["nickNameCreate"].AsBool) {
			CDTables.rootJson["tables"]["user"]["nickname"] = string.Empty;
			CDTables.rootJson["tables"]["user"]["history"]["saintLeage"]["saintEquipPrefab"] = string.Empty;
			CDTables.rootJson["tables"]["user"]["history"]["saintLeage"]["score"].AsInt = 1000;
			CDTables.rootJson["tables"]["user"]["history"]["saintLeage"]["enterTicket"].AsInt = 6;
		}

		#region 2017.05.03 원스토어 서버시간 때문에 하루종일 쿼스트보상 받지 못하는 현상때문에 4J x 8H 임시방편
		if (globalGameData.madIapStoreType == StoreType.ONESTORE && !CDTables.rootJson["tables"]["user"]["history"]["onstoreUtcTimeErrorCheck"].AsBool) {
			CDTables.rootJson["tables"]["user"]["history"]["onstoreUtcTimeErrorCheck"].AsBool = true;
			int timeShift = 9 * 60 * 60;
			int shiftedTime;
			// A save with no stone defence or smuggler shop yet gets them whole from their setup below.
			if (CDTables.rootJson["tables"]["user"]["history"]["stoneDefence"] != null) {
				shiftedTime = CDTables.rootJson["tables"]["user"]["history"]["stoneDefence"]["stoneSummonTime"].AsInt - timeShift;
				CDTables.rootJson["tables"]["user"]["history"]["stoneDefence"]["stoneSummonTime"].AsInt = shiftedTime;
			}
			if (CDTables.rootJson["tables"]["user"]["history"]["smugglerShop"] != null) {
				shiftedTime = CDTables.rootJson["tables"]["user"]["history"]["smugglerShop"]["shopUpdateEndTime"].AsInt - timeShift;
				CDTables.rootJson["tables"]["user"]["history"]["smugglerShop"]["shopUpdateEndTime"].AsInt = shiftedTime;
			}
			shiftedTime = CDTables.rootJson["tables"]["user"]["fellowInfo"]["shopUpdateEndTime"].AsInt - timeShift;
			CDTables.rootJson["tables"]["user"]["fellowInfo"]["shopUpdateEndTime"].AsInt = shiftedTime;
		}
		#endregion

		#region 2017.02.16 버전 변경시 값 변경
		sendResult = CDTables.rootJson["tables"]["user"]["history"]["fellowUpgradeErrorResult"].AsBool;
		string clientVer = globalGameData.clientType + "ver " + globalGameData.clientVer + "(" + globalGameData.clientVerNum + ")";
		CDTables.rootJson["tables"]["user"]["history"]["clientVer"] = clientVer;
		#endregion
		#region 2017.02.16 페이스북 연동 보상
		if (!CDTables.rootJson["tables"]["user"]["history"]["faceBookLink"].AsBool) {
			var gobj = GameObject.Find ("/root/UI Root/uiCamera/main/topUi/cashFaceBook");
			if (globalGameData.gameLanguageType == globalGameData.languageType.cn) {
				gobj.SetActive(false);
			} else {
				gobj.SetActive(true);
			}
		} else {
			var gobj = GameObject.Find ("/root/UI Root/uiCamera/main/topUi/cashFaceBook");
			gobj.SetActive(false);
		}
		#endregion

		#region 2017.02.18 프리미엄 단행본 던전 구입 보상 지급
		if (!CDTables.rootJson["tables"]["user"]["history"]["iapDungeonOpenResult"].AsBool) {
			CDTables.rootJson["tables"]["user"]["history"]["iapDungeonOpenResult"].AsBool = true;

			#region indieBook, driftingBook 처리 부분
			int sendCash = 0;
			int sendMileage = 0;
			if (CDTables.rootJson["tables"]["user"]["iapBuy"]["indieBook"].AsInt == 1) {
				sendCash += 300;
				sendMileage += 300;
				payRise(globalGameData.payType.cash, 300);
				payRise(globalGameData.payType.mileage, 300);
			}
			if (CDTables.rootJson["tables"]["user"]["iapBuy"]["driftingBook"].AsInt == 1) {
				sendCash += 300;
				sendMileage += 300;
				payRise(globalGameData.payType.cash, 300);
				payRise(globalGameData.payType.mileage, 300);
			}
			if (sendCash > 0) {
				resolutionelusPortrait = false;
				string goodsString = string.Format("단행본 던전 구입 보상으로 {0}보석, {1}물의결정을 받았습니다.", sendCash, sendMileage);
				loadNoticePopupPrefab(goodsString);
			}
			#endregion
		}
		#endregion

		#region 2017.02.26 그랜드만렙 단행본 클리어 보상 지급(애니멀 텐츠 결과 전체 부스트 중복지급 에러가 있어서 원래 지급해야하는 유저도 누락될수있어서 Error 체크로 보상지급)
		if (!CDTables.rootJson["tables"]["user"]["history"]["fellowUpgradeErrorResult"].AsBool) {
			CDTables.rootJson["tables"]["user"]["history"]["fellowUpgradeErrorResult"].AsBool = true;
			
			string key = "/DB/tables/user/fellowInfo/fellowList";
			var node = CDTables.instance.GetData(key.Substring(4));
			JSONArray jsArray = node.AsArray;
			int upgradeValue = 0;
			string prefabName;
			for (int i = 0; i < node.Count; i++) {
				prefabName = jsArray[i]["prefab"].Value;
				upgradeValue = jsArray[i]["upgradeValue"].AsInt;
				if (upgradeValue >= 30) {
					if (
						prefabName.Equals("enemy7") || 
						prefabName.Equals("enemy8") ||
						prefabName.Equals("enemy9") ||
						prefabName.Equals("enemy10") ||
						prefabName.Equals("enemy11") ||
						prefabName.Equals("enemy12") ||
						prefabName.Equals("boss30") ||
						prefabName.Equals("boss31") ||
						prefabName.Equals("boss32") ||
						prefabName.Equals("boss33") ||
						prefabName.Equals("boss34") ||
						prefabName.Equals("boss35") ||
						prefabName.Equals("boss36") ||
						prefabName.Equals("boss37") ||
						prefabName.Equals("boss38") ||
						prefabName.Equals("boss39")
						) {
						payRise(globalGameData.payType.cash, 1000);
						resolutionelusPortrait = false;
						loadNoticePopupPrefab("단행본 던전 보상으로 1000보석 받았습니다.");
						break;
					}
				}
			}
		}
		#endregion

		#region 2017.02.26 스톤 디펜스 초기화
		var stoneDefenceNode = CDTables.rootJson["tables"]["user"]["history"]["stoneDefence"];
		if (stoneDefenceNode == null) {
			string key = "/DB/tables/user/history";
			var node = CDTables.instance.GetData(key.Substring(4));
			JSONClass stoneDefence = new JSONClass();
			stoneDefence["bestStage"].AsInt = 0;
			stoneDefence["currentEnterCount"].AsInt = 0;
			stoneDefence["freeEnterCount"].AsInt = 3;
			stoneDefence["lastInitTimeDay"].AsInt = 0;
			stoneDefence["InitDungeon"].AsInt = 0;
			stoneDefence["currentStage"].AsInt = 0;
			stoneDefence["currentStoneSlot"].AsInt = 5;
			stoneDefence["maxStoneSlot"].AsInt = 5;
			stoneDefence["stoneSummonTime"].AsInt = 0;
			JSONArray stoneArray = new JSONArray();
			JSONArray compomentArray = new JSONArray();
			for (int i = 0; i < 20; i++) {
				compomentArray[i].AsInt = 0;
			}
			stoneDefence.Add("stoneList", stoneArray);
			stoneDefence.Add("stoneCompomentList", compomentArray);
			node.Add("stoneDefence", stoneDefence);
		}
		#endregion

		#region 2017.02.26 스톤 디펜스 에러로 땅의 의서 8부터 2개의 의서 다른 부품 체크하여 첫번째 것은 8로 놔두고 2개이상일 경우 0으로 초기화
		if (!CDTables.rootJson["tables"]["user"]["history"]["stoneDefenceErrorResult"].AsBool) {
			CDTables.rootJson["tables"]["user"]["history"]["stoneDefenceErrorResult"].AsBool = true;
			JSONArray compomentList = CDTables.rootJson["tables"]["user"]["history"]["stoneDefence"]["stoneCompomentList"].AsArray;
			bool firstFound = false;
			for (int i = 0; i < 20; i++) {
				if (compomentList[i].AsInt >= 8) {
					if (!firstFound) {
						firstFound = true;
						compomentList[i].AsInt = 8;
					} else {
						compomentList[i].AsInt = 0;
					}
				}
			}
		}
		#endregion

		#region 2017.03.28 밀수상인의 상점(1) 많은 데이터 최초 전체 업데이트시 에러에 대한 처리
		var smugglerNode = CDTables.rootJson["tables"]["user"]["history"]["smugglerShop"];
		if (smugglerNode == null) {
			string key = "/DB/tables/user/history";
			var node = CDTables.instance.GetData(key.Substring(4));
			JSONClass shopClass = new JSONClass();
			shopClass["shopUpdateTime"].AsInt = 21600;
			shopClass["shopUpdateEndTime"] = (21600 + LOCAL_SECOND).ToString();
			JSONClass listClass = null;
			JSONArray listArray = new JSONArray();
			for (int i = 0; i < 6; i++) {
				listClass = new JSONClass();
				listClass["type"].AsInt = 0;
				listClass["payType"].AsInt = 0;
				listClass["payValue"].AsInt = 0;
				listClass["relicIndex"].AsInt = 0;
				listClass["relicIcon"] = " ";
				listClass["relicName"] = " ";
				listClass["prefab"] = " ";
				listClass["buy"].AsBool = false;
				listClass["buyValue"].AsInt = 0;
				listArray.Add(listClass);
			}
			shopClass.Add("smugglerShopList", listArray);
			node.Add("smugglerShop", shopClass);
			setSmugglerShopUpdate(0);
		}
		#endregion
	}

	private void saintDungeonKeyNameCheck() {
		string key = "/DB/tables/user/cartoonSaintDungeon";
		var node = CDTables.instance.GetData(key.Substring(4));
		JSONClass dungeonClass = node.AsObject;
		string keyName;
		for (int i = 0; i < dungeonClass.Count; i++) {
			keyName = dungeonClass.GetKey(i);
			if (keyName == "temp") {
				continue;
			}
			dungeonClass[keyName]["name"] = keyName;
		}
	}
	#endregion
	private string relicIndex;
	private Vector3 feverIconPos;
	
	#region Database
	public JSONArray devnoteArray;
	#endregion

	#region 2016.12.29 해상도
	public bool resolutionelusPortrait;
	public bool resolutionelusSwitch;
	public float offsetY;
	#endregion
	#region 2017.01.02 gargoyle 데미지 조정용 숨겨진 변수
	public float gargoyleDamagePer;
	#endregion
	#region 2017.04.03 신석장착씬으로 넘어갈때 신석도 같이 넘어감
	private bool stoneCompmentLock;
	#endregion

	#region 2017.07.16 freeCash 소켇 통신 에러시 한번 다시 체크
	private bool noConnectResultCheck;
	#endregion


	private List<fellowSortInfo> fellowSortList = new List<fellowSortInfo>();
	private int fellowSortState;
	public List<relicSortInfo> relicSortList = new List<relicSortInfo>();
	public int relicSortState;
	#region 2017.02.07 스태미나 용 변수
	private int maxStage;
	int utcTime;
	#endregion

	#region 2017.02.24 loading Control
	private int loadingTimeout;
	private string _runNotYetConsumeId;
	#endregion

	#region 2017.03.15 치트버전 스톤슬롯 횟수 저장
	public int fellowZenCount;
	public int monsterZenCount;
	#endregion
	#region 2017.03.17 신석 장착 배경 분위기
	private float fellowZenTime;
	#endregion

	UnityEngine.Coroutine _createBossMonsterCoroutine;
	UnityEngine.Coroutine _createEnemyMonsterCoroutine;

	private void gameEventCheck () {
		globalGameData.gameEventType = globalGameData.eventType.none;
		int nowTime = DateTime.Now.Year * 1000000 + DateTime.Now.Month * 10000 + DateTime.Now.Day * 100 + DateTime.Now.Hour;
		if (2017102514 < nowTime && nowTime < 2017111000) {
			globalGameData.gameEventType = globalGameData.eventType.halloween2017;       //할로윈 기간 : 2017년 10월 25일 15시 ~ 2017년 11월 9일 23시 59분 59초

		}
		if (2017112314 < nowTime && nowTime < 2017121200) {
			globalGameData.gameEventType = globalGameData.eventType.firstSnow2017;       //첫눈 기간 : 2017년 11월 23일 15시 ~ 2017년 12월 11일 23시 59분 59초
		}
		if (2017122114 < nowTime && nowTime < 2018011100) {               
			globalGameData.gameEventType = globalGameData.eventType.christmas2017;       //성탄제 기간 : 2017년 12월 21일 15시 ~ 2018년 1월 10일 23시 59분 59초
		}
		if (2018010100 < nowTime && nowTime < 2018011100 //	2018.01.01 ~ 01.10
			|| 2018020100 < nowTime && nowTime < 2018021100 // 2018.02.01 ~ 02.10	
			|| 2018030100 < nowTime && nowTime < 2018031100  // 2018.03.01 ~ 03.10
			|| 2018040100 < nowTime && nowTime < 2018041100  // 2018.04.01 ~ 04.10
			|| 2018050100 < nowTime && nowTime < 2018051100  // 2018.05.01 ~ 05.10
			|| 2018060100 < nowTime && nowTime < 2018061100  // 2018.06.01 ~ 06.10
			|| 2018070100 < nowTime && nowTime < 2018071100  // 2018.07.01 ~ 07.10
			|| 2018080100 < nowTime && nowTime < 2018081100  // 2018.08.01 ~ 08.10
			|| 2018090100 < nowTime && nowTime < 2018091100  // 2018.09.01 ~ 09.10
			|| 2018100100 < nowTime && nowTime < 2018101100  // 2018.10.01 ~ 10.10
			|| 2018110100 < nowTime && nowTime < 2018111100  // 2018.11.01 ~ 11.10
			|| 2018120100 < nowTime && nowTime < 2018121100  // 2018.12.01 ~ 12.10
			) {              
			globalGameData.gameEventType = globalGameData.eventType.event2018;       // 매월 1~10일 기간에는 이벤트
		}
		if (globalGameData.gameEventType == globalGameData.eventType.none) {
			GameObject gobj = GameObject.Find("/root/UI Root/uiCamera/main/ui/relicPanel/eventPay/icon");
			if (gobj) {
				UISprite sp = gobj.GetComponent<UISprite>();
				sp.color = Color.gray;
			}
		}
	}
	#region 2017.06.12 데이타 저장 시스템 작동 불능 추적 대책
	public UnityEngine.Coroutine startWarningBgCoroutine;
	#endregion

	#region 가고일 스킬 변경
	public UnityEngine.Coroutine enemyGargoyleSkillStartCoroutine;
	public UnityEngine.Coroutine skillStartCoroutine;

	#endregion

	public Coroutine openingCoroutine;
}
