using System;
using System.Linq;
using DMSimpleJSON;
using UnityEngine;
using Xunit;

/// <summary>The characters on the battlefield, through the game scene as gameMgr spawns them.</summary>
public class CharacterTests : GameTest
{
	/// <summary>
	/// Starts the game scene on a player past the opening story with no quest running (so no
	/// quest gold comes in), after the save changes given. The scene file's spawn points and the
	/// title scene's analytics object are set up here, as those scenes would hold them.
	/// </summary>
	static gameMgr StartGame(Action<JSONNode> save = null)
	{
		JSONNode user = CDTables.rootJson["tables"]["user"];
		user["history"]["firstStart"].AsInt = 1;
		user["quest"][0]["lv"] = "0";
		if (save != null) save(user);
		Run("scene game");
		foreach (var points in new[] { "SpawnPoint", "PlayerSpawnPoint", "PotalSpawnPoint" })
			for (int i = 1; i <= 6; i++) EngineLoop.Find("/root/game Root/gameMap/" + points + "/" + i, true);
		Run("send /root/gameMgr Awake");
		googleAnalyticsMgr.instance._ga = new GameObject("ga").AddComponent<GoogleAnalyticsV4>();
		Run("frames 1");
		return gameMgr.instance;
	}

	static characterCtrl Ctrl(GameObject go) { return go.GetComponent<characterCtrl>(); }

	static characterCtrl First(System.Collections.Generic.List<GameObject> pool, characterCtrl.ECHARACTERTYPE type)
	{
		return pool.Select(Ctrl).FirstOrDefault(c => c._cType == type);
	}

	[Fact]
	public void ATapLowersEveryEnemysHpAndKillsItAtZero()
	{
		var game = StartGame();
		game.isGamePause = true;
		var enemy = First(game.monsterPool, characterCtrl.ECHARACTERTYPE.enemy);
		// enemy1 (100 hp) or enemy2 (120 hp) at the first stage's level.
		string full = enemy._totalHp.getNumToString();
		Assert.Contains(full, new[] { "100", "120" });
		Assert.Equal(full, enemy._hp.getNumToString());
		var portal = game.enemyPotalObj;
		string portalHp = portal._hp.getNumToString();

		// The hero's tap deals a hundredth of its damage (500 at level 0) to every enemy but the portal.
		Run("touch /root/game Root");
		Run("frames 1");
		Assert.Equal((int.Parse(full) - 5).ToString(), enemy._hp.getNumToString());
		Assert.Equal(portalHp, portal._hp.getNumToString());
		Assert.Equal(enemy._hp / enemy._totalHp, enemy._hpSlider.value, 3);

		// A hit past its hp leaves it at zero; it leaves the pool and the field on its next frame.
		enemy.userClieckUnderAttack(new numUnitAlphabet("1000"));
		Assert.True(enemy._hp.IsZero());
		Assert.Contains(enemy.gameObject, game.monsterPool);
		Run("frames 1");
		Assert.DoesNotContain(enemy.gameObject, game.monsterPool);
		Assert.False(enemy);
		// The portal's area hit takes damagePer times the portal's damage.
		var hero = game.playerCharacterObj._characterCtrl;
		string heroHp = hero._hp.getNumToString();
		hero.gargoyleUnderAttack(2f, portal);
		Assert.Equal((int.Parse(heroHp) - 2 * int.Parse(portal._damage.getNumToString())).ToString(), hero._hp.getNumToString());
	}

	[Fact]
	public void AFellowsDeathCountsDownAndTheHerosBringsUpTheRevivePopup()
	{
		var game = StartGame(user => user["fellowInfo"]["fellowList"].Add(JSON.Parse("{\"prefab\":\"enemy3\",\"level\":\"2\",\"upgradeValue\":\"0\",\"grade\":\"2\",\"combat\":\"1\"}")));
		game.isGamePause = true;
		var fellow = First(game.playerPool, characterCtrl.ECHARACTERTYPE.fellow);
		Assert.Equal("enemy3", fellow.name);
		Assert.Equal(1, game.fellowZenCount);
		// A fellow stands at its own level: hp 200 + 10 * 2, and its table attribute.
		Assert.Equal("220", fellow._totalHp.getNumToString());
		Assert.Equal(characterCtrl.EATTRIBUTETYPE.fire, fellow._attribute);

		// gameMgr kills by setting hp to "0", as stageClearPlayerAllDie does.
		fellow._hp = new numUnitAlphabet("0");
		Run("frames 1");
		Assert.Equal(0, game.fellowZenCount);
		Assert.DoesNotContain(fellow.gameObject, game.playerPool);

		var revive = GameObject.Find("/root/UI Root/uiCamera/main/playerRevive");
		revive.SetActive(false);
		var hero = game.playerCharacterObj._characterCtrl;
		hero.userClieckUnderAttack(hero._totalHp);
		Run("frames 1");
		Assert.True(revive.activeSelf);
		Assert.DoesNotContain(hero.gameObject, game.playerPool);
	}

	[Fact]
	public void TheStagesLastBossDownMovesToTheNextStageAndPaysTheClearGold()
	{
		var game = StartGame();
		// The hero holds, so the enemies still stand when the boss comes.
		game.playerCharacterObj._characterCtrl._playerStartAni = true;
		// The stage's one boss comes after bossZenTime (10 game seconds).
		characterCtrl boss = null;
		for (int i = 0; i < 200 && boss == null; i++)
		{
			Run("frames 1");
			boss = First(game.monsterPool, characterCtrl.ECHARACTERTYPE.boss);
		}
		Assert.NotNull(boss);
		Assert.Equal("boss1", boss.name);
		game.isGamePause = true;
		// An enemy down does not clear the stage.
		var enemy = First(game.monsterPool, characterCtrl.ECHARACTERTYPE.enemy);
		enemy._hp = new numUnitAlphabet("0");
		Run("frames 1");
		Assert.False(game.isStageClear);

		string gold = CDTables.rootJson["tables"]["user"]["gold"].Value;
		boss.userClieckUnderAttack(boss._totalHp);
		Run("frames 1");
		Assert.True(game.isStageClear);
		// clearGold 100 of the first stage, times stageClearGoldUpAdd 1, and clearExp 150.
		Assert.Equal((int.Parse(gold) + 100).ToString(), CDTables.rootJson["tables"]["user"]["gold"].Value);
		Assert.Equal(150, CDTables.rootJson["tables"]["user"]["player"]["exp"].AsInt);
		var shown = resourceLoadMgr.instance.GetComponentsInChildren<UILabel>().Select(l => l.text).ToList();
		Assert.Contains("+100", shown);

		game.isGamePause = false;
		Run("frames 12");
		Assert.Equal(1, game.currentStage);
		Assert.Equal("1", CDTables.rootJson["tables"]["user"]["currentStage"].Value);
		Assert.False(game.isStageClear);
		Assert.NotNull(game.playerCharacterObj);
	}

	[Fact]
	public void ARelicBonusChangesTheStatItNames()
	{
		var game = StartGame();
		Assert.Equal(1f, relicManager.instance.expPlusPer);
		// Relic 0 raises exp: initValue 5 per cent at level 1.
		game.relicAddAndLevelup(0);
		Assert.Equal(1.05f, relicManager.instance.expPlusPer, 4);
		Assert.Equal("1", CDTables.rootJson["tables"]["user"]["relic"]["0"]["lv"].Value);

		// Level 3 adds upgradeValue twice; relic 7 adds seconds to the saint's summon.
		CDTables.rootJson["tables"]["user"]["relic"]["0"]["lv"] = "3";
		CDTables.rootJson["tables"]["user"]["relic"]["7"]["lv"] = "2";
		relicManager.instance.relicUpdate();
		Assert.Equal(1.07f, relicManager.instance.expPlusPer, 4);
		Assert.Equal(6, relicManager.instance.summonSecAdd);
		Assert.Equal(1f, relicManager.instance.mapaePlusPer);

		// The next stage clear pays clearExp 150 * 1.07.
		game.nextStageClear();
		Assert.Equal(160, CDTables.rootJson["tables"]["user"]["player"]["exp"].AsInt);
	}

	[Fact]
	public void ASaintsStatsComeFromItsTable()
	{
		var game = StartGame();
		game.isGamePause = true;
		var node = JSON.Parse("{\"saint\":\"driftingDungeon\",\"cartoonSaintDungeon\":{\"driftingDungeon\":{\"statHp\":3,\"statDamage\":2,\"statCritical\":4,\"statSkillChance\":1}}}");
		game.createEnemySaintLeage(node);
		var saint = Ctrl(game.monsterPool.Last());
		Assert.Equal("boss1003", saint.name);
		// boss1003's row grown by the dungeon's upgrades: hp 5000 + 100 * 3, damage 100 + 2 * 2,
		// critical 5 + 0.5 * 4, skill chance 10 + 0.5.
		Assert.Equal("5300", saint._hp.getNumToString());
		Assert.Equal("5300", saint._totalHp.getNumToString());
		Assert.Equal("104", saint._damage.getNumToString());
		Assert.Equal(7f, saint._critical);
		Assert.Equal(10.5f, saint._skillChance);
	}

	[Fact]
	public void TheEquippedSaintIsSparedWhenThePlayersFallAndLeavesWhenItsTimeIsUp()
	{
		var game = StartGame(user =>
		{
			user["player"]["saintEquip"] = "animalDungeon";
			user["player"]["saintHp"] = "4000000";
			// summonTime 30 less (summonCoolTime 300 + 30 - 320 saved): 20 seconds of saint left.
			user["player"]["skillSummonEndCollTime"] = "320";
			user["cartoonSaintDungeon"]["animalDungeon"] = JSON.Parse("{\"prefab\":\"boss1000\",\"statHp\":0,\"statDamage\":0,\"statCritical\":0,\"statSkillChance\":0}");
		});
		var saint = game.playerPool.FirstOrDefault(p => p.name == "boss1000");
		Assert.NotNull(saint);
		Assert.True(saint.GetComponent<bossExtend>());
		Assert.False(game.playerCharacterObj.GetComponent<bossExtend>());
		Assert.Equal("4000000", Ctrl(saint)._hp.getNumToString());
		Assert.Equal(gameMgr.ESAINTBUFF.animal, game._saintBuff);

		// Going back a page kills the players but not the saint.
		var hero = game.playerCharacterObj.gameObject;
		game.stageClearPlayerAllDie();
		Run("frames 1");
		Assert.DoesNotContain(hero, game.playerPool);
		Assert.Contains(saint, game.playerPool);

		// 20 game seconds at gameSpeed 2 are about 300 frames.
		Run("frames 340");
		Assert.DoesNotContain(saint, game.playerPool);
		Assert.Equal(gameMgr.ESAINTBUFF.none, game._saintBuff);
	}

	[Fact]
	public void TheHerosFeverDamageCostumeAndSpeech()
	{
		var game = StartGame();
		game.isGamePause = true;
		var hero = game.playerCharacterObj;
		int rate = globalGameData.speechBubbleRate;
		try
		{
			// Fever step 2 adds twoStepAttackPer (15 per cent) to the hero's 500 damage; the tap
			// damage is a hundredth of it.
			globalGameData.feverCurrentStep = 2;
			hero.damageUpdate();
			Assert.Equal("575", hero._characterCtrl._damage.getNumToString());
			Assert.Equal("5", game.playerDamage.getNumToString());
			Assert.Equal("575", game.playerDamageText.text);

			game.playerCosUpdate(101);
			Assert.Equal(101, hero.GetComponent<MadSpineAttachmentControl>().ArmorSkinIndex);
			game.playerCosUpdate(0);
			Assert.Equal(1, hero.GetComponent<MadSpineAttachmentControl>().WeaponSkinIndex);

			// Every speechBubbleZenTime (10 game seconds, 150 frames) a line may show, for
			// speechBubbleTime (3 game seconds, 45 frames).
			globalGameData.speechBubbleRate = 100;
			game.speechOn(true);
			Run("frames 160");
			var speech = hero.transform.FindChild("speech");
			Assert.Contains(speech.GetComponent<UILabel>().text, new[] { "간다!", "받아라!" });
			Assert.True(speech.gameObject.activeSelf);
			game.speechOn(false);
			Assert.False(speech.gameObject.activeSelf);
		}
		finally
		{
			globalGameData.speechBubbleRate = rate;
			globalGameData.feverCurrentStep = 0;
		}
	}

	[Fact]
	public void ThePoolsLendEffectsAndTakeThemBackAfterTheirTime()
	{
		StartGame();
		var pool = resourceLoadMgr.instance;
		var taken = Enumerable.Range(0, 5).Select(i => pool.getDamageEffectItem()).ToList();
		Assert.All(taken, item => Assert.True(item.activeSelf));
		Assert.Null(pool.getDamageEffectItem());
		pool.setDamageEffectItem(taken[0], 1f);
		Run("frames 29");
		Assert.Null(pool.getDamageEffectItem());
		Run("frames 2");
		Assert.Same(taken[0], pool.getDamageEffectItem());

		// The level-up effect shows over the saint (order 20) for its animation's length.
		var hero = gameMgr.instance.playerCharacterObj._characterCtrl;
		hero._aniMgr.levelUpEffect(hero.transform.position, 20);
		var effect = hero.transform.parent.GetComponentsInChildren<Renderer>().Single(r => r.sortingOrder == 20).gameObject;
		Run("frames 31");
		Assert.False(effect);
	}

	[Fact]
	public void AnEnemyEnteringTheHerosRangeBecomesItsTarget()
	{
		var game = StartGame();
		var enemies = game.monsterPool.Select(Ctrl).Where(c => c._cType == characterCtrl.ECHARACTERTYPE.enemy).ToList();
		Assert.Equal("ENEMY", enemies[0].tag);
		Assert.Equal("PLAYER", game.playerCharacterObj.tag);
		Assert.Equal("ENEMYPOTAL", game.enemyPotalObj.tag);
		// enemyCtrl lets an enemy in: the hero strikes it first (500 damage, one hit).
		var last = enemies.Last();
		last._evasion = 0;
		game.playerCharacterObj._characterCtrl._skillChance = 0;
		game.playerCharacterObj.SendMessage("OnTriggerEnter2D", last.GetComponent<Collider2D>());
		// The player's portal lets nothing of its own side in.
		game.playerPotalObj.SendMessage("OnTriggerEnter2D", game.playerCharacterObj.GetComponent<Collider2D>());
		Run("frames 2");
		Assert.False(last);
		Assert.True(enemies[0]);
	}

	[Fact]
	public void TheIntroCameraShakesForTheTimeGivenThenComesBack()
	{
		var cam = new GameObject("introCamera").transform;
		cam.gameObject.AddComponent<shakeCam>();
		cam.localPosition = new Vector3(1, 2, 3);
		shakeCam.instance.setCameraShake(0.2f);
		Run("frames 2");
		Assert.Equal(1f, cam.localPosition.x);
		Assert.NotEqual(new Vector3(1, 2, 3), cam.localPosition);
		// 0.2 seconds are six frames.
		Run("frames 8");
		Assert.Equal(new Vector3(1, 2, 3), cam.localPosition);
	}
}
