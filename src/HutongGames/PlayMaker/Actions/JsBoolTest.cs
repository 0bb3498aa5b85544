/*
 * Reads a value through JsonPlaymaker.GetStringFromKey and fires isTrue or isFalse from it. It
 * runs once on entry, or every frame while everyFrame is set.
 */
using UnityEngine;
using HutongGames.PlayMaker;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("FB2")]
	[Tooltip("Sends Events based on the comparison of 2 Integers.")]
	public class JsBoolTest : FsmStateAction
	{
		[RequiredField]
		[Tooltip("The Bool variable to test.")]
		public FsmString jsBoolVariable;

		[Tooltip("Event to send if the Bool variable is True.")]
		public FsmEvent isTrue;
		
		[Tooltip("Event to send if the Bool variable is False.")]
		public FsmEvent isFalse;

		[Tooltip("Repeat every frame while the state is active.")]
		public bool everyFrame;
		
		public override void Reset()
		{
			jsBoolVariable = (FsmString)"/DB/";
			isTrue = null;
			isFalse = null;
			everyFrame = false;
		}
 
		public override void OnEnter()
		{
			OnUpdate();
			
			if (!everyFrame)
			{
				Finish();
			}
		}

		public override void OnUpdate()
		{
			bool valueBool;
			string value = JsonPlaymaker.GetStringFromKey(jsBoolVariable.Value, Fsm);
			// bool.TryParse ignores case, so "true", "True" and "TRUE" all count as true.
			if (!bool.TryParse(value, out valueBool))
			{
				// Text that is not a boolean counts as true whenever it is non-empty. For example,
				// "0" or "no" gives true, while an empty or null result gives false.
				valueBool = !string.IsNullOrEmpty(value);
			}
			
			// Exactly one of the two events is raised on each run; an unassigned event is passed
			// through as it stands.
			Fsm.Event(valueBool ? isTrue : isFalse);
		}
	}
}
