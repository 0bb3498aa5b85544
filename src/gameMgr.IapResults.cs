/*
 * Purchase-result callbacks for in-app products, plus a few helpers and nested types of gameMgr.
 * Every purchase callback first hides the network-loading indicator and unpauses, then on failure
 * shows the "iapFail" text for one second and grants nothing. On success it pays out currencies,
 * relics, fellows or unlocks, and records the product's price through iapTotalPrice. iapTotalPrice
 * adds the iapKrPrice value to tables/user/iapTotalPrice and asks CDnetworkMgr to send the user
 * data. One-time products keep a flag under tables/user/iapBuy in CDTables.rootJson; once that
 * flag is 1, a further successful purchase returns without granting anything.
 */
using UnityEngine;
using System.Net.NetworkInformation;
using System;

using DMSimpleJSON;
using UnityEngine.Advertisements;
using UnityEngine.Purchasing;
using PlayerPrefs = CodeStage.AntiCheat.Storage.ObscuredPrefs;

public partial class gameMgr : MonoBehaviour
{
	public void iapGamespeedUp(bool success)
	{
		// Runs before the success check, so the loading indicator and the pause are cleared on
		// both outcomes.
		networkLoading (false);
		pauseUnity (false);

		if (success == false) {
			systemMessage (stringMgr.instance.getJsonToStringData ("iapFail"), 1f);
			return;
		}

		iapSpeedGameStart (0);
		iapTotalPrice (globalGameData.iapKrPrice.gameSpeedUp);
	}

	public void iapGamespeedUpExtend(bool success)
	{
		networkLoading (false);
		pauseUnity (false);
		
		if (success == false) {
			systemMessage (stringMgr.instance.getJsonToStringData ("iapFail"), 1f);
			return;
		}			

		// 604800 is 7 × 86400, seven days in seconds, where the plain speed-up passes 0.
		iapSpeedGameStart (604800);
		iapTotalPrice (globalGameData.iapKrPrice.gameSpeedUpExtend);
	}

	public void iapCfBuf(bool success )
	{
		networkLoading (false);
		pauseUnity (false);

		if (success == false) {
			systemMessage (stringMgr.instance.getJsonToStringData ("iapFail"), 1f);
			return;
		}
	
		// Sets the buff to cfBufValue (2), against the base cfBufOriginValue (1), then
		// reinitialises the connect reward and adds cfBoostCount (100) boosts before refreshing
		// their text.
		gameCfBuf = globalGameData.cfBufValue;
		connectRewardInit ();
		cfBoostCountUp (globalGameData.cfBoostCount);
		cfBoostCountTextUpdate ();
		iapTotalPrice (globalGameData.iapKrPrice.gameSpeedUp);
	}

	public void iapCharacterPackage1(bool success)
	{
		networkLoading (false);
		pauseUnity (false);

		if (success == false) {
			systemMessage (stringMgr.instance.getJsonToStringData ("iapFail"), 1f);
			return;
		}

		// Guard for the one-time package; the flag is written only after every reward below has
		// been paid.
		if ( CDTables.rootJson ["tables"] ["user"] ["iapBuy"] ["package1"].AsInt == 1) {
			return;
		}

		payRise (globalGameData.payType.cash, 100, string.Empty, false);
		payRise (globalGameData.payType.mapae, 2000, string.Empty, false);
		payRise (globalGameData.payType.mileage, 30, string.Empty, false);

		relicAdd (31);

		string takeFellowId = "boss17";
		iapTakeFellow (takeFellowId);

		iapTotalPrice (globalGameData.iapKrPrice.gameSpeedUp);
		CDTables.rootJson ["tables"] ["user"] ["iapBuy"] ["package1"].AsInt = 1;
		iapInitialize ();
	}

	public void iapCharacterPackage2(bool success)
	{
		networkLoading (false);
		pauseUnity (false);

		if (success == false) {
			systemMessage (stringMgr.instance.getJsonToStringData ("iapFail"), 1f);
			return;
		}

		if ( CDTables.rootJson ["tables"] ["user"] ["iapBuy"] ["package2"].AsInt == 1) {
			return;
		}
				
		payRise (globalGameData.payType.cash, 300, string.Empty, false);
		payRise (globalGameData.payType.mapae, 5000, string.Empty, false);
		payRise (globalGameData.payType.mileage, 100, string.Empty, false);
		string takeFellowId = "boss1";
		iapTakeFellow (takeFellowId);
		relicAdd (9);
		iapTotalPrice (globalGameData.iapKrPrice.characterPackage2);
		CDTables.rootJson ["tables"] ["user"] ["iapBuy"] ["package2"].AsInt = 1;
		iapInitialize ();
	}

	public void iapCharacterPackage3(bool success)
	{
		networkLoading (false);
		pauseUnity (false);

		if (success == false) {
			systemMessage (stringMgr.instance.getJsonToStringData ("iapFail"), 1f);
			return;
		}

		if ( CDTables.rootJson ["tables"] ["user"] ["iapBuy"] ["package3"].AsInt == 1) {
			return;
		}
			
		payRise (globalGameData.payType.cash, 1000, string.Empty, false);
		payRise (globalGameData.payType.mileage, 300, string.Empty, false);

		string takeFellowId = "boss34";
		iapTakeFellow (takeFellowId);

		takeFellowId = "boss35";
		iapTakeFellow (takeFellowId);

		takeFellowId = "boss36";
		iapTakeFellow (takeFellowId);

		takeFellowId = "boss37";
		iapTakeFellow (takeFellowId);

		iapTotalPrice (globalGameData.iapKrPrice.characterPackage3);
		CDTables.rootJson ["tables"] ["user"] ["iapBuy"] ["package3"].AsInt = 1;
		iapInitialize ();
	}


	public void iapMileagePackage(bool success)
	{
		networkLoading (false);
		pauseUnity (false);

		if (success == false) {
			systemMessage (stringMgr.instance.getJsonToStringData ("iapFail"), 1f);
			return;
		}

		if ( CDTables.rootJson ["tables"] ["user"] ["iapBuy"] ["mileagePackage"].AsInt == 1) {
			return;
		}

		payRise (globalGameData.payType.mileage, 1000, string.Empty, false);
		payRise (globalGameData.payType.mapae, 100000, string.Empty, false);
		iapTotalPrice (globalGameData.iapKrPrice.cash2);
		CDTables.rootJson ["tables"] ["user"] ["iapBuy"] ["mileagePackage"].AsInt = 1;
		iapInitialize ();
	}

	public void iapIndieBook(bool success)
	{
		networkLoading (false);
		pauseUnity (false);

		if (success == false) {
			systemMessage (stringMgr.instance.getJsonToStringData ("iapFail"), 1f);
			return;
		}

		if ( CDTables.rootJson ["tables"] ["user"] ["iapBuy"] ["indieBook"].AsInt == 1) {
			return;
		}

		// The dungeon-unlock popup is found by its object name and destroyed before the unlock is
		// recorded.
		string name = string.Format ("openDungeonPopup");
		GameObject popup = GameObject.Find (name);
		Destroy (popup);

		// Unlike the character packages, the one-time flag is set before the payout rather than
		// after it, and iapInitialize is not called.
		CDTables.rootJson ["tables"] ["user"] ["iapBuy"] ["indieBook"].AsInt = 1;
		packageDungeonOpenComplete ("indieDungeon");

		payRise (globalGameData.payType.cash, 300, string.Empty, false);		
		payRise (globalGameData.payType.mileage, 300, string.Empty, false);

		iapTotalPrice (globalGameData.iapKrPrice.characterPackage2);
	}

	public void iapDriftingBook(bool success)
	{
		networkLoading (false);
		pauseUnity (false);

		if (success == false) {
			systemMessage ( stringMgr.instance.getJsonToStringData("iapFail"), 1f);
			return;
		}

		if ( CDTables.rootJson ["tables"] ["user"] ["iapBuy"] ["driftingBook"].AsInt == 1) {
			return;
		}
		
		string name = string.Format ("openDungeonPopup");
		GameObject popup = GameObject.Find (name);
		Destroy (popup);

		CDTables.rootJson ["tables"] ["user"] ["iapBuy"] ["driftingBook"].AsInt = 1;
		packageDungeonOpenComplete ("driftingDungeon");

		payRise (globalGameData.payType.cash, 300, string.Empty, false);		
		payRise (globalGameData.payType.mileage, 300, string.Empty, false);	

		iapTotalPrice (globalGameData.iapKrPrice.characterPackage2);
	}


	public void iapFixedCharge(bool success)
	{
		networkLoading (false);
		pauseUnity (false);
		
		if (success == false) {
			systemMessage (stringMgr.instance.getJsonToStringData ("iapFail"), 1f);
			return;
		}

		string path = "/DB" + "/playData/fixedCharge/iap";
		// Substring(4) drops the leading "/DB/", so the lookup path is "playData/fixedCharge/iap".
		JSONNode node = CDTables.instance.GetData (path.Substring (4));
		
		//해외는 해외 시간을 기준으로 한다.
		int addTime = LOCAL_SECOND + globalGameData.dayTime24Hour * node ["day"].AsInt;
		// getDay is the last day index of the term: with day 30, addTime - LOCAL_SECOND is
		// 2592000, and minus 1 divided by 86400 gives 29; with day 0 the -1 truncates to 0.
		int getDay = (addTime - LOCAL_SECOND - 1) / globalGameData.dayTime24Hour;

		CDTables.rootJson ["tables"] ["user"] ["history"] ["iapFixedChargeDayTime"].AsInt = addTime;
		// The stored reward value packs the day index and a trailing 1: day 30 gives 29 * 10 + 1 =
		// 291.
		CDTables.rootJson ["tables"] ["user"] ["history"] ["iapFixedChargeReward"].AsInt = getDay * 10 + 1;		

		int payCash = node ["nowCash"].AsInt;

		// The nowCash amount is granted at once; unlike the package grants, the last argument here
		// is true.
		payRise (globalGameData.payType.cash, payCash, string.Empty, true);

		string name2 = string.Format ("fixedChargePopup");
		GameObject popup2 = GameObject.Find (name2);
		Destroy (popup2);

		iapTotalPrice (globalGameData.iapKrPrice.fixedCharge);
	}

	/// <summary>
	/// Adds the enum's integer value to the saved total, so characterPackage2 adds 20000, then
	/// sends the user data. Because the value is a price and not a product id, any two members with
	/// the same number count the same.
	/// </summary>
	void iapTotalPrice(globalGameData.iapKrPrice price)
	{
		int totalPrice = CDTables.rootJson ["tables"] ["user"] ["iapTotalPrice"].AsInt;
		CDTables.rootJson ["tables"] ["user"] ["iapTotalPrice"].AsInt = totalPrice + (int)price;
		CDnetworkMgr.instance.requsetSetUserData(false);
	}

	/// <summary>
	/// Has the same shape as the purchase callbacks, each of which takes one bool.
	/// </summary>
	public delegate void resultDelegate (bool check);


	/// <summary>
	/// The price is payStr (empty unless set) followed by the store's localized price string; the
	/// title is the store's localized title.
	/// </summary>
	public void getIapData(string iapName, out string price, out string title)
	{		
		ProductMetadata data = IAPMgr.instance.getIAPProductMetadata ( iapName );
		price = globalGameData.payStr;

		price = "" + price + data.localizedPriceString;
		title = data.localizedTitle;
	}


	/// <summary>
	/// animal starts at 1, so the following members run 2 to 5, while none is -1.
	/// </summary>
	public enum ESAINTBUFF
	{
		none = -1,
		animal = 1,
		religiousBody,
		indie,
		drifting,
		hsiYuChi
	}

	/// <summary>
	/// Pairs a fellow's grade with its transform for sorting; relicSortInfo below does the same
	/// with a max value and an index.
	/// </summary>
	private struct fellowSortInfo
	{
		public int grade;
		public Transform tr;
	}

	public struct relicSortInfo
	{
		public int max;
		public int index;
		public Transform tr;
	}

	public void hiddenBtnClick()
	{
		// Random.Range with int arguments excludes the upper bound, so the type is 1 to 6 (cash
		// through exp, never gold) and the amount is 1 or 2.
		int randomNum = UnityEngine.Random.Range (1, 7);
		int randomValue = UnityEngine.Random.Range (1, 3);
		payRise ((globalGameData.payType)randomNum, randomValue, string.Empty, false);
				
		int snippleTextWeightInt = 10;
		int snippleTextHeightInt = 0;
		// Passed to getUpAni as the end position (10, 0, 0).
		Vector3 endPos = new Vector3((float)snippleTextWeightInt, (float)snippleTextHeightInt, 0f);
		
		getUpAni(randomNum, randomValue.ToString(), endPos);
	}
}
