/*
 * Splits a number of seconds read through JsonPlaymaker into days, hours, minutes and seconds, and
 * writes each part as text to its own JSON path.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using System.Collections.Generic;
namespace HutongGames.PlayMaker.Actions {
	[Tooltip("Gets the Position of a Game Object and stores it in a Vector3 Variable or each Axis in a Float Variable")]
	[ActionCategory("FB2")]
	public class JsTime2TimeData : FsmStateAction {
		[RequiredField]	public FsmString secondJs;
		public FsmString storeDayJs;
		public FsmString storeHoursJs;
		public FsmString storeMinJs;
		public FsmString storeSecJs;
		public FsmInt day2second;//一天的秒数转换单位
		public bool everyFrame;

		public override void Reset() {
			secondJs = "/JS/second";
			storeDayJs = null;
			storeHoursJs = null;
			storeMinJs = null;
			storeSecJs = null;
			everyFrame = false;
			
			day2second=86400;//一天的秒数转换单位
		}

		public override void OnEnter() {
			OnUpdate();
			if (!everyFrame) {
				Finish();
			}
		}
		
		public override void OnUpdate() {
			var inttime=DMData.toInt(JsonPlaymaker.GetStringFromKey(secondJs.Value,Fsm));
			// day2second sets the length of a day in seconds and must not be zero, because integer
			// division by zero throws.
			var temp = inttime/day2second.Value;
			var store_day=temp;
			// Each step keeps only the remainder: 90061 with a day of 86400 gives 1 day, then 3661
			// gives 1 hour, and 61 gives 1 minute and 1 second.
			inttime-=temp*day2second.Value; 
			temp = inttime/3600;
			var store_hours=temp;
			inttime-=temp*3600;
			temp = inttime/60;
			var store_min=temp;
			// Integer division truncates toward zero, so a negative input gives negative parts;
			// for example, -90 gives 0, 0, -1 and -30.
			inttime-=temp*60;
			var store_sec=inttime;
			JsonPlaymaker.SetStringFromKey(Fsm,storeDayJs.Value,store_day.ToString());
			JsonPlaymaker.SetStringFromKey(Fsm,storeHoursJs.Value,store_hours.ToString());
			JsonPlaymaker.SetStringFromKey(Fsm,storeMinJs.Value,store_min.ToString());
			JsonPlaymaker.SetStringFromKey(Fsm,storeSecJs.Value,store_sec.ToString());
			
		}
		public override void OnExit() {
			JsonPlaymaker.jsonList.Remove(Fsm);
		}
	}
}
