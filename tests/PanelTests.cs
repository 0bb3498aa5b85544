/*
 * Drives gameMgr's costume, dungeon, fellow-shop and achievement panels in a running game scene.
 * Each case edits the User save JSON (through Returning, Owns or direct writes), starts the game,
 * sends a gameMgr message through Run, then reads labels, sprites and active flags by scene path,
 * or reads the JSON back. Msg turns keys into text through stringMgr, so expected strings follow
 * the current language. Several cases set eventMgr's step and event day to switch prices and
 * draws, and since the event manager outlives the scene, Dispose clears the event day after each
 * case.
 */
using System.Linq;
using DMSimpleJSON;
using UnityEngine;
using Xunit;

/// <summary>The costume, dungeon, fellow-shop and achievement panels gameMgr fills
/// (gameMgr.CostumeAndHelpers, gameMgr.FellowShopAndDungeon).</summary>
public class PanelTests : GameSceneTest, System.IDisposable
{
	/// <summary>The event manager outlives the scene: the event day set here is not left to others.</summary>
	public void Dispose() { eventMgr.instance.eventStep1Day = 0; }

	/// <summary>
	/// Path prefix of the costume panel; row paths add cosScroll and a dungeon name to it.
	/// </summary>
	const string cos = "/root/UI Root/uiCamera/main/ui/dungeonPanel/cosPanel/";

	static string Msg(string key) { return stringMgr.instance.getJsonToStringData(key); }

	/// <summary>
	/// Reads activeSelf, the object's own flag, so a child can read active while a parent is
	/// hidden.
	/// </summary>
	static bool Active(string path) { return EngineLoop.Find(path, false).activeSelf; }

	static string Sprite(string path) { return EngineLoop.Find(path, false).GetComponent<UISprite>().spriteName; }

	/// <summary>
	/// Sets the two ownership flags of one dungeon in the save: its package and its costume.
	/// </summary>
	static void Owns(string dungeon, bool package, bool costume)
	{
		User["cartoonNormalDungeon"][dungeon]["thisPackageBuy"].AsBool = package;
		User["cartoonNormalDungeon"][dungeon]["costumeBuy"].AsBool = costume;
	}

	[Fact]
	public void TheCostumePanelShowsWhatIsOwnedAndTakesOffAnUnownedCostume()
	{
		Returning(0);
		// animalDungeon is fully owned, religiousBodyDungeon has only its package, and
		// indieDungeon is left as Returning made it.
		Owns("animalDungeon", true, true);
		Owns("religiousBodyDungeon", true, false);
		User["player"]["currentDungeonCos"].AsInt = 100;
		StartGame();
		Run("send /root/gameMgr costumePanelInit");
		string row = cos + "cosScroll/animalDungeon/";
		Assert.Equal(Msg("animalDungeonTitle") + Msg("costumMenu"), Run("label " + row + "title"));
		Assert.Equal(Msg("takeCostum"), Run("label " + row + "comment"));
		// An owned costume shows only the apply button, with no buy button and no disabling bar.
		Assert.True(Active(row + "applyBtn") && !Active(row + "buyBtn") && !Active(row + "disibleBar"));
		// The worn costume's button takes it off.
		Assert.Equal(Msg("clear"), Run("label " + row + "applyBtn/label"));
		Assert.Equal("15_free_normal_01", EngineLoop.Find(row + "applyBtn", false).GetComponent<UIButton>().normalSprite);

		row = cos + "cosScroll/religiousBodyDungeon/";
		// Package bought but costume not: a buy button priced 300 and the disabling bar, without
		// the bar's view button.
		Assert.Equal(Msg("buyCostum"), Run("label " + row + "comment"));
		Assert.Equal("300", Run("label " + row + "buyBtn/value"));
		Assert.True(Active(row + "buyBtn") && !Active(row + "applyBtn") && Active(row + "disibleBar") && !Active(row + "disibleBar/ViewBtn"));

		row = cos + "cosScroll/indieDungeon/";
		// Package not bought: the comment joins the dungeon title and the package help, and only
		// the view button shows.
		Assert.Equal(Msg("indieDungeonTitle") + Msg("packageDungeonCostumHelpText"), Run("label " + row + "comment"));
		Assert.True(Active(row + "disibleBar/ViewBtn") && !Active(row + "buyBtn") && !Active(row + "applyBtn"));
		// Drawing the panel leaves the owned costume 100 worn.
		Assert.Equal(100, User["player"]["currentDungeonCos"].AsInt);

		// Wearing a costume not bought: taken off.
		User["player"]["currentDungeonCos"].AsInt = 101;
		Run("send /root/gameMgr costumePanelInit");
		Assert.Equal(0, User["player"]["currentDungeonCos"].AsInt);
		// Taking the costume off also changes the free-view model's ArmorSkinIndex, here to 1.
		Assert.Equal(1, gameMgr.instance.playerFreeViewObj.GetComponent<MadSpineAttachmentControl>().ArmorSkinIndex);

		// The costume event's first day lends every costume.
		User["player"]["currentDungeonCos"].AsInt = 102;
		eventMgr.instance.currentEventStep = eventMgr.EEVENTSTEP.eventStep2;
		eventMgr.instance.eventStep1Day = 1;
		Run("send /root/gameMgr costumePanelInit");
		// row still points at indieDungeon, unowned, which now shows its apply button, and costume
		// 102 stays worn.
		Assert.True(Active(row + "applyBtn") && !Active(row + "buyBtn") && !Active(row + "disibleBar/ViewBtn"));
		Assert.Equal(102, User["player"]["currentDungeonCos"].AsInt);
	}

	[Fact]
	public void ACostumeRowPreviewsItsCostumeWithItsSkillHelp()
	{
		Returning(0);
		StartGame();
		// Selecting a row lights its background with UIbar_01, leaves the others on UIbar_00, and
		// shows the skill help with cosSkillHelp2 above cosSkillHelp0.
		Run("send /root/gameMgr costumeSelectFreeViewBtn " + cos + "cosScroll/driftingDungeon");
		Assert.Equal("UIbar_01", Sprite(cos + "cosScroll/driftingDungeon/bg"));
		Assert.Equal("UIbar_00", Sprite(cos + "cosScroll/animalDungeon/bg"));
		Assert.True(Active(cos + "bg/comment"));
		Assert.Equal(Msg("cosSkillHelp2") + "\n" + Msg("cosSkillHelp0"), Run("label " + cos + "bg/comment"));
		// The preview model takes skin 103 for driftingDungeon.
		Assert.Equal(103, gameMgr.instance.playerFreeViewObj.GetComponent<MadSpineAttachmentControl>().ArmorSkinIndex);
	}

	[Fact]
	public void TheDungeonTabShowsEachDungeonsPages()
	{
		Returning(0);
		User["cartoonNormalDungeon"]["animalDungeon"]["currentPage"].AsInt = 4;
		User["cartoonNormalDungeon"]["animalDungeon"]["hardCurrentPage"].AsInt = 100;
		// The last reset day is set far ahead so the page counts survive StartGame; the next case
		// shows the new-day reset that otherwise clears them.
		User["dungeon"]["lastInitTimeDay"].AsInt = 99991231;
		User["lastConnectTime"].AsInt = (int)Now;
		StartGame();
		Run("send /root/gameMgr dungeonInit");
		string row = "/root/UI Root/uiCamera/main/ui/dungeonPanel/dungeonTab/dungeonScorll/animalDungeon/";
		// currentPage 4 is shown as stage 5 at Lv.1.
		Assert.Equal("Lv.1(" + string.Format(Msg("currentStageView"), 5) + ")", Run("label " + row + "openBg/currentStageText1"));
		// hardCurrentPage 100 reads as complete.
		Assert.Equal(Msg("dungeonComplete"), Run("label " + row + "openBg/currentStageText2"));
		Assert.Equal(Msg("animalDungeonTitle"), Run("label " + row + "name"));
		Assert.Equal(Msg("packageDungeonHelpText"), Run("label " + row + "closeBg/helpText"));
		// The costume comment stays hidden unless a costume row has been previewed.
		Assert.False(Active(cos + "bg/comment"));
	}

	[Fact]
	public void ANewDaysStartResetsEveryDungeonAndRepairsTheSaintDungeonNames()
	{
		Returning(0);
		JSONNode animal = User["cartoonNormalDungeon"]["animalDungeon"];
		animal["currentPage"].AsInt = 4;
		animal["hardCurrentEnterCount"].AsInt = 2;
		User["history"]["stoneDefence"]["currentEnterCount"].AsInt = 3;
		User["lastConnectTime"].AsInt = (int)Now;
		// The saint entry's name is set wrong on purpose, so the start has to repair it.
		User["cartoonSaintDungeon"]["religiousBodyDungeon"] = JSON.Parse("{\"name\": \"broken\", \"lv\": 2, \"currentHp\": \"5\", \"currentEnterCount\": 1, \"enterInitCount\": 2}");
		StartGame();
		// Normal page and hard entry count are both cleared by the new day.
		Assert.Equal(new[] { 0, 0 }, new[] { animal["currentPage"].AsInt, animal["hardCurrentEnterCount"].AsInt });
		Assert.Equal(0, User["history"]["stoneDefence"]["currentEnterCount"].AsInt);
		JSONNode saint = User["cartoonSaintDungeon"]["religiousBodyDungeon"];
		// The saint dungeon's hp goes back to 40000 and both of its counts go back to zero.
		Assert.Equal(new[] { "40000", "0", "0" }, new[] { saint["currentHp"].Value, saint["currentEnterCount"].Value, saint["enterInitCount"].Value });
		// The reset day is stored as the local date in yyyyMMdd form.
		Assert.Equal(System.DateTime.Now.ToString("yyyyMMdd"), saint["lastInitTimeDay"].Value);
		Assert.Equal("religiousBodyDungeon", saint["name"].Value);
		// The hsiYuChiDungeon entry carries its own key as its name too.
		Assert.Equal("hsiYuChiDungeon", User["cartoonSaintDungeon"]["hsiYuChiDungeon"]["name"].Value);
	}

	[Fact]
	public void DungeonEntryButtonsCountFreeEntriesAndPriceThePaidOnes()
	{
		Returning(0);
		StartGame();
		Transform tr = EngineLoop.Find("/root/UI Root/dungeonRow", true).transform;
		// Four normal entries are used of three free; one hard entry is used with a free count of
		// 0, which the call repairs.
		JSONNode info = JSON.Parse("{\"currentEnterCount\": 4, \"freeEnterCount\": 3, \"hardCurrentEnterCount\": 1, \"hardFreeEnterCount\": 0}");
		JSONNode play = JSON.Parse("{\"challengeCash\": 50}");
		gameMgr.instance.dungeonEnterBtnInit(info, play, tr);
		// The broken hard count is repaired to the free count.
		Assert.Equal(3, info["hardFreeEnterCount"].AsInt);
		// Used entries beyond the free count show as 0/3, while hard shows 3 − 1 = 2 left.
		Assert.Equal("0/3", Run("label /root/UI Root/dungeonRow/freeBtn/enterText"));
		Assert.Equal("2/3", Run("label /root/UI Root/dungeonRow/hardFreeBtn/enterText"));
		Assert.Equal("Lv1." + Msg("dungeonEnter"), Run("label /root/UI Root/dungeonRow/btn/text"));
		// The second paid entry costs twice, the stone defence doubles each time.
		Assert.Equal("100", Run("label /root/UI Root/dungeonRow/btn/value"));
		// With no free normal entry left the paid button replaces the free one; hard still has
		// free entries, so its free button shows.
		Assert.True(Active("/root/UI Root/dungeonRow/btn") && !Active("/root/UI Root/dungeonRow/freeBtn"));
		Assert.True(Active("/root/UI Root/dungeonRow/hardFreeBtn") && !Active("/root/UI Root/dungeonRow/hardBtn"));

		info["currentEnterCount"].AsInt = 6;
		// Six used with three free means three paid entries so far; with the third flag the fourth
		// costs 50 × 2 × 2 × 2 = 400 and the label loses its Lv1. prefix.
		gameMgr.instance.dungeonEnterBtnInit(info, play, tr, false, false, true);
		Assert.Equal("400", Run("label /root/UI Root/dungeonRow/btn/value"));
		Assert.Equal(Msg("dungeonEnter"), Run("label /root/UI Root/dungeonRow/btn/text"));
		gameMgr.instance.dungeonEnterBtnInit(info, play, tr, false, true);
		// With the second flag set the price stays the base challengeCash of 50 despite six
		// entries.
		Assert.Equal("50", Run("label /root/UI Root/dungeonRow/btn/value"));
	}

	[Fact]
	public void TheFellowShopDrawsFiveByGradeAndTheEventDrawsHigher()
	{
		Returning(0);
		StartGame();
		var grades = new[] { 0, 0, 0, 0, 0 };
		JSONNode table = CDTables.rootJson["baseStateFellowList"]["arrayFellow"];
		// Twenty draws give the random grade picks many chances to go wrong.
		for (int n = 0; n < 20; n++)
		{
			Run("send /root/gameMgr setFellowShopUpdate");
			JSONNode list = User["fellowInfo"]["fellowShopList"];
			var drawn = Enumerable.Range(0, 5).Select(i => list[i]["prefab"].Value).ToArray();
			Assert.Equal(5, drawn.Distinct().Count());
			// The first slot holds grade 3 or 4, and the other four follow a fixed 2, 2, 1, 1.
			Assert.InRange(table[drawn[0]]["grade"].AsInt, 3, 4);
			Assert.Equal(new[] { 2, 2, 1, 1 }, drawn.Skip(1).Select(p => table[p]["grade"].AsInt));
			// Only fellows with a positive shop value can be drawn, and the first slot starts
			// unbought.
			Assert.All(drawn, p => Assert.True(table[p]["shop"].AsInt > 0));
			Assert.False(list[0]["buy"].AsBool);
		}
		// The next redraw is set 10800 seconds, three hours, after LOCAL_SECOND.
		Assert.Equal(gameMgr.instance.LOCAL_SECOND + 10800, User["fellowInfo"]["shopUpdateEndTime"].AsInt);
		// Late by 100 s: the next draw comes 100 s sooner.
		Run("send /root/gameMgr setFellowShopUpdate -100");
		Assert.Equal(gameMgr.instance.LOCAL_SECOND + 10700, User["fellowInfo"]["shopUpdateEndTime"].AsInt);

		eventMgr.instance.currentEventStep = eventMgr.EEVENTSTEP.eventStep2;
		eventMgr.instance.eventStep1Day = 0;
		Run("send /root/gameMgr setFellowShopUpdate");
		// With eventStep2 on day 0 every slot draws higher: 4, 3, 3, 2, 2.
		Assert.Equal(new[] { 4, 3, 3, 2, 2 }, Enumerable.Range(0, 5).Select(i => table[User["fellowInfo"]["fellowShopList"][i]["prefab"].Value]["grade"].AsInt));
	}

	[Fact]
	public void TheFellowShopPopupShowsEachFellowItsPriceAndTheFreeDraw()
	{
		Returning(0);
		User["mapae"] = "777";
		// Slots are unbought, bought and empty, to check each branch of the popup.
		User["fellowInfo"]["fellowShopList"] = JSON.Parse("[{\"prefab\": \"boss17\", \"buy\": false}, {\"prefab\": \"enemy3\", \"buy\": true}, {\"prefab\": \"\", \"buy\": false}]");
		StartGame();
		gameMgr.instance.addTakeFellow("enemy3");
		// The player owns enemy3 at grade 3, which slot 1 shows instead of the table's grade.
		gameMgr.instance.findMyFellowInfo("enemy3")["grade"].AsInt = 3;
		Run("send /root/gameMgr loadFellowShopPopupPrefab");
		// The popup is loaded before fellowShopInitStart fills it.
		Run("send /root/gameMgr fellowShopInitStart");
		string shop = "fellowShopPopup/";
		// Opening the shop marks the free draw as seen.
		Assert.True(User["history"]["freeFellowShopRandomView"].AsBool);
		Assert.Equal("777", Run("label " + shop + "mapae/label"));
		Assert.True(Active(shop + "panel/freeRandomShop") && !Active(shop + "panel/randomShop"));
		Assert.Equal(Msg("free") + "\n1/1", Run("label " + shop + "panel/freeRandomShop/buyBtn/text"));
		Assert.Equal(Msg("fellowShopSpeech1"), Run("label " + shop + "backGround/bg6/speech"));

		// S-grade colour tag, then the fellow's name in the current language.
		Assert.Equal("[ff57c2]S[ffffff][00C4D0FF]" + CDTables.rootJson["language"]["arrayTranslation"]["boss17Name"][globalGameData.getLanguage()].Value,
			Run("label " + shop + "panel/0/name"));
		// Slot 0 costs 300 paid in jewels.
		Assert.Equal("300", Run("label " + shop + "panel/0/buyBtn/value"));
		Assert.Equal("21_jewelry_icon_00", Sprite(shop + "panel/0/buyBtn/icon"));
		Assert.Equal("05_Scharacterbox", Sprite(shop + "panel/0"));
		Assert.Equal(Msg("fellowBuyBtn"), Run("label " + shop + "panel/0/buyBtn/text"));
		Assert.True(Active(shop + "panel/0/buyBtn") && !Active(shop + "panel/0/upgradeIcon"));
		// An owned fellow shows its own grade and the upgrade; one bought shows complete.
		Assert.Equal("05_Acharacterbox", Sprite(shop + "panel/1"));
		Assert.Equal("Photo-Frame00_a", Sprite(shop + "panel/1/fellowIcon/bg"));
		Assert.True(Active(shop + "panel/1/upgradeIcon") && Active(shop + "panel/1/completeIcon") && !Active(shop + "panel/1/buyBtn"));
		Assert.Equal(Msg("fellowBuyComplete"), Run("label " + shop + "panel/1/completeIcon/complete"));
		// An empty slot is filled with the first enemy.
		Assert.Equal("enemy1", User["fellowInfo"]["fellowShopList"][2]["prefab"].Value);
		// The enemy1 filled into the empty slot is priced in mapae.
		Assert.Equal("20_Mapae_icon_00", Sprite(shop + "panel/2/buyBtn/icon"));

		// The event's first day halves the S grade price; the free draw used up shows the paid one.
		eventMgr.instance.currentEventStep = eventMgr.EEVENTSTEP.eventStep2;
		eventMgr.instance.eventStep1Day = 0;
		User["history"]["freeFellowShopRandom"].AsInt = 1;
		Run("send /root/gameMgr fellowShopInitStart");
		// The S-grade price drops from 300 to 150.
		Assert.Equal("150", Run("label " + shop + "panel/0/buyBtn/value"));
		// With the free draw used up, the paid draw button replaces it.
		Assert.True(Active(shop + "panel/randomShop") && !Active(shop + "panel/freeRandomShop"));
		Assert.Equal(Msg("fellowShopSpeech"), Run("label " + shop + "backGround/bg6/speech"));
	}

	[Fact]
	public void TheAchievementCatchUpCompletesEveryTierReachedAndLightsTheBadge()
	{
		Returning(0);
		// Level 12, best stage 25 and 600 touches complete the first two level and page tiers, but
		// only the second touch tier.
		User["player"]["lv"].AsInt = 12;
		User["bestStage"].AsInt = 25;
		User["achievementTotalTouchCount"].AsInt = 600;
		StartGame();
		// The badge starts hidden, so the later check shows completeCheck's results light it.
		Assert.False(EngineLoop.Find("/root/gameMgr/achievemenNewIcon", false).activeSelf);
		Run("send /root/gameMgr completeCheck");
		JSONNode done = User["achievement"];
		Assert.Equal(new[] { true, true, false }, Enumerable.Range(0, 3).Select(i => done["level"][i]["complete"].AsBool));
		Assert.Equal(new[] { true, true, false }, Enumerable.Range(0, 3).Select(i => done["page"][i]["complete"].AsBool));
		Assert.Equal(new[] { false, true, false }, Enumerable.Range(0, 3).Select(i => done["touch"][i]["complete"].AsBool));

		Run("send /root/gameMgr achievementBtnNewImgCheck");
		// Completed tiers without rewards light the badge.
		Assert.True(EngineLoop.Find("/root/gameMgr/achievemenNewIcon", false).activeSelf);
		foreach (string kind in new[] { "level", "page", "touch" })
			for (int i = 0; i < 3; i++) done[kind][i]["reward"].AsBool = done[kind][i]["complete"].AsBool;
		Run("send /root/gameMgr achievementBtnNewImgCheck");
		Assert.False(EngineLoop.Find("/root/gameMgr/achievemenNewIcon", false).activeSelf);
	}
}
