/*
 * Compares two values read through JsonPlaymaker, as floats, ints or strings, for equality or
 * inequality, and sends isTrue or isFalse according to the result. It runs once on enter, or again
 * in OnUpdate every frame when everyFrame is set. OnExit removes this Fsm from
 * JsonPlaymaker.jsonList.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using System.Collections.Generic;
namespace HutongGames.PlayMaker.Actions {
	[ActionCategory("FB2")]
	[Tooltip("Sends Events based on the comparison of 2 Integers.")]
	public class JsTest : FsmStateAction {
		[RequiredField] public FsmString jsValue1;
		public FsmString jsValue2;
		public varType type;
		public eCompare compare;
		public FsmEvent isTrue;
		public FsmEvent isFalse;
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
			isTrue = null;
			isFalse = null;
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
			var value1 = JsonPlaymaker.GetStringFromKey(jsValue1.Value,Fsm);
			var value2 = JsonPlaymaker.GetStringFromKey(jsValue2.Value,Fsm);
			// An enum value outside the listed cases leaves result false, so isFalse is sent.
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
					// Ordinal, case-sensitive text match: "5" and "05" differ here, even though
					// Int mode may treat them as the same number.
					result = value1 == value2;
					break;
				case eCompare.NotEqual:
					result = value1 != value2;
					break;
				}
				break;
				
			}
			Fsm.Event(result?isTrue:isFalse);
		}
		public override void OnExit() {
			JsonPlaymaker.jsonList.Remove(Fsm);
		}

	}
}
