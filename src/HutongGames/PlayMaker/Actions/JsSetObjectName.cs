/*
 * Renames a game object to the string read through JsonPlaymaker from the storeJs path, then
 * finishes. In this action storeJs is the source of the name, not a destination.
 */
using UnityEngine;
using HutongGames.PlayMaker;
namespace HutongGames.PlayMaker.Actions {
	[Tooltip("Gets the Position of a Game Object and stores it in a Vector3 Variable or each Axis in a Float Variable")]
	[ActionCategory("FB2")]
	public class JsSetObjectName : FsmStateAction {
		[RequiredField]	
		public FsmGameObject gameObject;
		public FsmString storeJs;
		
		
		public override void Reset() {
			gameObject = null;
			storeJs = "/JS/";
		}
		public override void OnEnter()
		{
			var go= gameObject.Value;
			go.name=JsonPlaymaker.GetStringFromKey(storeJs.Value,Fsm);
			Finish();
		}
		
	}
}
