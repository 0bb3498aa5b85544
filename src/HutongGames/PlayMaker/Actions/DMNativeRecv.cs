/*
 * Listens for replies from the native layer while its state is active and can filter them by
 * method name. Each match is stored as JSON and recvEvent is sent; the action never finishes by
 * itself.
 */
using UnityEngine;
using HutongGames.PlayMaker;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("FB2/DM")]
	public class DMNativeRecv : FsmStateAction
	{
		public FsmString matchMethod;
		public FsmEvent recvEvent;
		public FsmString storeJs;

		public override void Reset()
		{
			matchMethod = new FsmString { UseVariable = true };
			recvEvent = null;
			storeJs = "/DB/temp/";
		}

		public override void OnEnter()
		{
			FB2Native.native.reciveCall += new DMDelagate.CallbackJson(Recv);
		}

		private void Recv(DMSimpleJSON.JSONNode json)
		{
			if (!matchMethod.IsNone && json["method"] != JsonPlaymaker.GetStringFromKey(matchMethod.Value, Fsm)) return;

			JsonPlaymaker.SetJsonFromKey(Fsm, storeJs.Value, json);
			Fsm.Event(recvEvent);
		}

		/// <summary>
		/// Removes this FSM from jsonList and unsubscribes, so no reply is handled after the state
		/// exits.
		/// </summary>
		public override void OnExit()
		{
			JsonPlaymaker.jsonList.Remove(Fsm);
			DMNative.instance.reciveCall -= Recv;
		}
	}
}
