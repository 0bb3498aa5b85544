/*
 * Enables or disables the Collider on a GameObject according to a boolean read through
 * JsonPlaymaker, then finishes.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("FB2")]
	[Tooltip("JSColliderSetEnable.")]
	public class JsColliderSetEnable : FsmStateAction
	{
		[RequiredField]
		public FsmGameObject collider;
		[RequiredField]
		public FsmString jsValue;
		
		public override void Reset()
		{
			collider = null;
			jsValue = null;
		}
		
		public override void OnEnter()
		{
			bool jsBool = false;
			// If parsing fails, jsBool stays false, so any text other than a case-insensitive
			// "true" disables the collider.
			bool.TryParse(JsonPlaymaker.GetStringFromKey(jsValue.Value, Fsm), out jsBool);
			// A GameObject without a Collider is left unchanged.
			if (collider.Value.GetComponent<Collider>() != null) {
				collider.Value.GetComponent<Collider>().enabled = jsBool;
			}

			Finish();
		}
	}
}
