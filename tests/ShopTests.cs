/*
 * Tests the in-app store by giving a returning player a set amount of cash, starting the game
 * scene and sending button messages to gameMgr through the Run console. The tests then check the
 * user table, the item totals and the UI labels. A purchase goes through only while MadIAP.paid is
 * true; Paid switches it on around a callback and always switches it off afterwards. The tests
 * share the loaded User table and the static paid flag, so each test sets up its own player and
 * leaves the flag off when it ends.
 */
using System;
using System.IO;
using DMSimpleJSON;
using UnityEngine;
using Xunit;

/// <summary>The store's buy buttons and their grants, the pending purchases, the fixed
/// charge and the auto-play upgrade (gameMgr.EventRewardsAndIapButtons, gameMgr.IapResults).</summary>
public class ShopTests : GameSceneTest
{
	/// <summary>
	/// The fourteen purchase messages gameMgr answers; the unpaid test sends every one and expects
	/// each to fail.
	/// </summary>
	static readonly string[] buttons = { "cashIAPBtn1", "cashIAPBtn2", "cashIAPBtn3", "cashIAPBtn4", "IAPgameSpeedBtn", "IAPgameSpeedExtendBtn",
		"IAPcfRewardBtn", "IAPcharacterPackage1Btn", "IAPcharacterPackage2Btn", "IAPcharacterPackage3Btn", "IAPmileagePackageBtn",
		"IAPindieBookBtn", "IAPdriftingBookBtn", "IAPfixedChargeBtn" };

	/// <summary>
	/// Reads the system message label through the console, so it returns whatever text the last
	/// message left there.
	/// </summary>
	static string Message { get { return Run("label /root/UI Root/uiCamera/systemMessage/systemMsgLabel"); } }

	static int Int(string key) { return User[key].AsInt; }

	/// <summary>
	/// The finally block resets the flag even when buy throws, so a failing test cannot leave later
	/// tests paying.
	/// </summary>
	static void Paid(Action buy)
	{
		try
		{
			MadIAP.paid = true;
			buy();
		}
		finally
		{
			MadIAP.paid = false;
		}
	}

	[Fact]
	public void EveryBuyButtonEndsUnpaidWithItsMessage()
	{
		// The 500 given here is the cash checked unchanged once every failed purchase has been
		// sent.
		Returning(500);
		StartGame();
		string before = User.ToString();
		foreach (string button in buttons)
		{
			// Clearing the label first means the check below sees this button's message, not the
			// previous button's leftover text.
			GameObject.Find("/root/UI Root/uiCamera/systemMessage/systemMsgLabel").GetComponent<UILabel>().text = "";
			Run("send /root/gameMgr " + button);
			Assert.Equal(stringMgr.instance.getJsonToStringData("iapFail"), Message);
			// Each failure must also turn the loading overlay off again.
			Assert.False(GameObject.Find("/root/loading").activeSelf);
		}
		Assert.Null(EngineLoop.lastException);
		Assert.Equal("500", Run("db tables/user/cash"));
		Assert.Equal(0, Int("iapTotalPrice"));
		// Every one-time package flag stays "0"; Replace drops spaces so only keys and values are
		// compared.
		Assert.Equal("{\"package1\":\"0\",\"package2\":\"0\",\"package3\":\"0\",\"mileagePackage\":\"0\",\"indieBook\":\"0\",\"driftingBook\":\"0\"}",
			User["iapBuy"].ToString().Replace(" ", ""));
	}

	[Fact]
	public void CashPacksPayTheirGemsAndAddToTheSpendTotal()
	{
		Returning(0);
		StartGame();
		Paid(() =>
		{
			foreach (string button in new[] { "cashIAPBtn1", "cashIAPBtn2", "cashIAPBtn3", "cashIAPBtn4" })
				Run("send /root/gameMgr " + button);
		});
		// 60 + 150 + 600 + 2200 = 3010 gems from zero, which the cash label must show as well.
		Assert.Equal(60 + 150 + 600 + 2200, Int("cash"));
		Assert.Equal(5000 + 10000 + 30000 + 100000, Int("iapTotalPrice"));
		Assert.Equal("3010", Run("label /root/UI Root/uiCamera/main/ui/userInfo/cash/cashLabel"));
	}

	[Fact]
	public void SpeedUpBuysAddTwoDaysOrSevenAndTheBoostBuyDoublesTheIncome()
	{
		Returning(0);
		StartGame();
		Paid(() => Run("send /root/gameMgr IAPgameSpeedBtn"));
		// 172800 seconds is two days; the range allows for up to two ticks passing after the
		// purchase.
		Assert.InRange(Int("speedTime"), 172800 - 2, 172800);
		Assert.Equal(globalGameData.gameSpeed, gameMgr.instance.gameSpeed);
		Paid(() => Run("send /root/gameMgr IAPgameSpeedExtendBtn"));
		// The extension adds 604800 (seven days) to the time left rather than replacing it.
		Assert.InRange(Int("speedTime"), 172800 + 604800 - 2, 172800 + 604800);
		Assert.Equal(5000 + 9000, Int("iapTotalPrice"));

		// The audience-income boost (sold by the one store): doubled income and a hundred boosts.
		int boosts = Int("cfBoostCount");
		gameMgr.instance.iapCfBuf(true);
		Assert.Equal(globalGameData.cfBufValue, gameMgr.instance.gameCfBuf);
		Assert.Equal(boosts + 100, Int("cfBoostCount"));
		Assert.Equal(5000 + 9000 + 5000, Int("iapTotalPrice"));
	}

	[Fact]
	public void CharacterPackagesGrantOnceAndAMaxedFellowBecomesGems()
	{
		Returning(0);
		StartGame();
		Paid(() => Run("send /root/gameMgr IAPcharacterPackage1Btn"));
		// Package 1 pays 100 cash, 2000 mapae and 30 mileage, plus relic 31 at level 1 and the
		// boss17 fellow.
		Assert.Equal(new[] { 100, 2000, 30 }, new[] { Int("cash"), Int("mapae"), Int("mileage") });
		Assert.Equal(1, User["relic"]["31"]["lv"].AsInt);
		Assert.NotNull(gameMgr.instance.findMyFellowInfo("boss17"));
		Assert.Equal(1, User["iapBuy"]["package1"].AsInt);
		Assert.Equal(5000, Int("iapTotalPrice"));

		// Bought again: nothing more.
		Paid(() => Run("send /root/gameMgr IAPcharacterPackage1Btn"));
		// The package1 flag, now 1, stops both the grant and the charge on a second purchase.
		Assert.Equal(100, Int("cash"));
		Assert.Equal(5000, Int("iapTotalPrice"));

		// boss1 already at its highest upgrade: 300 gems instead of the fellow.
		gameMgr.instance.addTakeFellow("boss1");
		// Setting upgradeValue to 5 here is what the test treats as the highest upgrade.
		gameMgr.instance.findMyFellowInfo("boss1")["upgradeValue"].AsInt = 5;
		Paid(() => Run("send /root/gameMgr IAPcharacterPackage2Btn"));
		// 100 from before, 300 from package 2 and 300 in place of the maxed fellow gives 700, and
		// the upgrade is left as it was.
		Assert.Equal(100 + 300 + 300, Int("cash"));
		Assert.Equal(5, gameMgr.instance.findMyFellowInfo("boss1")["upgradeValue"].AsInt);

		Paid(() => Run("send /root/gameMgr IAPcharacterPackage3Btn"));
		foreach (string boss in new[] { "boss34", "boss35", "boss36", "boss37" })
			Assert.NotNull(gameMgr.instance.findMyFellowInfo(boss));
		// Package 3 raises cash from 700 to 1700.
		Assert.Equal(1700, Int("cash"));
		Assert.Equal(430, Int("mileage"));
	}

	[Fact]
	public void MileagePackAndComicBooksGrantOnceAndTheBookOpensItsDungeon()
	{
		Returning(0);
		StartGame();
		Paid(() =>
		{
			Run("send /root/gameMgr IAPmileagePackageBtn");
			Run("send /root/gameMgr IAPmileagePackageBtn");
		});
		// The second mileage purchase grants nothing more, so these are the amounts from a single
		// purchase.
		Assert.Equal(new[] { 1000, 100000 }, new[] { Int("mileage"), Int("mapae") });

		EngineLoop.Find("/root/openDungeonPopup", true);
		Paid(() =>
		{
			Run("send /root/gameMgr IAPindieBookBtn");
			Run("send /root/gameMgr IAPindieBookBtn");
			Run("send /root/gameMgr IAPdriftingBookBtn");
		});
		Assert.True(User["cartoonNormalDungeon"]["indieDungeon"]["thisPackageBuy"].AsBool);
		Assert.True(User["cartoonNormalDungeon"]["driftingDungeon"]["thisPackageBuy"].AsBool);
		// One frame lets the popup's destruction take effect before the check.
		Run("frames 1");
		Assert.Null(EngineLoop.Find("/root/openDungeonPopup", false));
		// The books add 600 cash and 600 mileage to the 1000 left by the mileage pack.
		Assert.Equal(new[] { 600, 1600 }, new[] { Int("cash"), Int("mileage") });
		// 10000 + 20000 + 20000: the repeated indie book is not charged again.
		Assert.Equal(10000 + 20000 + 20000, Int("iapTotalPrice"));
	}

	[Fact]
	public void FixedChargeFreeOrBoughtSetsItsDaysAndPaysTheFirstDay()
	{
		Returning(0);
		StartGame();
		// The time is read before the free claim so its expiry is exactly one day (86400 s) later;
		// it is read again before the paid buy.
		int now = gameMgr.instance.LOCAL_SECOND;
		Run("send /root/gameMgr loadIapFixedChargePopupPrefab");
		Run("send /root/gameMgr freeFixedChargeBtn");
		Assert.Equal(now + 86400, User["history"]["freeFixedChargeDayTime"].AsInt);
		Assert.Equal(1, User["history"]["freeFixedChargeReward"].AsInt);
		Assert.Equal(10, Int("cash"));
		Run("frames 1");
		Assert.Null(EngineLoop.Find("fixedChargePopup", false));

		Run("send /root/gameMgr loadIapFixedChargePopupPrefab");
		now = gameMgr.instance.LOCAL_SECOND;
		Paid(() => Run("send /root/gameMgr IAPfixedChargeBtn"));
		Assert.Equal(now + 30 * 86400, User["history"]["iapFixedChargeDayTime"].AsInt);
		Assert.Equal(291, User["history"]["iapFixedChargeReward"].AsInt);
		// 10 from the free day plus 100 from the first paid day.
		Assert.Equal(110, Int("cash"));
		// Only the paid charge counts; the free one adds nothing to the spend total.
		Assert.Equal(1000, Int("iapTotalPrice"));
		Run("frames 1");
		Assert.Null(EngineLoop.Find("fixedChargePopup", false));
	}

	[Fact]
	public void APendingPurchaseIsGrantedOnceWithItsNotice()
	{
		Returning(0);
		User["history"]["startGameMent"].AsBool = true;
		StartGame();
		// Two unconsumed product ids are queued as if their purchases had been left unfinished.
		IAPMgr.instance._notYetConsumeIdList.Add("gameSpeedUp");
		IAPMgr.instance._notYetConsumeIdList.Add("cash2");
		Paid(() =>
		{
			gameMgr.instance.startRunNotYetConsum();
			// The frames run inside Paid because the pending ids are processed over later frames
			// and must see the flag on.
			Run("frames 200");
		});
		Assert.Empty(IAPMgr.instance._notYetConsumeIdList);
		Assert.Equal(150, Int("cash"));
		// The wider lower bound allows for the seconds ticked during the 200 frames.
		Assert.InRange(Int("speedTime"), 172800 - 10, 172800);
		Assert.Equal(stringMgr.instance.getJsonToStringData("notYetConsume"), Run("label noticePopup/comment"));

		// Unpaid: the id is dropped, nothing is granted.
		IAPMgr.instance._notYetConsumeIdList.Add("cash4");
		// Run outside Paid, so this id is taken off the list with nothing granted.
		gameMgr.instance.startRunNotYetConsum();
		Run("frames 10");
		Assert.Empty(IAPMgr.instance._notYetConsumeIdList);
		Assert.Equal(150, Int("cash"));
	}

	[Fact]
	public void AutoPlayUpgradeCostsGemsIsRefusedWithoutThemAndIsThereOnTheNextStart()
	{
		Returning(120);
		StartGame();
		string shop = "/root/UI Root/uiCamera/main/ui/shopPanel/shopScroll/shop3/";
		Run("send /root/gameMgr autoGameTimeUp");
		// Two upgrades take the 120 cash down to 20.
		Run("send /root/gameMgr autoGameTimeUp");
		Assert.Equal(20, Int("cash"));
		Assert.Equal(2, User["player"]["autoTimeLv"].AsInt);
		Assert.Equal(string.Format(stringMgr.instance.getJsonToStringData("autoGameTitle"), 3, 60), Run("label " + shop + "title"));
		// 420 seconds is the auto-play length at level 2.
		Assert.Equal(stringMgr.instance.getJsonToStringData("autoGameComment") + "420" + stringMgr.instance.getJsonToStringData("sec"), Run("label " + shop + "comment"));

		// With only 20 cash left, the third upgrade is refused with the cashFail message.
		Run("send /root/gameMgr autoGameTimeUp");
		Assert.Equal(20, Int("cash"));
		Assert.Equal(2, User["player"]["autoTimeLv"].AsInt);
		Assert.Equal(stringMgr.instance.getJsonToStringData("cashFail"), Message);

		// The save it wrote is what the next start reads.
		Assert.Equal(2, JSON.Parse(File.ReadAllText(Path.Combine(Application.persistentDataPath, "user.json")))["user"]["player"]["autoTimeLv"].AsInt);
		// The tables are reloaded and the game started again, so the values below come from the
		// saved file.
		CDTables.Load();
		StartGame();
		Assert.Equal("2", Run("db tables/user/player/autoTimeLv"));
		Assert.Equal("20", Run("db tables/user/cash"));
	}
}
