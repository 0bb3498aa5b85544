using System;
using DMSimpleJSON;

/// <summary>
/// The game server's web side: its address, from the GAME_SERVER setting (an environment variable,
/// by default this machine at port 7770), and the packets sent to it.
/// </summary>
public class NetManager
{
	public const string defaultServer = "http://127.0.0.1:7770";

	private static NetManager _instance;

	private int code;

	public static NetManager netMng
	{
		get
		{
			if (_instance == null)
			{
				_instance = new NetManager();
			}
			return _instance;
		}
	}

	public string serverUrl
	{
		get
		{
			string url = Environment.GetEnvironmentVariable("GAME_SERVER");
			return string.IsNullOrEmpty(url) ? defaultServer : url;
		}
	}

	/// <summary>A web packet: the method, and a code that numbers the packets made.</summary>
	public JSONNode MakeJson(string method)
	{
		JSONClass json = new JSONClass();
		json["method"] = method;
		json["code"] = (++code).ToString();
		return json;
	}
}
