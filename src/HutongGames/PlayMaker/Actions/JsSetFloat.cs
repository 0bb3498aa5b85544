/*
 * Writes the string form of a float variable to a JSON path through JsonPlaymaker, once on enter
 * or every frame when everyFrame is set.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using System.Collections.Generic;
namespace HutongGames.PlayMaker.Actions {
	[Tooltip("Gets the Position of a Game Object and stores it in a Vector3 Variable or each Axis in a Float Variable")]
	[ActionCategory("FB2")]
	public class JsSetFloat : FsmStateAction {
		[RequiredField]	public FsmFloat value;
		public FsmString storeJs;
		public bool everyFrame;
		private Fsm instID;
		public override void Reset() {
			value = 0f;
			storeJs = "/JS/";
			
			everyFrame = false;
			
			instID = null;
		}
		public override void OnEnter() {
			// instID holds the Fsm seen on enter. OnUpdate writes through it, and OnExit removes
			// it from jsonList only if it was set, then clears it.
			instID = Fsm;
			OnUpdate();
			if (!everyFrame) {
				Finish();
			}
		}

		public override void OnUpdate() {
			JsonPlaymaker.SetStringFromKey(instID,storeJs.Value,value.ToString());
			
		}

		public override void OnExit() {
			if (instID != null) {
				JsonPlaymaker.jsonList.Remove(instID);
			}
			
			instID = null;
		}
		
	}
}
