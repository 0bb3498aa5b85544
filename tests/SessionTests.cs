using System.Linq;
using DMSimpleJSON;
using UnityEngine;
using Xunit;

/// <summary>gameMgr.cs, gameMgr.Lifecycle and gameMgr.SaintDungeonAndTimers: the session's start, its one-off repairs, the timers,
/// the connect reward, the shop rows, the fellows and the dungeons, through the game scene.</summary>
public class SessionTests : GameSceneTest
{
	const string shop = "/root/UI Root/uiCamera/main/ui/shopPanel/shopScroll/";

	static string Notice() { return Run("label noticePopup/comment"); }

	[Fact]
	public void TheStartPaysEachOneOffGrantOnce()
	{
		Returning(0);
		User["bestStage"] = "600";
		User["cartoonNormalDungeon"]["animalDungeon"]["thisPackageBuy"].AsBool = true;
		User["iapBuy"]["indieBook"].AsInt = 1;
		User["fellowInfo"]["fellowList"] = JSON.Parse("[{\"prefab\": \"enemy1\", \"upgradeValue\": 40}, {\"prefab\": \"boss34\", \"upgradeValue\": 30}]");
		StartGame();
		// Best stage 600: 500 + 2 a stage past 500; the animal dungeon 300; the indie book 300 gems and
		// 300 mileage; a grand-max fellow of the list 1000.
		Assert.Equal(700 + 300 + 300 + 1000, User["cash"].AsInt);
		Assert.Equal("300", Run("db tables/user/mileage"));

		User["history"]["firstStart"].AsInt = 1;
		StartGame();
		Assert.Equal(2300, User["cash"].AsInt);

		// A best stage up to 500 pays a gem a stage.
		Returning(0);
		User["history"]["bestStageCash"].AsBool = false;
		User["bestStage"] = "20";
		StartGame();
		Assert.Equal(20, User["cash"].AsInt);
	}

	[Fact]
	public void TheStartRepairsTheSave()
	{
		Returning(0);
		JSONNode history = User["history"];
		User["fellowInfo"]["fellowList"] = JSON.Parse("[{\"prefab\": \"enemy1\", \"grade\": 0}, {\"prefab\": \"\", \"level\": 3}, {\"prefab\": \"boss1\", \"grade\": 9}]");
		User["cartoonSaintDungeon"] = JSON.Parse("{\"indieDungeon\": {\"name\": \"x\"}, \"temp\": {\"name\": \"t\"}}");
		history.Remove("stoneDefence");
		history["saintLeage"]["score"].AsInt = 5;
		User["nickname"] = "old";
		StartGame();
		// The fellow without a prefab is dropped and kept aside; a grade below the table's is raised.
		JSONNode fellows = User["fellowInfo"]["fellowList"];
		Assert.Equal(new[] { "enemy1 1", "boss1 9" }, Enumerable.Range(0, fellows.Count).Select(i => fellows[i]["prefab"].Value + " " + fellows[i]["grade"].Value));
		Assert.Equal("3", history["fellowListDel"][0]["level"].Value);
		Assert.Equal("indieDungeon", User["cartoonSaintDungeon"]["indieDungeon"]["name"].Value);
		Assert.Equal("t", User["cartoonSaintDungeon"]["temp"]["name"].Value);
		// A player with no league nickname starts the league afresh.
		Assert.Equal(new[] { "", "1000", "6" }, new[] { User["nickname"].Value, history["saintLeage"]["score"].Value, history["saintLeage"]["enterTicket"].Value });
		// The stone defence and the smuggler's shop are created, the shop's six rows filled.
		Assert.Equal(5, history["stoneDefence"]["maxStoneSlot"].AsInt);
		Assert.Equal(20, history["stoneDefence"]["stoneCompomentList"].Count);
		Assert.Equal(6, history["smugglerShop"]["smugglerShopList"].Count);
		Assert.Equal(300, history["smugglerShop"]["smugglerShopList"][0]["buyValue"].AsInt);
		Assert.Equal(1, history["smugglerShop"]["smugglerShopList"][5]["type"].AsInt);

		// The stone parts: the first at 8 or above is held at 8, any later one is cleared, once.
		Returning(0);
		history["stoneDefenceErrorResult"].AsBool = false;
		history["stoneDefence"]["stoneCompomentList"] = JSON.Parse("[1, 9, 8, 3, 12]");
		StartGame();
		Assert.Equal(new[] { 1, 8, 0, 3, 0 }, Enumerable.Range(0, 5).Select(i => history["stoneDefence"]["stoneCompomentList"][i].AsInt));
		history["stoneDefence"]["stoneCompomentList"][2].AsInt = 9;
		StartGame();
		Assert.Equal(9, history["stoneDefence"]["stoneCompomentList"][2].AsInt);
		Assert.Equal("true", Run("active /root/UI Root/uiCamera/main/topUi/cashFaceBook"));
		Assert.Equal(globalGameData.clientType + "ver " + globalGameData.clientVer + "(" + globalGameData.clientVerNum + ")", history["clientVer"].Value);

		// On ONESTORE the store's timers are moved back 9 hours, once; a linked player has no
		// facebook gift to see.
		history["faceBookLink"].AsBool = true;
		history["stoneDefence"]["stoneSummonTime"].AsInt = history["smugglerShop"]["shopUpdateEndTime"].AsInt = User["fellowInfo"]["shopUpdateEndTime"].AsInt = 100000;
		try
		{
			globalGameData.madIapStoreType = MadIAP.StoreType.ONESTORE;
			StartGame();
			StartGame();
		}
		finally
		{
			globalGameData.madIapStoreType = MadIAP.StoreType.GOOGLE;
		}
		Assert.Equal(new[] { 67600, 67600, 67600 }, new[] { history["stoneDefence"]["stoneSummonTime"].AsInt, history["smugglerShop"]["shopUpdateEndTime"].AsInt, User["fellowInfo"]["shopUpdateEndTime"].AsInt });
		Assert.Equal("false", Run("active /root/UI Root/uiCamera/main/topUi/cashFaceBook"));
	}

	[Fact]
	public void TheDailyResetAndTheHotTimeGift()
	{
		int today = System.DateTime.Now.Year * 10000 + System.DateTime.Now.Month * 100 + System.DateTime.Now.Day;
		Returning(0);
		User["dayConnect"].AsInt = 2;
		User["dayConnectCoolTime"].AsInt = 30;
		User["dayConnectLastInitTimeDay"].AsInt = 20000101;
		User["hotTime2"].AsInt = 1;
		User["hotTimeLastInitTimeDay"].AsInt = 20000101;
		User["dungeon"]["currentEnterCount"].AsInt = 2;
		User["dungeon"]["lastInitTimeDay"].AsInt = 20000101;
		// Connected at 12:05 (UTC) of a day: the first hot time's gift.
		User["lastConnectTime"].AsInt = 20000 * 86400 + 43500;
		StartGame();
		Assert.Equal(new[] { 0, 0, today }, new[] { User["dayConnect"].AsInt, User["dayConnectCoolTime"].AsInt, User["dayConnectLastInitTimeDay"].AsInt });
		Assert.Equal(new[] { 0, today }, new[] { User["dungeon"]["currentEnterCount"].AsInt, User["dungeon"]["lastInitTimeDay"].AsInt });
		Assert.Equal(new[] { 1, 0, 0 }, new[] { User["hotTime1"].AsInt, User["hotTime2"].AsInt, User["hotTime3"].AsInt });
		Assert.Equal(10, User["cash"].AsInt);
		Assert.Equal(string.Format(stringMgr.instance.getJsonToStringData("hotTimeRewardStr"), 10), Notice());
		// Taken once a day: the check every 180 s pays again only in another hot time.
		Run("send /root/gameMgr hotTimeCheck");
		Assert.Equal(10, User["cash"].AsInt);
		User["lastConnectTime"].AsInt = 20000 * 86400 + 79200;
		Run("send /root/gameMgr hotTimeCheck");
		Assert.Equal(20, User["cash"].AsInt);
		Assert.Equal(1, User["hotTime3"].AsInt);

		// Later the same day nothing is reset.
		User["dayConnect"].AsInt = 1;
		User["dungeon"]["currentEnterCount"].AsInt = 1;
		User["lastConnectTime"].AsInt = 20000 * 86400 + 100;
		StartGame();
		Assert.Equal(new[] { 1, 1, 1 }, new[] { User["dayConnect"].AsInt, User["hotTime1"].AsInt, User["dungeon"]["currentEnterCount"].AsInt });
	}

	[Fact]
	public void TheOfflineResultOpensOncePerResume()
	{
		Returning(0);
		User["bestStage"] = "5";
		User["resultTime"].AsInt = 3600;
		User["lastConnectTime"].AsInt = 12345678;
		StartGame();
		Assert.NotNull(EngineLoop.Find("notConnectResultPopup", false));
		Object.DestroyImmediate(EngineLoop.Find("notConnectResultPopup", false));
		Run("send /root/gameMgr noConnectResult");
		Assert.Null(EngineLoop.Find("notConnectResultPopup", false));
		// A pause keeps the time it began; the resume asks the server, which opens the result again.
		Run("send /root/gameMgr OnApplicationPause true");
		Assert.Equal(12345678, User["noConnectTime"].AsInt);
		Run("send /root/gameMgr OnApplicationPause false");
		FramesUntil(() => EngineLoop.Find("notConnectResultPopup", false) != null);
		Assert.True(User["resultTime"].AsInt > 1000000000);

		// Ten minutes or less offline shows nothing.
		Returning(0);
		User["resultTime"].AsInt = 600;
		StartGame();
		Assert.Null(EngineLoop.Find("notConnectResultPopup", false));
		// A passed event window greys the event pay icon.
		Assert.Equal(globalGameData.eventType.none, globalGameData.gameEventType);
		Assert.Equal(Color.gray, GameObject.Find("/root/UI Root/uiCamera/main/ui/relicPanel/eventPay/icon").GetComponent<UISprite>().color);
	}

	[Fact]
	public void TheMailboxIsFetchedTwoSecondsIntoTheStartAndEachItemPays()
	{
		Returning(0);
		System.IO.Directory.CreateDirectory(GameServerUsers.folder);
		System.IO.File.WriteAllText(GameServerUsers.mailboxFile, "{\"\": ["
			+ "{\"message\": \"gift\", \"coupon\": false, \"item\": {\"payType\": 3, \"payValue\": 40, \"statPoint\": 2, \"relic\": 3, \"cfBoost\": 5, \"fellowName\": \"enemy2\"}},"
			+ "{\"message\": \"saintLeageReward\", \"coupon\": false, \"item\": {\"cash\": 50, \"relic\": [4]}},"
			+ "{\"message\": \"coupon\", \"coupon\": true, \"item\": {\"gameSpeed\": 100, \"fellowName\": \"enemy3\"}}]}");
		int boosts = User["cfBoostCount"].AsInt;
		StartGame();
		Run("frames 50");
		Assert.Equal(0, User["cash"].AsInt);
		FramesUntil(() => User["cash"].AsInt == 50);
		Assert.Equal(new[] { 40, 2, boosts + 5 }, new[] { User["mileage"].AsInt, User["player"]["currentStatPoint"].AsInt, User["cfBoostCount"].AsInt });
		// The mail's relic number counts from 1; the league's from 0.
		Assert.Equal(new[] { "2", "4" }, ((JSONClass)User["relic"]).Dict.Select(d => d.Key).OrderBy(k => k));
		Assert.Equal("enemy2", User["fellowInfo"]["fellowList"][0]["prefab"].Value);
		// A coupon's fellow is announced by name instead of a mail popup; its speed-up runs.
		Assert.Equal("해골 병사" + Str("fellowTakeMsg"), Run("label /root/UI Root/uiCamera/fellowTakeMessage/msgLabel"));
		Assert.Equal("enemy3", User["fellowInfo"]["fellowList"][1]["prefab"].Value);
		Assert.Equal(100, User["speedTime"].AsInt);
		Assert.Equal("4", CDTables.rootJson["SaintLeageSeasonReward"]["relic"][0].Value);
		Assert.Equal("gift", Run("label mailPopup(Clone)/comment"));
	}

	static string Str(string key) { return stringMgr.instance.getJsonToStringData(key); }

	[Fact]
	public void TheShopRowsShowTheirOffersAndTheirButtonsBuy()
	{
		Returning(0);
		User["iapBuy"]["package1"].AsInt = 1;
		User["iapTotalPrice"].AsInt = 5000;
		User["player"]["autoTimeLv"].AsInt = 2;
		StartGame();
		// The auto-time upgrade: level 3 next, 60 s a level over 300, for 50 gems.
		Assert.Equal(string.Format(Str("autoGameTitle"), 3, 60), Run("label " + shop + "shop3/title"));
		Assert.Equal(Str("autoGameComment") + "420" + Str("sec"), Run("label " + shop + "shop3/comment"));
		Assert.Equal("50", Run("label " + shop + "shop3/btn/value"));
		Assert.Equal(Str("viewBtn"), Run("label " + shop + "shop4/btn/value"));
		Assert.Equal("00_Beginner", GameObject.Find(shop + "shop5/shopIcon").GetComponent<UISprite>().spriteName);
		// A pack bought once is sold out; a buyer no longer sees the gem rows' first-buy comment.
		Assert.Equal(new[] { "true", "false", "false" }, new[] { Run("active " + shop + "shop5/soltBtn"), Run("active " + shop + "shop6/soltBtn"), Run("active " + shop + "shop8/comment") });
		Run("send " + shop + "shop8/btn OnClick");
		Assert.Equal(Str("iapFail"), Run("label /root/UI Root/uiCamera/systemMessage/systemMsgLabel"));

		// The server's store failure turns every row off.
		CDTables.rootJson["IAPFail"].AsBool = true;
		Run("send /root/gameMgr iapInitialize");
		Assert.False(GameObject.Find(shop + "shop8/btn").GetComponent<UIButton>().isEnabled);
		Assert.Equal(Str("iapFail1"), Run("label " + shop + "shop8/btn/value"));
		Assert.Equal(Str("iapFail2"), Run("label " + shop + "shop13/comment"));
	}

	[Fact]
	public void TheScreenTurnsBothWaysAndTheCameraZooms()
	{
		Returning(0);
		PlayerPrefs.SetInt(globalGameData.cameraSizeOption, 3);
		gameMgr mgr = StartGame();
		Assert.Equal(1.2f, mgr.cameraSize.orthographicSize, 3);
		Assert.Equal(0f, mgr.cameraSlider.value, 3);
		mgr.cameraSlider.value = 0.5f;
		Run("send /root/gameMgr changeCameraSize");
		Assert.Equal(0.7f, mgr.cameraSize.orthographicSize, 3);

		Run("send /root/gameMgr setResolutionelusPortraitBtn");
		Run("frames 1");
		Assert.False(mgr.uiCamera.activeSelf);
		Assert.True(mgr.widthUi.activeSelf);
		Assert.Equal(new[] { 1280, 720 }, new[] { Screen.width, Screen.height });
		Assert.Equal(ScreenOrientation.LandscapeLeft, Screen.orientation);
		Assert.Equal(1280, GameObject.Find("/root/game Root").GetComponent<UIRoot>().manualWidth);
		Assert.Equal(257f, mgr.offsetY);
		Assert.Equal("UI Root_width", mgr.feverBar.transform.parent.name);
		Assert.Same(GameObject.Find("/root/UI Root_width/uiCamera/main/ui/autoGameBtn/timeLabel"), mgr.autoTimeLabel.gameObject);
		Assert.Equal(Str("auto"), mgr.autoTimeLabel.text);
		Assert.Equal(Str("speed"), Run("label /root/UI Root_width/uiCamera/main/ui/speedBtn/speedLabel"));

		Run("send /root/gameMgr setResolutionelusPortraitBtn");
		Run("frames 1");
		Assert.True(mgr.uiCamera.activeSelf);
		Assert.False(mgr.widthUi.activeSelf);
		Assert.Equal(new[] { 720, 1280 }, new[] { Screen.width, Screen.height });
		Assert.Equal(ScreenOrientation.Portrait, Screen.orientation);
		Assert.Equal(720, GameObject.Find("/root/game Root").GetComponent<UIRoot>().manualWidth);
		Assert.Equal("UI Root", mgr.feverBar.transform.parent.name);
		Assert.Same(GameObject.Find("/root/UI Root/uiCamera/main/ui/autoGameBtn/timeLabel"), mgr.autoTimeLabel.gameObject);
	}

	[Fact]
	public void ChangingTheLanguageOrAnUncheckedUserGoesBackToTheTitle()
	{
		Returning(0);
		try
		{
			// A build that checks its users sends one not yet checked back to the title.
			globalGameData.oneCheck = true;
			StartGame();
			Assert.Equal("scene mainTitle", Run("scene"));
			globalGameData.oneCheck = false;
			StartGame();

			Run("send /root/gameMgr changeLanguage en");
			Assert.Equal((int)globalGameData.languageType.en, PlayerPrefs.GetInt(globalGameData.language));
			Assert.Equal("Speed", Str("speed"));
			Run("frames 1");
			Assert.Equal("scene mainTitle", Run("scene"));
		}
		finally
		{
			globalGameData.gameLanguageType = globalGameData.languageType.kr;
			globalGameData.oneCheck = false;
		}
	}

	static float Bar(string path) { return GameObject.Find(shop + path).GetComponent<UISlider>().value; }

	[Fact]
	public void TheConnectRewardCoolsDownAndMovesOnUntilTheLastIsTaken()
	{
		Returning(0);
		User["cfBoostCount"].AsInt = 2;
		gameMgr mgr = StartGame();
		Assert.Equal(2, mgr.gameCfBuf);
		Run("send /root/gameMgr connectRewardBtn");
		// A boost doubles the first reward's 10 gems and is used up by it.
		Assert.Equal(new[] { 20, 1 }, new[] { User["cash"].AsInt, User["cfBoostCount"].AsInt });
		Assert.Equal(Str("connectRewardBtn4"), Run("label " + shop + "shop1/btn/value"));
		Assert.Equal(Str("cfBoostCountText") + "1", mgr.cfBoostCountLabel.text);
		// An ad not watched to the end pays nothing.
		Run("send /root/gameMgr onShowVideoAds false");
		Assert.Equal(20, User["cash"].AsInt);
		Assert.Equal(Str("cfViewFail"), Run("label /root/UI Root/uiCamera/systemMessage/systemMsgLabel"));
		FramesUntil(() => User["dayConnectCoolTime"].AsInt == 30, 1000);
		Assert.Equal(0.5f, Bar("shop1/barBg"), 3);
		Assert.Equal("00:00:30", Run("label " + shop + "shop1/time"));
		// The count shows 0 for a second before the next reward comes.
		FramesUntil(() => User["dayConnectCoolTime"].AsInt == 0, 1000);
		Run("frames 25");
		Assert.Equal(0, User["dayConnect"].AsInt);
		FramesUntil(() => User["dayConnect"].AsInt == 1, 40);
		Assert.Equal(new[] { "2", "100", Str("connectRewardBtn1"), Str("connectRewardBtn2") },
			new[] { "valueText", "rewardValue", "btn/value", "time" }.Select(l => Run("label " + shop + "shop1/" + l)));

		// The last boost doubles the 100 mapae; then the buff is back to 1.
		JSONNode rewards = CDTables.rootJson["connectReward"]["connectReward"];
		rewards[1]["secTime"].AsInt = rewards[2]["secTime"].AsInt = 2;
		Run("send /root/gameMgr connectRewardBtn");
		Assert.Equal(200, User["mapae"].AsInt);
		Assert.Equal(new[] { 0, 1 }, new[] { User["cfBoostCount"].AsInt, mgr.gameCfBuf });
		FramesUntil(() => User["dayConnect"].AsInt == 2, 100);
		// A boost reward is not multiplied; after the last reward the button is done.
		mgr.gameCfBuf = 2;
		Run("send /root/gameMgr connectRewardBtn");
		Assert.Equal(5, User["cfBoostCount"].AsInt);
		FramesUntil(() => User["dayConnect"].AsInt == 3, 100);
		Assert.False(GameObject.Find(shop + "shop1/btn").GetComponent<UIButton>().isEnabled);
		Assert.Equal(new[] { "3", Str("connectRewardBtn3"), Str("connectRewardBtn3") },
			new[] { "valueText", "btn/value", "time" }.Select(l => Run("label " + shop + "shop1/" + l)));

		// A cool time saved running resumes at the start.
		Returning(0);
		User["dayConnect"].AsInt = 0;
		User["dayConnectCoolTime"].AsInt = 45;
		StartGame();
		Assert.Equal(0.75f, Bar("shop1/barBg"), 3);
		Assert.Equal(Str("connectRewardBtn4"), Run("label " + shop + "shop1/btn/value"));
		FramesUntil(() => User["dayConnect"].AsInt == 1, 1500);
	}

	[Fact]
	public void TheBoostIsBoughtForAHundredGemsOnlyWhenConfirmed()
	{
		Returning(150);
		StartGame();
		Run("send /root/gameMgr connectRewardBuyBtn");
		Assert.Equal(string.Format(Str("cashUseMessageBox"), 100), Notice());
		Run("send noticePopup closeBtn");
		Assert.Equal(150, User["cash"].AsInt);
		Run("send /root/gameMgr connectRewardBuyBtn");
		Run("send noticePopup okBtn");
		Assert.Equal(50, User["cash"].AsInt);
		Assert.Equal(globalGameData.cfBoostCount, User["cfBoostCount"].AsInt);
	}

	[Fact]
	public void TheSpeedAndAutoTimersRunOutIntoTheirCoolDowns()
	{
		Returning(0);
		User["speedTime"].AsInt = 2;
		User["autoTime"].AsInt = 10;
		JSONNode times = CDTables.rootJson["playData"]["time"];
		times["speedTimeDelay"].AsInt = times["autoTimeDelay"].AsInt = 2;
		gameMgr mgr = StartGame();
		Assert.Equal(new[] { "00:02", "00:10" }, new[] { mgr.gameSpeedLabel.text, mgr.autoTimeLabel.text });
		Assert.Equal(2f, mgr.gameSpeed);
		Assert.True(mgr.isAutoGame);
		// The auto time runs down at the game's speed: two a second at double speed.
		Run("frames 32");
		Assert.Equal(8, User["autoTime"].AsInt);
		// Run out: the speed is back to 1 and the cool time counts down in red, then both clear.
		FramesUntil(() => User["speedTimeDelay"].AsInt == 2, 200);
		Assert.Equal(1f, mgr.gameSpeed);
		Assert.Equal(Color.red, mgr.gameSpeedLabel.color);
		FramesUntil(() => User["speedTimeDelay"].AsInt == 0 && User["speedTime"].AsInt == 0 && mgr.gameSpeedLabel.color == Color.white, 200);
		Assert.Equal(Str("speed"), mgr.gameSpeedLabel.text);
		FramesUntil(() => User["autoTimeDelay"].AsInt == 2, 400);
		Assert.False(mgr.isAutoGame);
		Assert.Equal(Color.red, mgr.autoTimeLabel.color);
		FramesUntil(() => mgr.autoTimeLabel.text == Str("auto") && User["autoTimeDelay"].AsInt == 0, 200);
		Assert.Equal(0, User["autoTime"].AsInt);

		// A cool time saved running resumes at the start.
		User["speedTimeDelay"].AsInt = 5;
		mgr = StartGame();
		Assert.Equal("00:05", mgr.gameSpeedLabel.text);
		Assert.Equal(Color.red, mgr.gameSpeedLabel.color);
	}

	static bool InPlay(string name) { return gameMgr.instance.playerPool.Any(g => g != null && g.name == name); }

	[Fact]
	public void FellowsAreTakenUpgradedAndSentToTheFight()
	{
		Returning(0);
		User["fellowInfo"]["fellowList"] = JSON.Parse("[{\"prefab\": \"enemy1\", \"level\": \"1\", \"upgradeValue\": \"0\", \"grade\": \"1\", \"combat\": \"1\"}]");
		User["fellowBook"] = JSON.Parse("[\"enemy1\"]");
		gameMgr mgr = StartGame();
		FramesUntil(() => InPlay("enemy1"), 100);

		// One already held is upgraded, which counts for the first event's mission.
		Run("send /root/gameMgr addTakeFellow enemy1");
		Assert.Equal(1, User["fellowInfo"]["fellowList"][0]["upgradeValue"].AsInt);
		Assert.Equal(1, User["eventInfo"]["eventStep0"]["fellowUpgrade"]["state"][0].AsInt);
		// A new one takes a slot, its table grade and a row 120 below the last.
		Run("send /root/gameMgr addTakeFellow enemy2");
		Run("send /root/gameMgr addTakeFellow ab");
		JSONNode info = User["fellowInfo"];
		Assert.Equal(new[] { 2, 3, 2 }, new[] { info["openSlot"].AsInt, info["openMaxSlot"].AsInt, info["fellowList"].Count });
		Assert.Equal("{\"prefab\":\"enemy2\",\"level\":\"0\",\"upgradeValue\":\"0\",\"grade\":\"1\",\"combat\":\"0\"}", info["fellowList"][1].ToString().Replace(" ", ""));
		Assert.Equal("[\"enemy1\",\"enemy2\"]", User["fellowBook"].ToString().Replace(" ", ""));
		GameObject dummy = GameObject.Find("/root/UI Root/uiCamera/main/ui/fellowPanel/fellowList/fellowScroll/fellowDummy");
		Transform row = dummy.transform.parent.Find("2");
		Assert.True(row.gameObject.activeSelf);
		Assert.Equal(dummy.transform.localPosition + new Vector3(0, -240, 0), row.localPosition);

		// Spawning stops, and starts again with the fellows reloaded.
		Run("send /root/gameMgr stopCoroutineZen");
		info["fellowList"][1]["combat"] = "1";
		Run("frames 150");
		Assert.False(InPlay("enemy2"));
		Run("send /root/gameMgr setFellowInfo");
		FramesUntil(() => InPlay("enemy2"), 100);
	}

	const string dungeons = "/root/UI Root/uiCamera/main/ui/dungeonPanel/dungeonTab/dungeonScorll/";

	[Fact]
	public void PackageDungeonsOpenWithTheirSaintAndTheFirstIsEquipped()
	{
		Returning(0);
		User["bestStage"] = "31";
		User["cartoonNormalDungeon"]["religiousBodyDungeon"]["thisPackageBuy"].AsBool = true;
		StartGame();
		// Past stage 30 the animal dungeon opens free: its saint, with the hp of its table's first row.
		JSONNode normal = User["cartoonNormalDungeon"], saint = User["cartoonSaintDungeon"];
		Assert.True(normal["animalDungeon"]["thisPackageBuy"].AsBool);
		Assert.Equal(new[] { 3, 3 }, new[] { normal["animalDungeon"]["freeEnterCount"].AsInt, normal["animalDungeon"]["hardFreeEnterCount"].AsInt });
		Assert.Equal(new[] { "boss1000", "10000", "3" }, new[] { saint["animalDungeon"]["prefab"].Value, saint["animalDungeon"]["currentHp"].Value, saint["animalDungeon"]["freeEnterCount"].Value });
		Assert.Equal("animalDungeon", User["player"]["saintEquip"].Value);
		Assert.Contains("boss1000", User["fellowBook"].ToString());
		Assert.Contains("dungeon_bar", Run("anim /root/UI Root/uiEffect"));
		Assert.Equal(new[] { "true", "false", "true", "false", "false", "true" }, new[] { "animalDungeon/openBg", "animalDungeon/closeBg", "religiousBodyDungeon/openBg", "religiousBodyDungeon/closeBg", "indieDungeon/openBg", "indieDungeon/closeBg" }.Select(p => Run("active " + dungeons + p)));
		Run("frames 40");
		Assert.Equal("no object at /root/UI Root/uiEffect", Run("active /root/UI Root/uiEffect"));

		// A second opened dungeon leaves the equipped saint as it is.
		Run("send /root/gameMgr packageDungeonOpenComplete indieDungeon");
		Assert.Equal("boss1002", saint["indieDungeon"]["prefab"].Value);
		Assert.Equal("animalDungeon", User["player"]["saintEquip"].Value);
		Assert.Equal("true", Run("active " + dungeons + "indieDungeon/openBg"));
		Run("frames 40");
		Run("send /root/gameMgr costumOpenComplete indieDungeon");
		Assert.Contains("Costume_open", Run("anim /root/UI Root/uiEffect"));
		// A dungeon entered before its pack is bought: one free entry a mode.
		Run("send /root/gameMgr packageDungeonEnterJson hsiYuChiDungeon");
		Assert.Equal(new[] { "false", "1", "1" }, new[] { normal["hsiYuChiDungeon"]["thisPackageBuy"].Value, normal["hsiYuChiDungeon"]["freeEnterCount"].Value, normal["hsiYuChiDungeon"]["hardFreeEnterCount"].Value });
	}

	[Fact]
	public void ASaintsStatsAreRaisedWithJungsuAndShown()
	{
		Returning(0);
		User["jungsu"].AsInt = 6;
		User["cartoonSaintDungeon"]["animalDungeon"]["statCritical"].AsInt = 4;
		CDTables.rootJson["selectDungeonInfo"]["name"] = "animalDungeon";
		gameMgr mgr = StartGame();
		JSONNode saint = User["cartoonSaintDungeon"]["animalDungeon"];
		mgr.upgradeSaintStat(1, false);
		mgr.upgradeSaintStat(2, true);
		Assert.Equal(new[] { 1, 5, 0 }, new[] { saint["statHp"].AsInt, saint["statDamage"].AsInt, User["jungsu"].AsInt });
		// Too little jungsu: refused with its message.
		mgr.upgradeSaintStat(3, false);
		Assert.Equal(4, saint["statCritical"].AsInt);
		Assert.Equal(Str("jungsuFail"), Run("label /root/UI Root/uiCamera/systemMessage/systemMsgLabel"));

		// Each stat is the table's base and its growth for every upgrade.
		Transform[] labels = new[] { "hp", "damage", "critical", "skill" }.Select(n => GameObject.Find("/saintStat/" + n).transform).ToArray();
		mgr.updateSaintStat("boss1000", labels[0], labels[1], labels[2], labels[3]);
		Assert.Equal(new[] { new numUnitAlphabet("5100").getAlphabetStr(), "110", "7(%)", "10(%)" }, labels.Select(t => t.GetComponent<UILabel>().text));
	}

	[Fact]
	public void TheLoadingOverlayTimesOutAndAPausePausesTheGame()
	{
		Returning(0);
		StartGame();
		try
		{
			Run("send /root/gameMgr networkLoading true");
			Assert.Equal("true", Run("active /root/loading"));
			Run("frames 170");
			Assert.Equal("true", Run("active /root/loading"));
			Run("frames 30");
			Assert.Equal("false", Run("active /root/loading"));

			// A popup or the store pauses the game and lifts the overlay.
			Run("send /root/gameMgr networkLoading true");
			IAPMgr.instance.iapPause = true;
			Run("send /root/gameMgr pauseUnity true");
			Assert.Equal(0f, Time.timeScale);
			Assert.Equal("false", Run("active /root/loading"));
			Assert.False(IAPMgr.instance.iapPause);
			Run("send /root/gameMgr pauseUnity false");
			Assert.Equal(1f, Time.timeScale);

			// Quitting keeps the loading start and the resource manager from coming back.
			Run("send /root/gameMgr OnApplicationQuit");
			Assert.True(startScene.notStart && resourceLoadMgr.notCreate);
		}
		finally
		{
			Time.timeScale = 1f;
			startScene.notStart = resourceLoadMgr.notCreate = false;
		}
	}

	[Fact]
	public void TheStageIsStartedAgainWithItsCharacters()
	{
		Returning(0);
		gameMgr mgr = StartGame();
		Run("frames 5");
		GameObject oldHero = mgr.playerPool[0];
		Assert.NotEmpty(mgr.monsterPool);
		User["currentStage"] = "2";
		Run("send /root/gameMgr stageInit");
		Assert.True(oldHero == null);
		Assert.Equal("3" + Str("zzog"), Run("label /root/UI Root/uiCamera/main/topUi/topTextBg/stageLabel"));
		FramesUntil(() => mgr.playerPool.Count > 0 && mgr.playerPool[0] != null && mgr.monsterPool.Count > 0, 100);
	}
}
