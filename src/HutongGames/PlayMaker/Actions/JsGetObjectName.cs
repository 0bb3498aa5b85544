/*
 * Writes a GameObject's name as a string at storeJs and, if bound, into an FsmString, then
 * finishes. OnExit removes the Fsm from JsonPlaymaker.jsonList.
 */
using System;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("FB2")]
	[Tooltip("Gets the Position of a Game Object and stores it in a Vector3 Variable or each Axis in a Float Variable")]
	public class JsGetObjectName : FsmStateAction
	{
		public override void Reset()
		{
			this.gameObject = null;
			this.storeJs = "/JS/";
			this.store = new FsmString
			{
				UseVariable = true
			};
		}

		public override void OnEnter()
		{
			UnityEngine.GameObject value = this.gameObject.Value;
			this.Fsm.SetStringFromKey(this.storeJs.Value, value.name);
			// Reset creates store with UseVariable set, so it is written only once a variable is
			// assigned.
			if (!this.store.IsNone)
			{
				this.store.Value = value.name;
			}
			base.Finish();
		}

		public override void OnExit()
		{
			JsonPlaymaker.jsonList.Remove(this.Fsm);
		}

		[RequiredField]
		public FsmGameObject gameObject;

		public FsmString storeJs;

		[UIHint(UIHint.Variable)]
		public FsmString store;
	}
}
