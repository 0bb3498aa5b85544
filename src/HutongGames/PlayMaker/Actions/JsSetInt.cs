/*
 * Writes the string form of an int variable to a JSON path through JsonPlaymaker, once on enter or
 * every frame when everyFrame is set. OnExit removes this Fsm from JsonPlaymaker.jsonList.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using System.Collections.Generic;
namespace HutongGames.PlayMaker.Actions {
	[Tooltip("Gets the Position of a Game Object and stores it in a Vector3 Variable or each Axis in a Float Variable")]
	[ActionCategory("FB2")]
	public class JsSetInt : FsmStateAction {
		[RequiredField]	
		public FsmInt value;
		public FsmString storeJs;
		public bool everyFrame;
		
		public override void Reset() {
			value = 0;
			storeJs = "/JS/";
			
			everyFrame = false;
		}
		public override void OnEnter() {
			OnUpdate();
			if (!everyFrame) {
				Finish();
			}
		}

		public override void OnUpdate() {
			JsonPlaymaker.SetStringFromKey(Fsm,storeJs.Value,value.ToString());
			
		}

		public override void OnExit() {
			JsonPlaymaker.jsonList.Remove(Fsm);
		}
		
	}
}
