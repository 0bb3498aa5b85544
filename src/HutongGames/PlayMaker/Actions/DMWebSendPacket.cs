/*
 * Sends a JSON packet through the owner's web helper and can show the loading overlay until the
 * reply returns. When the stored reply holds currentTime, the server time and the local clock, in
 * seconds since 1970, are saved side by side under /DB/time.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using System;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("FB2/DM")]
	public class DMWebSendPacket : FsmStateAction
	{
		public FsmString sendJs;
		public FsmString storeResultJs;
		public FsmBool showLoadingBar;
		public FsmBool finishWait;
		public FsmBool curTimeRefresh;
		public FsmEvent finishEvent;
		private static DateTime time2000 = new DateTime(2000, 1, 1);
		private static DateTime time1970 = new DateTime(1970, 1, 1);

		public override void Reset()
		{
			sendJs = "/JS/";
			finishEvent = null;
			storeResultJs = "/DB/web";
			showLoadingBar = true;
			finishWait = true;
		}

		public override void OnEnter()
		{
			DMWebPlayMaker web = DMWebPlayMaker.GetWebPlayMaker(Owner);

			if (showLoadingBar.Value)
			{
				PlayMakerFSM fsm = FB2CommonUI.GetCommonUI();
				fsm.FsmVariables.FindFsmString("waitText").Value = string.Empty;
				fsm.SendEvent("UI / WAIT ON");
			}

			var js = JsonPlaymaker.GetJsonFromKey(sendJs.Value, Fsm);
			// The callback is needed whenever the overlay has to be hidden or the action waits.
			if (finishWait.Value || showLoadingBar.Value)
			{
				web.Send(new DMWebPlayMaker.FsmTarget(Fsm, finishEvent, js, storeResultJs.Value,FinishPacket));
			}
			else
			{
				web.Send(new DMWebPlayMaker.FsmTarget(Fsm, finishEvent, js, storeResultJs.Value,null));
			}

			if (finishEvent == null && !finishWait.Value) Finish();
		}

		public void FinishPacket()
		{
			if (showLoadingBar.Value) FB2CommonUI.GetCommonUI().SendEvent("UI / WAIT OFF");

			DMSimpleJSON.JSONClass wwwResult = (DMSimpleJSON.JSONClass)JsonPlaymaker.GetJsonFromKey(storeResultJs.Value, Fsm);
			
			if (wwwResult["currentTime"] != null)
			{
				JsonPlaymaker.SetJsonFromKey(Fsm, "/DB/time/server", wwwResult["currentTime"].Value);
				// A tick is 100 ns, so 10,000,000 ticks become 1 second, and the fraction is
				// dropped.
				long seconds = (long)TimeSpan.FromTicks(GetCurrentTimeTick()).TotalSeconds;
				JsonPlaymaker.SetStringFromKey(Fsm, "/DB/time/local", seconds.ToString());
			}

			// Finishes here only when waiting without a finishEvent.
			if (finishEvent == null && finishWait.Value) Finish();
		}

		/// <summary>
		/// DateTime.Now is local time, so the count follows the device's clock and time zone.
		/// </summary>
		public static long GetCurrentTimeTick()
		{
			return DateTime.Now.Ticks - time1970.Ticks;
		}

	}
}
