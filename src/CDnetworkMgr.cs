using System.Collections;
using System.Text;
using UnityEngine;
using DMSimpleJSON;

public class CDnetworkMgr : MonoBehaviour {

	private static CDnetworkMgr _instance = null;

	public static CDnetworkMgr instance
	{
		get
		{
			if( _instance == null )
			{
				_instance = new GameObject( typeof(CDnetworkMgr).ToString(), typeof(CDnetworkMgr) ).GetComponent<CDnetworkMgr>();
			}
			return _instance;
		}
	}

	void Awake(){
		_instance = this;
	}

	private delegate void answerDelegate(JSONNode answer);

	/// <summary>
	/// Asks the game server for the user's data. load: the server's copy, when it has one, replaces
	/// the local user data and is saved (a save restored on another device). sync: the connect time
	/// follows the server's clock, with the time offline since the last saved connect time as the
	/// offline result, and the server gets the local data. A failed request is a network error.
	/// </summary>
	public void requsetGetUserData(bool load, bool sync)
	{
		int lastConnectTime = CDTables.rootJson["tables"]["user"]["lastConnectTime"].AsInt;

		StartCoroutine(request("getUserData", null, false, true, delegate(JSONNode answer) {
			if (load && answer["user"] != null)
			{
				CDTables.rootJson["tables"]["user"] = answer["user"];
				fileMgr.instance.fileSave();
			}

			if (sync)
			{
				connectTimeUpdate(answer["currentTime"].AsInt, lastConnectTime);
				requsetSetUserData();
			}
		}));
	}

	/// <summary>
	/// Sends the user's data to the game server, which keeps it. loading: the network loading overlay
	/// shows until the server answers.
	/// </summary>
	public void requsetSetUserData(bool loading = false)
	{
		JSONClass packetUser = new JSONClass();
		packetUser.Add("user", CDTables.rootJson["tables"]["user"]);

		StartCoroutine(request("setUserData", packetUser, loading, false, null));
	}

	/// <summary>
	/// Takes the mails waiting in the user's mailbox on the game server and hands each to
	/// gameMgr.getMailComplete; the server gives a mail once, and the game is saved after paying.
	/// </summary>
	public void requsetGetMailList()
	{
		StartCoroutine(request("getMailList", null, false, false, delegate(JSONNode answer) {
			JSONArray mailList = answer["mailList"].AsArray;
			if (mailList.Count == 0)
			{
				return;
			}

			for (int i = 0; i < mailList.Count; i++)
			{
				JSONNode mail = mailList[i];
				gameMgr.instance.getMailComplete(mail["item"], mail["message"].Value, mail["coupon"].AsBool);
			}

			fileMgr.instance.fileSave();
		}));
	}

	/// <summary>
	/// Asks the game server for its time and sets the connect time to it. resume: coming back from a
	/// pause, the time since the pause (noConnectTime) is the offline result; otherwise the time since
	/// the last connect time. A failed request is a network error.
	/// </summary>
	public void requsetGetServerTime(bool resume)
	{
		string lastKey = resume ? "noConnectTime" : "lastConnectTime";
		int lastTime = CDTables.rootJson["tables"]["user"][lastKey].AsInt;

		StartCoroutine(request("getServerTime", null, false, true, delegate(JSONNode answer) {
			connectTimeUpdate(answer["currentTime"].AsInt, lastTime);
		}));
	}

	/// <summary>
	/// The connect time becomes the server's time (seconds since 1970); a later time than lastTime
	/// is the time offline, stored as resultTime, and the game checks its offline result again.
	/// </summary>
	void connectTimeUpdate(int serverTime, int lastTime)
	{
		JSONNode user = CDTables.rootJson["tables"]["user"];

		if (lastTime > 0 && serverTime > lastTime)
		{
			user["resultTime"].AsInt = serverTime - lastTime;
		}
		user["lastConnectTime"].AsInt = serverTime;

		if (gameMgr.instance != null)
		{
			gameMgr.instance.currentTimeReStart();
			gameMgr.instance.noConnectResult();
		}
	}

	/// <summary>
	/// Posts a packet of the method (with the user's id and the fields of packetFields) to the game
	/// server at NetManager's address and hands the answer to answered. On failure the answer is
	/// dropped, and with errorNotice the game shows its network error.
	/// </summary>
	IEnumerator request(string method, JSONClass packetFields, bool loading, bool errorNotice, answerDelegate answered)
	{
		JSONNode packet = NetManager.netMng.MakeJson(method);
		packet["id"] = CDTables.rootJson["tables"]["user"]["id"].Value;
		if (packetFields != null)
		{
			for (int i = 0; i < packetFields.Count; i++)
			{
				packet.Add(packetFields.GetKey(i), packetFields[i]);
			}
		}

		if (loading && gameMgr.instance != null)
		{
			gameMgr.instance.networkLoading(true);
		}

		WWW www = new WWW(NetManager.netMng.serverUrl, Encoding.UTF8.GetBytes(packet.ToString()));
		yield return www;

		if (loading && gameMgr.instance != null)
		{
			gameMgr.instance.networkLoading(false);
		}

		if (www.error != null)
		{
			Debug.LogWarning("CDnetworkMgr " + method + ": " + www.error);
			if (errorNotice && gameMgr.instance != null)
			{
				gameMgr.instance.networkError();
			}
			yield break;
		}

		if (answered != null)
		{
			answered(JSON.Parse(www.text));
		}
	}
}
