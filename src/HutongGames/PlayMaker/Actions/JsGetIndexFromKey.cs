/*
 * Finds the position of a key among the children of a JSON object and stores it as a string at
 * storeJs and optionally in an FsmInt. Positions count from 0 in the enumeration order of the
 * object's Dict.
 */
using System;
using System.Collections.Generic;
using DMSimpleJSON;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("FB2")]
	[Tooltip("Gets the Position of a Game Object and stores it in a Vector3 Variable or each Axis in a Float Variable")]
	public class JsGetIndexFromKey : FsmStateAction
	{
		public override void Reset()
		{
			this.jsValue = "/DB/";
			this.jsKey = "/DB/";
			this.storeJs = "/JS/";
			this.store = new FsmInt
			{
				UseVariable = true
			};
		}

		public override void OnEnter()
		{
			JSONNode jsonFromKey = this.jsValue.Value.GetJsonFromKey(this.Fsm);
			string stringFromKey = this.jsKey.Value.GetStringFromKey(this.Fsm);
			// A missing node finishes without writing either output.
			if (jsonFromKey == null)
			{
				base.Finish();
				return;
			}
			// Traced: with keys a, b, c and target b, the result is 1. With no match, the loop
			// runs out and leaves the last position, 2. An empty object leaves -1.
			int num = -1;
			foreach (KeyValuePair<string, JSONNode> keyValuePair in jsonFromKey.AsObject.Dict)
			{
				num++;
				if (keyValuePair.Key == stringFromKey)
				{
					break;
				}
			}
			if (!string.IsNullOrEmpty(this.storeJs.Value))
			{
				this.Fsm.SetStringFromKey(this.storeJs.Value, num.ToString());
			}
			if (!this.store.IsNone)
			{
				this.store.Value = num;
			}
			base.Finish();
		}

		public override void OnExit()
		{
			JsonPlaymaker.jsonList.Remove(this.Fsm);
		}

		[RequiredField]
		public FsmString jsValue;

		[RequiredField]
		public FsmString jsKey;

		public FsmString storeJs;

		[UIHint(UIHint.Variable)]
		public FsmInt store;
	}
}
