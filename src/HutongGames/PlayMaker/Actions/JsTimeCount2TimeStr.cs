/*
 * Turns counts of seconds stored under valueKey in a JSON object into readable text, stored beside
 * them under storeKey, and optionally does the same in every nested object. OnEnter resolves the
 * four formats once into fields, which the recursive TimeCount2TimeStr then shares. The largest
 * non-zero unit picks the format.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using System.Collections.Generic;
using System;
namespace HutongGames.PlayMaker.Actions {
	[ActionCategory("FB2")]
	[Tooltip("Gets the Position of a Game Object and stores it in a Vector3 Variable or each Axis in a Float Variable")]
	public class JsTimeCount2TimeStr : FsmStateAction {
		[RequiredField]	public FsmString jsNode;
		public FsmString valueKey;
		public FsmString formatJs0;
		public FsmString formatJs1;
		public FsmString formatJs2;
		public FsmString formatJs3;
		public FsmString storeKey;
		public FsmBool recursive;
		
		string format0;
		string format1;
		string format2;
		string format3;
		public override void Reset() {
			jsNode = "/DB/";
			valueKey = "timeCount";
			formatJs0="{0}day {1}hours {2}min {3}second";
			formatJs1="{0:00}:{1:00}:{2:00}";
			formatJs2="{0:00}:{1:00}";
			formatJs3="{0:00}";
			storeKey="timeStr";
			recursive=false;
		}
		public override void OnEnter()
		{
			format0=JsonPlaymaker.GetStringFromKey(formatJs0.Value,Fsm);
			format1=JsonPlaymaker.GetStringFromKey(formatJs1.Value,Fsm);
			format2=JsonPlaymaker.GetStringFromKey(formatJs2.Value,Fsm);
			format3=JsonPlaymaker.GetStringFromKey(formatJs3.Value,Fsm);
			var json = JsonPlaymaker.GetJsonFromKey(jsNode.Value,Fsm).AsObject;
			TimeCount2TimeStr(json,valueKey.Value,storeKey.Value,recursive.Value);
			Finish();
		}
		private void TimeCount2TimeStr(DMSimpleJSON.JSONClass json,string key,string store,bool recursive)
		{
			if(json.ContainsKey(key))
			{
				// The seconds become a date counted from 0001-01-01, and day counts the whole days
				// since then. Negative counts throw.
				var nowTime=new DateTime(TimeSpan.FromSeconds(json[key].AsInt).Ticks);
				// Hour, minute and second are time-of-day parts, so they wrap at 24, 60 and 60,
				// while whole days are counted separately.
				var day=(nowTime-DateTime.MinValue).Days;
				var hour=nowTime.Hour;
				var min=nowTime.Minute;
				var sec=nowTime.Second;
				
				// With the default formats: 90061 seconds has day 1 and gives "1day 1hours 1min
				// 1second"; 3725 gives "01:02:05"; 65 gives "01:05"; and 5 gives "05".
				if(day>0)
				{
					json[store]=string.Format(format0,day,hour,min,sec);
				}
				else if(hour>0)
				{
					json[store]=string.Format(format1,hour,min,sec);
				}
				else if(min>0)
				{
					json[store]=string.Format(format2,min,sec);
				}
				else
				{
					json[store]=string.Format(format3,sec);
				}
			}
				
			if(recursive)
			{
				// Only child objects are visited. Arrays, and any objects inside them, are
				// skipped.
				foreach(var child in json.Childs)
				{
					if(child.GetType()==typeof(DMSimpleJSON.JSONClass))
					{
						TimeCount2TimeStr(child.AsObject,key,store,recursive);
					}
				}
			}
		}
		public override void OnExit() {
			JsonPlaymaker.jsonList.Remove(Fsm);
		}
	}
}
