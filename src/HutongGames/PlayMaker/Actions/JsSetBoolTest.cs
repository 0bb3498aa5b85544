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
			store = new FsmBool(){UseVariable=true};
		}
		
		public override void OnEnter() {
			DoIntCompare();
			if (!everyFrame) {
				Finish();
			}
		}
		
		public override void OnUpdate() {
			DoIntCompare();
		}
		
		void DoIntCompare() {
			var str1 = JsonPlaymaker.GetStringFromKey(jsValue1.Value, Fsm);
			var str2 = JsonPlaymaker.GetStringFromKey(jsValue2.Value, Fsm);
			bool result = false;
			// Float and Int modes convert each side with DMData before comparing. String mode
			// compares the raw text exactly.
			switch (type) {
			case varType.Float:
				switch (compare) {
				case eCompare.Equal:
					result = DMData.toFloat( str1) == DMData.toFloat( str2);
					break;
				case eCompare.NotEqual:
					result = DMData.toFloat( str1) != DMData.toFloat( str2);
					break;
				}
				break;
			case varType.Int:
				switch (compare) {
				case eCompare.Equal:
					result = DMData.toInt( str1) == DMData.toInt( str2);
					break;
				case eCompare.NotEqual:
					result = DMData.toInt( str1) != DMData.toInt( str2);
					break;
				}
				break;
			case varType.String:
				switch (compare) {
				case eCompare.Equal:
					result = str1 == str2;
					break;
				case eCompare.NotEqual:
					result = str1 != str2;
					break;
				}
				break;
			}
			// bool.ToString gives "True" or "False", capitalised, so readers of storeJs must match
			// that spelling.
			JsonPlaymaker.SetStringFromKey(Fsm,storeJs.Value,result.ToString());
			// store is optional. When no variable is bound, only the text result is written.
			if(!store.IsNone)
				store.Value = result;
		}
		public override void OnExit() {
			JsonPlaymaker.jsonList.Remove(Fsm);
		}

	}
}
