/*
 * Sends an HTTP request through the owner's WWWHelper, parses the reply as JSON and stores it,
 * then sends successEvent or failedEvent. The number of key/value pairs decides the form of the
 * request.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using HutongGames.PlayMaker;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("FB2/DM")]
	public class DMWWW : FsmStateAction
	{
		public FsmString urlJs;
		[CompoundArray("Post", "keyJs", "valueJs")]
		public FsmString[] keys;
		public FsmString[] data;
		public FsmString storeJs;
		public FsmEvent failedEvent;
		public FsmEvent successEvent;
		public FsmBool wait;

		public override void Reset()
		{
			urlJs = "http://";
			keys = null;
			data = null;
			storeJs = "/JS/";
			failedEvent = null;
			successEvent = null;
			wait = true;
		}

		public override void OnEnter()
		{
			WWWHelper helper = Owner.GetComponent<WWWHelper>();
			Dictionary<string, string> postFields = new Dictionary<string, string>();
			int count = keys.Length;
			helper.OnHttpRequest += Result;

			switch (count)
			{
				case 0:
					// No pairs: a GET whose URL gets a tick count appended, so each request URL
					// differs.
					helper.get(0, JsonPlaymaker.GetStringFromKey(urlJs.Value, Fsm) + "/?randGet=" + System.DateTime.Now.Ticks.ToString());
					break;
				case 1:
					// One pair: its key is ignored and data names a JSON node, which is sent as a
					// UTF-8 JSON body.
					DMSimpleJSON.JSONNode body = JsonPlaymaker.GetJsonFromKey(data[0].Value, Fsm);
					helper.post(0, JsonPlaymaker.GetStringFromKey(urlJs.Value, Fsm), Encoding.UTF8.GetBytes(body.ToString()));
					break;
				default:
					int index = -1;
					while (++index < count)
					{
						string key = JsonPlaymaker.GetStringFromKey(keys[index].Value, Fsm);
						string value = JsonPlaymaker.GetStringFromKey(data[index].Value, Fsm);
						// Two or more pairs: a form post of resolved strings; a repeated key keeps
						// its last value.
						postFields[key] = value;
					}

					helper.post(0, JsonPlaymaker.GetStringFromKey(urlJs.Value, Fsm), postFields);
					break;
			}

			if (!wait.Value) Finish();
		}

		public void Result(int id, WWW www)
		{
			WWWHelper helper = Owner.GetComponent<WWWHelper>();
			// Unsubscribing first makes each entry handle a single reply.
			helper.OnHttpRequest -= Result;

			if (www == null || www.error != null)
			{
				Fsm.Event(failedEvent);
			}
			else
			{
				DMSimpleJSON.JSONNode wwwResult = DMSimpleJSON.JSONNode.Parse(www.text);
				// A reply whose method is "DmError" counts as a failure and is not stored.
				if (wwwResult["method"].Value == "DmError")
				{
					Fsm.Event(failedEvent);
				}
				else
				{
					JsonPlaymaker.SetJsonFromKey(Fsm, storeJs.Value, wwwResult);
					Fsm.Event(successEvent);
				}
			}

			if (wait.Value)
			{
				Finish();

				
			}
		}

		public override void OnExit()
		{
			JsonPlaymaker.jsonList.Remove(Fsm);
		}
	}
}
