/*
 * Drives gameMgr's per-second clock by setting lastConnectTime and waiting frames until it ticks,
 * then checks what each tick changes: the three-minute connect note and event check, quest gold,
 * skill cooldowns, the costume and rebirth event days, and the low-battery quit. Synced waits for
 * the start's server sync to put the clock near the current time before any test moves it. Saved
 * reads the user file on disk, so a test can tell a value that was written out apart from one only
 * held in memory.
 */
using System;
using System.IO;
using System.Linq;
using DMSimpleJSON;
using UnityEngine;
using Xunit;

/// <summary>gameMgr's clocks: the game clock and what it runs, the quest income, the skill
/// cooldowns, the costume and rebirth events' days and the low-battery quit (gameMgr.CostumeAndHelpers, gameMgr.EventRewardsAndIapButtons).</summary>
public class ClockTests : GameSceneTest, System.IDisposable
{
	/// <summary>The event manager outlives the scene: the event day set here is not left to others.</summary>
	public void Dispose() { eventMgr.instance.eventStep1Day = 0; }

	/// <summary>
	/// Parses the saved user.json under persistentDataPath, not the live User node.
	/// </summary>
	static JSONNode Saved { get { return JSON.Parse(File.ReadAllText(Path.Combine(Application.persistentDataPath, "user.json")))["user"]; } }

	/// <summary>The game scene with its start's server sync answered: the clock counts from now.</summary>
	static void Synced()
	{
		// Until the sync answers, a clock value set by a test could be overwritten by the server
		// time.
		StartGame();
		FramesUntil(() => User["lastConnectTime"].AsInt >= Now - 5);
	}

	/// <summary>Sets the clock, then runs frames until it has ticked past the value set.</summary>
	static void ClockAt(int second)
	{
		User["lastConnectTime"].AsInt = second;
		// Waiting for a tick past the value makes every per-second check run once at that time.
		FramesUntil(() => User["lastConnectTime"].AsInt > second);
	}

	[Fact]
	public void TheClockCountsSecondsAndEveryThreeMinutesNotesTheConnectTimeAndChecksTheEvents()
	{
		Returning(0);
		JSONNode step0 = User["eventInfo"]["eventStep0"];
		Synced();
		// 1,800,000,000 is a multiple of 180, so the next tick lands on a three-minute boundary
		// and the one before it does not.
		int second = 180 * 10000000 - 1;
		ClockAt(second);
		Assert.Equal(second, gameMgr.instance.LOCAL_SECOND);
		Assert.Equal("", User["history"]["lastConnectTimeUser"].Value);
		// Every mission taken meanwhile: the three-minute check ends the missions' step.
		foreach (string type in new[] { "stage", "level", "stoneDungeon", "former", "fellowUpgrade", "saintLevel", "fellowTakeGrade", "relic", "cfView" })
			step0[type]["step"].AsInt = 3;
		// After the boundary tick, the test waits one tick more.
		FramesUntil(() => User["lastConnectTime"].AsInt == second + 2);
		// The note is the boundary second, 1,800,000,000, counted from the Unix epoch plus nine
		// hours and formatted by DateTime.ToString.
		Assert.Equal(new DateTime(1970, 1, 1, 9, 0, 0, DateTimeKind.Utc).AddSeconds(second + 1).ToString(), User["history"]["lastConnectTimeUser"].Value);
		// With every mission at step 3, the check moves eventStep to 2.
		Assert.Equal(2, User["eventInfo"]["eventStep"].AsInt);
	}

	[Fact]
	public void AQuestPaysItsGoldWhenItsTimeRunsOutAndStartsAgain()
	{
		Returning(0);
		User["gold"] = "0";
		// Twelve digits, so the payout shows as the gold string reaching length 12.
		User["quest"][0]["rewardGold"] = "900000000000";
		StartGame();
		// quest 0: level 1, its gold every 5 s, 0.4 a tick (the fight earns a little gold too).
		FramesUntil(() => User["quest"][0]["remainTime"].AsFloat < 0.5f);
		Assert.True(User["gold"].Value.Length < 12);
		FramesUntil(() => User["gold"].Value.Length >= 12);
		// Only the leading digits are checked, because the fight's own gold can change the low
		// digits.
		Assert.StartsWith("9000000", User["gold"].Value);
		Assert.Equal(12, User["gold"].Value.Length);
		// After paying, the quest restarts its 5-second period.
		Assert.InRange(User["quest"][0]["remainTime"].AsFloat, 4.5f, 5f);
		Assert.Equal("0", User["quest"][1]["remainTime"].Value);
	}

	[Fact]
	public void ASkillCooldownCountsDownATickEachGameSecondOverSpeedAndIsSavedWhenOver()
	{
		Returning(0);
		User["player"]["skillIceEndCollTime"] = "3";
		StartGame();
		// The cooldown has already dropped one tick by the time the scene starts.
		Assert.Equal("2", User["player"]["skillIceEndCollTime"].Value);
		FramesUntil(() => User["player"]["skillIceEndCollTime"].Value == "1");
		float tick = Time.time;
		FramesUntil(() => User["player"]["skillIceEndCollTime"].Value == "0");
		// Ticks come every 1 / gameSpeed real seconds, within one frame either way.
		Assert.InRange(Time.time - tick, 1f / gameMgr.instance.gameSpeed - 0.04f, 1f / gameMgr.instance.gameSpeed + 0.04f);
		Assert.Equal("0", Saved["player"]["skillIceEndCollTime"].Value);
		Run("frames 60");
		// Once at zero, the cooldown stays at zero.
		Assert.Equal("0", User["player"]["skillIceEndCollTime"].Value);
	}

	[Fact]
	public void TheCostumeEventCountsItsDaysTakesOffALentCostumeAndEndsAfterAWeek()
	{
		Returning(0);
		User["eventInfo"]["eventStep"].AsInt = (int)eventMgr.EEVENTSTEP.eventStep2;
		Synced();
		JSONNode step1 = User["eventInfo"]["eventStep1"];
		int now = User["lastConnectTime"].AsInt;
		// A start 86,500 seconds ago puts the event in day 1, with 86,300 seconds left, less the
		// two seconds the ticks may take.
		step1["eventStartDaySec"].AsInt = now - 86400 - 100;
		User["player"]["currentDungeonCos"].AsInt = 101;
		ClockAt(now);
		Assert.Equal(1, eventMgr.instance.eventStep1Day);
		Assert.InRange(eventMgr.instance.eventStep1remainSec, 86400 - 102, 86400 - 100);
		Assert.Equal(101, User["player"]["currentDungeonCos"].AsInt);

		// From the second day a costume not bought is taken off, once.
		step1["eventStartDaySec"].AsInt = now - 2 * 86400;
		ClockAt(now);
		Assert.Equal(2, eventMgr.instance.eventStep1Day);
		// On day 2 the lent costume 101 is taken off and cosRelease is set, so putting it back on
		// below is left alone.
		Assert.Equal(0, User["player"]["currentDungeonCos"].AsInt);
		Assert.True(step1["cosRelease"].AsBool);
		User["player"]["currentDungeonCos"].AsInt = 101;
		ClockAt(now);
		Assert.Equal(101, User["player"]["currentDungeonCos"].AsInt);

		// Seven days after the start the event ends and eventStep becomes 4.
		step1["eventStartDaySec"].AsInt = now - 7 * 86400;
		ClockAt(now);
		Assert.True(step1["end"].AsBool);
		Assert.Equal(4, User["eventInfo"]["eventStep"].AsInt);
	}

	[Fact]
	public void ARebirthCountsInTheOpenDayUpToItsLimitAndTheEventEndsAfterTheThirdDay()
	{
		Returning(0);
		User["eventInfo"]["eventStep"].AsInt = (int)eventMgr.EEVENTSTEP.eventStep3;
		Synced();
		JSONNode step2 = User["eventInfo"]["eventStep2"];
		int now = User["lastConnectTime"].AsInt;
		// Day 1 closed ten seconds ago, day 2 is open for 1,000 more seconds, and day 3 follows
		// for a day after it.
		step2["eventEndDay1Sec"].AsInt = now - 10;
		step2["eventEndDay2Sec"].AsInt = now + 1000;
		step2["eventEndDay3Sec"].AsInt = now + 1000 + 86400;
		ClockAt(now);
		for (int i = 0; i < 4; i++) Run("send /root/gameMgr eventPopStep2Reward");
		// Four rewards counted only three, and all of them on day 2, the open day.
		Assert.Equal(new[] { 0, 3, 0 }, new[] { step2["dayCount1"].AsInt, step2["dayCount2"].AsInt, step2["dayCount3"].AsInt });
		Assert.False(step2["end"].AsBool);

		// Once day 3's end has passed, the event ends and eventStep goes back to eventStep2's
		// value. Later rewards count nothing.
		ClockAt(now + 1000 + 86400 + 1);
		Assert.True(step2["end"].AsBool);
		Assert.Equal((int)eventMgr.EEVENTSTEP.eventStep2, User["eventInfo"]["eventStep"].AsInt);
		Run("send /root/gameMgr eventPopStep2Reward");
		Assert.Equal(0, step2["dayCount3"].AsInt);
	}

	[Fact]
	public void TimeTextsShowTheirLargestUnitsAndNeverANegative()
	{
		Returning(0);
		gameMgr game = StartGame();
		// 90061 is 1 d 1 h 1 m 1 s, and only the two largest units are shown. Negative values show
		// 0s.
		Assert.Equal(new[] { "1d1h", "1h2m", "2m5s", "0s" }, new[] { 90061, 3725, 125, -5 }.Select(game.getStringTime5));
		// Hours are not wrapped at 24.
		Assert.Equal(new[] { "25:01:01", "00:00:00" }, new[] { 90061, -5 }.Select(game.getStringTime3));
		// Over an hour shows whole minutes only (3725 s is 62 m). Under an hour shows mm:ss.
		Assert.Equal(new[] { "62m", "02:05" }, new[] { 3725, 125 }.Select(game.getStringTime2));
		string hour = stringMgr.instance.getJsonToStringData("hour"), min = stringMgr.instance.getJsonToStringData("min");
		Assert.Equal("1" + hour + "2" + min, game.getStringTime4(3725));
	}

	[Fact]
	public void TheLowBatteryCountdownWarnsEachSecondSavesAtTwoAndQuits()
	{
		Returning(0);
		StartGame();
		int quits = 0;
		// Quitting is sent to a counter instead, and the finally block restores the previous
		// handler.
		System.Action host = Application.quitHandler;
		Application.quitHandler = () => quits++;
		try
		{
			User["cash"] = "42";
			gameMgr.instance.StartCoroutine("gameQuitStart", 3);
			string message = string.Format(stringMgr.instance.getJsonToStringData("batteryFail"), 2);
			// The message with 2 appears when two seconds are left. By then cash 42 is already in
			// the saved file, and no quit has happened yet.
			FramesUntil(() => Run("label /root/UI Root/uiCamera/systemMessage/systemMsgLabel") == message);
			Assert.Equal(42, Saved["cash"].AsInt);
			Assert.Equal(0, quits);
			FramesUntil(() => quits == 1);
		}
		finally
		{
			Application.quitHandler = host;
		}
	}
}
