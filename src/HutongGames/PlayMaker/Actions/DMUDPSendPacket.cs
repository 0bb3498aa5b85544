/*
 * Sends a JSON packet over UDP and, when anything waits on it, waits for the reply matched by the
 * packet's code. On reply the result is stored, the overlay and dead check are turned off, and
 * finishEvent is sent.
 */
using UnityEngine;
using HutongGames.PlayMaker;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("FB2/DM")]
	public class DMUDPSendPacket : FsmStateAction
	{
		public FsmString sendJs;
		public FsmString storeResultJs;
		public FsmBool showLoadingBar;
		public FsmBool deadCheck;
		public FsmBool finishWait;
		public FsmEvent finishEvent;
		
		public override void Reset()
		{
			sendJs = "/JS/";
			finishEvent = null;
			storeResultJs = new FsmString { UseVariable = true };
			showLoadingBar = true;
			finishWait = true;
			deadCheck = true;
		}

		public override void OnEnter()
		{
			var sendJsonView = JsonPlaymaker.GetJsonFromKey(sendJs.Value, Fsm);
			// Only when nothing waits on the reply (no store variable, finishEvent, finishWait,
			// loading bar or dead check) is no callback given, so the reply goes to its method's handler.
			UdpManager.UdpPeer peer = UdpManager.instance.AddUdpPeer(sendJsonView["code"].Value, storeResultJs.IsNone && finishEvent == null && !finishWait.Value && !showLoadingBar.Value && !deadCheck.Value ? null : new DMDelagate.CallbackJson(RecvPacket));

			if (showLoadingBar.Value)
			{
				PlayMakerFSM fsm = FB2CommonUI.GetCommonUI();
				fsm.FsmVariables.FindFsmString("waitText").Value = string.Empty;
				fsm.SendEvent("UI / WAIT ON");
			}

			UdpManager.instance.Send(sendJsonView);

			if (deadCheck.Value) UdpManager.instance.udpSocket.SetDeadCheck(true);

			// Finishes at once only when there is neither a finishEvent nor finishWait.
			if (finishEvent == null && !finishWait.Value)
			{ 
				Finish();
			}
		}

		public void RecvPacket(DMSimpleJSON.JSONNode json)
		{
			if (!storeResultJs.IsNone)
			{
				JsonPlaymaker.SetJsonFromKey(Fsm, storeResultJs.Value, json);
			}

			if (showLoadingBar.Value)
			{
				FB2CommonUI.GetCommonUI().SendEvent("UI / WAIT OFF");
			}

			if (deadCheck.Value) UdpManager.instance.udpSocket.SetDeadCheck(false);

			if (finishEvent != null)
			{
				Fsm.Event(finishEvent);
			}

			// With finishWait the action ends only here, after the reply arrives.
			if (finishWait.Value) Finish();
		}
	}
}
