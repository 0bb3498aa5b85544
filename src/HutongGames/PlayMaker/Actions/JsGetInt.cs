/*
 * Parses the string found through jsValue as an int and writes it back as text at storeJs and into
 * an optional FsmInt, then finishes. OnExit removes the Fsm from JsonPlaymaker.jsonList.
 */
using System;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("FB2")]
	[Tooltip("Gets the Position of a Game Object and stores it in a Vector3 Variable or each Axis in a Float Variable")]
	public class JsGetInt : FsmStateAction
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
			int num = 0;
			// int.TryParse rejects decimals and values outside int range and leaves 0; for
			// example, "3.5" and "99999999999" both store 0.
			int.TryParse(this.jsValue.Value.GetStringFromKey(this.Fsm), out num);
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
		public FsmInt store;
	}
}
