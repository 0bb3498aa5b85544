/*
 * Three PlayMaker actions that read a value through JsonPlaymaker by a path-like key, derive
 * something from it, and write the result back under another key with
 * JsonPlaymaker.SetStringFromKey. JsGetString and JsGetTrueCount can also copy the result into an
 * FSM variable. JsGetString copies a string. JsGetTimeLabel splits a seconds count into days,
 * hours, minutes and seconds and fills a format string picked by the largest non-zero unit.
 * JsGetTrueCount counts the children of a node whose AsBool is true. On exit, each one removes its
 * Fsm from JsonPlaymaker.jsonList.
 */
using System;
using System.Collections.Generic;

using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;

using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("FB2")]
	[Tooltip("Gets the Position of a Game Object and stores it in a Vector3 Variable or each Axis in a Float Variable")]
	public class JsGetString : FsmStateAction
	{
		public FsmString jsValue;
		public FsmString storeJs;
		[UIHint(UIHint.Variable)]
		public FsmString store;
		
		/// <summary>
		/// When true, OnEnter does not call Finish, so OnUpdate keeps copying the value each frame
		/// while the state is active.
		/// </summary>
		public bool everyFrame = false;
		
		public override void Reset()
		{
			jsValue = "/DB/";
			storeJs = "/JS/";
			// UseVariable with no variable chosen leaves store as None, so OnUpdate skips writing
			// it.
			store = new FsmString() { UseVariable = true };
			everyFrame = false;
		}
		
		public override void OnEnter()
		{
			// OnEnter runs the copy itself so the value is written on the entering frame, before
			// any OnUpdate.
			OnUpdate();
			if(!everyFrame)
				Finish();
		}
		
		public override void OnUpdate(){
			string v = JsonPlaymaker.GetStringFromKey( jsValue.Value, Fsm );
			
			// The key write happens before the optional variable write, so the key receives v even
			// when store is None.
			JsonPlaymaker.SetStringFromKey( Fsm, storeJs.Value, v);
			
			if(!store.IsNone){
				store.Value = v;
			}
		}
		
		public override void OnExit(){
			JsonPlaymaker.jsonList.Remove( Fsm );
		}
	}
	[Tooltip("Display the time on the label")]
	[ActionCategory("Time")]
	public class JsGetTimeLabel : FsmStateAction
	{
		[RequiredField]
		public FsmString secondJs;
		public FsmString DayHourFormatJs;
		public FsmString HourMinFormatJs;
		public FsmString MinSecFormatJs;
		public FsmString SecFormatJs;
		public FsmString storeJs;
		
		public FsmInt day2second;
		[Tooltip("Repeat every frame.")]
		public bool everyFrame;
		
		public override void Reset()
		{
			secondJs = "/JS/second";
			DayHourFormatJs = "{0}일{1}시간";
			HourMinFormatJs = "{0}시간{1}분";
			MinSecFormatJs = "{0}분{1}초";
			SecFormatJs = "{0}초";
			// Seconds per day; only the day split uses it, because hours and minutes below always
			// use 3600 and 60 seconds.
			day2second = 60 * 60 * 24;
			
			storeJs = "/JS/store";
			everyFrame = false;
		}
		
		public override void OnEnter()
		{
			OnUpdate();
			if(!everyFrame)
				Finish();
		}
		
		public override void OnUpdate(){
			// Example: 90061 seconds with day2second 86400 gives d=1, leaving 3661; then h=1,
			// leaving 61; then m=1, leaving 1 second.
			int origin_s = DMData.toInt(JsonPlaymaker.GetStringFromKey( secondJs.Value, Fsm ));
			
			int d = origin_s / day2second.Value;
			origin_s -= d * day2second.Value;
			int h = origin_s / 60 / 60;
			origin_s -= h * 60 * 60;
			int m = origin_s / 60;
			origin_s -= m * 60;
			
			// Only the first non-zero unit and the one after it are shown. The 90061 example takes
			// the day branch with (1, 1). Each format value is itself resolved through
			// GetStringFromKey before string.Format uses it.
			string format = null;
			if(d > 0){
				format = JsonPlaymaker.GetStringFromKey( DayHourFormatJs.Value, Fsm );
				JsonPlaymaker.SetStringFromKey( Fsm, storeJs.Value, string.Format( format, d, h ) );
			}else if(h > 0){
				format = JsonPlaymaker.GetStringFromKey( HourMinFormatJs.Value, Fsm );
				JsonPlaymaker.SetStringFromKey( Fsm, storeJs.Value, string.Format( format, h, m ) );
			}else if(m > 0){
				format = JsonPlaymaker.GetStringFromKey( MinSecFormatJs.Value, Fsm );
				JsonPlaymaker.SetStringFromKey( Fsm, storeJs.Value, string.Format( format, m, origin_s ) );
			}else{
				format = JsonPlaymaker.GetStringFromKey( SecFormatJs.Value, Fsm );
				JsonPlaymaker.SetStringFromKey( Fsm, storeJs.Value, string.Format( format, origin_s ) );
			}
		}
		
		public override void OnExit(){
			JsonPlaymaker.jsonList.Remove( Fsm );
		}
	}
	[ActionCategory("FB2")]
	[Tooltip("Gets the Position of a Game Object and stores it in a Vector3 Variable or each Axis in a Float Variable")]
	public class JsGetTrueCount : FsmStateAction
	{
		[RequiredField]
		public FsmString jsValue;
		public FsmString storeJs;
		[UIHint(UIHint.Variable)]
		public FsmInt store;
		
		public override void Reset()
		{
			jsValue = "/DB/";
			storeJs = "/JS/";
			store = new FsmInt() { UseVariable = true };
		}
		
		public override void OnEnter()
		{
			// Runs once in OnEnter and finishes at once; there is no everyFrame option here.
			int trueCount = 0;
			DMSimpleJSON.JSONNode j = JsonPlaymaker.GetJsonFromKey( jsValue.Value, Fsm );
			foreach(DMSimpleJSON.JSONNode _b in j.Childs){
				if(_b.AsBool)
					trueCount++;
			}
			// The count is stored as its decimal string, for example "3".
			JsonPlaymaker.SetStringFromKey( Fsm, storeJs.Value, trueCount.ToString() );
			
			if(!store.IsNone){
				store.Value = trueCount;
			}
			
			Finish();
		}
		
		public override void OnExit(){
			JsonPlaymaker.jsonList.Remove( Fsm );
		}
	}
}
