/*
 * Each test sets the user table or a global before StartGame, then checks one rule through a
 * direct call, a sent message or a few frames. The globals changed, feverValue and
 * madIapStoreType, are restored in finally.
 */
using DMSimpleJSON;
using UnityEngine;
using Xunit;

/// <summary>The connect reward's cool time, the fever's top step, the one-store start, the
/// drifting saint's hp and the relic awards and drops, each through the path the game takes.</summary>
public class GameRuleTests : GameSceneTest
{
	[Fact]
	public void TheConnectRewardIsNotPaidAgainWhileItCoolsDown()
	{
		Returning(0);
		StartGame();
		Run("send /root/gameMgr connectRewardBtn");
		// The second press comes inside the cool time and pays nothing more.
		Run("send /root/gameMgr connectRewardBtn");
		// connectReward[0]: 10 gems, then its 60 s cool time.
		Assert.Equal(new[] { 10, 60 }, new[] { User["cash"].AsInt, User["dayConnectCoolTime"].AsInt });
	}

	[Fact]
	public void TheFeversTopStepShowsItsAnimationAndRaisesTheDamage()
	{
		Returning(0);
		globalGameData.feverValue = 0;
		try
		{
			gameMgr m = StartGame();
			m.isGamePause = true;
			m.feverValueAdd();
			globalGameData.feverValue = 850;
			Run("frames 3");
			// The damage at step 3 is kept, and the top step must change it.
			string third = m.playerCharacterObj._characterCtrl._damage.getNumToString();
			globalGameData.feverValue = 990;
			Run("frames 3");
			Assert.Equal("fever4", Run("anim /root/game Root/player"));
			Assert.NotEqual(third, m.playerCharacterObj._characterCtrl._damage.getNumToString());
		}
		finally
		{
			globalGameData.feverValue = 0;
		}
	}

	[Fact]
	public void AOneStoreFirstStartSetsUpTheStoneDefenceAndTheSmugglerShopWhole()
	{
		Returning(0);
		JSONNode history = User["history"];
		// With stoneDefence removed, the one-store start builds it again together with the shop
		// list.
		history.Remove("stoneDefence");
		globalGameData.madIapStoreType = MadIAP.StoreType.ONESTORE;
		try
		{
			StartGame();
		}
		finally
		{
			globalGameData.madIapStoreType = MadIAP.StoreType.GOOGLE;
		}
		Assert.Equal(new[] { 20, 3, 6 }, new[] { history["stoneDefence"]["stoneCompomentList"].Count,
			history["stoneDefence"]["freeEnterCount"].AsInt, history["smugglerShop"]["smugglerShopList"].Count });
	}

	[Fact]
	public void TheDriftingSaintRaisesTheHerosHpOnceThoughAppliedAgain()
	{
		Returning(0);
		gameMgr m = StartGame();
		characterCtrl hero = m.playerCharacterObj._characterCtrl;
		numUnitAlphabet hp = hero._totalHp;
		// saintDrifting: 10 per cent.
		m.setSaintBuff("driftingDungeon");
		// Applying the buff twice gives 1.1 times the hp, not 1.21.
		m.setSaintBuff("driftingDungeon");
		Assert.Equal((hp * 1.1f).getNumToString(), hero._totalHp.getNumToString());
	}

	[Fact]
	public void ARelicAwardToAUserWithNoRelicRecordAddsTheRelic()
	{
		Returning(0);
		// With no relic node, awarding relic 5 creates its record at level 1.
		User.Remove("relic");
		StartGame();
		Run("send /root/gameMgr relicAddAndLevelup 5");
		Assert.Equal("1", Run("db tables/user/relic/5/lv"));
		Assert.Null(EngineLoop.lastException);
	}

	[Fact]
	public void ADungeonRelicDropTakesTheEpicPoolAtItsRate()
	{
		Returning(0);
		JSONNode rate = CDTables.rootJson["playData"]["relicDropRate"];
		// Normal and rare rates are zeroed and epic set to 100 before the start, so every drop
		// comes from the epic pool.
		rate["normal"].AsInt = rate["rare"].AsInt = 0;
		rate["epic"].AsInt = 100;
		StartGame();
		// relic 51 is the one rare 2 (epic) relic that drops in a dungeon.
		Assert.Equal("returned 51", Run("call /root/gameMgr relicDrop"));
	}
}
