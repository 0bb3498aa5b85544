/*
 * Collects the keys of the child objects under nodeJs whose field keyJs equals valueJs, and
 * appends them to the JSON array at storeArrayJs. It runs once, and OnExit removes the FSM's
 * jsonList entry.
 */
using UnityEngine;
using DMSimpleJSON;
using System.Collections.Generic;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("FB2")]
	[Tooltip("Gets the Position of a Game Object and stores it in a Vector3 Variable or each Axis in a Float Variable")]
	public class JsFindNodeFromString : FsmStateAction
	{
		[RequiredField]
		public FsmString nodeJs;
		[RequiredField]
		public FsmString keyJs;
		[RequiredField]
		public FsmString valueJs;
		
		[RequiredField]
		public FsmString storeArrayJs;

		public override void Reset()
		{
			nodeJs = (FsmString)"/DB/user/characters";
			keyJs = (FsmString)"id";
			valueJs = (FsmString)"h00";
			
			storeArrayJs = (FsmString)"/JS/findKeyArray";
		}
 
		public override void OnEnter()
		{
			string key = JsonPlaymaker.GetStringFromKey(keyJs.Value, Fsm);
			string value = JsonPlaymaker.GetStringFromKey(valueJs.Value, Fsm);
			
			// An existing array is extended rather than replaced, so repeated runs add matching
			// keys again.
			JSONArray storeArray = JsonPlaymaker.GetJsonFromKey(storeArrayJs.Value, Fsm) as JSONArray;
			if(storeArray == null)
				storeArray = new JSONArray();
			
			// A missing or non-object node becomes an empty object, so the loop finds nothing.
			JSONClass tempJson = JsonPlaymaker.GetJsonFromKey(nodeJs.Value, Fsm) as JSONClass ?? new JSONClass();
			
			foreach(KeyValuePair<string, JSONNode> pair in tempJson.Dict)
			{
				JSONClass jValue = pair.Value as JSONClass;
				// Children that are not objects are skipped. The comparison is on the field's
				// string value.
				if(jValue == null || jValue[key].Value != value)
					continue;
				
				// For example, with the default settings and children
				// {"c1":{"id":"h00"},"c2":{"id":"h01"}}, only "c1" is added.
				storeArray.Add(pair.Key);
			}
			
			JsonPlaymaker.SetJsonFromKey(Fsm, storeArrayJs.Value, storeArray);
			
			Finish();
		}
		
		public override void OnExit()
		{
			JsonPlaymaker.jsonList.Remove(Fsm);
		}
	}
}
