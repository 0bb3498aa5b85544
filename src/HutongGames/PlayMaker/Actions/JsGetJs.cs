/*
 * Copies the JSON node found at jsValue to storeJs, or one of its children when index is bound.
 * The Fsm is kept in instID, so OnExit removes that same Fsm from JsonPlaymaker.jsonList.
 */
using System;
using DMSimpleJSON;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("FB2")]
	[Tooltip("Gets the Position of a Game Object and stores it in a Vector3 Variable or each Axis in a Float Variable")]
	public class JsGetJs : FsmStateAction
	{
		public override void Reset()
		{
			this.jsValue = "/DB/";
			this.storeJs = "/JS/";
			this.index = new FsmInt
			{
				UseVariable = true
			};
			this.instID = null;
		}

		public override void OnEnter()
		{
			this.instID = this.Fsm;
			JSONNode jsonFromKey = this.jsValue.Value.GetJsonFromKey(this.instID);
			// A missing node finishes without writing and leaves storeJs unchanged.
			if (jsonFromKey == null)
			{
				base.Finish();
				return;
			}
			if (jsonFromKey != null)
			{
				// Reset creates index with UseVariable set, so the child lookup happens only when
				// a variable is assigned; otherwise the whole node is copied.
				if (!this.index.IsNone)
				{
					jsonFromKey = jsonFromKey[this.index.Value];
				}
				this.instID.SetJsonFromKey(this.storeJs.Value, jsonFromKey);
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

		public FsmInt index;

		public FsmString storeJs;

		private Fsm instID;
	}
}
