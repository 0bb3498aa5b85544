/*
 * Sends the event of the first case whose string matches a value read through JsonPlaymaker.
 * jsCompareTo and sendEvent are parallel arrays, edited together as one list of switches.
 */
using UnityEngine;
using HutongGames.PlayMaker;
namespace HutongGames.PlayMaker.Actions {
	[ActionCategory("FB2")]
	[Tooltip("Sends an Event based on the value of an Integer Variable.")]
	public class JsSwitch : FsmStateAction {
		[RequiredField]
		public FsmString jsVariable;
		[CompoundArray("Switches", "Compare", "Send Event")]
		public FsmString[] jsCompareTo;
		public FsmEvent[] sendEvent;
		public bool everyFrame;
		public override void Reset() {
			jsVariable = null;
			jsCompareTo = new FsmString[1];
			sendEvent = new FsmEvent[1];
			everyFrame = false;
		}
		
		public override void OnEnter() {
			DoSwitch();
			if (!everyFrame) {
				Finish();
			}
		}
		
		public override void OnUpdate() {
			DoSwitch();
		}
		
		void DoSwitch() {
			
			// With no variable set, nothing is sent.
			if (jsVariable.IsNone)
				return;
			
			var value = JsonPlaymaker.GetStringFromKey(jsVariable.Value,Fsm);
			
			int tryInt;
			for (int i = 0; i < jsCompareTo.Length; i++) {
				var caseValue = JsonPlaymaker.GetStringFromKey(jsCompareTo[i].Value,Fsm);
				if(value==caseValue)
				{
					Fsm.Event(sendEvent[i]);
					// Returning here stops at the first match, so earlier cases win over later
					// ones.
					return;
				}
				else if(int.TryParse(caseValue,out tryInt))
				{
					if(DMData.toInt(value)==tryInt)
					{
						Fsm.Event(sendEvent[i]);
						return;
					}
				}
			}
			
		}
	}
}
