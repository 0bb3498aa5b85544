/*
 * Formats a count of seconds read through JsonPlaymaker as minutes and seconds within the hour,
 * and stores the text at storeJs, once or every frame.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using System.Collections.Generic;


namespace HutongGames.PlayMaker.Actions {
	[Tooltip("Gets the Position of a Game Object and stores it in a Vector3 Variable or each Axis in a Float Variable")]
	[ActionCategory("FB2")]
	public class JsTimeStr : FsmStateAction {
		[RequiredField]	public FsmString secondJs;
		public FsmString formatJs;
		public FsmString storeJs;
		[Tooltip("Repeat every frame while the state is active. Useful to change the text over time")]
		public bool everyFrame;

		public override void Reset() {
			secondJs = "/JS/second";
			formatJs="{0:00}:{1:00}";
			storeJs = "/JS/store";
		}

		public override void OnEnter() {
			time();
			if (!everyFrame) {
				Finish();
			}
		}
		
		public override void OnUpdate() {
			time();
		}
		private void time()
		{
			var inttime=DMData.toInt(JsonPlaymaker.GetStringFromKey(secondJs.Value,Fsm));
			var format=JsonPlaymaker.GetStringFromKey(formatJs.Value,Fsm);
			var temp = inttime/3600;
			// Whole hours are dropped, not added to the minutes: 3725 leaves 125, which gives 2
			// and 5, so "02:05" with the default format.
			inttime-=temp*3600;
			temp = inttime/60;
			var store_min=temp;
			inttime-=temp*60;
			// Only two arguments reach the format, so a format that uses {2} throws.
			JsonPlaymaker.SetStringFromKey(Fsm,storeJs.Value,string.Format(format,store_min,inttime));
			
		}
		public override void OnExit() {
			JsonPlaymaker.jsonList.Remove(Fsm);
		}
		
	}
}
