/*
 * Fills a new JSON object with consecutive index keys, all mapped to the string form of one value,
 * and stores it at storeJs.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using System.Collections.Generic;
namespace HutongGames.PlayMaker.Actions {
	[ActionCategory("FB2")]

	public class JsSetKeyArray : FsmStateAction {
		[RequiredField]	
		public FsmString jsArrayCount;
		[RequiredField]	
		public FsmString storeJs;
		public FsmInt startArrayIndex;
		public FsmVar value;
		
		
		public override void Reset() {
			jsArrayCount = "1";
			storeJs = "/JS/";
			startArrayIndex=0;
		}
		public override void OnEnter()
		{
			// int.Parse throws if the count string is not a plain integer. A count of 3 with
			// startArrayIndex 2 writes keys "2", "3" and "4".
			var length = int.Parse(JsonPlaymaker.GetStringFromKey(jsArrayCount.Value,Fsm));
			// Refreshes value from its bound variable before it is read.
			value.UpdateValue();
			var strValue = value.GetValue().ToString();
			DMSimpleJSON.JSONClass resaults=new DMSimpleJSON.JSONClass();
			var i=startArrayIndex.Value;
			var k=-1;
			while(++k<length)
			{		
				resaults[i.ToString()]=strValue;
				i++;
			}
			JsonPlaymaker.SetJsonFromKey(Fsm,storeJs.Value,resaults);
			Finish();
		}
		public override void OnExit() {
			JsonPlaymaker.jsonList.Remove(Fsm);
		}
	}
}
