// Stand-in for the device's native plug-in (the studio's Android/iOS library behind the game's
// DMNative): it takes the game's JSON messages {class, method, ...} and answers each one on the next
// frame through the game's receive path, as the plug-in does with UnitySendMessage to the object
// "DMNative", method "ReciveNative". The answer repeats the message with a result: "ok", and
// "unpaid" from the billing class DMInApp, which takes no payment here. InitLocale also answers the
// device's locale and its store (market).
using System.Collections.Generic;
using System.Globalization;
using System.Text.Json.Nodes;
using UnityEngine;

public static class NativePlugin
{
	public const string receiver = "DMNative";
	public const string receiveMethod = "ReciveNative";
	static readonly Queue<string> answers = new Queue<string>();
	static NativePluginPump pump;

	public static void SendNative(string message)
	{
		var request = (JsonObject)JsonNode.Parse(message);
		string className = request["class"] == null ? "" : request["class"].ToString();
		string method = request["method"] == null ? "" : request["method"].ToString();
		var answer = (JsonObject)request.DeepClone();
		answer["result"] = className == "DMInApp" ? "unpaid" : "ok";
		if (method == "InitLocale")
		{
			answer["locale"] = CultureInfo.CurrentCulture.Name;
			answer["market"] = Application.platform == RuntimePlatform.IPhonePlayer ? "apple" : "google";
		}
		answers.Enqueue(answer.ToJsonString());
		if (pump == null)
		{
			var go = new GameObject("NativePlugin");
			Object.DontDestroyOnLoad(go);
			pump = go.AddComponent<NativePluginPump>();
		}
	}

	/// <summary>Hands the waiting answers to the game, as the engine does with UnitySendMessage.</summary>
	internal static void Deliver()
	{
		while (answers.Count > 0)
		{
			string answer = answers.Dequeue();
			GameObject.Find(receiver).SendMessage(receiveMethod, answer, SendMessageOptions.DontRequireReceiver);
		}
	}
}

/// <summary>Delivers the plug-in's answers once a frame.</summary>
public class NativePluginPump : MonoBehaviour
{
	void Update() { NativePlugin.Deliver(); }
}
