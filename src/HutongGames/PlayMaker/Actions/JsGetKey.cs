/*
 * Gets the key at position index of the node at jsValue through GetJsonKey and stores it at
 * storeJs, then finishes. OnExit removes the Fsm from JsonPlaymaker.jsonList.
 */
using System;
using DMSimpleJSON;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("FB2")]
	[Tooltip("Gets the Position of a Game Object and stores it in a Vector3 Variable or each Axis in a Float Variable")]
	public class JsGetKey : FsmStateAction
	{
		public override void Reset()
		{
			this.jsValue = "/DB/";
			this.index = 0;
			this.storeJs = "/JS/";
		}

		public override void OnEnter()
		{
			string jsonKey = this.jsValue.Value.GetJsonKey(this.index.Value, this.Fsm);
			// A null or empty result skips the write, so storeJs keeps its previous value.
			if (!string.IsNullOrEmpty(jsonKey))
			{
				this.Fsm.SetJsonFromKey(this.storeJs.Value, jsonKey);
			}
			base.Finish();
		}

		public override void OnExit()
		{
			JsonPlaymaker.jsonList.Remove(this.Fsm);
		}

		[RequiredField]
		public FsmString jsValue;

		public FsmInt index;

		public FsmString storeJs;
	}
}
