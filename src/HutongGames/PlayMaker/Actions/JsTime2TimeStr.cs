/*
 * Formats a count of seconds read through JsonPlaymaker as hours, minutes and seconds, and stores
 * the text at storeJs. The format string is itself read through JsonPlaymaker.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using System.Collections.Generic;


namespace HutongGames.PlayMaker.Actions {
	[Tooltip("Gets the Position of a Game Object and stores it in a Vector3 Variable or each Axis in a Float Variable")]
	[ActionCategory("FB2")]
	public class JsTime2TimeStr : FsmStateAction {
		[RequiredField]	public FsmString secondJs;
		public FsmString formatJs;
		public FsmString storeJs;
		[Tooltip("Repeat every frame while the state is active. Useful to change the text over time")]
		public bool everyFrame;

		public override void Reset() {
			secondJs = "/JS/second";
			formatJs="{0:00}:{1:00}:{2:00}";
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
			// Hours are not wrapped into days: 3725 gives 1, 2 and 5, so "01:02:05", while 90000
			// gives "25:00:00".
			var temp = inttime/3600;
			var store_hours=temp;
			inttime-=temp*3600;
			temp = inttime/60;
			var store_min=temp;
			inttime-=temp*60;
			// The format receives three arguments, so a format naming {3} throws a
			// FormatException.
			JsonPlaymaker.SetStringFromKey(Fsm,storeJs.Value,
			                     string.Format(format,store_hours,store_min,inttime));
			
		}
		public override void OnExit() {
			JsonPlaymaker.jsonList.Remove(Fsm);
		}
		
	}
}
