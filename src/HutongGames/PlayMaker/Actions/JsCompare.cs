/*
 * Compares two values resolved through JsonPlaymaker and raises equal, lessThan or greaterThan. It
 * compares as integers when both values parse as int or are empty, and falls back to
 * DMData.toFloat otherwise. It runs once or every frame.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("FB2")]
	[Tooltip("Sends Events based on the comparison of 2 Integers.")]
	public class JsCompare : FsmStateAction
	{
		[RequiredField]
		public FsmString jsValue1;
		[RequiredField]
		public FsmString jsValue2;

		[Tooltip("Event sent if Int 1 equals Int 2")]
		public FsmEvent equal;
		
		[Tooltip("Event sent if Int 1 is less than Int 2")]
		public FsmEvent lessThan;		
		
		[Tooltip("Event sent if Int 1 is greater than Int 2")]
		public FsmEvent greaterThan;
		
		public bool everyFrame;
		
		public override void Reset()
		{
			jsValue1 = (FsmString)"/JS/";
			jsValue2 = (FsmString)"/JS/";
			equal = null;
			lessThan = null;			
			greaterThan = null;

			everyFrame = false;
		}
 
		public override void OnEnter()
		{
			DoIntCompare();
			
			if (!everyFrame)
			{
				Finish();
			}
		}

		public override void OnUpdate()
		{
			DoIntCompare();
		}
		
		private void DoIntCompare()
		{
			// Starting at 0 means an empty or null value compares as zero on the integer path.
			int jsInt1 = 0;
			int jsInt2 = 0;
			// Both values are resolved before the comparison, so each may be a stored key or a
			// literal.
			string val1 = JsonPlaymaker.GetStringFromKey(jsValue1.Value, Fsm);
			string val2 = JsonPlaymaker.GetStringFromKey(jsValue2.Value, Fsm);
			
			//Compare Int
			if((string.IsNullOrEmpty(val1) || int.TryParse(val1, out jsInt1)) &&
				(string.IsNullOrEmpty(val2) || int.TryParse(val2, out jsInt2)))
			{
				// For example, "" against "5" compares 0 with 5 and raises lessThan.
				if(jsInt1 == jsInt2) Fsm.Event(equal);
				else if(jsInt1 < jsInt2) Fsm.Event(lessThan);
				else if(jsInt1 > jsInt2) Fsm.Event(greaterThan);
			}
			// Compare Float
			else
			{
				// This path is reached as soon as either side fails to parse as int. For example,
				// "2.5" against "3" compares 2.5 with 3.0 and raises lessThan.
				float jsFloat1 = DMData.toFloat(val1);
				float jsFloat2 = DMData.toFloat(val2);
				if(jsFloat1 == jsFloat2) Fsm.Event(equal);
				else if(jsFloat1 < jsFloat2) Fsm.Event(lessThan);
				else if(jsFloat1 > jsFloat2) Fsm.Event(greaterThan);
			}
		}
		
		/// <summary>
		/// The editor warning appears only when all three events are unassigned.
		/// </summary>
		public override string ErrorCheck()
		{
			if (FsmEvent.IsNullOrEmpty(equal) && 
			    FsmEvent.IsNullOrEmpty(lessThan) && 
			    FsmEvent.IsNullOrEmpty(greaterThan))
				return "Action sends no events!";
			return string.Empty;
		}
	}
}
