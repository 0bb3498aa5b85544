/*
 * Connects, disconnects or reconnects the shared UDP manager, reading server, port and platform
 * from a JSON node. With isFinishWait it stays active until the connection state matches the
 * request. isDeadCheck turns the socket's dead check on for that span.
 */
using UnityEngine;
using HutongGames.PlayMaker;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("FB2/DM")]
	public class DMUDPManager : FsmStateAction
	{
		public eFunc func;
		public FsmString send;
		public bool isDeadCheck;
		public bool isFinishWait;

		#region Nest
		public enum eFunc
		{
			Connect,
			ConnectEx,
			Disconnect,
			Reconnect,
		}
		#endregion

		public override void Reset()
		{
			func = eFunc.Connect;
			send = "/JS/";
			isDeadCheck = false;
			isFinishWait = false;
		}

		public override void OnEnter()
		{
			UdpManager mng = UdpManager.instance;
			switch (func)
			{
				case eFunc.Connect:
					var connectJsonView = JsonPlaymaker.GetJsonFromKey(send.Value, Fsm);
					mng.Connect(connectJsonView["platform"].Value);
					break;

				case eFunc.ConnectEx:
					var connectExJsonView = JsonPlaymaker.GetJsonFromKey(send.Value, Fsm);
					mng.ConnectEx(connectExJsonView["server"].Value, connectExJsonView["port"].AsInt, connectExJsonView["platform"].Value);
					break;

				case eFunc.Disconnect:
					mng.Disconnect();
					break;

				case eFunc.Reconnect:
					var reconnectJsonView = JsonPlaymaker.GetJsonFromKey(send.Value, Fsm);
					string addr = reconnectJsonView["server"].Value;
					int port = reconnectJsonView["port"].AsInt;
					
					// Only the address is compared, so an unchanged server with a live connection
					// finishes at once and skips both the dead check and the wait.
					if (addr == mng.udpSocket.address && mng.Connected)
					{
						Finish();
						return;
					}
					else
					{
						mng.Disconnect();
						mng.ConnectEx(addr, port, reconnectJsonView["platform"].Value);
					}
					break;
			}

			if (isDeadCheck) mng.udpSocket.SetDeadCheck(true);

			if (!isFinishWait) Finish();
		}

		/// <summary>
		/// Connect and ConnectEx wait for a connection and Disconnect waits for none; Reconnect
		/// finishes on the first update.
		/// </summary>
		public override void OnUpdate()
		{
			switch(func)
			{
				case eFunc.Connect:
				case eFunc.ConnectEx:
					if (!UdpManager.instance.Connected) return;
					break;

				case eFunc.Disconnect:
					if (UdpManager.instance.Connected) return;
					break;
			}

			// The dead check is switched off again once the wait is over.
			if (isDeadCheck) UdpManager.instance.udpSocket.SetDeadCheck(false);

			Finish();
		}
	}
}
