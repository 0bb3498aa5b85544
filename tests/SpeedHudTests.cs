using System;
using System.Linq;
using DMSimpleJSON;
using UnityEngine;
using Xunit;

/// <summary>The speed and auto timers of gameMgr.SpawnAndSpeed and the user data and HUD of gameMgr.UserHudAndLists, in the
/// game scene.</summary>
public class SpeedHudTests : GameSceneTest, IDisposable
{
	const string ui = "/root/UI Root/uiCamera/main/ui/";

	static JSONNode Time { get { return CDTables.rootJson["playData"]["time"]; } }

	public void Dispose()
	{
		MadIAP.paid = false;
		globalGameData.feverValue = 0;
	}

	[Fact]
	public void ASavedSpeedTimeRunsDownThenItsCooldownWhichABoughtBoostClears()
	{
		Returning(0);
		User["speedTime"].AsInt = 2;
		Time["speedTimeDelay"].AsInt = 5;
		gameMgr m = StartGame();
		Assert.Equal(2f, m.gameSpeed);
		Assert.Equal("00:02", m.gameSpeedLabel.text);
		// One tick a second (30 frames) whatever the speed; below zero the cooldown starts.
		Run("frames 31");
		Assert.Equal("1", User["speedTime"].Value);
		Run("frames 62");
		Assert.Equal(1f, m.gameSpeed);
		Assert.Equal(1f, m.playerCharacterObj._characterCtrl._aniMgr._skeletonAni.timeScale);
		Assert.Equal("5", User["speedTimeDelay"].Value);
		FramesUntil(() => m.gameSpeedLabel.text == "00:04", 32);
		Assert.Equal(Color.red, m.gameSpeedLabel.color);

		// The bought boost: two days more, the cooldown gone, fast again.
		MadIAP.paid = true;
		Run("send /root/gameMgr IAPgameSpeedBtn");
		Run("frames 2");
		Assert.Equal(new[] { "172799", "0" }, new[] { User["speedTime"].Value, User["speedTimeDelay"].Value });
		Assert.Equal(2f, m.gameSpeed);
		Assert.Equal(2f, m.playerCharacterObj._characterCtrl._aniMgr._skeletonAni.timeScale);
		Run("frames 200");
		Assert.Equal("0", User["speedTimeDelay"].Value);
		Assert.True(User["speedTime"].AsInt > 172700);

		// The reset (a mailed item) takes both timers away.
		Run("send /root/gameMgr speedGameResetStart");
		Run("frames 60");
		Assert.Equal(new[] { "0", "0" }, new[] { User["speedTime"].Value, User["speedTimeDelay"].Value });
		Assert.Equal(1f, m.gameSpeed);
		Assert.Equal("00:00", m.gameSpeedLabel.text);
	}

	[Fact]
	public void AVideoThatFailsShowsTheInterstitialAndStillGrantsTheSpeedTime()
	{
		Returning(0);
		gameMgr m = StartGame();
		Run("send /root/gameMgr videoFialAndcfadmob true");
		Assert.Equal(Time["speedTime"].Value, User["speedTime"].Value);
		Assert.Equal(2f, m.gameSpeed);
		// Time left is not topped up.
		m.speedGameStart(true);
		Assert.Equal(Time["speedTime"].Value, User["speedTime"].Value);
	}

	[Fact]
	public void TheAutoGameTapsForItsTimeThenCoolsDown()
	{
		Returning(0);
		User["autoTime"].AsInt = 2;
		Time["autoTimeDelay"].AsInt = 3;
		gameMgr m = StartGame();
		m.isGamePause = true;
		Assert.True(m.isAutoGame);
		// A tap each 0.62 game seconds (about 10 frames): the hero swings and the fever grows.
		Run("frames 12");
		Assert.Equal("attack", Run("anim /root/game Root/player"));
		Assert.True(globalGameData.feverValue > 0);
		// The auto time ticks each game second (15 frames at gameSpeed 2), then the cooldown.
		Run("frames 40");
		Assert.False(m.isAutoGame);
		Assert.Equal("3", User["autoTimeDelay"].Value);
		Assert.Equal(Color.red, m.autoTimeLabel.color);
		Run("frames 125");
		Assert.Equal(stringMgr.instance.getJsonToStringData("auto"), m.autoTimeLabel.text);
		Assert.Equal("0", User["autoTimeDelay"].Value);

		// A new run lasts autoTime plus autoTimeToTimeSec a level: 300 + 2 * 60.
		User["player"]["autoTimeLv"].AsInt = 2;
		m.autoGameStart(true);
		Assert.Equal("420", User["autoTime"].Value);
		Assert.Equal("07:00", m.autoTimeLabel.text);
	}

	[Fact]
	public void TheStartTurnsSoulStonesIntoTheGrantOfTheRowsTheyPay()
	{
		// Rows 10, 20, 30: 35 pays two rows and grants (2 + 1) * 100; 5 pays none and is lost.
		Returning(0);
		User["soulStone"].AsInt = 35;
		StartGame();
		Assert.Equal("300", User["soulStone"].Value);

		CDTables.Load();
		Returning(0);
		User["soulStone"].AsInt = 5;
		StartGame();
		Assert.Equal("0", User["soulStone"].Value);
	}

	[Fact]
	public void ARebirthResetsTheRunKeepsTheTokensAndGoesToTheTitle()
	{
		Returning(0);
		User["currentMission"] = "3";
		User["currentStage"] = "7";
		User["gold"] = "99999";
		User["mapae"] = "40";
		User["player"]["weaponLv"] = "20";
		User["player"]["skillFireEndCollTime"] = "80";
		User["quest"][1]["lv"] = "4";
		gameMgr m = StartGame();
		relicManager.instance.questOpenStep = 1;
		Run("send /root/gameMgr formerLife 0");
		Assert.True(m.lockMenu.activeSelf);
		// 2.4 game seconds: 36 frames at gameSpeed 2.
		Run("frames 35");
		Assert.Equal("3", User["currentMission"].Value);
		Run("frames 2");
		Assert.Equal("scene formerTitle", Run("scene"));
		Assert.Equal(new[] { "0", "0", "0", "40", "1", "0" }, new[] { User["currentMission"].Value, User["currentStage"].Value, User["gold"].Value, User["mapae"].Value, User["player"]["weaponLv"].Value, User["player"]["skillFireEndCollTime"].Value });
		Assert.False(User["startGame"].AsBool);
		// Quests within questOpenStep restart at level 1: (50 + 100) gold a turn, 110 to level up.
		Assert.Equal(new[] { "1", "150", "110", "5" }, new[] { User["quest"][0]["lv"].Value, User["quest"][0]["rewardGold"].Value, User["quest"][0]["upgradeGold"].Value, User["quest"][0]["remainTime"].Value });
		Assert.Equal("0", User["quest"][1]["lv"].Value);

		// A hell rebirth starts at mission 9 with level-90 gear and keeps the quests.
		CDTables.Load();
		Returning(0);
		User["quest"][1]["lv"] = "4";
		StartGame();
		Run("send /root/gameMgr formerLife 2");
		Run("frames 37");
		Assert.Equal(new[] { "9", "90", "90", "4" }, new[] { User["currentMission"].Value, User["player"]["weaponLv"].Value, User["player"]["armorLv"].Value, User["quest"][1]["lv"].Value });
	}

	[Fact]
	public void TheRebirthAnimationPlaysThePastLifeOverTheUiForItsLength()
	{
		Returning(0);
		StartGame();
		GameObject popup = GameObject.Find("formerLifePopup");
		Run("send /root/gameMgr formerLifeAni");
		Assert.False(popup);
		Transform past = GameObject.Find("/root/UI Root").transform.FindChild("playerPastLife(Clone)");
		Assert.True(past.GetComponent<characterCtrl>()._playerStartAni);
		Assert.Equal("formerLife", Run("anim /root/UI Root/playerPastLife(Clone)"));
		Run("frames 31");
		Assert.False(past);
	}

	[Fact]
	public void TheFellowPanelShowsEachSlotAndTheSortButtonTogglesTheOrder()
	{
		Returning(0);
		User["fellowInfo"]["openSlot"].AsInt = 2;
		User["fellowInfo"]["openMaxSlot"].AsInt = 3;
		User["fellowInfo"]["fellowList"] = JSON.Parse("[{\"prefab\":\"enemy3\",\"level\":\"1\",\"upgradeValue\":\"0\",\"grade\":\"2\",\"combat\":\"0\"}]");
		gameMgr m = StartGame();
		m.fellowListInitialize();
		string list = ui + "fellowPanel/fellowList/";
		Assert.Equal("1/2", Run("label " + list + "fellowCount"));
		Assert.Equal(new[] { "true", "false", "false" }, new[] { Run("active " + list + "fellowScroll/0/fellowInfo"), Run("active " + list + "fellowScroll/1/fellowInfo"), Run("active " + list + "fellowScroll/2/fellowInfo") });
		Assert.Equal("true", Run("active " + list + "fellowScroll/1/fellowBuyBtn"));
		Assert.Equal("true", Run("active " + list + "fellowScroll/2/disableFellowBuyBtn"));
		Assert.Equal("100", Run("label " + list + "fellowScroll/2/disableFellowBuyBtn/text"));

		// A new save shows descending (state 0); the button turns it to ascending and back.
		Run("send /root/gameMgr fellowSortBtn");
		Assert.Equal(1, PlayerPrefs.GetInt(globalGameData.fellowSort));
		Assert.Equal(stringMgr.instance.getJsonToStringData("ascending"), Run("label " + list + "sortBtn/text"));
		Run("send /root/gameMgr fellowSortBtn");
		Assert.Equal(stringMgr.instance.getJsonToStringData("descending"), Run("label " + list + "sortBtn/text"));
		Assert.Equal(0, PlayerPrefs.GetInt(globalGameData.fellowSort));
	}

	[Fact]
	public void TheRelicListIsLaidOutByItsSortKeyLowestFirst()
	{
		Returning(0);
		// Keys: index plus 1000 a rarity, plus 10000 at the top level (relic 3 at level 10).
		User["relic"] = JSON.Parse("{\"5\":{\"lv\":2},\"3\":{\"lv\":10},\"0\":{\"lv\":1}}");
		gameMgr m = StartGame();
		Run("send /root/gameMgr relicUserListPopupInitializeInit");
		Run("send /root/gameMgr relicSort");
		Assert.Equal(new[] { "10003:-240", "5:-120", "0:0" }, m.relicSortList.Select(r => r.index + ":" + r.tr.localPosition.y));
	}
}
