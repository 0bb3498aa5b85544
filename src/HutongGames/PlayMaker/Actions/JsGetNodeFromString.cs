/*
 * Collects the children of a JSON object whose field named by keyJs equals the value from valueJs
 * and appends them to the array at storeArrayJs. The array already stored there is reused, so
 * running the action again adds further matches instead of replacing earlier ones.
 */
using System;
using System.Collections.Generic;
using DMSimpleJSON;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("FB2")]
	[Tooltip("Gets the Position of a Game Object and stores it in a Vector3 Variable or each Axis in a Float Variable")]
	public class JsGetNodeFromString : FsmStateAction
	{
		public override void Reset()
		{
			this.nodeJs = "/DB/user/characters";
			this.keyJs = "id";
			this.valueJs = "h00";
			this.storeArrayJs = "/JS/findKeyArray";
		}

		public override void OnEnter()
		{
			string key = this.keyJs.Value.GetStringFromKey(this.Fsm);
			string value = this.valueJs.Value.GetStringFromKey(this.Fsm);
			// If storeArrayJs holds nothing or a non-array node, a new array is started.
			JSONArray jsonarray = this.storeArrayJs.Value.GetJsonFromKey(this.Fsm) as JSONArray;
			if (jsonarray == null)
			{
				jsonarray = new JSONArray();
			}
			// A missing or non-object node counts as empty, so nothing is added, but storeArrayJs
			// is still written.
			JSONClass asObject = this.nodeJs.Value.GetJsonFromKey(this.Fsm) as JSONClass ?? new JSONClass();
			foreach (KeyValuePair<string, JSONNode> keyValuePair in asObject.Dict)
			{
				JSONClass jsonclass = keyValuePair.Value as JSONClass;
				// Children that are not objects are skipped. The test is an exact, case-sensitive
				// match on the field's Value.
				if (!(jsonclass == null) && !(jsonclass[key].Value != value))
				{
					jsonarray.Add(keyValuePair.Value);
				}
			}
			this.Fsm.SetJsonFromKey(this.storeArrayJs.Value, jsonarray);
			base.Finish();
		}

		public override void OnExit()
		{
			JsonPlaymaker.jsonList.Remove(this.Fsm);
		}

		[RequiredField]
		public FsmString nodeJs;

		[RequiredField]
		public FsmString keyJs;

		[RequiredField]
		public FsmString valueJs;

		[RequiredField]
		public FsmString storeArrayJs;
	}
}
