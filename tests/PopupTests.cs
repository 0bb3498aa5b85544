/*
 * Drives gameMgr's popup loaders, model loaders, notices and take messages in a running scene.
 * Results are found by the name each popup is spawned under or by scene path, labels are read
 * through Run, and the save JSON and the written user.json file are checked. Some cases step
 * frames with Run or FramesUntil, because destroyed objects go and timed payouts land only on
 * later frames. Event steps set here change amounts and rules, and Dispose clears the event day
 * after each case.
 */
using System.IO;
using System.Linq;
using DMSimpleJSON;
using UnityEngine;
using Xunit;

/// <summary>gameMgr's popups, models and messages (gameMgr.Popups, gameMgr.CostumeAndHelpers, gameMgr.IapResults).</summary>
public class PopupTests : GameSceneTest, System.IDisposable
{
	/// <summary>The event manager outlives the scene: the event day set here is not left to others.</summary>
	public void Dispose() { eventMgr.instance.eventStep1Day = 0; }

	static string Msg(string key) { return stringMgr.instance.getJsonToStringData(key); }

	/// <summary>
	/// Returns null when nothing is at the path, which lets Assert.Null show that a popup is gone.
	/// </summary>
	static GameObject Live(string path) { return EngineLoop.Find(path, false); }

	[Fact]
	public void EachPopupLoaderOpensItsPopupUnderItsName()
	{
		Returning(0);
		StartGame();
		string[] popups = { "loadStoneManagerPopupPrefab stoneInfoPopup", "loadStoneDefenceResultPopupPrefab stoneDefenceResultPopup",
			"loadDungeonResultPopupPrefab DungeonResultPopup", "saintDungeonResultPopup saintDungeonResultPopup",
			"packageDungeonResultPopup packageDungeonResultPopup", "loadNotConnectResultPopupPopupPrefab notConnectResultPopup",
			"loadTutorialPopupPrefab tutorialPopup", "loadFellowShopPopupPrefab fellowShopPopup", "loadIapFixedChargePopupPrefab fixedChargePopup",
			"loadApplicationQuitPopupPrefab applicationQuitPopup" };
		// Each entry is a message name and the name of the object it should spawn.
		foreach (string line in popups)
		{
			string[] words = line.Split(' ');
			Run("send /root/gameMgr " + words[0]);
			Assert.NotNull(Live(words[1]));
		}
		// The package buttons name their package for the popup before it wakes; the booster marks itself.
		Run("send /root/gameMgr loadIapPackage3PopupPrefab");
		Assert.Equal(3, CDTables.rootJson["iapPackage"].AsInt);
		Run("send /root/gameMgr loadIapMileagePackagePopupPrefab");
		Assert.Equal(4, CDTables.rootJson["iapPackage"].AsInt);
		Run("send /root/gameMgr loadIapCfBoostPopupPrefab");
		Assert.Equal(1, CDTables.rootJson["iapCfbooster"].AsInt);
		// The three package and booster loaders all open the same packagePopup.
		Assert.NotNull(Live("packagePopup"));

		int closed = 0;
		// The callback runs once, when the popup's ok button is pressed.
		gameMgr.instance.loadFellowUpgradePopupPrefab(() => closed++);
		Run("send fellowUpGradePopup okBtn");
		Assert.Equal(1, closed);

		// No event running: the event button only tells so.
		eventMgr.instance.currentEventStep = eventMgr.EEVENTSTEP.endEvent;
		Run("send /root/gameMgr loadEventPopup");
		Assert.Equal(Msg("eventHelp2"), Run("label /root/UI Root/uiCamera/systemMessage/systemMsgLabel"));
		// No event popup is spawned when no event is running.
		Assert.Null(Live("/root/eventPopup3"));
	}

	[Fact]
	public void TheRelicPopupOpensOnTheRelicTabWhileARelicIsLeftToDraw()
	{
		Returning(0);
		StartGame();
		// The mainFSM added here records the events the loader sends, so the tab switch can be
		// checked.
		var fsm = Live("/root/UI Root").AddComponent<PlayMakerFSM>();
		fsm.FsmName = "mainFSM";
		Run("send /root/gameMgr loadRelicPopupPrefab");
		Assert.NotNull(Live("relicPopup"));
		Assert.Equal(new[] { "relicTabMove" }, fsm.Fsm.SentEvents);

		// Every relic owned: refused with its message.
		Object.Destroy(Live("relicPopup"));
		Run("frames 1");
		// Level 1 for every relic leaves none to draw.
		for (int i = 0; i < CDTables.rootJson["relicInfo"]["relicArray"].Count; i++)
			User["relic"][i.ToString()]["lv"].AsInt = 1;
		Run("send /root/gameMgr loadRelicPopupPrefab");
		Assert.Null(Live("relicPopup"));
		Assert.Equal(Msg("relicFail"), Run("label /root/UI Root/uiCamera/systemMessage/systemMsgLabel"));
	}

	[Fact]
	public void AFellowResultShowsTheFellowItsTextAndCountsForTheEvent()
	{
		Returning(0);
		StartGame();
		GameObject model = gameMgr.instance.loadFellowPrefab("boss17", 0, 0, 4, "Kim");
		// The model is placed under fellowUpgrade/character at scale 80, with its hp bar hidden
		// and the effect shown.
		Assert.Same(Live("/root/fellowUpgrade/character").transform, model.transform.parent);
		Assert.Equal(new Vector3(80, 80, 80), model.transform.localScale);
		Assert.False(model.transform.FindChild("hp").gameObject.activeSelf);
		Assert.True(Live("/root/fellowUpgrade/effect").activeSelf);
		Assert.Equal(Msg("ok"), Run("label /root/fellowUpgrade/okBtn/label"));
		Assert.Equal(Msg("fellowSGradeTakeMsg") + "\n[ff57c2]S[ffffff]Kim\n" + Msg("fellowScout"), Run("label /root/fellowUpgrade/textPanel/helpText"));
		// The missions' grade check (step 0 is running).
		Assert.Equal(1, User["eventInfo"]["eventStep0"]["fellowTakeGrade"]["state"][0].AsInt);

		Object.Destroy(Live("/root/fellowUpgrade"));
		Run("frames 1");
		// The grade 3 fellow shows the A tag and the sell text filled with 120, and is added to
		// fellowBook.
		gameMgr.instance.loadFellowPrefab("enemy3", 3, 0, 3, "Lee", 120);
		Assert.Equal(string.Format(Msg("fellowGradeText"), "[668eff]A[ffffff]") + "\n" + string.Format(Msg("fellowUpgradeChangeSell"), 120),
			Run("label /root/fellowUpgrade/textPanel/helpText"));
		Assert.Contains("enemy3", User["fellowBook"].AsArray.Childs.Select(n => n.Value));
		// The upgrade mission counts it in state slot 2.
		Assert.Equal(1, User["eventInfo"]["eventStep0"]["fellowUpgrade"]["state"][2].AsInt);
	}

	[Fact]
	public void TheInfoPopupsShowTheirModelsAtTheirSizes()
	{
		Returning(0);
		StartGame();
		GameObject fellow = gameMgr.instance.loadFellowModelPrefab("boss8", Vector3.zero);
		Assert.Same(Live("fellowInfoPopup/fellowBg/fellowModel").transform, fellow.transform.parent);
		// boss8 is shown at scale 60 and enemy1 at 80, and its move speed is zeroed so the model
		// stays in place.
		Assert.Equal(new Vector3(60, 60, 60), fellow.transform.localScale);
		Assert.Equal(new Vector3(80, 80, 80), gameMgr.instance.loadFellowModelPrefab("enemy1", Vector3.zero).transform.localScale);
		Assert.Equal(0, fellow.GetComponent<characterCtrl>()._moveSpeed);

		GameObject first = gameMgr.instance.loadBossModelPrefab("boss1000");
		Assert.Equal(new Vector3(70, 70, 70), first.transform.localScale);
		Run("frames 1");
		GameObject second = gameMgr.instance.loadBossModelPrefab("boss1001");
		Run("frames 1");
		// The boss shown before is taken away.
		Assert.Null(Live("raidInfoPopup/backGround/position/boss1000"));
		// boss1001 shows at 50, and saintUpgradeCtrl points at the newest model.
		Assert.Equal(new Vector3(50, 50, 50), second.transform.localScale);
		Assert.Same(second.GetComponent<characterCtrl>(), gameMgr.instance.saintUpgradeCtrl);
	}

	[Fact]
	public void TheShareButtonPaysItsGemsTwoSecondsAfterTheLinkOpensAndIsSaved()
	{
		Returning(0);
		User["history"]["startGameMent"].AsBool = true;
		StartGame();
		Run("send /root/gameMgr faceBookLinkBtn");
		Assert.Equal(Msg("faceBookLink"), Run("label noticePopup/comment"));
		Run("send noticePopup okBtn");
		Run("frames 1");
		// Pressing ok hides the share button at once, but no gems are paid yet.
		Assert.False(Live("/root/UI Root/uiCamera/main/topUi/cashFaceBook").activeSelf);
		Assert.Equal(0, User["cash"].AsInt);
		// The gems arrive on a later frame, so frames run until the cash reaches 50.
		FramesUntil(() => User["cash"].AsInt == 50);
		Assert.True(User["history"]["faceBookLink"].AsBool);
		Assert.Equal(string.Format(Msg("faceBookLinkComplete"), 50), Run("label noticePopup/comment"));
		// Reading user.json from persistentDataPath confirms the award and the flag were written
		// to disk, not only to memory.
		var saved = JSON.Parse(File.ReadAllText(Path.Combine(Application.persistentDataPath, "user.json")))["user"];
		Assert.True(saved["history"]["faceBookLink"].AsBool);
		Assert.Equal(50, saved["cash"].AsInt);
	}

	[Fact]
	public void ANoticeGrowsWithItsTextAndTheHelpButtonOpensOne()
	{
		Returning(0);
		User["history"]["startGameMent"].AsBool = true;
		StartGame();
		Run("send /root/gameMgr payHelpPopup");
		Assert.Equal(Msg("payHelp"), Run("label noticePopup/comment"));
		Run("frames 1");
		// A 200-character notice grows the background to 800, moves the panel to −190, and makes
		// the comment 500 tall at y 300.
		gameMgr.instance.loadNoticePopupPrefab(new string('a', 200));
		Run("frames 1");
		Assert.Equal(800, Live("noticePopup/backGround/bg").GetComponent<UISprite>().height);
		Assert.Equal(-190, Live("noticePopup/panel").transform.localPosition.y);
		Assert.Equal(500, Live("noticePopup/comment").GetComponent<UILabel>().height);
		Assert.Equal(300, Live("noticePopup/comment").transform.localPosition.y);
		gameMgr.instance.loadNoticePopupPrefab("short");
		Run("frames 1");
		// A short notice returns the background to its 500 height.
		Assert.Equal(500, Live("noticePopup/backGround/bg").GetComponent<UISprite>().height);
	}

	[Fact]
	public void TakeMessagesShowTheFellowRelicOrCurrencyAndFade()
	{
		Returning(0);
		StartGame();
		string take = "/root/UI Root/uiCamera/fellowTakeMessage/";
		// Relic, fellow boss1 of grade 3, text and a 2-second delay: the fellow's icon and frame
		// 01 show, and the fade waits 2 s before going from 1 to 0.
		gameMgr.instance.fellowRelicTakeMessage("relic7", "boss1", 3, "got", 2);
		Assert.Equal("got", Run("label " + take + "msgLabel"));
		Assert.Equal("boss1", Live(take + "fellowIcon").GetComponent<UISprite>().spriteName);
		Assert.Equal("Photo-Frame01_a", Live(take + "fellowIcon/edge").GetComponent<UISprite>().spriteName);
		var tween = Live(take.TrimEnd('/')).GetComponent<TweenAlpha>();
		Assert.True(tween.enabled);
		Assert.Equal((2f, 1f, 0f), (tween.delay, tween.from, tween.to));
		// With no fellow the relic's own sprite is shown and the fellow frames are hidden.
		gameMgr.instance.fellowRelicTakeMessage("relic7", "", 0, "relic");
		Assert.Equal("relic7", Live(take + "fellowIcon").GetComponent<UISprite>().spriteName);
		Assert.False(Live(take + "fellowIcon/bg").activeSelf || Live(take + "fellowIcon/edge").activeSelf);

		gameMgr.instance.payTakeMessage(globalGameData.payType.mileage, "30");
		// The amount comes before the pay text, with the mileage icon.
		Assert.Equal("30" + Msg("payTakeText"), Run("label /root/UI Root/uiCamera/payMessage/msgLabel"));
		Assert.Equal("21_Mileage_icon_00", Live("/root/UI Root/uiCamera/payMessage/icon").GetComponent<UISprite>().spriteName);
	}

	[Fact]
	public void GainsFloatUpAndTheHiddenButtonPaysOneOrTwoOfACurrency()
	{
		Returning(0);
		StartGame();
		eventMgr.instance.currentEventStep = eventMgr.EEVENTSTEP.eventStep2;
		eventMgr.instance.eventStep1Day = 2;
		gameMgr.instance.getUpAni(4, "3", new Vector3(1, 2, 0));
		GameObject text = Live("getUpText");
		// With eventStep2 on day 2 the gain of 3 is shown doubled, as +6.
		Assert.Equal("+6", text.GetComponentInChildren<UILabel>().text);
		Assert.Equal("21_Fragments_icon_00", text.GetComponentInChildren<UISprite>().spriteName);
		Assert.Equal(new Vector3(1, 2, 0), text.transform.position);
		// Back to its pool after 0.6 s.
		FramesUntil(() => !text.activeSelf, 30);

		eventMgr.instance.currentEventStep = eventMgr.EEVENTSTEP.eventStep1;
		string[] kinds = { "cash", "mapae", "mileage", "soulStone", "jungsu" };
		for (int n = 0; n < 10; n++)
		{
			int before = kinds.Sum(k => User[k].AsInt) + User["player"]["exp"].AsInt;
			Run("send /root/gameMgr hiddenBtnClick");
			// Each hidden-button press raises the sum of the five currencies and the player's exp
			// by 1 or 2.
			Assert.InRange(kinds.Sum(k => User[k].AsInt) + User["player"]["exp"].AsInt - before, 1, 2);
		}
	}
}
