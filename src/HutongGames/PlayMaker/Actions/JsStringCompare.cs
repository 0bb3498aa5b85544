/*
 * Compares two strings read through JsonPlaymaker and sends equal or notEqual, once on enter or
 * every frame when everyFrame is set.
 */
using UnityEngine;
using HutongGames.PlayMaker;
namespace HutongGames.PlayMaker.Actions {
	[ActionCategory("FB2")]
	[Tooltip("Sends Events based on the comparison of 2 Integers.")]
	public class JsStringCompare : FsmStateAction {
		
		[RequiredField]
		public FsmString jsValue1;
		[RequiredField]
		public FsmString jsValue2;
		
		[Tooltip("Event sent if Int 1 equals Int 2")]
		public FsmEvent equal;
		
		[Tooltip("Event sent if Int 1 is less than Int 2")]
		public FsmEvent notEqual;
		
		public bool everyFrame;
		
		public override void Reset()
		{
			jsValue1="/JS/";
			jsValue2="/JS/";
			equal = null;
			notEqual = null;
			everyFrame=false;
		}
		public override void OnEnter()
		{
			DoStringCompare();	
			if (!everyFrame)
			{
				Finish();
			}
		}
		public override void OnUpdate()
		{
			DoStringCompare();
		}
		void DoStringCompare()
		{
			var value1 = JsonPlaymaker.GetStringFromKey(jsValue1.Value,Fsm);
			var value2 = JsonPlaymaker.GetStringFromKey(jsValue2.Value,Fsm);
			
			// A null or empty string on either side sends notEqual, even when both sides are
			// empty. Only two equal, non-empty strings send equal.
			if(!string.IsNullOrEmpty(value1)
			   && !string.IsNullOrEmpty(value2))
			{
				if( value1 == value2)
				{
					Fsm.Event(equal);
				}
				else
				{
					Fsm.Event(notEqual);
				}
			}
			else
			{
				Fsm.Event(notEqual);
			}
			
		}
		
		#region 检查错误
		
		/// <summary>
		/// Reported in the PlayMaker editor when neither event is assigned.
		/// </summary>
		public override string ErrorCheck()
		{
			if (FsmEvent.IsNullOrEmpty(equal) &&
			    FsmEvent.IsNullOrEmpty(notEqual))
				return "Action sends no events!";
			
			return string.Empty;
		}
		#endregion
	}
}
