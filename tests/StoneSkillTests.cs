using DMSimpleJSON;
using UnityEngine;
using Xunit;

/// <summary>gameMgr.StoneAndSkill: stone defence (grid, taps, summons, upgrades), the fellow card and the skill buttons.</summary>
public class StoneSkillTests : GameSceneTest
{
	const string grid = "stoneDefenceManagerPopup/panel/stoneComponet/";
	const string bars = "stoneDefenceManagerPopup/panel/stoneUpgrade/stoneUpgradeScroll/";
	const string skills = "/root/UI Root/uiCamera/main/ui/skillBtn/";

	static JSONNode Stone { get { return User["history"]["stoneDefence"]; } }

	static string Message { get { return Run("label /root/UI Root/uiCamera/systemMessage/systemMsgLabel"); } }

	static string Text(string key) { return stringMgr.instance.getJsonToStringData(key); }

	static string Sprite(string path) { return EngineLoop.Find(path, false).GetComponent<UISprite>().spriteName; }

	static void Steps(params int[] steps)
	{
		for (int i = 0; i < 20; i++) Stone["stoneCompomentList"][i].AsInt = i < steps.Length ? steps[i] : 0;
	}

	static string Grid() { return string.Join(",", System.Linq.Enumerable.Select(System.Linq.Enumerable.Range(0, 6), i => Stone["stoneCompomentList"][i].Value)); }

	[Fact]
	public void SummonsFillTheFirstEmptySlotUntilTheChargesOrTheSlotsRunOut()
	{
		Returning(0);
		StartGame();
		Run("send /root/gameMgr stoneManagerInit");
		Assert.Equal("5/5", Run("label " + grid + "summonBtn/value"));
		Assert.Equal("true", Run("active " + grid + "7/numLabel"));
		Assert.Equal("false", Run("active " + grid + "8/numLabel"));

		Steps(1, 0, 0);
		Stone["currentStoneSlot"].AsInt = 2;
		Run("send /root/gameMgr stoneSummonBtn");
		Run("frames 5");
		Assert.Equal("1,1,0,0,0,0", Grid());
		Assert.Equal("1/5", Run("label " + grid + "summonBtn/value"));
		Assert.Equal("[00C0FFFF]1" + Text("stoneStep"), Run("label " + grid + "1/stepLabel"));
		Assert.Equal("07_GargoyleUI_01", Sprite(grid + "1/icon"));
		Assert.Equal("false", Run("active " + grid + "1/numLabel"));
		// The first summon unlocks the step-1 upgrade row.
		Assert.Equal(1, Stone["stoneList"][0]["lv"].AsInt);

		// The last charge disables the button; with none left the slot stays empty.
		Run("send /root/gameMgr stoneSummonBtn");
		Assert.False(EngineLoop.Find(grid + "summonBtn", false).GetComponent<UIButton>().isEnabled);
		Run("send /root/gameMgr stoneSummonBtn");
		Assert.Equal("1,1,1,0,0,0", Grid());
		Assert.Equal(Text("stoneHelp10"), Message);

		// A full grid is refused whatever the charges.
		for (int i = 0; i < 20; i++) Stone["stoneCompomentList"][i].AsInt = 2;
		Stone["currentStoneSlot"].AsInt = 5;
		Run("send /root/gameMgr stoneSummonBtn");
		Assert.Equal(5, Stone["currentStoneSlot"].AsInt);
		Assert.Equal(Text("stoneHelp9"), Message);
		Assert.Null(EngineLoop.lastException);
	}

	[Fact]
	public void TapsMergeMoveAndSwapStonesAndTheTopStepIsRefused()
	{
		Returning(0);
		StartGame();
		Steps(1, 1, 3, 0, 5, 5);
		Run("send /root/gameMgr stoneManagerInit");

		// An empty slot selects nothing.
		Run("send /root/gameMgr stoneCompomentBtn 3");
		Assert.Equal(-1, gameMgr.instance.stoneSelectCompoment);
		// A selection marks itself and blinks on the stones of its step.
		Run("send /root/gameMgr stoneCompomentBtn 0");
		Assert.Equal("08_selectUI_01", Sprite(grid + "0/selectIcon"));
		Assert.Equal("08_selectUI_02", Sprite(grid + "1/selectIcon"));
		Assert.Equal("08_selectUI_00", Sprite(grid + "2/selectIcon"));

		// Two stones of a step merge into the next, which unlocks its upgrade row.
		Run("send /root/gameMgr stoneCompomentBtn 1");
		Assert.Equal("0,2,3,0,5,5", Grid());
		Assert.Equal(1, Stone["stoneList"][1]["lv"].AsInt);
		Assert.Equal(-1, gameMgr.instance.stoneSelectCompoment);
		Run("frames 5");
		Assert.Equal("[00C0FFFF]2" + Text("stoneStep"), Run("label " + grid + "1/stepLabel"));
		Assert.Equal("false", Run("active " + grid + "1/selectIcon"));

		// Into an empty slot the stone moves; onto another step the two swap.
		Run("send /root/gameMgr stoneCompomentBtn 2");
		Run("send /root/gameMgr stoneCompomentBtn 3");
		Run("frames 5");
		Assert.Equal("0,2,0,3,5,5", Grid());
		Run("send /root/gameMgr stoneCompomentBtn 1");
		Run("send /root/gameMgr stoneCompomentBtn 3");
		Run("frames 5");
		Assert.Equal("0,3,0,2,5,5", Grid());

		// The top step (the table's five) merges no further; the selection stays.
		Run("send /root/gameMgr stoneCompomentBtn 4");
		Run("send /root/gameMgr stoneCompomentBtn 5");
		Assert.Equal("0,3,0,2,5,5", Grid());
		Assert.Equal(Text("stoneHelp8"), Message);
		Assert.Equal(4, gameMgr.instance.stoneSelectCompoment);
		Assert.Null(EngineLoop.lastException);
	}

	[Fact]
	public void UpgradeRowsFillInBelowAnUnlockedStepAndCostSoulStones()
	{
		Returning(0);
		Stone["stoneList"] = JSON.Parse("[{\"lv\": 0}, {\"lv\": 0}, {\"lv\": 3}, {\"lv\": 0}]");
		StartGame();
		User["soulStone"] = "25";
		Run("send /root/gameMgr stoneUpgradeInit");
		Assert.Equal("1,1,3,0,0", string.Join(",", System.Linq.Enumerable.Select(Stone["stoneList"].AsArray.Childs, n => n["lv"].Value)));
		Assert.Equal("25", Run("label stoneDefenceManagerPopup/panel/stonePay/stoneLabel"));
		Assert.Equal("3" + Text("stoneStep") + Text("stone") + " Lv.3", Run("label " + bars + "2/name"));
		// Cost payValue * lv; damage 300 + 60 * lv, hp 3000 + 600 * lv, and a level up's preview.
		Assert.Equal("90", Run("label " + bars + "2/btn/value"));
		Assert.Equal(new numUnitAlphabet("480").getAlphabetStr(), Run("label " + bars + "2/barBg/Avalue"));
		Assert.Equal(new numUnitAlphabet("5400").getAlphabetStr(), Run("label " + bars + "2/barBg/DupgradeValue"));
		Assert.Equal("true", Run("active " + bars + "3/disibleBar"));
		Assert.Equal("0", Run("label " + bars + "3/barBg/Avalue"));

		Run("send /root/gameMgr stoneUpgradeBtn 1");
		Assert.Equal(2, Stone["stoneList"][1]["lv"].AsInt);
		Assert.Equal("5", Run("label stoneDefenceManagerPopup/panel/stonePay/stoneLabel"));
		Assert.Equal("40", Run("label " + bars + "1/btn/value"));

		// Too few soul stones: refused with its message.
		Run("send /root/gameMgr stoneUpgradeBtn 1");
		Assert.Equal(2, Stone["stoneList"][1]["lv"].AsInt);
		Assert.Equal("5", Run("db tables/user/soulStone"));
		Assert.Equal(Text("soulStoneFail"), Message);
		Assert.Null(EngineLoop.lastException);
	}

	[Fact]
	public void AFellowCardShowsItsLevelCostAndScore()
	{
		Returning(0);
		User["fellowInfo"]["fellowList"].Add(JSON.Parse("{\"prefab\":\"boss1\",\"level\":\"4\",\"upgradeValue\":\"2\",\"grade\":\"3\",\"combat\":\"1\"}"));
		User["fellowInfo"]["fellowList"].Add(JSON.Parse("{\"prefab\":\"enemy3\",\"level\":\"9\",\"upgradeValue\":\"0\",\"grade\":\"2\",\"combat\":\"0\"}"));
		StartGame();
		gameMgr.instance.fellowListInitialize();
		string card = "/root/UI Root/uiCamera/main/ui/fellowPanel/fellowList/fellowScroll/0/fellowInfo/";
		Assert.EndsWith(" +2", Run("label " + card + "name"));
		Assert.Equal("Lv 5", Run("label " + card + "lv"));
		Assert.Equal(Text("combat"), Run("label " + card + "text"));
		Assert.Equal(Text("restBtn"), Run("label " + card + "assignText"));
		// Grade 3 at lv 4 costs 100 + 5 * 100.
		Assert.Equal("600", Run("label " + card + "btn/mapae"));
		Assert.Equal(gameMgr.instance.getTotalState("boss1").getAlphabetStr(), Run("label " + card + "damage"));
		// At lv 4: damage 68, hp 1040, critical 7, skill chance 12; each product truncated:
		// (68 + 14 + 72 + 69) / 100 * 100 = 223, + 1040 + 1050 + move speed 100.
		Assert.Equal("2413", gameMgr.instance.getTotalState("boss1").getNumToString());

		// At the table's max level the button turns into the max label.
		card = card.Replace("/0/", "/1/");
		Assert.Equal(Text("rest"), Run("label " + card + "text"));
		Assert.False(EngineLoop.Find(card + "btn", false).GetComponent<UIButton>().isEnabled);
		Assert.Equal("true", Run("active " + card + "btn/maxLabel"));
		Assert.Equal("false", Run("active " + card + "btn/mapae"));
		Assert.Null(EngineLoop.lastException);
	}

	[Fact]
	public void ASkillCooldownStartsCountsDownAndResumesAtTheNextStart()
	{
		Returning(0);
		User["relic"]["30"]["lv"] = "3";
		User["player"]["skillIceEndCollTime"] = "10";
		User["player"]["saintEquip"] = "ab";
		StartGame();
		// The saved ice cooldown goes on from where it stood; summon stays locked without a saint.
		Assert.Equal("9", Run("label " + skills + "skillIce/timeLabel"));
		Assert.Equal("true", Run("active " + skills + "skillSummon/lock"));
		Assert.Equal("false", Run("active " + skills + "skillFire/lock"));
		Assert.Equal("false", Run("active " + skills + "skillFire/coolTime"));

		// Fire level 1 cools 30 s, less the fire relic's seconds; the first tick is at once.
		Run("send /root/gameMgr startSkillBtn skillFire");
		int minus = relicManager.instance.fireSkillCoolTimeMinus;
		Assert.True(minus > 0);
		Assert.Equal((29 - minus).ToString(), Run("label " + skills + "skillFire/timeLabel"));
		Assert.Equal("true", Run("active " + skills + "skillFire/coolTime"));
		// One tick each 1 / gameSpeed (2) seconds.
		Run("frames 20");
		Assert.Equal((28 - minus).ToString(), Run("db tables/user/player/skillFireEndCollTime"));

		Run("send /root/gameMgr startSkillBtn skillSummon");
		Assert.Equal((globalGameData.summonCoolTime + globalGameData.summonTime + relicManager.instance.summonSecAdd - 1).ToString(), Run("db tables/user/player/skillSummonEndCollTime"));
		Run("send /root/gameMgr startSkillBtn skillGargoyle");
		Assert.Equal((globalGameData.gargoyleEndCoolTime - 1).ToString(), Run("db tables/user/player/skillGargoyleEndCollTime"));

		// A saint equipped (three characters or more) unlocks summon; the ice countdown ends at 0.
		User["player"]["saintEquip"] = "abc";
		gameMgr.instance.skillBtnInit("skillSummon");
		Assert.Equal("false", Run("active " + skills + "skillSummon/lock"));
		Run("frames 300");
		Assert.Equal("0", Run("db tables/user/player/skillIceEndCollTime"));
		Assert.Equal("false", Run("active " + skills + "skillIce/timeLabel"));
		Assert.Null(EngineLoop.lastException);
	}
}
