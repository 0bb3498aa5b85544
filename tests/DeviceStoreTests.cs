using System;
using System.IO;
using DMSimpleJSON;
using UnityEngine;
using Xunit;

/// <summary>What the device and the store report at the start: a purchase left waiting
/// (IAP_WAITING) and a low battery (BATTERY_LEVEL).</summary>
public class DeviceStoreTests : GameSceneTest
{
	[Fact]
	public void AWaitingPurchaseTheStoreReportsIsAnsweredAtTheStartAndGrantedOnlyPaid()
	{
		Returning(0);
		User["history"]["startGameMent"].AsBool = true;
		// A first start: no store manager kept from an earlier test.
		UnityEngine.Object.DestroyImmediate(IAPMgr.instance.gameObject);
		Environment.SetEnvironmentVariable("IAP_WAITING", "cash2");
		try
		{
			// Unpaid: the loading image is taken down, the id dropped, nothing granted, no notice.
			Run("scene loading");
			Run("frames 3");
			Assert.Equal("scene game", Run("scene"));
			Assert.Equal("false", Run("active /root/loading"));
			Assert.Empty(IAPMgr.instance._notYetConsumeIdList);
			Assert.Equal(0, User["cash"].AsInt);
			Assert.Equal("no object at noticePopup", Run("active noticePopup"));

			MadIAP.paid = true;
			Run("scene loading");
			Run("frames 3");
			Assert.Empty(IAPMgr.instance._notYetConsumeIdList);
			Assert.Equal(150, User["cash"].AsInt);
			Assert.Equal(stringMgr.instance.getJsonToStringData("notYetConsume"), Run("label noticePopup/comment"));
		}
		finally
		{
			Environment.SetEnvironmentVariable("IAP_WAITING", null);
			MadIAP.paid = false;
		}
	}

	[Fact]
	public void ALowBatteryStartsTheCountdownOnTheThreeMinuteTickThenSavesAndQuits()
	{
		Returning(0);
		StartGame();
		FramesUntil(() => User["lastConnectTime"].AsInt >= Now - 5);
		int quits = 0;
		Action host = Application.quitHandler;
		Application.quitHandler = () => quits++;
		Environment.SetEnvironmentVariable("BATTERY_LEVEL", "5");
		try
		{
			User["lastConnectTime"].AsInt = 180 * 10000000;
			string message = string.Format(stringMgr.instance.getJsonToStringData("batteryFail"), 59);
			FramesUntil(() => Run("label /root/UI Root/uiCamera/systemMessage/systemMsgLabel") == message);
			string save = Path.Combine(Application.persistentDataPath, "user.json");
			File.Delete(save);
			FramesUntil(() => quits == 1, 1900);
			// Saved with 2 seconds left.
			Assert.Equal(User["lastConnectTime"].AsInt - 2, JSON.Parse(File.ReadAllText(save))["user"]["lastConnectTime"].AsInt);
		}
		finally
		{
			Environment.SetEnvironmentVariable("BATTERY_LEVEL", null);
			Application.quitHandler = host;
		}
	}
}
