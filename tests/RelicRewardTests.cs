/*
 * Tests of the relic and reward-view parts of the game manager, driven through the game scene.
 * Each fact seeds the user save with Returning and Own, starts the game, then drives gameMgr by
 * sending messages through Run or by calling it directly. It checks the save through "db" paths,
 * UI labels and the game server's stored copy of the user. ServerUser lets a test wait with
 * FramesUntil until an upload has landed. Facts that change shared globals, such as the event
 * type, restore them in finally, and every fact ends by checking that EngineLoop recorded no
 * exception.
 */
using DMSimpleJSON;
using UnityEngine;
using Xunit;

/// <summary>gameMgr.Relic: relics awarded, drawn and listed, the reward pages and the popups it loads.</summary>
public class RelicRewardTests : GameSceneTest
{
	/// <summary>
	/// Root of the relic panel's scroll view; each owned relic gets a row object named by its
	/// index, as "5", beside the template "relicDummy".
	/// </summary>
	const string panel = "/root/UI Root/uiCamera/main/ui/relicPanel/relicScorll/";

	/// <summary>
	/// The relic table's rows, indexed by relic number; some tests edit rows in place before the
	/// start reads them.
	/// </summary>
	static JSONNode Table { get { return CDTables.rootJson["relicInfo"]["relicArray"]; } }

	static string Message { get { return Run("label /root/UI Root/uiCamera/systemMessage/systemMsgLabel"); } }

	/// <summary>
	/// Writes a save row for a relic index, replacing any row already there; for example, Own(2, 4,
	/// 10) gives relic "2" = {"lv": 4, "maxLevel": 10}.
	/// </summary>
	static void Own(int index, int lv, int max)
	{
		User["relic"][index.ToString()] = JSON.Parse("{\"lv\": " + lv + ", \"maxLevel\": " + max + "}");
	}

	/// <summary>The user data the game server keeps (this test's only user; none while the file is written).</summary>
	static JSONNode ServerUser()
	{
		string file = System.IO.Path.Combine(GameServerUsers.folder, "users.json");
		// Takes the first child of the parsed file; an empty file yields an empty class, and so
		// does a read or parse failure, such as a missing or half-written file, so FramesUntil
		// polls see empty values instead of throwing.
		try { return System.Linq.Enumerable.FirstOrDefault(JSON.Parse(System.IO.File.ReadAllText(file)).Childs) ?? new JSONClass(); }
		catch (System.Exception) { return new JSONClass(); }
		Assert.Null(EngineLoop.lastException);
	}

	[Fact]
	public void AnAwardAddsARelicRowThenRaisesItsCapAndRelic51PaysCashPastAHundred()
	{
		// The argument seeds the starting cash, as pay1 showing 70 after Returning(70) bears out
		// below.
		Returning(0);
		Own(2, 4, 10);
		StartGame();
		// The start's own upload of the save lands first.
		FramesUntil(() => ServerUser()["lastConnectTime"].AsInt >= Now - 5);
		// Relic 5 is not owned, so the first award creates it at level 1 with a cap of 10.
		Run("send /root/gameMgr relicAddAndLevelup 5");
		Assert.Equal("1", Run("db tables/user/relic/5/lv"));
		Assert.Equal("10", Run("db tables/user/relic/5/maxLevel"));
		// The new row is cloned from the dummy one row (120) below the relic owned before.
		var dummy = EngineLoop.Find(panel + "relicDummy", false).transform;
		// One relic, 2, was owned before, so the new row sits one step of 120 below the dummy; the
		// 3 is decimal precision.
		Assert.Equal(dummy.localPosition.y - 120, EngineLoop.Find(panel + "5", false).transform.localPosition.y, 3);
		Assert.Equal("Lv 1/10", Run("label " + panel + "5/lv"));
		FramesUntil(() => ServerUser()["relic"]["5"]["maxLevel"].Value == "10");

		// A second award of an owned relic keeps its level and raises the cap by one, 10 to 11.
		Run("send /root/gameMgr relicAddAndLevelup 5");
		Assert.Equal("1", Run("db tables/user/relic/5/lv"));
		Assert.Equal("Lv 1/11", Run("label " + panel + "5/lv"));
		// Each award is sent to the server.
		FramesUntil(() => ServerUser()["relic"]["5"]["maxLevel"].Value == "11");

		// Relic 51 already has a cap of 100; the award leaves it there and pays 5 cash instead,
		// from the 0 set by Returning.
		Own(51, 3, 100);
		Run("send /root/gameMgr relicAddAndLevelup 51");
		Assert.Equal("100", Run("db tables/user/relic/51/maxLevel"));
		Assert.Equal("5", Run("db tables/user/cash"));
		Assert.Null(EngineLoop.lastException);
	}

	[Fact]
	public void ADrawTakesAnUnownedRelicAndEventRelicsOnlyDuringTheirEvents()
	{
		Returning(0);
		StartGame();
		// Every common relic owned: only 67 is left to draw.
		for (int i = 0; i < Table.Count; i++)
			if (Table[i]["rare"].AsInt == 0) Own(i, 1, 10);
		// Exactly one relic is left unowned after the loop, so both the check and the draw
		// succeed, and the draw must pick 67.
		Assert.True(gameMgr.instance.checkRelic());
		Assert.True(gameMgr.instance.relicRandom(Table.AsArray, (JSONClass)User["relic"]));
		Assert.Equal("67", gameMgr.instance.getRelicIndex());
		// Relic 67 turns auto skill on.
		Assert.Equal("1", Run("db tables/user/relic/67/lv"));
		// The PlayerPrefs default is 1, so reading 0 shows the key was written.
		Assert.Equal(0, PlayerPrefs.GetInt(globalGameData.autoSkillOnOff, 1));
		Assert.True(gameMgr.instance._autoSkillOn);

		// With nothing left to draw, the check fails and shows relicFail, and the draw leaves the
		// index empty.
		Assert.False(gameMgr.instance.checkRelic());
		Assert.Equal(stringMgr.instance.getJsonToStringData("relicFail"), Message);
		Assert.False(gameMgr.instance.relicRandom(Table.AsArray, (JSONClass)User["relic"]));
		Assert.Equal("", gameMgr.instance.getRelicIndex());
		try
		{
			// Outside its event no extra relic is offered, while the halloween event opens relics
			// 60 to 62 for the draw.
			globalGameData.gameEventType = globalGameData.eventType.christmas2017;
			Assert.False(gameMgr.instance.checkRelic());
			globalGameData.gameEventType = globalGameData.eventType.halloween2017;
			Assert.True(gameMgr.instance.checkRelic());
			Assert.True(gameMgr.instance.relicRandom(Table.AsArray, (JSONClass)User["relic"]));
			Assert.InRange(int.Parse(gameMgr.instance.getRelicIndex()), 60, 62);
		}
		finally
		{
			// Restored so later tests run with no event.
			globalGameData.gameEventType = globalGameData.eventType.none;
		}
		Assert.Null(EngineLoop.lastException);
	}

	[Fact]
	public void ADungeonDropRollsTheCommonPoolBelowTheNormalRateAndTheRarePoolAbove()
	{
		Returning(0);
		StartGame();
		// Of the dungeon drops, 50 is common and 40 to 49 rare (51 is epic).
		CDTables.rootJson["playData"]["relicDropRate"]["normal"].AsInt = 100;
		for (int i = 0; i < 20; i++) Assert.Equal(50, gameMgr.instance.relicDrop());
		CDTables.rootJson["playData"]["relicDropRate"]["normal"].AsInt = 0;
		CDTables.rootJson["playData"]["relicDropRate"]["rare"].AsInt = 100;
		for (int i = 0; i < 20; i++) Assert.InRange(gameMgr.instance.relicDrop(), 40, 49);
		Assert.Null(EngineLoop.lastException);
	}

	[Fact]
	public void TheRelicListShowsTheBalancesAndEachRowsCostByItsCurrency()
	{
		// The save holds 70 cash, which pay1 shows, and pay2 shows the 80 mapae.
		Returning(70);
		User["mapae"] = "80";
		Own(0, 12, 12);
		Own(51, 3, 10);
		Own(60, 2, 10);
		Own(9, 4, 10);
		Own(10, 12, 5);
		// Table types are changed before the start, so the list prices relic 9 by type 0 and relic
		// 10 by type 9.
		Table[9]["type"].AsInt = 0;
		Table[10]["type"].AsInt = 9;
		StartGame();
		Run("send /root/gameMgr relicUserListPopupInitializeInit");
		string list = "relicUserListPopup/panel/";
		Assert.Equal("70", Run("label " + list + "pay1/label"));
		Assert.Equal("80", Run("label " + list + "pay2/label"));
		Assert.Equal("5/68", Run("label " + list + "count"));
		// Mapae (type 2) past the table cap of 10: 10 * 10 + 10 * 2 * 100; the cap reached shows max.
		Assert.Equal("2100", Run("label " + list + "relicScorll/0/btn/value"));
		Assert.Equal("20_Mapae_icon_00", EngineLoop.Find(list + "relicScorll/0/btn/icon", false).GetComponent<UISprite>().spriteName);
		Assert.Equal("true", Run("active " + list + "relicScorll/0/maxBtn"));
		Assert.Equal("[9FAFB0]" + string.Format(stringMgr.instance.getJsonToStringData("relic_text_str1"), 16), Run("label " + list + "relicScorll/0/spec1"));
		// Gems and event pay: payValue * lv; gold: payValue flat; high mapae past the cap: 10 * 10 + 10 * 2 * 10.
		Assert.Equal("30", Run("label " + list + "relicScorll/51/btn/value"));
		Assert.Equal("20", Run("label " + list + "relicScorll/60/btn/value"));
		Assert.Equal("10", Run("label " + list + "relicScorll/9/btn/value"));
		// Relic 10 is priced after its cap of 5 is raised to the table's 10.
		Assert.Equal("300", Run("label " + list + "relicScorll/10/btn/value"));
		// A cap below the table's is raised to it.
		Assert.Equal("10", Run("db tables/user/relic/10/maxLevel"));
		// Sort: index + rare * 1000, + 10000 at the cap.
		Assert.Equal(new[] { 10000, 2051, 1060, 9, 10 }, System.Linq.Enumerable.Select(gameMgr.instance.relicSortList, s => s.index));
		Assert.Null(EngineLoop.lastException);
	}

	[Fact]
	public void TheRelicInfoPopupLoadsThenShowsTheSelectedRelicAtLevelOne()
	{
		Returning(0);
		StartGame();
		// The first load uses whatever relic is selected; the second is made after selecting index
		// 3.
		Run("send /root/gameMgr loadRelicInfoPopupPrefab /root/UI Root");
		Assert.NotNull(EngineLoop.Find("relicInfoPopup", false));
		CDTables.rootJson["selectRelicInfo"]["index"].AsInt = 3;
		Run("send /root/gameMgr loadRelicInfoPopupPrefab /root/UI Root");
		Assert.Equal("relic3", EngineLoop.Find("relicInfoPopup/relicIcon", false).GetComponent<UISprite>().spriteName);
		// Index 3 shows the sprite relic3 but the name and text keys numbered 4.
		Assert.Equal("Lv.1 " + stringMgr.instance.getJsonToStringData("relic_name_str4"), Run("label relicInfoPopup/name"));
		Assert.Equal(string.Format(stringMgr.instance.getJsonToStringData("relic_text_str4"), 5), Run("label relicInfoPopup/spec1"));
		Assert.Null(EngineLoop.lastException);
	}

	[Fact]
	public void RewardPagesShowFiveStonesOrFourDungeonFloorsFromThePage()
	{
		Returning(0);
		StartGame();
		string view = "/root/UI Root/uiCamera/main/ui/warPanel/stoneRewardView/";
		// On page 1, row 0 shows entry 1's mapae 7 and cash 3 as stage 2 and is the one marked
		// now; row 4 is hidden.
		gameMgr.instance.stoneDestoryRewardViewUiUpdate(1, (JSONArray)JSON.Parse("[{}, {\"mapaeReward\": 7, \"cashReward\": 3}, {}, {}, {}]"));
		Assert.Equal("2" + stringMgr.instance.getJsonToStringData("stoneStep"), Run("label " + view + "0/obj/stage"));
		Assert.Equal("true", Run("active " + view + "0/obj/nowIcon"));
		Assert.Equal("false", Run("active " + view + "1/obj/nowIcon"));
		Assert.Equal("7", Run("label " + view + "0/obj/pay/reward"));
		Assert.Equal("3", Run("label " + view + "0/obj/pay1/reward"));
		Assert.Equal("false", Run("active " + view + "4/obj"));

		// With a single entry on page 0, row 0 shows pay 9 with type 1's icon, its second pay is
		// hidden, and row 1 is hidden.
		gameMgr.instance.stoneDefenceRewardViewUiUpdate(0, (JSONArray)JSON.Parse("[{\"payValue\": 9, \"payType\": 1}]"));
		Assert.Equal("9", Run("label " + view + "0/obj/pay/reward"));
		Assert.Equal(gameMgr.instance.getPayIcon(1), EngineLoop.Find(view + "0/obj/pay/rewardIcon", false).GetComponent<UISprite>().spriteName);
		Assert.Equal("false", Run("active " + view + "0/obj/pay1"));
		Assert.Equal("false", Run("active " + view + "1/obj"));

		// A floor shows its relic chance, else its fellow (rate less 10, at least 1), else its pay.
		view = "/root/UI Root/uiCamera/main/ui/dungeonPanel/dungeonTab/dungeonRewardView/";
		// Worked fellow rates: 25 less 10 shows 15%; 8 less 10 is below 1 and so shows 1%.
		gameMgr.instance.packageDungeonRewardViewUiUpdate(0, (JSONArray)JSON.Parse("[{\"takeRelicRatio\": 5, \"rewardValue\": 4}, {\"takeFellowRatio\": 25, \"takeFellowName\": \"boss1\"},"
			+ " {\"takeFellowRatio\": 8, \"takeFellowName\": \"boss1\"}, {\"rewardValue\": 4, \"rewardType\": 2}]"));
		Assert.Equal("true", Run("active " + view + "0/obj/relic"));
		Assert.Equal("false", Run("active " + view + "0/obj/pay"));
		Assert.EndsWith(stringMgr.instance.getJsonToStringData("fellowDropText") + "15%", Run("label " + view + "1/obj/fellow/text"));
		Assert.EndsWith("1%", Run("label " + view + "2/obj/fellow/text"));
		Assert.Equal("4", Run("label " + view + "3/obj/pay/reward"));
		Assert.Equal("false", Run("active " + view + "3/obj/fellow"));
		Assert.Null(EngineLoop.lastException);
	}

	[Fact]
	public void PopupsOpenAtThePopupPointAndTheDoorHidesAfterItsTimeOverTheSpeed()
	{
		Returning(0);
		StartGame();
		// Each popup loaded below must open at this point, (1, 2, 0).
		EngineLoop.Find("/root/UI Root/popupPoision", true).transform.position = new Vector3(1, 2, 0);
		foreach (var popup in new[] { "chePopup", "saintLeagePopup", "saintLeageSeasonRewardPopup" })
		{
			Assert.Null(EngineLoop.Find(popup, false));
			// Builds the message name, for example chePopup becomes loadChePopupPrefab; the season
			// reward popup's message repeats "Popup".
			Run("send /root/gameMgr load" + (popup == "saintLeageSeasonRewardPopup" ? "SaintLeageSeasonRewardPopupPopup" : char.ToUpper(popup[0]) + popup.Substring(1)) + "Prefab");
			Assert.Equal(new Vector3(1, 2, 0), EngineLoop.Find(popup, false).transform.position);
		}

		gameMgr.instance.doorObj.SetActive(true);
		gameMgr.instance.gameSpeed = 2;
		// With an argument of 2 at speed 2, the door must still be shown after 25 frames and
		// hidden within 10 more.
		Run("send /root/gameMgr endDoorAniStart 2");
		Run("frames 25");
		Assert.True(gameMgr.instance.doorObj.activeSelf);
		Run("frames 10");
		Assert.False(gameMgr.instance.doorObj.activeSelf);
		Assert.Null(EngineLoop.lastException);
	}
}
