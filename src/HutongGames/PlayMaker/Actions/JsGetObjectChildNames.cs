/*
 * Lists the names of the direct children of a GameObject's transform in a JSONArray stored at
 * storeJs, then finishes. OnExit removes the Fsm from JsonPlaymaker.jsonList.
 */
using System;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("FB2")]
	[Tooltip("Gets the Position of a Game Object and stores it in a Vector3 Variable or each Axis in a Float Variable")]
	public class JsGetObjectChildNames : FsmStateAction
	{
		public override void Reset()
		{
			this.gameObject = null;
			this.storeJs = "/JS/";
			this.includeActiveObject = true;
		}

		public override void OnEnter()
		{
			DMSimpleJSON.JSONArray jsonarray = new DMSimpleJSON.JSONArray();
			foreach (UnityEngine.Transform transform in this.gameObject.Value.transform)
			{
				// When includeActiveObject is true, children whose own activeSelf is false are
				// skipped. When it is false, every direct child is listed regardless of active
				// state.
				if (this.includeActiveObject.Value && !transform.gameObject.activeSelf)
				{
					continue;
				}
				jsonarray.Add(transform.name);
			}
			this.Fsm.SetJsonFromKey(this.storeJs.Value, jsonarray);
			base.Finish();
		}

		public override void OnExit()
		{
			JsonPlaymaker.jsonList.Remove(this.Fsm);
		}

		[RequiredField]
		public FsmGameObject gameObject;

		public FsmBool includeActiveObject;

		public FsmString storeJs;
	}
}
