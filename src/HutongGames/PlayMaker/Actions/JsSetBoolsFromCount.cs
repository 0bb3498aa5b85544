/*
 * Builds a JSON object keyed by decimal indices "0", "1" and so on, marks a first run of them
 * "false" and then a second run "true", and stores it at storeJs. Both counts are read as strings
 * through JsonPlaymaker and converted with DMData.toInt.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using System.Collections.Generic;
namespace HutongGames.PlayMaker.Actions {
	[ActionCategory("FB2")]
	[Tooltip("Sends Events based on the comparison of 2 Integers.")]
	public class JsSetBoolsFromCount : FsmStateAction {
		[RequiredField] public FsmString jsSetFalseCount;
		[RequiredField] public FsmString jsSetTrueCount;
		[RequiredField] public FsmString storeJs;
		public override void Reset()
		{
			jsSetFalseCount="/JS/";
			jsSetTrueCount="/JS/";
			storeJs="/JS/";
		}
		
		public override void OnEnter()
		{
			DMSimpleJSON.JSONClass resaults = new DMSimpleJSON.JSONClass();
			var setNodeCount=DMData.toInt(JsonPlaymaker.GetStringFromKey(jsSetFalseCount.Value,Fsm));
			var i=-1;
			while(++i<setNodeCount)
			{
				resaults[i.ToString()]="false";
			}
			
			// The true pass starts again at "0", so it is applied last over the same keys: a false
			// count of 5 and a true count of 2 give "0" and "1" set to true and "2" to "4" set to
			// false.
			setNodeCount=DMData.toInt(JsonPlaymaker.GetStringFromKey(jsSetTrueCount.Value,Fsm));
			var j=-1;
			while(++j<setNodeCount)
			{
				resaults[j.ToString()]="true";
			}
			JsonPlaymaker.SetJsonFromKey(Fsm,storeJs.Value,resaults);
			Finish();
		}
		public override void OnExit() {
			JsonPlaymaker.jsonList.Remove(Fsm);
		}
	}
}
