using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The stage flow and the spawns of gameMgr.4 and gameMgr.5, played in the game scene.</summary>
public class Issue10StageTests : GameSceneTest
{
	const string top = "/root/UI Root/uiCamera/main/topUi/";

	static List<characterCtrl> Of(List<GameObject> pool, characterCtrl.ECHARACTERTYPE type)
	{
		return pool.Where(g => g != null).Select(g => g.GetComponent<characterCtrl>()).Where(c => c._cType == type).ToList();
	}

	/// <summary>A returning player on the page given, past the story pages, with no quest paying
	/// gold meanwhile.</summary>
	static gameMgr Play(int mission, int stage, int best = 0)
	{
		Returning(0);
		User["quest"][0]["lv"] = "0";
		User["history"]["storyStep"].AsInt = 3;
		User["currentMission"] = mission.ToString();
		User["currentStage"] = stage.ToString();
		User["bestStage"] = best.ToString();
		return StartGame();
	}

	[Fact]
	public void TapsOnTheBattlefieldLowerTheEnemiesHpAndClearTheStageForItsGold()
	{
		// The hero holds (as in its intro), so only the taps hit.
		gameMgr m = Play(0, 0);
		m.playerCharacterObj._characterCtrl._playerStartAni = true;
		List<characterCtrl> enemies = Of(m.monsterPool, characterCtrl.ECHARACTERTYPE.enemy);
		Assert.Equal(2, enemies.Count);
		var hp = enemies.Select(e => e._hp).ToList();
		var portalHp = m.enemyPotalObj._hp;
		Run("touch /root/game Root");
		Run("frames 1");
		for (int i = 0; i < enemies.Count; i++) Assert.Equal((hp[i] - m.playerDamage).getNumToString(), enemies[i]._hp.getNumToString());
		Assert.Same(portalHp, m.enemyPotalObj._hp);

		for (int i = 0; i < 900 && User["currentStage"].Value == "0"; i++) { Run("touch /root/game Root"); Run("frames 3"); }
		// Step 0 pays its clear gold (100, times stageClearGoldUpAdd 1), exp and soul stone.
		Assert.Equal("1", User["currentStage"].Value);
		Assert.Equal(new[] { "100", "150", "1" }, new[] { User["gold"].Value, User["player"]["exp"].Value, User["soulStone"].Value });
		Run("frames 20");
		Assert.Equal("2쪽", Run("label " + top + "topTextBg/stageLabel"));
		Assert.Null(EngineLoop.lastException);
	}

	[Fact]
	public void AClearedPagePaysItsStepCarriesIntoTheNextMissionAndRaisesTheLevel()
	{
		gameMgr m = Play(0, 99);
		Run("send /root/gameMgr nextStageClear");
		Assert.True(m.isStageClear);
		Run("frames 10");
		// Page 99 is step 0 of the three-row table: 100 gold, 150 exp, no cash (not past the best).
		Assert.Equal(new[] { "1", "0", "100", "150", "0" }, new[] { User["currentMission"].Value, User["currentStage"].Value, User["gold"].Value, User["player"]["exp"].Value, User["cash"].Value });
		Assert.False(m.isStageClear);
		Assert.Equal("2권", Run("label " + top + "topTextBg/missionLabel"));
		Assert.Equal("1쪽", Run("label " + top + "topTextBg/stageLabel"));
		Assert.True(m.brushObj.activeSelf);
		Run("frames 20");
		Assert.False(m.brushObj.activeSelf || m.nextStageBlackBg.activeSelf);

		// Page 100 is step 1 (200 gold, 200 exp), past the best step 0: one cash and a new best.
		Run("send /root/gameMgr nextStageClear");
		Run("frames 10");
		Assert.Equal(new[] { "300", "350", "1", "1" }, new[] { User["gold"].Value, User["player"]["exp"].Value, User["cash"].Value, User["bestStage"].Value });
		// 350 exp pays rows 100 and 200: level 2, 50 of the next 400.
		Assert.Equal(new[] { "2", "2", "2" }, new[] { User["player"]["lv"].Value, User["player"]["currentStatPoint"].Value, User["player"]["totalUsePoint"].Value });
		Assert.Equal("Lv.3", Run("label " + top + "lv/lvLabel") + Run("label " + top + "lv/lvLabel1"));
		Assert.Equal("0.125", Run("bar " + top + "lv/lvProgressBar"));
	}

	[Fact]
	public void GoingBackAPageBorrowsFromTheMissionAndPaysNothing()
	{
		gameMgr m = Play(1, 0);
		GameObject hero = m.playerCharacterObj.gameObject;
		Run("send /root/gameMgr prevStageClear");
		Run("frames 2");
		Assert.True(hero == null);
		Assert.False(Run("active /root/UI Root/uiCamera/main/playerRevive") == "true");
		Run("frames 10");
		Assert.Equal(new[] { "0", "99", "0" }, new[] { User["currentMission"].Value, User["currentStage"].Value, User["gold"].Value });
		Assert.NotNull(m.playerCharacterObj);

		CDTables.Load();
		Play(0, 0);
		Run("send /root/gameMgr prevStageClear");
		Run("frames 12");
		Assert.Equal(new[] { "0", "0" }, new[] { User["currentMission"].Value, User["currentStage"].Value });
	}

	[Fact]
	public void TheStepWrapsTheStageTableAndTheUpgradeStepCountsTheWraps()
	{
		// Page 703 of a three-row table: step 1, upgrade step 234; the stage is built from row 1.
		gameMgr m = Play(7, 3);
		Assert.Equal(1, m.getCurrentStageStep());
		Assert.Equal(234, m.getStageUpgradeStep());
		Assert.Equal(stringMgr.instance.getJsonToStringData("missionTitle8"), Run("label " + top + "topTextBg/titleLabel"));
		Assert.All(Of(m.monsterPool, characterCtrl.ECHARACTERTYPE.enemy), e => Assert.Contains(e.name, new[] { "enemy3", "enemy4" }));
	}
}
