/*
 * Calls gameMgr's jobs directly on the started scene: saint summoning with its hp and scale, the
 * saint-league camera and touch gate, the stage reward in both UI roots, the package dungeon table
 * names, and the IAP price text. Setup edits the user table before StartGame; dungeon switches are
 * set on the live singletons after it.
 */
using System.Linq;
using DMSimpleJSON;
using UnityEngine;
using Xunit;

/// <summary>gameMgr's jobs that take several arguments, return values, or branch on the
/// dungeon state, played in the game scene.</summary>
public class GameMgrJobTests : GameSceneTest
{
	[Fact]
	public void TheSaintsFirstSummonComesAtFullHpAndInTheSaintDungeonAtItsSizeWithNoWarning()
	{
		Returning(0);
		User["player"]["saintEquip"] = "animalDungeon";
		// A saint hp of 0 means no hp is left, so the first call, with false, adds nothing to
		// playerPool.
		User["player"]["saintHp"] = "0";
		User["cartoonSaintDungeon"]["animalDungeon"] = JSON.Parse("{\"prefab\":\"boss1000\",\"statHp\":2}");
		gameMgr m = StartGame();
		m.isGamePause = true;
		int count = m.playerPool.Count;
		// A saint with no hp left stays away unless it is summoned for the first time.
		m.createFellowSaint(Vector3.zero, false);
		Assert.Equal(count, m.playerPool.Count);
		// Both dungeon flags are set so that the summoned saint takes the saint dungeon's scale.
		m.isDungeon = true;
		dungeonManager.instance._isSaintDungeon = true;
		m.createFellowSaint(Vector3.zero, true);
		// The hero's 1000 hp times 1 + (5000 + 100 * 2) / 10000; every character of the saint dungeon is 25.
		characterCtrl saint = m.playerPool.Last().GetComponent<characterCtrl>();
		// 1000 times 1.52 gives 1520, which is written to the saint's hp, its total hp and the
		// saved saintHp.
		Assert.Equal(new[] { "boss1000", "1520", "1520", "1520" }, new[] { saint.name, saint._hp.getNumToString(), saint._totalHp.getNumToString(), User["player"]["saintHp"].Value });
		Assert.Equal(characterCtrl.ECHARACTERTYPE.fellow, saint._cType);
		Assert.Equal(new Vector3(25, 25, 25), saint.transform.localScale);

		// The portal's warning attack never comes in the saint dungeon.
		Run("send /root/gameMgr stoneSkillReset");
		// Each of 600 frames after stoneSkillReset is checked, and the warning background never
		// activates.
		for (int i = 0; i < 600; i++)
		{
			Run("frames 1");
			Assert.False(m.warningBg.activeSelf);
		}
		Assert.Null(EngineLoop.lastException);
	}

	[Fact]
	public void InTheSaintLeagueTheCameraStandsFurtherFromTheHeroAndATouchDoesNotAttack()
	{
		Returning(0);
		gameMgr m = StartGame();
		dungeonManager.instance._isSaintLeage = true;
		Run("frames 5");
		// With the league flag on, the camera's x is the hero's x plus 200, compared to 3 decimal
		// places.
		Assert.Equal(m.playerCharacterObj.transform.localPosition.x + 200f, followCam.instance.camTransform.localPosition.x, 3);
		Run("touch /root/game Root");
		Run("frames 1");
		// A touch in the league adds no touch count; with the flag off, the same touch counts 1.
		Assert.Equal(0, User["achievementTotalTouchCount"].AsInt);
		dungeonManager.instance._isSaintLeage = false;
		Run("frames 5");
		Run("touch /root/game Root");
		Run("frames 1");
		Assert.Equal(1, User["achievementTotalTouchCount"].AsInt);
	}

	[Fact]
	public void TheStageRewardShowsItsValueOrTheGoldTextWithItsIconInBothLayouts()
	{
		Returning(0);
		StartGame();
		string[] roots = { "/root/UI Root", "/root/UI Root_width" };
		// A cash reward shows its int and the jewelry sprite, and a gold reward shows its string
		// and the gold sprite, under both UI roots.
		gameMgr.instance.stageClearRewardUpdate(globalGameData.payType.cash, 25);
		Assert.All(roots, r => Assert.Equal("25", Run("label " + r + "/uiCamera/main/topUi/rewardGold/label")));
		Assert.All(roots, r => Assert.Equal("21_jewelry_icon_00", GameObject.Find(r + "/uiCamera/main/topUi/rewardGold/icon").GetComponent<UISprite>().spriteName));
		gameMgr.instance.stageClearRewardUpdate(globalGameData.payType.gold, 0, "1.5A");
		Assert.All(roots, r => Assert.Equal("1.5A", Run("label " + r + "/uiCamera/main/topUi/rewardGold/label")));
		Assert.All(roots, r => Assert.Equal("19_gold_icon_00", GameObject.Find(r + "/uiCamera/main/topUi/rewardGold/icon").GetComponent<UISprite>().spriteName));
	}

	[Fact]
	public void EachPackageDungeonNamesItsNormalAndHardTables()
	{
		Returning(0);
		gameMgr m = StartGame();
		// An unknown name such as x gets no table name in either lookup.
		Assert.Equal(new[] { "/DB/packageDungeon1", "/DB/packageDungeon5", "" }, new[] { "animalDungeon", "hsiYuChiDungeon", "x" }.Select(m.getNormalDungeonTableName));
		Assert.Equal(new[] { "/DB/hardPackageDungeon3", "/DB/hardPackageDungeon4", "" }, new[] { "indieDungeon", "driftingDungeon", "x" }.Select(m.getHardNormalDungeonTableName));
	}

	[Fact]
	public void AProductsPriceIsThePayPrefixAndTheStoresPriceWithItsTitle()
	{
		Returning(0);
		gameMgr m = StartGame();
		string price, title;
		// payStr is a static prefix, so it is cleared in finally.
		globalGameData.payStr = "W ";
		try
		{
			m.getIapData("cash1", out price, out title);
		}
		finally
		{
			globalGameData.payStr = string.Empty;
		}
		// The store stand-in tells a blank price and the product's name as its title.
		Assert.Equal(("W ", "cash1"), (price, title));
	}
}
