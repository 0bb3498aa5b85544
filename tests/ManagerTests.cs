/*
 * Runs the game scene through the same text commands and checks the shared manager singletons, the
 * saved user.json and the local server's files after each step. GameScene marks the first start
 * done unless asked not to, loads the scene and runs two frames so its start-up code has run
 * before a test acts. FramesUntil steps one frame at a time, up to 300, and fails if the condition
 * never holds. Tests that switch a global (the platform, endGame, the paid flag, the server) put
 * it back in a finally block so later tests start unchanged.
 */
using System;
using System.IO;
using System.Linq;
using DMSimpleJSON;
using Mad;
using UnityEngine;
using Xunit;

/// <summary>The managers, popups and the services behind them, through the game scene.</summary>
public class ManagerTests : GameTest
{
	/// <summary>
	/// Looks up a scene object by path; the tests read a null result as the object being gone.
	/// </summary>
	static GameObject Live(string path) { return EngineLoop.Find(path, false); }

	static JSONNode User { get { return CDTables.rootJson["tables"]["user"]; } }

	/// <summary>
	/// Unix seconds in UTC, the unit lastConnectTime, noConnectTime and resultTime are compared in.
	/// </summary>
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
		// With firstStart left as the tables hold it, the scene opens the story0 page, as the
		// first test expects.
		if (!firstStart) User["history"]["firstStart"].AsInt = 1;
		Run("scene game");
		Run("frames 2");
	}

	[Fact]
	public void Back_key_closes_the_story_page_then_offers_the_quit_popup()
	{
		GameScene(true);
		// popoupNameList holds the open popups in opening order; the back key closes the last one.
		Assert.Equal(new[] { "story0" }, popupMgr.instance.popoupNameList);

		Run("key Escape");
		Run("frames 2");
		Assert.Null(Live("story0"));
		Assert.Empty(popupMgr.instance.popoupNameList);
		// The page's end saved the game with the first start done.
		var saved = JSON.Parse(File.ReadAllText(Path.Combine(Application.persistentDataPath, "user.json")));
		// Reading the file rather than the tables shows the state reached the disk.
		Assert.Equal(1, saved["user"]["history"]["firstStart"].AsInt);
		Assert.Equal(1, saved["user"]["history"]["storyStep"].AsInt);

		Run("key Escape");
		Run("frames 1");
		// With nothing open, the second back key shows the quit popup instead of closing anything.
		Assert.NotNull(Live("applicationQuitPopup"));
	}

	[Fact]
	public void Popups_close_top_first_and_only_ok_calls_back()
	{
		GameScene();
		int noticeOk = 0, nickOk = 0;
		// A new notice replaces the one open, which calls nothing.
		gameMgr.instance.loadNoticePopupPrefab("first", () => noticeOk += 10);
		Run("frames 1");
		// The replaced notice's callback, adding 10, never runs, so noticeOk ends at 1 and not 11.
		gameMgr.instance.loadNoticePopupPrefab("hello", () => noticeOk++);
		gameMgr.instance.loadNickNameCreatePopupPrefab("name?", () => nickOk++);
		Run("frames 1");
		Assert.Equal("hello", Run("label noticePopup/comment"));
		Assert.Equal(new[] { "noticePopup", "nickNameCreatePopup" }, popupMgr.instance.popoupNameList);

		// The back key cancels the top popup.
		Run("key Escape");
		Run("frames 1");
		Assert.Null(Live("nickNameCreatePopup"));
		Assert.Equal(new[] { "noticePopup" }, popupMgr.instance.popoupNameList);

		Run("send noticePopup okBtn");
		// The second press finds no popup left, so the callback runs once; nickOk at 0 shows the
		// cancelled nickname popup called nothing.
		Run("send noticePopup okBtn");
		Assert.Equal((1, 0), (noticeOk, nickOk));
		Assert.Empty(popupMgr.instance.popoupNameList);

		// The network error's notice keeps the back key from closing popups; its OK goes back to
		// the title.
		try
		{
			gameMgr.instance.networkError();
			Run("frames 1");
			Run("key Escape");
			Run("frames 1");
			Assert.NotNull(Live("noticePopup"));
			Run("send noticePopup okBtn");
			// Going back to the title leaves endGame false; the finally clears it too, so no later
			// test starts with it set.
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
		// One mail paying 30 with payType 1, which the test expects to land in cash.
		File.WriteAllText(GameServerUsers.mailboxFile,
			"{\"\": [{\"message\": \"gift\", \"coupon\": false, \"item\": {\"payType\": 1, \"payValue\": 30}}], \"other\": []}");
		int cash = User["cash"].AsInt;

		CDnetworkMgr.instance.requsetGetMailList();
		// Paying out raises cash by 30, shows the message in the mail popup, saves the new cash
		// and removes the mail from the file.
		FramesUntil(() => User["cash"].AsInt == cash + 30);
		Assert.Equal("gift", Run("label mailPopup(Clone)/comment"));
		var saved = JSON.Parse(File.ReadAllText(Path.Combine(Application.persistentDataPath, "user.json")));
		Assert.Equal(cash + 30, saved["user"]["cash"].AsInt);
		Assert.DoesNotContain("gift", File.ReadAllText(GameServerUsers.mailboxFile));

		// Asking again after the payout changes nothing: 30 frames later cash is still the old
		// total plus 30.
		CDnetworkMgr.instance.requsetGetMailList();
		Run("frames 30");
		Assert.Equal(cash + 30, User["cash"].AsInt);
	}

	[Fact]
	public void Server_time_sets_the_connect_time_and_the_offline_time_and_a_dead_server_is_a_network_error()
	{
		GameScene();
		// The start's own sync with the server is answered first.
		FramesUntil(() => User["lastConnectTime"].AsInt >= Now - 5);
		// noConnectTime an hour back gives an offline time of about 3600 s; the range leaves room
		// for the frames that pass.
		User["noConnectTime"].AsInt = (int)Now - 3600;
		CDnetworkMgr.instance.requsetGetServerTime(true);
		FramesUntil(() => User["resultTime"].AsInt >= 3599);
		Assert.InRange(User["resultTime"].AsInt, 3599, 3610);

		// At the start the offline time runs from the saved connect time, and the server keeps the
		// user's data.
		User["lastConnectTime"].AsInt = (int)Now - 600;
		User["nickname"] = "kept";
		// In this form the offline time runs from lastConnectTime, 600 s back, and the server's
		// users.json receives the nickname "kept".
		CDnetworkMgr.instance.requsetGetUserData(false, true);
		FramesUntil(() => File.Exists(Path.Combine(GameServerUsers.folder, "users.json")) && File.ReadAllText(Path.Combine(GameServerUsers.folder, "users.json")).Contains("kept"));
		Assert.InRange(User["resultTime"].AsInt, 599, 610);

		// load: the server's copy replaces the local data.
		User["nickname"] = "local";
		// In the load form the server's "kept" overwrites the local "local".
		CDnetworkMgr.instance.requsetGetUserData(true, false);
		FramesUntil(() => User["nickname"].Value == "kept");

		try
		{
			// With the server stopped the time request fails, endGame is set and the notice shows
			// the internetError text; the finally starts the server again.
			Run("server stop");
			CDnetworkMgr.instance.requsetGetServerTime(true);
			FramesUntil(() => globalGameData.endGame);
			Assert.Equal(stringMgr.instance.getJsonToStringData("internetError"), Run("label noticePopup/comment"));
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
		// One view adds 1 to cfViewCount and sets only the first entry of the event's cfView
		// state.
		Assert.Equal(1, User["history"]["cfViewCount"].AsInt);
		Assert.Equal(1, User["eventInfo"]["eventStep0"]["cfView"]["state"][0].AsInt);
		Assert.Equal(0, User["eventInfo"]["eventStep0"]["cfView"]["state"][1].AsInt);

		// When the video fails, an interstitial closed pays the same reward.
		gameMgr.instance.videoFialAndcfadmob(false);
		// The fallback pays another 10 and counts as a second view.
		Assert.Equal(cash + 20, User["cash"].AsInt);
		Assert.Equal(2, User["history"]["cfViewCount"].AsInt);
	}

	[Fact]
	public void A_purchase_answers_unpaid_and_the_shop_shows_the_failure()
	{
		GameScene();
		// The loading start registers the store's products.
		IAPMgr.instance.initProductList(null);
		int cash = User["cash"].AsInt;
		// Purchases answer unpaid by default: cash stays, the failure text shows, the loading
		// cover is hidden and iapPause is false.
		Run("send /root/gameMgr cashIAPBtn1");
		Assert.Equal(cash, User["cash"].AsInt);
		Assert.Equal(stringMgr.instance.getJsonToStringData("iapFail"), Run("label /root/UI Root/uiCamera/systemMessage/systemMsgLabel"));
		Assert.False(Live("/root/loading").activeSelf);
		Assert.False(IAPMgr.instance.iapPause);

		try
		{
			// With paid set, the same button pays 60 cash.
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

	/// <summary>
	/// Counts how often the line appears in what the given social object has sent; the object must
	/// be a MadSocial for the cast.
	/// </summary>
	static int Sent(MadSocialInterface social, string line) { return ((MadSocial)social).sent.Count(l => l == line); }

	static void Tap()
	{
		// One touch on the game root, then six frames before the next check.
		Run("touch /root/game Root");
		Run("frames 6");
	}

	[Fact]
	public void A_touch_achievement_reaches_the_social_stand_in_once_with_its_sound()
	{
		GameScene();
		string line = "achievement " + achievementMgr.instance.touch[0] + " 100";
		int before = Sent(MadGpg.instance, line);
		// 98 plus three taps reaches 101, past the 100 the first touch achievement needs, so its
		// line is sent exactly once and marked complete.
		gameMgr.instance.achievementTotalTouchCount = 98;
		Tap();
		Tap();
		Tap();
		Assert.Equal(101, User["achievementTotalTouchCount"].AsInt);
		Assert.Equal(before + 1, Sent(MadGpg.instance, line));
		Assert.True(User["achievement"]["touch"][0]["complete"].AsBool);
		var played = soundMgr.instance.GetComponent<AudioSource>().played;
		// Each tap plays one of the two attack sounds, three in all.
		Assert.Equal(3, played.Count(n => n == "touchAtk0" || n == "touchAtk1"));

		// In the stone-defence dungeon a touch does not attack.
		gameMgr.instance.isDungeon = true;
		dungeonManager.instance.dungeonType = dungeonManager.EDUNGEONTYPE.stoneDefence;
		Tap();
		// The count stays at 101 after the dungeon tap.
		Assert.Equal(101, User["achievementTotalTouchCount"].AsInt);
	}

	[Fact]
	public void Back_key_in_a_dungeon_leaves_it_for_the_stage()
	{
		GameScene();
		gameMgr.instance.isDungeon = true;
		dungeonManager.instance.dungeonType = dungeonManager.EDUNGEONTYPE.stoneDefence;
		dungeonManager.instance._isSaintLeage = true;
		gameMgr.instance.dungeonPanelLock.SetActive(true);

		// The back key clears each dungeon flag set above, unlocks the panel and opens no quit
		// popup.
		Run("key Escape");
		Run("frames 1");
		Assert.False(gameMgr.instance.isDungeon);
		Assert.Equal(dungeonManager.EDUNGEONTYPE.none, dungeonManager.instance.dungeonType);
		Assert.False(dungeonManager.instance._isSaintLeage);
		Assert.False(gameMgr.instance.dungeonPanelLock.activeSelf);
		Assert.Null(Live("applicationQuitPopup"));
	}

	[Fact]
	public void A_story_page_due_at_the_next_page_holds_the_stage_change_until_it_ends()
	{
		GameScene();
		// storyPage [0, 20, 50]: page 20 shows story 1 once the opening (story 0) is shown.
		User["history"]["storyStep"].AsInt = 1;
		// Page 19 is not a story page, so nothing opens.
		Assert.False(storyManager.instance.checkSceneStart(19));
		Assert.Null(Live("story1"));

		gameMgr.instance.currentMission = 0;
		gameMgr.instance.currentStage = 20;
		// At page 20 the story opens, storyStep moves to 2 and the saved currentStage still reads
		// 0 until the page ends.
		Assert.True(storyManager.instance.checkSceneStart(20));
		Run("frames 1");
		Assert.Equal(2, User["history"]["storyStep"].AsInt);
		Assert.Equal("0", User["currentStage"].Value);

		Run("send story1 okBtn");
		Run("frames 1");
		Assert.Empty(popupMgr.instance.popoupNameList);
		var saved = JSON.Parse(File.ReadAllText(Path.Combine(Application.persistentDataPath, "user.json")));
		// Closing the page saves stage 20 with step 2; a second check at 20 then opens nothing,
		// since the step has moved past story 1.
		Assert.Equal("20", saved["user"]["currentStage"].Value);
		Assert.Equal(2, saved["user"]["history"]["storyStep"].AsInt);
		Assert.False(storyManager.instance.checkSceneStart(20));
	}

	[Fact]
	public void A_random_relic_is_created_with_the_relic_object_when_there_is_none()
	{
		GameScene();
		// With the relic node set to the text "null", relicRandom makes the object and adds one
		// relic at level 1 with the table's maxLevel.
		User["relic"] = "null";
		Assert.True(gameMgr.instance.relicRandom(CDTables.rootJson["relicInfo"]["relicArray"].AsArray, null));
		var relic = User["relic"] as JSONClass;
		Assert.Equal(1, relic.Count);
		string key = gameMgr.instance.getRelicIndex();
		Assert.Equal(1, relic[key]["lv"].AsInt);
		Assert.Equal(CDTables.rootJson["relicInfo"]["relicArray"][int.Parse(key)]["maxLevel"].AsInt, relic[key]["maxLevel"].AsInt);
	}

	[Fact]
	public void Social_sends_go_to_game_center_on_ios_by_key_and_to_play_games_by_id()
	{
		GameScene();
		// The platforms answer the sign-in on the next frame, and the send follows it.
		// The catch-up check sends the touch tier reached.
		User["achievementTotalTouchCount"].AsInt = 150;
		achievementMgr.instance.completeCheck();
		Run("frames 1");
		Assert.Contains("achievement " + achievementMgr.instance.touch[0] + " 100", ((MadSocial)MadGpg.instance).sent);
		Assert.True(User["achievement"]["touch"][0]["complete"].AsBool);

		// Level 9 completes the first two level achievements but not the third, and sends a line
		// for each one completed.
		achievementMgr.instance.levelAchievmentCheck(9);
		Run("frames 1");
		Assert.True(User["achievement"]["level"][0]["complete"].AsBool);
		Assert.True(User["achievement"]["level"][1]["complete"].AsBool);
		Assert.False(User["achievement"]["level"][2]["complete"].AsBool);
		Assert.Contains("achievement " + achievementMgr.instance.level[0] + " 100", ((MadSocial)MadGpg.instance).sent);
		Assert.Contains("achievement " + achievementMgr.instance.level[1] + " 100", ((MadSocial)MadGpg.instance).sent);

		CDsocial.instance.onSendLeaderboardLevel(7);
		Run("frames 1");
		// On Android the leaderboard line goes to MadGpg with the board's id.
		Assert.Equal("leaderboard " + CDsocial.instance.levelLeaderboardId + " 7", ((MadSocial)MadGpg.instance).sent.Last());
		try
		{
			// On the iPhone platform the page achievement goes to MadIOSGC by its key and the
			// best-stage board follows it; the finally sets Android back.
			Application.platform = RuntimePlatform.IPhonePlayer;
			achievementMgr.instance.pageAchievmentCheck(9);
			CDsocial.instance.onSendLeaderboardBestStage(120);
			Run("frames 1");
			var ios = ((MadSocial)MadIOSGC.instance).sent;
			Assert.Equal(new[] { "achievement page10 100", "leaderboard " + CDsocial.instance.bestStageLeaderboardId + " 120" }, ios.Skip(ios.Count - 2));
			Assert.True(User["achievement"]["page"][0]["complete"].AsBool);
		}
		finally
		{
			Application.platform = RuntimePlatform.Android;
		}
	}

	[Fact]
	public void Sound_plays_by_name_unless_the_name_is_empty_or_the_option_is_off()
	{
		var played = soundMgr.instance.GetComponent<AudioSource>().played;
		// Clears the sounds played by earlier tests.
		played.Clear();
		soundMgr.instance.PlaySound("next", 0.7f);
		soundMgr.instance.PlaySound("", 0.7f);
		// soundOption set to 1 turns the later sound off, and the empty name before it plays
		// nothing, which leaves only "next".
		PlayerPrefs.SetInt(globalGameData.soundOption, 1);
		soundMgr.instance.PlaySound("levelup", 0.7f);
		Assert.Equal(new[] { "next" }, played);
	}

	[Fact]
	public void Event_steps_skip_one_and_light_the_new_icon()
	{
		GameScene();
		gameMgr.instance.eventNewIcon.SetActive(false);
		// The first step up saves step 2 while currentEventStep becomes eventStep3, and lights the
		// new icon; a second step up gives eventStep2.
		eventMgr.instance.eventStepUp();
		Assert.Equal(2, User["eventInfo"]["eventStep"].AsInt);
		Assert.Equal(eventMgr.EEVENTSTEP.eventStep3, eventMgr.instance.currentEventStep);
		Assert.True(gameMgr.instance.eventNewIcon.activeSelf);
		eventMgr.instance.eventStepUp();
		Assert.Equal(eventMgr.EEVENTSTEP.eventStep2, eventMgr.instance.currentEventStep);

		// Step one's missions: a stage reached marks every reward up to it as a gift, once only.
		User["eventInfo"]["eventStep0"]["stage"]["state"][0].AsInt = 2;
		eventMgr.instance.eventStep1CompleteCheck(eventMgr.EEVENTSTEP1_TYPE.stage, 30);
		// With reward 0 already at 2, stage 30 marks reward 1 as 1 and leaves reward 2 at 0; the
		// existing 2 is kept.
		Assert.Equal("[2,1,0]", User["eventInfo"]["eventStep0"]["stage"]["state"].ToString().Replace(" ", "").Replace("\"", ""));
	}

	[Fact]
	public void The_samples_load_and_show_a_video_and_sign_in_and_send()
	{
		var go = EngineLoop.Find("/mobvista", true);
		// The component is added while the object is inactive, so its info is set before
		// activation runs its start-up code.
		go.SetActive(false);
		var sample = go.AddComponent<SampleMobvista>();
		sample._mobvistaInfo = new RalvarenService.MobvistaInfo();
		go.SetActive(true);
		Run("frames 1");
		Run("send rewardwallBridge LoadAds");
		// Loading enables the show button; showing writes the result text and disables it again.
		Assert.True(sample._showButton.interactable);
		Run("send rewardwallBridge ShowAds");
		Assert.Equal("잘했어요! 이것저것 줄거에요", sample._resultText.text);
		Assert.False(sample._showButton.interactable);

		var panel = EngineLoop.Find("/social", true);
		panel.AddComponent<MadSocialSample>();
		Run("frames 2");
		// Each panel's login is sent before its event, and the last line sent by the matching
		// social object is checked.
		Run("send /social/GpgPanel/GpgLogin OnClick");
		Run("send /social/GpgPanel/GpgAchievementEvent OnClick");
		Assert.Equal("achievement sssss 5", ((MadSocial)MadGpg.instance).sent.Last());
		Run("send /social/FbPanel/FbLogin OnClick");
		Run("send /social/FbPanel/FbShare OnClick");
		Assert.Equal("share https://translate.google.co.kr", ((MadSocial)MadFb.instance).sent.Last());
		Run("send /social/IOSGCPanel/IOSGCLogin OnClick");
		Run("send /social/IOSGCPanel/IOSGCLeaderboardEvent OnClick");
		Assert.Equal("leaderboard LEADERBOARD_ID_PLACEHOLDER 1000", ((MadSocial)MadIOSGC.instance).sent.Last());
		// MadIOSGC.instance gives the same object on each read.
		Assert.Same(MadIOSGC.instance, MadIOSGC.instance);
	}
}
