/*
 * Plays the game scene with its own Returning, which also sets gold to 1234567, and its own
 * StartGame, then checks the start state, the connect-reward buy, the event mission and supply
 * rewards, the relic cleanup, the midnight reset and a refused shop purchase. Tests that start
 * twice call CDTables.Load in between, so the second start works from freshly loaded tables.
 * Results are read from "db" paths, labels, and the active flags of scene objects.
 */
using DMSimpleJSON;
using UnityEngine;
using Xunit;

/// <summary>The game scene's start, the connect-reward buy and the event steps' refreshes.</summary>
public class GameStartTests : GameTest
{
	const string ui = "/root/UI Root/uiCamera/main/ui/";

	static JSONNode User { get { return CDTables.rootJson["tables"]["user"]; } }

	/// <summary>A returning player (the story seen) with the cash given and no one-off bonus due.</summary>
	static void Returning(int cash)
	{
		User["history"]["firstStart"].AsInt = 1;
		User["history"]["googlePlus"].AsBool = true;
		User["cash"] = cash.ToString();
		User["gold"] = "1234567";
	}

	static void StartGame()
	{
		EngineLoop.lastException = null;
		Run("scene game");
		Run("frames 1");
	}

	static bool Active(string path) { return GameObject.Find(path).activeSelf; }

	[Fact]
	public void TheSceneStartsAndShowsTheSave()
	{
		// A new player: the start pays the google-plus gift of 100 gems once.
		StartGame();
		Run("frames 60");
		Assert.Null(EngineLoop.lastException);
		Assert.Equal("100", Run("label " + ui + "userInfo/cash/cashLabel"));
		Assert.Equal("1", Run("db tables/user/history/firstStart"));

		// Reloads the tables so the second start begins from the saved data rather than the first
		// start's changes.
		CDTables.Load();
		Returning(250);
		// A stored stage of 4 shows as 5 on the stage label.
		User["currentStage"] = "4";
		StartGame();
		Run("frames 30");
		Assert.Null(EngineLoop.lastException);
		Assert.Equal("250", Run("label " + ui + "userInfo/cash/cashLabel"));
		Assert.Equal(new numUnitAlphabet("1234567").getAlphabetStr(), Run("label " + ui + "userInfo/gold/goldLabel"));
		Assert.Equal("5쪽", Run("label /root/UI Root/uiCamera/main/topUi/topTextBg/stageLabel"));
		// The hero's object is the first entry of playerPool.
		Assert.Same(gameMgr.instance.playerCharacterObj.gameObject, gameMgr.instance.playerPool[0]);
	}

	[Fact]
	public void ConnectRewardBuyPaysAHundredGemsForTheBoost()
	{
		Returning(250);
		StartGame();
		int boosts = User["cfBoostCount"].AsInt;
		// The buy costs 100 cash (250 to 150), adds cfBoostCount boosts and sets gameCfBuf.
		Run("send /root/gameMgr connectRewardBuy");
		Assert.Equal("150", Run("db tables/user/cash"));
		Assert.Equal("150", Run("label " + ui + "userInfo/cash/cashLabel"));
		Assert.Equal(boosts + globalGameData.cfBoostCount, User["cfBoostCount"].AsInt);
		Assert.Equal(globalGameData.cfBufValue, gameMgr.instance.gameCfBuf);

		// Too few gems: refused with its message, nothing moves.
		User["cash"] = "99";
		Run("send /root/gameMgr connectRewardBuy");
		Assert.Equal("99", Run("db tables/user/cash"));
		Assert.Equal(boosts + globalGameData.cfBoostCount, User["cfBoostCount"].AsInt);
		Assert.Equal(stringMgr.instance.getJsonToStringData("cashFail"), Run("label /root/UI Root/uiCamera/systemMessage/systemMsgLabel"));
	}

	[Fact]
	public void CheckAllEventEndsTheMissionStepOnlyWhenEveryMissionIsTaken()
	{
		Returning(0);
		JSONNode step0 = User["eventInfo"]["eventStep0"];
		foreach (var type in new[] { "stage", "level", "stoneDungeon", "former", "fellowUpgrade", "saintLevel", "fellowTakeGrade", "relic", "cfView" })
			step0[type]["step"].AsInt = 3;
		// cfView sits one step short, so eventStep stays 0; after the reload every mission is at
		// 3, the stored step becomes 2, step 0 is marked ended and eventMgr moves to eventStep3.
		step0["cfView"]["step"].AsInt = 2;
		StartGame();
		Assert.Equal("0", Run("db tables/user/eventInfo/eventStep"));

		CDTables.Load();
		Returning(0);
		foreach (var type in new[] { "stage", "level", "stoneDungeon", "former", "fellowUpgrade", "saintLevel", "fellowTakeGrade", "relic", "cfView" })
			User["eventInfo"]["eventStep0"][type]["step"].AsInt = 3;
		StartGame();
		Assert.Equal("2", Run("db tables/user/eventInfo/eventStep"));
		Assert.Equal("true", Run("db tables/user/eventInfo/eventStep0/end"));
		Assert.Equal(eventMgr.EEVENTSTEP.eventStep3, eventMgr.instance.currentEventStep);
	}

	[Fact]
	public void MissionRewardRefreshesItsRowAndTheLastOneEndsTheStep()
	{
		Returning(0);
		JSONNode step0 = User["eventInfo"]["eventStep0"];
		foreach (var type in new[] { "level", "stoneDungeon", "former", "fellowUpgrade", "saintLevel", "fellowTakeGrade", "relic", "cfView" })
			step0[type]["step"].AsInt = 3;
		// Stage is at step 1 with state [2, 1, 0]; the reward turns the 1 into 2 and pays 50, and
		// once the third entry is also set to 1 and taken, cash reaches 100 and the step moves on.
		step0["stage"]["step"].AsInt = 1;
		step0["stage"]["state"] = JSON.Parse("[2, 1, 0]");
		StartGame();
		Run("send /root/gameMgr loadEventPopup");
		string row = "/root/eventPopup0/panel/stage/";

		Run("send /root/gameMgr eventPopStep0Reward stage");
		Assert.Equal("50", Run("db tables/user/cash"));
		Assert.Equal("[\"2\",\"2\",\"0\"]", Run("db tables/user/eventInfo/eventStep0/stage/state").Replace(" ", ""));
		Assert.True(Active(row + "waitBtn"));
		Assert.False(Active(row + "giftBtn") || Active(row + "completeBtn"));
		Assert.Equal("0", Run("db tables/user/eventInfo/eventStep"));

		// The last mission taken: the row shows complete and the event moves on.
		step0["stage"]["state"][2].AsInt = 1;
		Run("send /root/gameMgr eventPopStep0Reward stage");
		Assert.Equal("100", Run("db tables/user/cash"));
		Assert.True(Active(row + "completeBtn"));
		Assert.False(Active(row + "waitBtn") || Active(row + "giftBtn"));
		Assert.Equal("2", Run("db tables/user/eventInfo/eventStep"));
	}

	[Fact]
	public void SupplyRewardsHalveAtTheEndAndEachIsTakenOnce()
	{
		Returning(300);
		User["mileage"] = "100";
		// Stored step 4 with the supply started and its end passed: each reward is due at half the
		// balance, 150 cash from 300 and 50 mileage from 100.
		User["eventInfo"]["eventStep"].AsInt = 4;
		User["eventInfo"]["eventStep3"]["start"].AsBool = true;
		StartGame();
		// The end time has passed: both rewards are due at half the balance.
		JSONNode step3 = User["eventInfo"]["eventStep3"];
		Assert.Equal(new[] { 1, 1, 150, 50 }, new[] { step3["mileageState"].AsInt, step3["cashState"].AsInt, step3["cash"].AsInt, step3["mileage"].AsInt });
		Run("send /root/gameMgr loadEventPopup");

		// Taking reward 0 adds 50 mileage (100 to 150); taking reward 1 adds 150 cash (300 to
		// 450), moves the stored step to 5 and ends the event.
		Run("send /root/gameMgr eventPopStep3Reward 0");
		Assert.Equal("150", Run("db tables/user/mileage"));
		Assert.True(Active("/root/eventPopup3/panel/0/completeBtn"));
		Assert.False(Active("/root/eventPopup3/panel/0/giftBtn"));
		Assert.True(Active("/root/eventPopup3/panel/1/giftBtn"));
		Assert.Equal("150", Run("label /root/eventPopup3/panel/1/value"));
		Assert.Equal("4", Run("db tables/user/eventInfo/eventStep"));

		Run("send /root/gameMgr eventPopStep3Reward 1");
		Assert.Equal("450", Run("db tables/user/cash"));
		Assert.True(Active("/root/eventPopup3/panel/1/completeBtn"));
		Assert.Equal("5", Run("db tables/user/eventInfo/eventStep"));
		Assert.Equal(eventMgr.EEVENTSTEP.endEvent, eventMgr.instance.currentEventStep);
	}

	[Fact]
	public void TheStartDropsEveryRelicKeyOutsideTheTable()
	{
		Returning(0);
		// Keys -1, -2 and 9999 fall outside the relic table and are dropped, leaving only 3.
		User["relic"] = JSON.Parse("{\"-1\": {\"lv\": 1}, \"-2\": {\"lv\": 1}, \"3\": {\"lv\": 2}, \"9999\": {\"lv\": 1}}");
		StartGame();
		Assert.Equal(new[] { "3" }, System.Linq.Enumerable.Select(((JSONClass)User["relic"]).Dict, d => d.Key));
	}

	[Fact]
	public void TheDungeonEntriesResetAtMidnightDuringPlay()
	{
		Returning(0);
		// Connected just now (no offline result to show); the start takes the connect time from
		// the server, then the clock is set to 3 s before midnight.
		int now = (int)System.DateTimeOffset.UtcNow.ToUnixTimeSeconds();
		User["lastConnectTime"].AsInt = now;
		User["dungeon"]["currentEnterCount"].AsInt = 2;
		User["dungeon"]["lastInitTimeDay"].AsInt = 99991231;
		StartGame();
		// Waits until the start has advanced lastConnectTime past now before the clock is moved.
		for (int i = 0; i < 300 && User["lastConnectTime"].AsInt < now + 1; i++) Run("frames 1");
		// 2 * 86400 - 3 = 172797, 3 s before a day boundary: after 30 frames the count is still 2,
		// and after 240 more it is reset to 0.
		User["lastConnectTime"].AsInt = 2 * 86400 - 3;
		Run("frames 30");
		Assert.Equal("2", Run("db tables/user/dungeon/currentEnterCount"));
		Run("frames 240");
		Assert.Equal("0", Run("db tables/user/dungeon/currentEnterCount"));
	}

	[Fact]
	public void AShopPurchaseEndsUnpaid()
	{
		Returning(0);
		StartGame();
		// The purchase ends unpaid: speedTime stays 0, the iapFail text is shown and the loading
		// object is hidden.
		Run("send /root/gameMgr IAPgameSpeedBtn");
		Assert.Equal("0", Run("db tables/user/speedTime"));
		Assert.Equal(stringMgr.instance.getJsonToStringData("iapFail"), Run("label /root/UI Root/uiCamera/systemMessage/systemMsgLabel"));
		Assert.False(Active("/root/loading"));
	}
}
