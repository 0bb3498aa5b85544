/*
 * Starts the game scene for a returning player and checks what the game shows, by sending the
 * scene's own events and reading labels, active flags and the tables. Returned sets the story step
 * to 3 before StartGame. Dispose resets eventStep1Day on the shared eventMgr so a countdown set
 * here does not carry into the next test.
 */
using DMSimpleJSON;
using UnityEngine;
using Xunit;

/// <summary>The hero's level, the relic cap, the event countdown, the exp-bar label and the
/// equip table, each through the path the game takes.</summary>
public class LevelAndLabelTests : GameSceneTest, System.IDisposable
{
	public void Dispose() { eventMgr.instance.eventStep1Day = 0; }

	static gameMgr Returned()
	{
		Returning(0);
		User["history"]["storyStep"].AsInt = 3;
		return StartGame();
	}

	[Fact]
	public void TheHeroStandsAtItsLevelOnThePanel()
	{
		// player row: hp 1000 + 100 a level, damage 500 + 50 a level.
		User["player"]["lv"] = "3";
		gameMgr m = Returned();
		Run("frames 1");
		// Level 3 gives 1000 + 3·100 = 1300 hp and 500 + 3·50 = 650 damage; the panel shows each
		// through numUnitAlphabet, hp as current/total.
		Assert.Equal("1300", m.playerCharacterObj._characterCtrl._totalHp.getNumToString());
		Assert.Equal(new numUnitAlphabet("1300").getAlphabetStr() + "/" + new numUnitAlphabet("1300").getAlphabetStr(), m.playerHpText.text);
		Assert.Equal(new numUnitAlphabet("650").getAlphabetStr(), m.playerDamageText.text);
	}

	[Fact]
	public void TheRelicListShowsTheRaisedCapOnTheFillThatRaisesIt()
	{
		// Relic 2's table cap is 10; the save still holds 5.
		User["relic"]["2"] = JSON.Parse("{\"lv\": 7, \"maxLevel\": 5}");
		Returned();
		Run("send /root/gameMgr relicInit");
		const string row = "/root/UI Root/uiCamera/main/ui/relicPanel/relicScorll/2/";
		// The fill raises the saved cap from 5 to the table's 10, so level 7 is below it: the
		// label reads 7/10 and the level-up button shows instead of the max one.
		Assert.Equal("Lv 7/10", Run("label " + row + "lv"));
		Assert.Equal("10", Run("db tables/user/relic/2/maxLevel"));
		Assert.Equal("false", Run("active " + row + "maxBtn"));
		Assert.Equal("true", Run("active " + row + "btn"));
	}

	[Fact]
	public void TheOpenEventPopupShowsTheCostumeEventsRemainingTime()
	{
		Returning(0);
		User["history"]["storyStep"].AsInt = 3;
		User["eventInfo"]["eventStep"].AsInt = (int)eventMgr.EEVENTSTEP.eventStep2;
		StartGame();
		FramesUntil(() => User["lastConnectTime"].AsInt >= Now - 5);
		// The start is set only once the connect time has been written, 100 s before it; the hours
		// part of the remaining time is then expected from 20 to 23.
		User["eventInfo"]["eventStep1"]["eventStartDaySec"].AsInt = User["lastConnectTime"].AsInt - 100;
		Run("send /root/gameMgr loadEventPopup");
		Run("frames 31");
		string text = Run("label /root/eventPopup1/remainTime");
		Assert.StartsWith(stringMgr.instance.getJsonToStringData("remainTime") + ":", text);
		Assert.Matches(@":2[0-3]:\d\d:\d\d$", text);
	}

	[Fact]
	public void TheExpBarFromATableWritesItsLabelWithinTheNewTotalsLevel()
	{
		CDTables.rootJson["expTable"] = JSON.Parse("{\"0\": 100, \"1\": 250}");
		CDTables.rootJson["from"] = "120";
		CDTables.rootJson["to"] = "180";
		Run("action NguiSlidersFromTable progress=/ui/bar label=/ui/text fromJs=/DB/from toJs=/DB/to tableJs=/DB/expTable");
		// Total 180 lies in level 1, from 100 to 250: 180 − 100 = 80 into a span of 250 − 100 =
		// 150.
		Assert.Equal("80 / 150", Run("label /ui/text"));
	}

	[Fact]
	public void TheEquipLevelsRiseToTheTopRowOfTheirTables()
	{
		Returned();
		// 200 sends go far past the rows, so this also checks that pressing at the top row throws
		// nothing.
		for (int i = 0; i < 200; i++) Run("send /root/gameMgr equipLevelUp");
		Assert.Null(EngineLoop.lastException);
		// Five rows a table: levels stop at 4.
		Assert.Equal("4", Run("db tables/user/player/weaponLv"));
		Assert.Equal("4", Run("db tables/user/player/armorLv"));
	}
}
