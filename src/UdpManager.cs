using System;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Text;
using UnityEngine;
using DMSimpleJSON;

/// <summary>
/// The game server's UDP client. A request is a peer under a code: its packet goes out and the
/// answer with the same code goes to the peer's callback; a packet no callback waits for goes to
/// the handler of its method (AddMethodCall). Connecting sends "connect" with the platform and is
/// done when the server answers. Update takes the packets that have come in; while an answer is
/// due it waits up to a frame (1/30 s) for it.
/// </summary>
public class UdpManager : MonoBehaviour
{
	/// <summary>The last code given to a peer.</summary>
	public static int code;

	/// <summary>Seconds without an answer after which a socket under the dead check is dead, and
	/// after which an answer is no longer awaited.</summary>
	public const float deadTime = 5f;

	private static UdpManager _instance;

	public UdpSocket udpSocket = new UdpSocket();

	Dictionary<string, UdpPeer> peers = new Dictionary<string, UdpPeer>();
	Dictionary<string, DMDelagate.CallbackJson> methodCalls = new Dictionary<string, DMDelagate.CallbackJson>();
	bool connected;

	public static UdpManager instance
	{
		get
		{
			if (_instance == null)
			{
				GameObject obj = new GameObject("UdpManager", new System.Type[]{typeof(UdpManager)});
				_instance = obj.GetComponent<UdpManager>();
			}

			return _instance;
		}
	}

	public bool Connected
	{
		get
		{
			return connected;
		}
	}

	void Awake()
	{
		_instance = this;
		DontDestroyOnLoad(gameObject);
	}

	/// <summary>Registers the peer of a code, in place of one the code already has.</summary>
	public UdpPeer AddUdpPeer(string peerCode, DMDelagate.CallbackJson callback)
	{
		UdpPeer peer = new UdpPeer(peerCode, callback);
		peers[peerCode] = peer;
		return peer;
	}

	/// <summary>Connects to the game server named by the GAME_SERVER setting.</summary>
	public void Connect(string platform)
	{
		Uri server = new Uri(NetManager.netMng.serverUrl);
		ConnectEx(server.Host, server.Port, platform);
	}

	public void ConnectEx(string server, int port, string platform)
	{
		Disconnect();
		udpSocket.Open(server, port);
		UdpPeer peer = AddUdpPeer((++code).ToString(), OnConnect);
		JSONNode packet = peer.MakePacket("connect");
		packet["platform"] = platform;
		Send(packet);
	}

	void OnConnect(JSONNode json)
	{
		connected = true;
	}

	public void Disconnect()
	{
		udpSocket.Close();
		peers.Clear();
		connected = false;
	}

	public void Send(JSONNode packet)
	{
		UdpPeer peer;
		if (peers.TryGetValue(packet["code"].Value, out peer)) peer.sendTime = Time.realtimeSinceStartup;

		try
		{
			udpSocket.Send(packet.ToString());
		}
		catch (SocketException e)
		{
			Debug.LogWarning("udp " + e.Message);
			Disconnect();
		}
	}

	public void AddMethodCall(string method, DMDelagate.CallbackJson callback)
	{
		methodCalls[method] = callback;
	}

	public void DelMethodCall(string method)
	{
		methodCalls.Remove(method);
	}

	void Update()
	{
		try
		{
			bool wait = Awaiting();
			string text;
			while ((text = udpSocket.Receive(wait)) != null)
			{
				wait = false;
				Recv(JSON.Parse(text));
			}
		}
		catch (SocketException e)
		{
			Debug.LogWarning("udp " + e.Message);
			Disconnect();
		}

		if (udpSocket.IsDead()) Disconnect();
	}

	bool Awaiting()
	{
		foreach (UdpPeer peer in peers.Values)
		{
			if (peer.sendTime >= 0f && Time.realtimeSinceStartup - peer.sendTime < deadTime) return true;
		}
		return false;
	}

	void Recv(JSONNode json)
	{
		UdpPeer peer;
		string peerCode = json["code"].Value;
		if (peers.TryGetValue(peerCode, out peer))
		{
			peers.Remove(peerCode);
			if (peer.callback != null)
			{
				peer.callback(json);
				return;
			}
		}

		DMDelagate.CallbackJson call;
		if (methodCalls.TryGetValue(json["method"].Value, out call)) call(json);
	}

	/// <summary>A request waiting for its answer.</summary>
	public class UdpPeer
	{
		public string code;
		public DMDelagate.CallbackJson callback;
		public float sendTime = -1f;

		public UdpPeer(string code, DMDelagate.CallbackJson callback)
		{
			this.code = code;
			this.callback = callback;
		}

		public JSONNode MakePacket(string method)
		{
			JSONClass packet = new JSONClass();
			packet["code"] = code;
			packet["method"] = method;
			return packet;
		}
	}

	/// <summary>The socket to the server at address, with the dead check: while it is on,
	/// deadTime seconds without a packet make the socket dead.</summary>
	public class UdpSocket
	{
		public string address;

		Socket socket;
		bool deadCheck;
		float lastRecv;

		public void Open(string address, int port)
		{
			this.address = address;
			socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
			socket.Connect(address, port);
			lastRecv = Time.realtimeSinceStartup;
		}

		public void Close()
		{
			if (socket != null) socket.Close();
			socket = null;
			deadCheck = false;
		}

		public void SetDeadCheck(bool check)
		{
			deadCheck = check;
			lastRecv = Time.realtimeSinceStartup;
		}

		public bool IsDead()
		{
			return deadCheck && Time.realtimeSinceStartup - lastRecv > deadTime;
		}

		public void Send(string text)
		{
			if (socket != null) socket.Send(Encoding.UTF8.GetBytes(text));
		}

		/// <summary>The next packet's text, or null; with wait it waits up to a frame for one.</summary>
		public string Receive(bool wait)
		{
			if (socket == null || !socket.Poll(wait ? 1000000 / 30 : 0, SelectMode.SelectRead)) return null;

			byte[] buffer = new byte[65536];
			int length = socket.Receive(buffer);
			lastRecv = Time.realtimeSinceStartup;
			return Encoding.UTF8.GetString(buffer, 0, length);
		}
	}
}
