/*
 * Parses the string found through jsValue as a float and writes it back as text at storeJs and
 * into an optional FsmFloat, then finishes. OnExit removes the Fsm from JsonPlaymaker.jsonList.
 */
using System;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("FB2")]
	[Tooltip("Gets the Position of a Game Object and stores it in a Vector3 Variable or each Axis in a Float Variable")]
	public class JsGetFloat : FsmStateAction
	{
		public override void Reset()
		{
			this.jsValue = "/DB/";
			this.storeJs = "/JS/";
			this.store = null;
		}

		public override void OnEnter()
		{
			float num = 0f;
			// TryParse sets num to 0 on failure, so unparsable or missing text stores 0; its
			// return value is not needed for that.
			float.TryParse(this.jsValue.Value.GetStringFromKey(this.Fsm), out num);
			this.Fsm.SetStringFromKey(this.storeJs.Value, num.ToString());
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
		public FsmFloat store;
	}
}
