using System;
using System.Linq;
using Mad;
using UnityEngine;
using Xunit;

/// <summary>The social sample's send buttons, a waiting fixedCharge purchase and the mailed
/// speed reset, each through the path the game takes.</summary>
public class ServiceAnswerTests : GameSceneTest
{
	[Fact]
	public void TheSocialSamplesSendButtonsWorkAgainOnceAnswered()
	{
		// No game left running by an earlier test sends beside the sample, and what an earlier
		// test sent is answered before the sample starts.
		Run("scene none");
		Run("frames 1");
		EngineLoop.Find("/s", true).AddComponent<MadSocialSample>();
		var sent = ((MadSocial)MadGpg.instance).sent;
		int before = sent.Count;
		foreach (string button in new[] { "GpgLogin", "GpgAchievementEvent", "GpgAchievementEvent", "GpgLeaderboardEvent", "GpgLeaderboardEvent" })
		{
			Run("frames 1");
			Run("send /s/GpgPanel/" + button + " OnClick");
		}
		Assert.Equal(4, sent.Count - before);
	}

	[Fact]
	public void APaidFixedChargeLeftWaitingIsGrantedAsBought()
	{
		Returning(0);
		User["history"]["startGameMent"].AsBool = true;
		Environment.SetEnvironmentVariable("IAP_WAITING", "fixedCharge");
		MadIAP.paid = true;
		try
		{
			Run("scene loading");
			Run("frames 3");
			Assert.Equal(new[] { 100, 291, 1000 }, new[] { User["cash"].AsInt, User["history"]["iapFixedChargeReward"].AsInt, User["iapTotalPrice"].AsInt });
		}
		finally
		{
			Environment.SetEnvironmentVariable("IAP_WAITING", null);
			MadIAP.paid = false;
		}
	}

	[Fact]
	public void AMailedSpeedResetSlowsTheCharactersToo()
	{
		Returning(0);
		User["speedTime"].AsInt = 900;
		System.IO.Directory.CreateDirectory(GameServerUsers.folder);
		System.IO.File.WriteAllText(GameServerUsers.mailboxFile, "{\"\": [{\"message\": \"reset\", \"coupon\": false, \"item\": {\"speedGameReset\": 1}}]}");
		gameMgr m = StartGame();
		Assert.Equal(2f, m.playerCharacterObj._characterCtrl._aniMgr._skeletonAni.timeScale);
		FramesUntil(() => User["speedTime"].AsInt == 0);
		Assert.Equal(1f, m.gameSpeed);
		Assert.Equal(1f, m.playerCharacterObj._characterCtrl._aniMgr._skeletonAni.timeScale);
	}
}
