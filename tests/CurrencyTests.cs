/*
 * Exercises gameMgr's currency paths in the started game scene. payRise grants an amount and
 * updates both the user table and the matching label. payment spends an amount, or refuses it and
 * writes a failure text chosen per currency. The pay log, the gargoyle's soul-stone count, the
 * fever gauge and the smuggler shop are then checked after real frames. Each test edits the user
 * table through Returning, calls StartGame, and ends by asserting that EngineLoop.lastException,
 * which StartGame clears, is still null.
 */
using System.Linq;
using DMSimpleJSON;
using UnityEngine;
using Xunit;
using pay = globalGameData.payType;

/// <summary>gameMgr.CurrencyAndSmugglerShop: currencies granted and spent with their log, the fever gauge, costumes and the smuggler shop.</summary>
public class CurrencyTests : GameSceneTest
{
	/// <summary>
	/// Path prefix of the user-info panel; the cash, gold, relic and high-relic labels all hang
	/// under it.
	/// </summary>
	const string info = "/root/UI Root/uiCamera/main/ui/userInfo/";

	/// <summary>
	/// Reads the system message label through the "label" command; a refused payment leaves its
	/// failure text here.
	/// </summary>
	static string Message { get { return Run("label /root/UI Root/uiCamera/systemMessage/systemMsgLabel"); } }

	/// <summary>
	/// Looks up a key in the string table, so assertions compare against whatever wording that
	/// table holds.
	/// </summary>
	static string Text(string key) { return stringMgr.instance.getJsonToStringData(key); }

	[Fact]
	public void EachCurrencyIsGrantedAndShown()
	{
		// Starting with zero cash makes each later label read exactly the amount granted.
		Returning(0);
		User["gold"] = "1000";
		StartGame();
		var game = gameMgr.instance;
		// Gold goes in the string argument while the int is 0: 1000 stored plus 1500 gives 2500,
		// and the pay message shows the granted 1500 in the alphabet-unit format followed by
		// payTakeText.
		Assert.True(game.payRise(pay.gold, 0, "1500", true));
		Assert.Equal("2500", Run("db tables/user/gold"));
		// The expected label is formatted by numUnitAlphabet itself, so the test follows that
		// class's unit rules rather than a fixed literal.
		Assert.Equal(new numUnitAlphabet("2500").getAlphabetStr(), Run("label " + info + "gold/goldLabel"));
		Assert.Equal(new numUnitAlphabet("1500").getAlphabetStr() + Text("payTakeText"), Run("label /root/UI Root/uiCamera/payMessage/msgLabel"));
		game.payRise(pay.cash, 7);
		Assert.Equal("7", Run("label " + info + "cash/cashLabel"));
		game.payRise(pay.mapae, 3);
		Assert.Equal("3", Run("label " + info + "relic/mapaeLabel"));
		game.payRise(pay.highMapae, 4);
		Assert.Equal("4", Run("label " + info + "highRelic/mapaeLabel"));
		game.payRise(pay.eventType, 2);
		// Event currency is shown on the relic panel's eventPay label, not under the user-info
		// panel.
		Assert.Equal("2", Run("label /root/UI Root/uiCamera/main/ui/relicPanel/eventPay/eventPayLabel"));
		game.payRise(pay.mileage, 5);
		game.payRise(pay.jungsu, 6);
		game.payRise(pay.exp, 1);
		// The boost count is read first because the save may already hold boosts; the grant of 2
		// is checked as an addition.
		int boosts = User["cfBoostCount"].AsInt;
		game.payRise(pay.cfBoost, 2);
		// exp is stored under player, and highMapae and eventPay under history; the order of this
		// array matches the order of the grants above.
		Assert.Equal(new[] { "7", "3", "4", "2", "5", "6", "1" }, new[] { User["cash"], User["mapae"], User["history"]["highMapae"], User["history"]["eventPay"], User["mileage"], User["jungsu"], User["player"]["exp"] }.Select(n => n.Value));
		Assert.Equal(boosts + 2, User["cfBoostCount"].AsInt);
		// A value outside the payType members makes payRise return false.
		Assert.False(game.payRise((pay)99, 1));

		// Soul stones double on the second day of event step 2, and give an event coin during an event.
		game.payRise(pay.soulStone, 10);
		Assert.Equal("10", Run("db tables/user/soulStone"));
		// The event manager is a singleton that outlives this test, so its step and day are saved
		// here and restored in finally.
		var (step, day) = (eventMgr.instance.currentEventStep, eventMgr.instance.eventStep1Day);
		try
		{
			eventMgr.instance.currentEventStep = eventMgr.EEVENTSTEP.eventStep2;
			eventMgr.instance.eventStep1Day = 2;
			globalGameData.gameEventType = globalGameData.eventType.event2018;
			// With step 2, day 2 and event2018 set, this grant of 10 adds 20: the balance goes
			// from 10 to 30, and history/eventPay goes from 2 to 3.
			game.payRise(pay.soulStone, 10);
		}
		finally
		{
			(eventMgr.instance.currentEventStep, eventMgr.instance.eventStep1Day) = (step, day);
			globalGameData.gameEventType = globalGameData.eventType.none;
		}
		Assert.Equal("30", Run("db tables/user/soulStone"));
		Assert.Equal("3", Run("db tables/user/history/eventPay"));
		Assert.Null(EngineLoop.lastException);
	}

	[Fact]
	public void ASpendWithTooLittleMoneyIsRefusedWithItsMessage()
	{
		// Ten cash gives cash the same balance of 10 that the loop below gives every other
		// currency.
		Returning(10);
		User["gold"] = "100";
		StartGame();
		var game = gameMgr.instance;
		// These balances are written to the live user JSON after the start, and payment reads them
		// from there.
		foreach (var n in new[] { "mapae", "mileage", "soulStone", "jungsu" }) User[n] = "10";
		User["history"]["highMapae"] = "10";
		User["history"]["eventPay"] = "10";
		// Each pay type is paired with the key prefix of its failure text; for example, eventType
		// uses eventPayFail.
		var kinds = new[] { (pay.cash, "cash"), (pay.mapae, "mapae"), (pay.highMapae, "highMapae"), (pay.mileage, "mileage"), (pay.soulStone, "soulStone"), (pay.jungsu, "jungsu"), (pay.eventType, "eventPay") };
		foreach (var (type, name) in kinds)
		{
			// 11 is more than the balance of 10 and is refused; spending exactly 10 then succeeds,
			// so a spend equal to the balance is allowed and every balance ends at 0.
			Assert.False(game.payment(type, 11, ""));
			Assert.Equal(Text(name + "Fail"), Message);
			Assert.True(game.payment(type, 10, ""));
		}
		Assert.Equal(new[] { "0", "0", "0", "0", "0", "0", "0" }, new[] { User["cash"], User["mapae"], User["history"]["highMapae"], User["mileage"], User["soulStone"], User["jungsu"], User["history"]["eventPay"] }.Select(n => n.Value));
		// Spending also refreshes the labels, not only the stored values.
		Assert.Equal("0", Run("label " + info + "cash/cashLabel"));
		Assert.Equal("0", Run("label " + info + "relic/mapaeLabel"));

		// Gold: more than the balance is refused; exp and boosts are not spent.
		Assert.False(game.payment(pay.gold, 0, "150"));
		Assert.Equal(Text("goldFail"), Message);
		Assert.True(game.payment(pay.gold, 0, "60"));
		Assert.Equal("40", Run("db tables/user/gold"));
		// exp and cfBoost can be granted but not spent; payment returns false for both.
		Assert.False(game.payment(pay.exp, 0, ""));
		Assert.False(game.payment(pay.cfBoost, 0, ""));
		Assert.Null(EngineLoop.lastException);
	}

	[Fact]
	public void ThePayLogKeepsTheLastBalancesOfEachCurrency()
	{
		Returning(0);
		StartGame();
		// Each pay-log entry copies this value as its time, which is checked against cash's first
		// entry below.
		User["history"]["lastConnectTimeUser"] = "1234";
		// After eight rounds each currency stands at 8; the log keeps the last 6 cash balances (3
		// to 8), the last 4 mapae balances (5 to 8) and the last 3 soul-stone balances (6 to 8).
		for (int i = 1; i <= 8; i++)
		{
			gameMgr.instance.payRise(pay.cash, 1);
			gameMgr.instance.payRise(pay.mapae, 1);
			gameMgr.instance.payRise(pay.soulStone, 1);
			gameMgr.instance.payRise(pay.gold, 0, "1");
		}
		// payLogRenew holds one array per currency, and each entry records that currency's balance
		// after the grant.
		JSONNode log = User["history"]["payLogRenew"];
		Assert.Equal(new[] { "3", "4", "5", "6", "7", "8" }, log["cash"].Childs.Select(e => e["cash"].Value));
		Assert.Equal(new[] { "5", "6", "7", "8" }, log["mapae"].Childs.Select(e => e["mapae"].Value));
		Assert.Equal(new[] { "6", "7", "8" }, log["soulStone"].Childs.Select(e => e["soulStone"].Value));
		Assert.Equal("1234", log["cash"][0]["time"].Value);
		// Gold grants add no array to the log.
		Assert.True(log["gold"] == null);
		Assert.Null(EngineLoop.lastException);
	}

	[Fact]
	public void SoulStonesSpentForTheGargoyleShowOnItsButton()
	{
		Returning(0);
		StartGame();
		User["soulStone"] = "0";
		// With 0 stones, spending 1 is refused; with 3 it succeeds and leaves 2, which the
		// gargoyle button's count label shows once it is activated.
		Assert.False(gameMgr.instance.souleStoneCount(1));
		User["soulStone"] = "3";
		Assert.True(gameMgr.instance.souleStoneCount(1));
		Assert.Equal("2", Run("label /root/UI Root/uiCamera/main/ui/skillBtn/skillGargoyle/countLabel"));
		Assert.Equal("true", Run("active /root/UI Root/uiCamera/main/ui/skillBtn/skillGargoyle/countLabel"));
		Assert.Null(EngineLoop.lastException);
	}

	[Fact]
	public void TapsFillTheFeverGaugeItsStepsRaiseTheDamageAndItDrainsAway()
	{
		Returning(0);
		// Two dungeon costumes are marked bought before the start, and the start counts them into
		// player/costumBuyCount.
		User["cartoonNormalDungeon"]["indieDungeon"]["costumeBuy"].AsBool = true;
		User["cartoonNormalDungeon"]["hsiYuChiDungeon"]["costumeBuy"].AsBool = true;
		// feverValue is static, so it is zeroed both before and in finally to keep the gauge from
		// carrying across tests.
		globalGameData.feverValue = 0;
		try
		{
			var game = StartGame();
			// The fever gauge still updates each frame while the game is paused, as the steps
			// below show.
			game.isGamePause = true;
			// Two costumes bought: the top step adds 30 + 2 * 5 per cent.
			Assert.Equal(2, User["player"]["costumBuyCount"].AsInt);
			// Costume ids 102 and 104 report bought and 100 does not.
			Assert.True(game.checkBouCostum(102) && game.checkBouCostum(104));
			Assert.False(game.checkBouCostum(100));
			// This damage is taken before any fever, to compare with the damage after the gauge
			// drains.
			string baseDamage = game.playerDamage.getNumToString();

			// One touch adds exactly oneTouchValue to the gauge.
			Run("touch /root/game Root");
			Run("frames 1");
			Assert.Equal(globalGameData.oneTouchValue, globalGameData.feverValue);
			Run("frames 3");
			// A single touch stays below the first step: the label shows 0% and the slider sits at
			// a small positive fraction.
			Assert.Equal("0%", game.feverLabel.text);
			Assert.InRange(game.feverSlider.value, 0.01f, 0.05f);

			// At 850 the gauge is on step 3 and the label shows 20%; playerDamage then equals 1
			// per cent of the character's _damage and no longer matches the baseline.
			globalGameData.feverValue = 850;
			Run("frames 3");
			Assert.Equal("20%", game.feverLabel.text);
			Assert.Equal(3, globalGameData.feverCurrentStep);
			Assert.Equal((game.playerCharacterObj._characterCtrl._damage * 0.01f).getNumToString(), game.playerDamage.getNumToString());
			Assert.NotEqual(baseDamage, game.playerDamage.getNumToString());
			globalGameData.feverValue = 990;
			Run("frames 3");
			Assert.Equal("40%", game.feverLabel.text);

			// It drains 8 a tick back to nothing, and the damage with it.
			FramesUntil(() => globalGameData.feverValue == 0, 600);
			Run("frames 3");
			Assert.Equal("0%", game.feverLabel.text);
			// With the gauge empty, the damage returns to the baseline taken before the first
			// touch.
			Assert.Equal(baseDamage, game.playerDamage.getNumToString());
		}
		finally
		{
			globalGameData.feverValue = 0;
		}
		Assert.Null(EngineLoop.lastException);
	}

	[Fact]
	public void TheSmugglerShopRerollsTwoFellowsACurrencyOrRelicAndThreeRelics()
	{
		Returning(0);
		StartGame();
		var game = gameMgr.instance;
		// The refresh is 30000 s overdue: 30000 % 21600 = 8400, so the next end time is 21600 -
		// 8400 = 13200 s plus LOCAL_SECOND, as asserted below.
		game.setSmugglerShopUpdate(-30000);
		JSONNode shop = User["history"]["smugglerShop"];
		JSONNode list = shop["smugglerShopList"];
		// Grade-4 fellows whose number is below 1000, at the shop's price.
		var grade4 = new[] { "boss17", "boss34", "boss35", "boss36", "boss37" };
		// The first two slots hold two different fellows from the grade-4 set, each priced at 300.
		Assert.Contains(list[0]["prefab"].Value, grade4);
		Assert.Contains(list[1]["prefab"].Value, grade4);
		Assert.NotEqual(list[0]["prefab"].Value, list[1]["prefab"].Value);
		Assert.Equal("300", list[0]["buyValue"].Value);
		// Slot 2 is drawn with one of pay types 0, 3 or 5; the test does not fix which.
		Assert.Contains(list[2]["payType"].AsInt, new[] { 0, 3, 5 });
		// Slots 2 to 5 are scanned for type-1 entries (relics): there are 3, or 4 when slot 2 is a
		// relic too, with no repeats and every index between 1 and 8.
		var relics = Enumerable.Range(2, 4).Where(i => list[i]["type"].AsInt == 1).Select(i => list[i]["relicIndex"].AsInt).ToList();
		Assert.InRange(relics.Count, 3, 4);
		Assert.Equal(relics.Count, relics.Distinct().Count());
		Assert.All(relics, r => Assert.InRange(r, 1, 8));
		Assert.All(list.Childs, e => Assert.False(e["buy"].AsBool));
		// A time past due: the next refresh comes the overrun's remainder of the 6 hours sooner.
		Assert.Equal(21600 - 30000 % 21600 + game.LOCAL_SECOND, shop["shopUpdateEndTime"].AsInt);

		// The popup: an owned fellow at its top upgrade shows complete, a bought item too.
		User["fellowInfo"]["fellowList"].Add(JSON.Parse("{\"prefab\":\"" + list[0]["prefab"].Value + "\",\"level\":\"0\",\"upgradeValue\":\"5\",\"grade\":\"4\",\"combat\":\"0\"}"));
		// Slot 2 is replaced by a bought type-2 entry worth 20 of pay type 5, so its popup row
		// shows X20 with the jungsu name and hides its buy button.
		list[2] = JSON.Parse("{\"type\": 2, \"payType\": 5, \"payValue\": 20, \"buyValue\": 100, \"buy\": true, \"prefab\": \" \"}");
		User["cash"] = "12";
		// The popup is built from the list as edited. The fellow added to fellowList with
		// upgradeValue 5 shows the complete icon, its text and the upgrade icon, while slot 1, not
		// owned, shows its 300 price.
		Run("send /root/gameMgr smugglerShopInitStart");
		string popup = "smugglerShopPopup/";
		Assert.Equal("12", Run("label " + popup + "cash/label"));
		Assert.Equal(Text("fellowUpgradeComplete"), Run("label " + popup + "panel/0/completeIcon/complete"));
		Assert.Equal("true", Run("active " + popup + "panel/0/completeIcon"));
		Assert.Equal("true", Run("active " + popup + "panel/0/fellowIcon/upgradeIcon"));
		Assert.Equal("false", Run("active " + popup + "panel/1/completeIcon"));
		Assert.Equal("300", Run("label " + popup + "panel/1/buyBtn/value"));
		Assert.Equal("X20", Run("label " + popup + "panel/2/payIcon/count"));
		Assert.Equal("[00C0FFFF]" + Text("jungsu"), Run("label " + popup + "panel/2/name"));
		Assert.Equal("false", Run("active " + popup + "panel/2/buyBtn"));
		// Relic rows show the localized relicName with the same colour prefix that the currency
		// row uses.
		Assert.Equal("[00C0FFFF]" + Text(list[3]["relicName"].Value), Run("label " + popup + "panel/3/name"));
		Assert.Null(EngineLoop.lastException);
	}
}
