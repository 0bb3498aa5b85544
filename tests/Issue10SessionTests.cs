using System.Linq;
using DMSimpleJSON;
using UnityEngine;
using Xunit;

/// <summary>Issue 10, gameMgr.cs, .2 and .3: the session's start, its one-off repairs, the timers,
/// the connect reward, the shop rows, the fellows and the dungeons, through the game scene.</summary>
public class Issue10SessionTests : GameSceneTest
{
	const string shop = "/root/UI Root/uiCamera/main/ui/shopPanel/shopScroll/";

	static string Notice() { return Run("label noticePopup/comment"); }

	[Fact]
	public void TheStartPaysEachOneOffGrantOnce()
	{
		Returning(0);
		User["bestStage"] = "600";
		User["cartoonNormalDungeon"]["animalDungeon"]["thisPackageBuy"].AsBool = true;
		User["iapBuy"]["indieBook"].AsInt = 1;
		User["fellowInfo"]["fellowList"] = JSON.Parse("[{\"prefab\": \"enemy1\", \"upgradeValue\": 40}, {\"prefab\": \"boss34\", \"upgradeValue\": 30}]");
		StartGame();
		// Best stage 600: 500 + 2 a stage past 500; the animal dungeon 300; the indie book 300 gems and
		// 300 mileage; a grand-max fellow of the list 1000.
		Assert.Equal(700 + 300 + 300 + 1000, User["cash"].AsInt);
		Assert.Equal("300", Run("db tables/user/mileage"));

		User["history"]["firstStart"].AsInt = 1;
		StartGame();
		Assert.Equal(2300, User["cash"].AsInt);

		// A best stage up to 500 pays a gem a stage.
		Returning(0);
		User["history"]["bestStageCash"].AsBool = false;
		User["bestStage"] = "20";
		StartGame();
		Assert.Equal(20, User["cash"].AsInt);
	}

	[Fact]
	public void TheStartRepairsTheSave()
	{
		Returning(0);
		JSONNode history = User["history"];
		User["fellowInfo"]["fellowList"] = JSON.Parse("[{\"prefab\": \"enemy1\", \"grade\": 0}, {\"prefab\": \"\", \"level\": 3}, {\"prefab\": \"boss1\", \"grade\": 9}]");
		User["cartoonSaintDungeon"] = JSON.Parse("{\"indieDungeon\": {\"name\": \"x\"}, \"temp\": {\"name\": \"t\"}}");
		history.Remove("stoneDefence");
		history["saintLeage"]["score"].AsInt = 5;
		User["nickname"] = "old";
		StartGame();
		// The fellow without a prefab is dropped and kept aside; a grade below the table's is raised.
		JSONNode fellows = User["fellowInfo"]["fellowList"];
		Assert.Equal(new[] { "enemy1 1", "boss1 9" }, Enumerable.Range(0, fellows.Count).Select(i => fellows[i]["prefab"].Value + " " + fellows[i]["grade"].Value));
		Assert.Equal("3", history["fellowListDel"][0]["level"].Value);
		Assert.Equal("indieDungeon", User["cartoonSaintDungeon"]["indieDungeon"]["name"].Value);
		Assert.Equal("t", User["cartoonSaintDungeon"]["temp"]["name"].Value);
		// A player with no league nickname starts the league afresh.
		Assert.Equal(new[] { "", "1000", "6" }, new[] { User["nickname"].Value, history["saintLeage"]["score"].Value, history["saintLeage"]["enterTicket"].Value });
		// The stone defence and the smuggler's shop are created, the shop's six rows filled.
		Assert.Equal(5, history["stoneDefence"]["maxStoneSlot"].AsInt);
		Assert.Equal(20, history["stoneDefence"]["stoneCompomentList"].Count);
		Assert.Equal(6, history["smugglerShop"]["smugglerShopList"].Count);
		Assert.Equal(300, history["smugglerShop"]["smugglerShopList"][0]["buyValue"].AsInt);
		Assert.Equal(1, history["smugglerShop"]["smugglerShopList"][5]["type"].AsInt);

		// The stone parts: the first at 8 or above is held at 8, any later one is cleared, once.
		Returning(0);
		history["stoneDefenceErrorResult"].AsBool = false;
		history["stoneDefence"]["stoneCompomentList"] = JSON.Parse("[1, 9, 8, 3, 12]");
		StartGame();
		Assert.Equal(new[] { 1, 8, 0, 3, 0 }, Enumerable.Range(0, 5).Select(i => history["stoneDefence"]["stoneCompomentList"][i].AsInt));
		history["stoneDefence"]["stoneCompomentList"][2].AsInt = 9;
		StartGame();
		Assert.Equal(9, history["stoneDefence"]["stoneCompomentList"][2].AsInt);
	}
}
