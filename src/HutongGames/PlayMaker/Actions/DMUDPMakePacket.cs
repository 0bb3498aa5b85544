/*
 * Creates a new UDP peer under a fresh numeric code, stores the packet it builds for method as
 * JSON for DMUDPSendPacket, and finishes at once.
 */
using UnityEngine;
using HutongGames.PlayMaker;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("FB2/DM")]
	public class DMUDPMakePacket : FsmStateAction
	{
		public FsmString method;
		public FsmString storeJs;

		public override void Reset()
		{
			method = "iv";
			storeJs = "/JS/";
		}

		public override void OnEnter()
		{
			UdpManager uMng = UdpManager.instance;
			UdpManager.UdpPeer peer;

			// The shared counter is incremented before use, so consecutive packets get consecutive
			// codes.
			int code = ++UdpManager.code;
			peer = uMng.AddUdpPeer(code.ToString(), null);
			JsonPlaymaker.SetJsonFromKey(Fsm, storeJs.Value, peer.MakePacket(method.Value));

			Finish();
		}

		public override void OnExit()
		{
			JsonPlaymaker.jsonList.Remove(Fsm);
		}
	}

}
