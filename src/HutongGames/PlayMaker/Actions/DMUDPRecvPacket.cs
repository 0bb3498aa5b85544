/*
 * Registers a handler for incoming UDP packets of one method name and finishes at once, so the
 * handler outlives the state until DMUDPRecvDel removes it. Each packet is stored as JSON if a
 * store is set, and sendEvent is sent.
 */
using UnityEngine;
using HutongGames.PlayMaker;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("FB2/DM")]
	public class DMUDPRecvPacket : FsmStateAction
	{
		public FsmString methodJs;
		public FsmString storeResultJs;
		public FsmEvent sendEvent;

		public override void Reset()
		{
			methodJs = "/JS/";
			sendEvent = null;
			storeResultJs = "/DB/";
		}

		public override void OnEnter()
		{
			UdpManager.instance.AddMethodCall(JsonPlaymaker.GetStringFromKey(methodJs.Value, Fsm), RecvPacket);
			Finish();
		}

		public void RecvPacket(DMSimpleJSON.JSONNode json)
		{
			if (!storeResultJs.IsNone)
			{
				JsonPlaymaker.SetJsonFromKey(Fsm, storeResultJs.Value, json);
			}

			if (sendEvent != null)
			{
				Fsm.Event(sendEvent);
			}
		}
	}
}
