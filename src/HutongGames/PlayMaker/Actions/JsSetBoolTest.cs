/*
 * Compares two values read through JsonPlaymaker, as floats, ints or strings, for equality or
 * inequality. It writes the outcome as text at a JSON path and, if a variable is bound, into a
 * bool variable. OnEnter runs the comparison once and finishes unless everyFrame is set, in which
 * case OnUpdate repeats it every frame. OnExit removes this Fsm from JsonPlaymaker.jsonList.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using System.Collections.Generic;
namespace HutongGames.PlayMaker.Actions {
	[ActionCategory("FB2")]
	[Tooltip("Sends Events based on the comparison of 2 Integers.")]
	public class JsSetBoolTest : FsmStateAction {
		[RequiredField] public FsmString jsValue1;
		public FsmString jsValue2;
		public varType type;
		public eCompare compare;
		public FsmString storeJs;
		[UIHint(UIHint.Variable)] public FsmBool store;
		public bool everyFrame;
		public enum varType{
			Float,
			Int,
			String}
		;
		public enum eCompare{
			Equal,
			NotEqual}
		;
		public override void Reset() {
			type = varType.String;
			jsValue1 = "/JS/";
			jsValue2 = "/JS/";
			compare = eCompare.Equal;
			everyFrame = false;
			storeJs = string.Empty;
			// UseVariable with no variable named leaves store as None, so DoCompare skips writing
			// the bool until a variable is chosen.
			store = new FsmBool(){UseVariable=true};
		}
		
		public override void OnEnter() {
			DoCompare();
			if (!everyFrame) {
				Finish();
			}
		}
		
		public override void OnUpdate() {
			DoCompare();
		}
		
		void DoCompare() {
			var value1 = JsonPlaymaker.GetStringFromKey(jsValue1.Value, Fsm);
			var value2 = JsonPlaymaker.GetStringFromKey(jsValue2.Value, Fsm);
			bool result = false;
			switch (type) {
			case varType.Float:
				switch (compare) {
				case eCompare.Equal:
					result = DMData.toFloat( value1) == DMData.toFloat( value2);
					break;
				case eCompare.NotEqual:
					result = DMData.toFloat( value1) != DMData.toFloat( value2);
					break;
				}
				break;
			case varType.Int:
				switch (compare) {
				case eCompare.Equal:
					result = DMData.toInt( value1) == DMData.toInt( value2);
					break;
				case eCompare.NotEqual:
					result = DMData.toInt( value1) != DMData.toInt( value2);
					break;
				}
				break;
			case varType.String:
				switch (compare) {
				case eCompare.Equal:
					// C# string == is ordinal and case-sensitive, so "5" and "05", or "a" and "A",
					// count as different in String mode.
					result = value1 == value2;
					break;
				case eCompare.NotEqual:
					result = value1 != value2;
					break;
				}
				break;
			}
			// The result is written as bool.ToString(), that is "True" or "False" with a capital
			// letter, so a later String-mode test against it must use that spelling.
			JsonPlaymaker.SetStringFromKey(Fsm,storeJs.Value,result.ToString());
			if(!store.IsNone)
				store.Value = result;
		}
		public override void OnExit() {
			JsonPlaymaker.jsonList.Remove(Fsm);
		}

	}
}
