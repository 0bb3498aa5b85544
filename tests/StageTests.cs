using System.Collections.Generic;
using System.Linq;
using DMSimpleJSON;
using UnityEngine;
using Xunit;

/// <summary>The stage flow and the spawns of gameMgr.Stage and gameMgr.SpawnAndSpeed, played in the game scene.</summary>
public class StageTests : GameSceneTest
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
		globalGameData.feverValue = 0;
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

	[Fact]
	public void BossesComeOneAZenTimeAndEnemiesInBatches()
	{
		// Step 2: bosses boss1 then boss2 every 10 game seconds (150 frames), two enemies at the
		// start, then one every 3 game seconds (45 frames).
		gameMgr m = Play(0, 2);
		// The hero holds, so no boss falls (a critical hit is random) and the stage stays.
		m.playerCharacterObj._characterCtrl._playerStartAni = true;
		var seen = new HashSet<GameObject>(m.monsterPool);
		var bosses = new List<(int frame, string name)>();
		for (int i = 1; i <= 310; i++)
		{
			Run("frames 1");
			foreach (GameObject g in m.monsterPool.Where(g => g != null && seen.Add(g)))
				if (g.GetComponent<characterCtrl>()._cType == characterCtrl.ECHARACTERTYPE.boss) bosses.Add((i, g.name));
		}
		Assert.Equal(new[] { "boss1", "boss2" }, bosses.Select(b => b.name));
		Assert.InRange(bosses[0].frame, 150, 152);
		Assert.InRange(bosses[1].frame, 300, 304);
		Assert.Equal(2, m.monsterZenCount);
		// The first two enemies and the portal at the start, then one at each of six later turns.
		Assert.Equal(3 + 6 + bosses.Count, seen.Count);
	}

	[Fact]
	public void AFallenFellowComesBackAfterTheFellowZenTime()
	{
		User["fellowInfo"]["fellowList"].Add(JSON.Parse("{\"prefab\":\"enemy3\",\"level\":\"1\",\"upgradeValue\":\"0\",\"grade\":\"2\",\"combat\":\"1\"}"));
		gameMgr m = Play(0, 0);
		m.isGamePause = true;
		characterCtrl fellow = Of(m.playerPool, characterCtrl.ECHARACTERTYPE.fellow).Single();
		fellow._hp = new numUnitAlphabet("0");
		Run("frames 1");
		Assert.Equal(0, m.fellowZenCount);
		// zenTime 5 game seconds, 75 frames; the loop runs on while paused.
		m.isGamePause = false;
		FramesUntil(() => m.fellowZenCount == 1, 80);
		Assert.Equal("enemy3", Of(m.playerPool, characterCtrl.ECHARACTERTYPE.fellow).Single().name);
	}

	[Fact]
	public void TheSaintsBuffGrowsWithFellowsOfItsAttributeAndItsHpGoesIntoTheSave()
	{
		User["player"]["saintEquip"] = "animalDungeon";
		User["player"]["saintHp"] = "6000";
		User["player"]["skillSummonEndCollTime"] = "320";
		User["cartoonSaintDungeon"]["animalDungeon"] = JSON.Parse("{\"prefab\":\"boss1000\",\"statHp\":0}");
		// A stun fellow fights beside the hero: the animal saint's 10 per cent grows by 0.1 of it.
		User["fellowInfo"]["fellowList"].Add(JSON.Parse("{\"prefab\":\"enemy1\",\"level\":\"1\",\"upgradeValue\":\"0\",\"grade\":\"1\",\"combat\":\"1\"}"));
		gameMgr m = Play(0, 0);
		Assert.True(m.buffLabel.gameObject.activeSelf);
		Assert.Equal(stringMgr.instance.getJsonToStringData("damageUp") + " 11%", m.buffLabel.text);

		characterCtrl saint = m.playerPool.Single(g => g.GetComponent<bossExtend>()).GetComponent<characterCtrl>();
		saint._hp = new numUnitAlphabet("2500");
		Run("send /root/gameMgr nextStageClear");
		Assert.Equal("2500", User["player"]["saintHp"].Value);

		// With no saint left the buff is taken off and its label hidden.
		m.setSaintBuff(string.Empty);
		Assert.False(m.buffLabel.gameObject.activeSelf);
		Assert.Equal(gameMgr.ESAINTBUFF.none, m._saintBuff);
	}

	[Fact]
	public void TheHeroComesBackAfterTheReviveTimeAndAWatchedVideoAddsOne()
	{
		gameMgr m = Play(0, 0);
		m.isGamePause = true;
		m.playerCharacterObj._characterCtrl._hp = new numUnitAlphabet("0");
		Run("frames 1");
		Assert.Equal("true", Run("active /root/UI Root/uiCamera/main/playerRevive"));
		Assert.True(m.isPlayerRevivePopupView());
		// playerReviveZenTimeSec 5 game seconds: 75 frames.
		Run("send /root/gameMgr createPlayerAutoZen");
		Run("send /root/gameMgr playerRevivePopupView false");
		Assert.False(m.isPlayerRevivePopupView());
		Run("frames 74");
		Assert.Empty(Of(m.playerPool, characterCtrl.ECHARACTERTYPE.player));
		Run("frames 2");
		Assert.Same(m.playerCharacterObj.gameObject, m.playerPool[0]);
		Assert.Equal(new numUnitAlphabet("1000").getAlphabetStr() + "/" + new numUnitAlphabet("1000").getAlphabetStr(), m.playerHpText.text);

		// A rewarded video watched to the end: one more hero, counted and saved.
		Run("send /root/gameMgr cfView");
		Assert.Equal(2, Of(m.playerPool, characterCtrl.ECHARACTERTYPE.player).Count);
		Assert.Equal("1", User["history"]["cfViewCount"].Value);
		CDTables.Load();
		Assert.Equal("1", User["history"]["cfViewCount"].Value);
	}

	[Fact]
	public void DungeonSaintsSpawnFromTheirNodesAndTheDeadStayAway()
	{
		User["fellowInfo"]["fellowList"] = JSON.Parse("[{\"prefab\":\"enemy3\",\"grade\":\"2\",\"combat\":\"0\"}, {\"prefab\":\"boss17\",\"grade\":\"3\",\"combat\":\"0\"}]");
		gameMgr m = Play(0, 0);
		m.isGamePause = true;
		// The saint league's side: only fellows of grade 3 (legendary) and up fight.
		Assert.Empty(Of(m.playerPool, characterCtrl.ECHARACTERTYPE.fellow));
		m.createFellow_Saint();
		Assert.Equal("boss17", Of(m.playerPool, characterCtrl.ECHARACTERTYPE.fellow).Single().name);

		User["player"]["saintEquip"] = "indieDungeon";
		Run("send /root/gameMgr createMySaintLeage");
		Assert.Equal("boss1002", m.playerPool.Last().name);

		User["cartoonSaintDungeon"]["indieDungeon"] = JSON.Parse("{\"prefab\":\"boss1002\",\"currentHp\":\"777\"}");
		m.createSaintBoss("boss1002", "indieDungeon", JSON.Parse("{\"hp\":\"9000\"}"));
		characterCtrl boss = m.monsterPool.Last().GetComponent<characterCtrl>();
		Assert.Equal(new[] { "boss1002", "777", "9000" }, new[] { boss.name, boss._hp.getNumToString(), boss._totalHp.getNumToString() });
		int count = m.monsterPool.Count;
		User["cartoonSaintDungeon"]["indieDungeon"]["currentHp"] = "0";
		m.createSaintBoss("boss1002", "indieDungeon", null);
		Assert.Equal(count, m.monsterPool.Count);

		// A package dungeon's saint for its stage, with its summon time; hp "0" brings none.
		JSONArray stages = JSON.Parse("[{\"hp\":\"0\"}, {\"hp\":\"4000\",\"summonTimeSec\":2}]").AsArray;
		m.createPackageDungeonSaint(0, "boss1002", "indieDungeon", stages);
		Assert.Equal(count, m.monsterPool.Count);
		m.createPackageDungeonSaint(1, "boss1002", "indieDungeon", stages);
		GameObject saint = m.monsterPool.Last();
		Assert.Equal("4000", saint.GetComponent<characterCtrl>()._hp.getNumToString());
		// Two game seconds: 30 frames.
		Run("frames 32");
		Assert.False(saint);
	}

	[Fact]
	public void ThePortalsWarningAttackComesOnlyInDungeonsOrFromStep100()
	{
		gameMgr m = Play(0, 0);
		m.isGamePause = true;
		Run("send /root/gameMgr startWarningTimeGo");
		Run("frames 600");
		Assert.False(m.warningBg.activeSelf);

		// In a dungeon: the warning after warningTime + 1 game seconds (36, 540 frames), held for
		// warningAttackDelay 3, then 2 more and the portal's hit 0.6666 later hits each player for
		// 10 times the portal's damage (30).
		m.isDungeon = true;
		Run("send /root/gameMgr stoneSkillReset");
		int frames = 0;
		for (; frames < 600 && !m.warningBg.activeSelf; frames++) Run("frames 1");
		Assert.InRange(frames, 540, 577);
		Run("frames 47");
		Assert.False(m.warningBg.activeSelf);
		Assert.Equal("1000", m.playerPotalObj._hp.getNumToString());
		Run("frames 45");
		Assert.Equal("700", m.playerPotalObj._hp.getNumToString());
		Assert.Equal("700", m.playerCharacterObj._characterCtrl._hp.getNumToString());
		Run("send /root/gameMgr stopWarningCoroutine");
		Run("frames 600");
		Assert.False(m.warningBg.activeSelf);
	}
}
