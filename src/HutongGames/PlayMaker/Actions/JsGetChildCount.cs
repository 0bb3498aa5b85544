/*
 * Counts the children of the JSON node named by jsValue and stores the count as a string at
 * storeJs and, if bound, in an FsmInt, then finishes. OnExit removes the Fsm from
 * JsonPlaymaker.jsonList.
 */
using System;
using DMSimpleJSON;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("FB2")]
	[Tooltip("Gets the Position of a Game Object and stores it in a Vector3 Variable or each Axis in a Float Variable")]
	public class JsGetChildCount : FsmStateAction
	{
		public override void Reset()
		{
			this.jsValue = "/DB/";
			this.storeJs = "/JS/";
			this.store = new FsmInt
			{
				UseVariable = true
			};
		}

		public override void OnEnter()
		{
			JSONNode jsonFromKey = this.jsValue.Value.GetJsonFromKey(this.Fsm);
			int num = 0;
			// A missing node yields a count of 0.
			if (jsonFromKey != null)
			{
				num = jsonFromKey.Count;
			}
			// An empty storeJs skips the string write and leaves only the variable output.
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

		public FsmString storeJs;

		[UIHint(UIHint.Variable)]
		public FsmInt store;
	}
}
