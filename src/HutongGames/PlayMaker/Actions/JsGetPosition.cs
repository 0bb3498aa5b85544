/*
 * Reads a GameObject's position, world or local depending on space, and stores it as JSON at
 * storeJs through Vector3toJson. The FsmOwnerDefault resolves to either the owning object or a
 * chosen one. instID keeps the Fsm, so OnExit removes that same Fsm from JsonPlaymaker.jsonList.
 */
using System;
using DMSimpleJSON;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("FB2")]
	[Tooltip("Gets the Position of a Game Object and stores it in a Vector3 Variable or each Axis in a Float Variable")]
	public class JsGetPosition : FsmStateAction
	{
		public override void Reset()
		{
			this.gameObject = null;
			this.storeJs = "/JS/";
			this.instID = null;
			this.space = UnityEngine.Space.World;
		}

		public override void OnEnter()
		{
			this.instID = this.Fsm;
			UnityEngine.GameObject ownerDefaultTarget = this.Fsm.GetOwnerDefaultTarget(this.gameObject);
			if (ownerDefaultTarget == null)
			{
				return;
			}
			// Any space other than World takes localPosition, which is relative to the parent
			// transform.
			UnityEngine.Vector3 vector = (this.space != UnityEngine.Space.World) ? ownerDefaultTarget.transform.localPosition : ownerDefaultTarget.transform.position;
			this.instID.SetJsonFromKey(this.storeJs.Value, vector.Vector3toJson());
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
		public FsmOwnerDefault gameObject;

		public FsmString storeJs;

		public UnityEngine.Space space;

		private Fsm instID;
	}
}
