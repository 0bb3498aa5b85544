/*
 * Removes the UDP receive handler registered under the method name resolved from methodJs, undoing
 * DMUDPRecvPacket, and finishes at once.
 */
using UnityEngine;
using HutongGames.PlayMaker;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("FB2/DM")]
	public class DMUDPRecvDel : FsmStateAction
	{
		public FsmString methodJs;

		public override void Reset()
		{
			methodJs = "/JS/";
		}

		public override void OnEnter()
		{
			UdpManager.instance.DelMethodCall(JsonPlaymaker.GetStringFromKey(methodJs.Value, Fsm));
			Finish();
		}
	}
}
