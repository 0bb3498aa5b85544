/*
 * Builds a web packet for method with the network manager, stores it as JSON for DMWebSendPacket,
 * and finishes at once.
 */
using UnityEngine;
using HutongGames.PlayMaker;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("FB2/DM")]
	public class DMWebMakePacket : FsmStateAction
	{
		public FsmString method;
		public FsmString storeJs;

		public override void Reset()
		{
			method = "we";
			storeJs = "/JS/";
		}

		public override void OnEnter()
		{
			DMSimpleJSON.JSONNode result = NetManager.netMng.MakeJson(method.Value);
			JsonPlaymaker.SetJsonFromKey(Fsm, storeJs.Value, result);
			Finish();
		}

		/// <summary>
		/// Removes this FSM from jsonList on exit.
		/// </summary>
		public override void OnExit()
		{
			JsonPlaymaker.jsonList.Remove(Fsm);
		}
	}

}
