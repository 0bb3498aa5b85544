/*
 * Converts a Vector3 variable to a JSON node with DMData.Vector3toJson and stores it at a JSON
 * path, once on enter or every frame when everyFrame is set. The Fsm captured in instID on enter
 * is the one written to. It is also the one OnExit removes from jsonList.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using System.Collections.Generic;
namespace HutongGames.PlayMaker.Actions {
	[Tooltip("Gets the Position of a Game Object and stores it in a Vector3 Variable or each Axis in a Float Variable")]
	[ActionCategory("FB2")]
	public class JsSetVector : FsmStateAction {
		[RequiredField]	public FsmVector3 value;
		public FsmString storeJs;
		public bool everyFrame;
		private Fsm instID;
		public override void Reset() {
			value = Vector3.zero;
			storeJs = "/JS/";
			
			everyFrame = false;
			
			instID = null;
		}
		public override void OnEnter() {
			instID = Fsm;
			OnUpdate();
			if (!everyFrame) {
				Finish();
			}
		}

		public override void OnUpdate() {
			JsonPlaymaker.SetJsonFromKey(instID,storeJs.Value,
			                     DMData.Vector3toJson(value.Value));
			
		}

		public override void OnExit() {
			if (instID != null) {
				JsonPlaymaker.jsonList.Remove(instID);
			}
			
			instID = null;
		}
		
	}
}
