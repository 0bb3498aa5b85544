using System;
using System.IO;
using System.Linq;
using DMSimpleJSON;
using Mad;
using UnityEngine;
using Xunit;

/// <summary>Issue 9: the managers, popups and the services behind them, through the game scene.</summary>
public class Issue9ManagerTests : GameTest
{
	static GameObject Live(string path) { return EngineLoop.Find(path, false); }

	static JSONNode User { get { return CDTables.rootJson["tables"]["user"]; } }

	static long Now { get { return DateTimeOffset.UtcNow.ToUnixTimeSeconds(); } }

	/// <summary>Runs frames until the condition holds (the server answers in real time).</summary>
	static void FramesUntil(Func<bool> done, int max = 300)
	{
		for (int i = 0; i < max && !done(); i++) Run("frames 1");
		Assert.True(done());
	}

	/// <summary>The game scene of a player past the first start (no story page open).</summary>
	static void GameScene(bool firstStart = false)
	{
		if (!firstStart) User["history"]["firstStart"].AsInt = 1;
		Run("scene game");
		Run("frames 2");
	}

	[Fact]
	public void Back_key_closes_the_story_page_then_offers_the_quit_popup()
	{
		GameScene(true);
		Assert.Equal(new[] { "story0" }, popupMgr.instance.popoupNameList);

		Run("key Escape");
		Run("frames 1");
		Assert.Null(Live("story0"));
		Assert.Empty(popupMgr.instance.popoupNameList);
		// The page's end saved the game with the first start done.
		var saved = JSON.Parse(File.ReadAllText(Path.Combine(Application.persistentDataPath, "user.json")));
		Assert.Equal(1, saved["user"]["history"]["firstStart"].AsInt);
		Assert.Equal(1, saved["user"]["history"]["storyStep"].AsInt);

		Run("key Escape");
		Run("frames 1");
		Assert.NotNull(Live("applicationQuitPopup"));
	}

	[Fact]
	public void Popups_close_top_first_and_call_back_once_and_the_network_notice_holds_the_back_key()
	{
		GameScene();
		int noticeClosed = 0, nickClosed = 0;
		gameMgr.instance.loadNoticePopupPrefab("hello", () => noticeClosed++);
		gameMgr.instance.loadNickNameCreatePopupPrefab("name?", () => nickClosed++);
		Run("frames 1");
		Assert.Equal("hello", Run("label noticePopup(Clone)/comment"));
		Assert.Equal(new[] { "noticePopup(Clone)", "nickNameCreatePopup" }, popupMgr.instance.popoupNameList);

		Run("key Escape");
		Run("frames 1");
		Assert.Null(Live("nickNameCreatePopup"));
		Assert.Equal((0, 1), (noticeClosed, nickClosed));

		Run("send noticePopup(Clone) closeBtn");
		Run("frames 1");
		Assert.Equal((1, 1), (noticeClosed, nickClosed));
		Assert.Empty(popupMgr.instance.popoupNameList);

		// The network error's notice keeps the back key from closing popups until it is closed,
		// which goes back to the title.
		try
		{
			gameMgr.instance.networkError();
			Run("frames 1");
			Run("key Escape");
			Run("frames 1");
			Assert.NotNull(Live("noticePopup(Clone)"));
			Run("send noticePopup(Clone) closeBtn");
			Assert.False(globalGameData.endGame);
			Assert.Equal("mainTitle", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
		}
		finally
		{
			globalGameData.endGame = false;
		}
	}

	[Fact]
	public void A_mail_in_the_server_mailbox_is_paid_out_once()
	{
		GameScene();
		Directory.CreateDirectory(GameServerUsers.folder);
		File.WriteAllText(GameServerUsers.mailboxFile,
			"{\"\": [{\"message\": \"gift\", \"coupon\": false, \"item\": {\"payType\": 1, \"payValue\": 30}}], \"other\": []}");
		int cash = User["cash"].AsInt;

		CDnetworkMgr.instance.requsetGetMailList();
		FramesUntil(() => User["cash"].AsInt == cash + 30);
		Assert.Equal("gift", Run("label mailPopup(Clone)/comment"));
		var saved = JSON.Parse(File.ReadAllText(Path.Combine(Application.persistentDataPath, "user.json")));
		Assert.Equal(cash + 30, saved["user"]["cash"].AsInt);
		Assert.DoesNotContain("gift", File.ReadAllText(GameServerUsers.mailboxFile));

		CDnetworkMgr.instance.requsetGetMailList();
		Run("frames 30");
		Assert.Equal(cash + 30, User["cash"].AsInt);
	}

	[Fact]
	public void Server_time_sets_the_connect_time_and_the_offline_time_and_a_dead_server_is_a_network_error()
	{
		GameScene();
		User["noConnectTime"].AsInt = (int)Now - 3600;
		CDnetworkMgr.instance.requsetGetServerTime(true);
		FramesUntil(() => User["lastConnectTime"].AsInt >= Now - 5);
		Assert.InRange(User["resultTime"].AsInt, 3599, 3610);

		// At the start the offline time runs from the saved connect time, and the server keeps the
		// user's data.
		User["lastConnectTime"].AsInt = (int)Now - 600;
		User["nickname"] = "kept";
		CDnetworkMgr.instance.requsetGetUserData(false, true);
		FramesUntil(() => File.Exists(Path.Combine(GameServerUsers.folder, "users.json")) && File.ReadAllText(Path.Combine(GameServerUsers.folder, "users.json")).Contains("kept"));
		Assert.InRange(User["resultTime"].AsInt, 599, 610);

		// load: the server's copy replaces the local data.
		User["nickname"] = "local";
		CDnetworkMgr.instance.requsetGetUserData(true, false);
		FramesUntil(() => User["nickname"].Value == "kept");

		try
		{
			Run("server stop");
			CDnetworkMgr.instance.requsetGetServerTime(true);
			FramesUntil(() => globalGameData.endGame);
			Assert.Equal(stringMgr.instance.getJsonToStringData("internetError"), Run("label noticePopup(Clone)/comment"));
		}
		finally
		{
			Run("server start");
			globalGameData.endGame = false;
		}
	}

	[Fact]
	public void An_ad_watched_to_the_end_pays_the_connect_reward_and_counts_for_the_event()
	{
		GameScene();
		int cash = User["cash"].AsInt;
		Run("send /root/gameMgr connectRewardBtn");
		// connectReward[0]: 10 cash, then its 60 s cool time.
		Assert.Equal(cash + 10, User["cash"].AsInt);
		Assert.Equal(60, User["dayConnectCoolTime"].AsInt);
		Assert.Equal(1, User["history"]["cfViewCount"].AsInt);
		Assert.Equal(1, User["eventInfo"]["eventStep0"]["cfView"]["state"][0].AsInt);
		Assert.Equal(0, User["eventInfo"]["eventStep0"]["cfView"]["state"][1].AsInt);
	}

	[Fact]
	public void A_purchase_answers_unpaid_and_the_shop_shows_the_failure()
	{
		GameScene();
		// The loading start registers the store's products.
		IAPMgr.instance.initProductList(null);
		int cash = User["cash"].AsInt;
		Run("send /root/gameMgr cashIAPBtn1");
		Assert.Equal(cash, User["cash"].AsInt);
		Assert.Equal(stringMgr.instance.getJsonToStringData("iapFail"), Run("label /root/UI Root/uiCamera/systemMessage/systemMsgLabel"));
		Assert.False(Live("/root/loading").activeSelf);
		Assert.False(IAPMgr.instance.iapPause);

		try
		{
			MadIAP.paid = true;
			Run("send /root/gameMgr cashIAPBtn1");
			Assert.Equal(cash + 60, User["cash"].AsInt);
			// A product the store does not sell is not bought.
			Run("send /root/gameMgr IAPcfRewardBtn");
			Assert.Equal(1, gameMgr.instance.gameCfBuf);
		}
		finally
		{
			MadIAP.paid = false;
		}
	}

	static int Sent(MadSocialInterface social, string line) { return ((MadSocial)social).sent.Count(l => l == line); }

	static void Tap()
	{
		Run("touch /root/game Root");
		Run("frames 4");
	}

	[Fact]
	public void A_touch_achievement_reaches_the_social_stand_in_once_with_its_sound()
	{
		GameScene();
		string line = "achievement " + achievementMgr.instance.touch[0] + " 100";
		int before = Sent(MadGpg.instance, line);
		gameMgr.instance.achievementTotalTouchCount = 98;
		Tap();
		Tap();
		Tap();
		Assert.Equal(101, User["achievementTotalTouchCount"].AsInt);
		Assert.Equal(before + 1, Sent(MadGpg.instance, line));
		Assert.True(User["achievement"]["touch"][0]["complete"].AsBool);
		var played = soundMgr.instance.GetComponent<AudioSource>().played;
		Assert.Equal(3, played.Count(n => n == "touchAtk0" || n == "touchAtk1"));

		// In the stone-defence dungeon a touch does not attack.
		gameMgr.instance.isDungeon = true;
		dungeonManager.instance.dungeonType = dungeonManager.EDUNGEONTYPE.stoneDefence;
		Tap();
		Assert.Equal(101, User["achievementTotalTouchCount"].AsInt);
	}
}
