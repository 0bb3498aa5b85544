/*
 * Sends a class/method message to the native layer, with fields merged in from a JSON payload, and
 * waits for the reply that has the same method name. The reply is stored as JSON, the loading
 * overlay shown in the meantime is hidden, and finishEvent is sent.
 */
using UnityEngine;
using HutongGames.PlayMaker;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("FB2/DM")]
	public class DMNativeSend : FsmStateAction
	{
		public FsmString classJs;
		public FsmString methodJs;
		public FsmString sendJs;
		public FsmString storeJs;
		public FsmBool showLoadingBar;
		public FsmBool finishWait;
		public FsmEvent finishEvent;

		public override void Reset()
		{
			classJs = "DMInApp";
			methodJs = "ChargeInit";
			sendJs = "/JS/";
			storeJs = "/DB/temp/";
			showLoadingBar = true;
			finishWait = true;
			finishEvent = null;
		}

		public override void OnEnter()
		{
			// Subscribes only when something uses the reply.
			if (finishWait.Value || finishEvent != null)
			{
				FB2Native.native.reciveCall += new DMDelagate.CallbackJson(Recv);
			}

			var natSend = DMNative.MakeJson(JsonPlaymaker.GetStringFromKey(classJs.Value, Fsm), JsonPlaymaker.GetStringFromKey(methodJs.Value, Fsm));
			var sendValue = JsonPlaymaker.GetJsonFromKey(sendJs.Value, Fsm);

			// Payload fields are merged into the message built from the class and method names.
			if (sendValue != null) DMData.ReplaceJson(natSend.AsObject, sendValue.AsObject);

			if (showLoadingBar.Value)
			{
				var fsm = FB2CommonUI.GetCommonUI();
				fsm.FsmVariables.FindFsmString("waitText").Value = string.Empty;
				fsm.SendEvent("UI / WAIT ON");
			}

			DMNative.instance.SendNative(natSend);

			if (!finishWait.Value) Finish();
		}

		private void Recv(DMSimpleJSON.JSONNode json)
		{
			if (json["method"].Value != JsonPlaymaker.GetStringFromKey(methodJs.Value, Fsm)) return;

			// Unsubscribing on the first match means only one reply is handled per entry.
			DMNative.instance.reciveCall -= Recv;

			if (showLoadingBar.Value) FB2CommonUI.GetCommonUI().SendEvent("UI / WAIT OFF");
			JsonPlaymaker.SetJsonFromKey(Fsm, storeJs.Value, json);
			Fsm.Event(finishEvent);

			if (finishWait.Value) Finish();
		}

		public override void OnExit()
		{
			JsonPlaymaker.jsonList.Remove(Fsm);
			DMNative.instance.reciveCall -= Recv;
		}
	}
}
