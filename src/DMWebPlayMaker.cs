using System.Collections;
using System.Text;
using UnityEngine;
using HutongGames.PlayMaker;
using DMSimpleJSON;

/// <summary>
/// Sends an FSM's web packets to the game server from the FSM's object. The answer is stored at the
/// target's key (a failed request stores {"method":"DmError","error":...}), then the target's
/// callback runs and its finish event is sent.
/// </summary>
public class DMWebPlayMaker : MonoBehaviour
{
	public class FsmTarget
	{
		public Fsm fsm;
		public FsmEvent finishEvent;
		public JSONNode send;
		public string storeKey;
		public DMDelagate.Callback callback;

		public FsmTarget(Fsm fsm, FsmEvent finishEvent, JSONNode send, string storeKey, DMDelagate.Callback callback)
		{
			this.fsm = fsm;
			this.finishEvent = finishEvent;
			this.send = send;
			this.storeKey = storeKey;
			this.callback = callback;
		}
	}

	public static DMWebPlayMaker GetWebPlayMaker(GameObject owner)
	{
		DMWebPlayMaker web = owner.GetComponent<DMWebPlayMaker>();
		if (web == null)
		{
			web = owner.AddComponent<DMWebPlayMaker>();
		}
		return web;
	}

	public void Send(FsmTarget target)
	{
		StartCoroutine(Post(target));
	}

	IEnumerator Post(FsmTarget target)
	{
		WWW www = new WWW(NetManager.netMng.serverUrl, Encoding.UTF8.GetBytes(target.send.ToString()));
		yield return www;

		JSONNode result;
		if (www.error == null)
		{
			result = JSON.Parse(www.text);
		}
		else
		{
			result = new JSONClass();
			result["method"] = "DmError";
			result["error"] = www.error;
		}

		JsonPlaymaker.SetJsonFromKey(target.fsm, target.storeKey, result);
		if (target.callback != null) target.callback();
		if (target.finishEvent != null) target.fsm.Event(target.finishEvent);
	}
}
