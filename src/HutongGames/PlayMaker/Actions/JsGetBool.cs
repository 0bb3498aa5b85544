/*
 * Reads a value through GetStringFromKey, interprets it as a bool, and writes it back as "True" or
 * "False" at storeJs and optionally into an FsmBool. The Fsm is kept in instID, so OnExit removes
 * that same Fsm from JsonPlaymaker.jsonList, and only after OnEnter has run.
 */
using System;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("FB2")]
	[Tooltip("Gets the Position of a Game Object and stores it in a Vector3 Variable or each Axis in a Float Variable")]
	public class JsGetBool : FsmStateAction
	{
		public override void Reset()
		{
			this.jsValue = "/DB/";
			this.storeJs = "/JS/";
			this.store = new FsmBool
			{
				UseVariable = true
			};
			this.instID = null;
		}

		public override void OnEnter()
		{
			this.instID = this.Fsm;
			bool flag;
			string stringFromKey = this.jsValue.Value.GetStringFromKey(this.instID);
			// Example: "true" and "FALSE" parse case-insensitively. "0" and "yes" fail to parse
			// but are non-empty, so they become true, while an empty or null string becomes false.
			if (!bool.TryParse(stringFromKey, out flag))
			{
				flag = !string.IsNullOrEmpty(stringFromKey);
			}
			this.instID.SetStringFromKey(this.storeJs.Value, flag.ToString());
			if (!this.store.IsNone)
			{
				this.store.Value = flag;
			}
			base.Finish();
		}

		public override void OnExit()
		{
			if (this.instID != null)
			{
				JsonPlaymaker.jsonList.Remove(this.instID);
			}
			this.instID = null;
		}

		[RequiredField]
		public FsmString jsValue;

		public FsmString storeJs;

		[UIHint(UIHint.Variable)]
		public FsmBool store;

		private Fsm instID;
	}
}
