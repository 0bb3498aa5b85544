// Stand-in for the Mobvista rewarded-video SDK (AssemblyCSharpMVpass: MVUnity, MVRewardAdsUnity,
// MVRewardAdInfo). A video loads at once and, shown, plays to the end: the SDK's messages go to the
// scene object named "rewardwallBridge", as the real bridge sends them.
using System;
using UnityEngine;

namespace AssemblyCSharpMVpass
{
	public static class MVUnity
	{
		public static void InitMVSDKInUnity(string appId, string apiKey, string appIdAppKey) { }
	}

	public static class MVRewardAdsUnity
	{
		static string unit;

		public static void sharedInstanceForAndroid(string unitId) { unit = unitId; }

		public static void LoadVideoInUnity(string unitId) { Send(unitId == unit ? "onVideoLoadSuccess" : "onVideoLoadFail", unitId); }

		public static void ShowVideoInUnity(string unitId, string rewardId, string userId)
		{
			if (unitId != unit)
			{
				Send("onShowFail", unitId);
				return;
			}
			Send("onAdShow", unitId);
			Send("onAdClose", "{\"converted\":true}");
		}

		static void Send(string message, string value)
		{
			GameObject bridge = EngineLoop.Find("rewardwallBridge", false);
			if (bridge != null) bridge.SendMessage(message, value, SendMessageOptions.DontRequireReceiver);
		}
	}

	[Serializable]
	public class MVRewardAdInfo { }
}
