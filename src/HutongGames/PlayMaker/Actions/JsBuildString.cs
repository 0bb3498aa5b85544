/*
 * Concatenates the resolved strings of jsValues, with a separator, and writes the result under the
 * storeResultJs key through JsonPlaymaker, optionally copying it into storeResult. It rebuilds
 * once on entry, or every frame with everyFrame. OnExit drops the FSM's entry from
 * JsonPlaymaker.jsonList.
 */
using System;
using UnityEngine;
using HutongGames.PlayMaker;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("FB2")]
	[Tooltip("Builds a String from other Strings.")]
	public class JsBuildString : FsmStateAction
	{
		[RequiredField]
		[Tooltip("Array of Strings to combine.")]
		public FsmString[] jsValues;
		
		[Tooltip("Separator to insert between each String. E.g. space character.")]
		public FsmString separator;

		public FsmString storeResultJs;
		
		[Tooltip("Store the final String in a variable.")]
		[UIHint(UIHint.Variable)]
		public FsmString storeResult;
		
		[Tooltip("Repeat every frame while the state is active.")]
		public bool everyFrame;
		
		private string result;
		/// <summary>
		/// Holds the Fsm used while building, so that OnExit knows which jsonList entry to remove;
		/// it stays null until DoBuildString has run.
		/// </summary>
		private Fsm instID;
		
		public override void Reset()
		{
			jsValues = new FsmString[3];
			separator = null;			
			storeResult = null;
			storeResultJs = (FsmString)string.Empty;
			everyFrame = false;
			instID = null;
		}
 
		public override void OnEnter()
		{
			DoBuildString();
			
			if (!everyFrame)
			{
				Finish();
			}
		}
		
		public override void OnExit()
		{
			// Removing this entry on exit clears whatever per-FSM data JsonPlaymaker kept for this
			// machine.
			if(instID != null) JsonPlaymaker.jsonList.Remove(instID);
			instID = null;
		}
		
		public override void OnUpdate()
		{
			DoBuildString();
		}
		
		private void DoBuildString()
		{
			result = string.Empty;
			instID = Fsm;
			// The separator is appended after every item, the last one included. For example, "a",
			// "b" and "c" with "," produce "a,b,c,".
			for (int i = 0; i < jsValues.Length; ++i)
			{
				result += JsonPlaymaker.GetStringFromKey(jsValues[i].Value, instID);
				result += separator.Value;
			}
			JsonPlaymaker.SetStringFromKey(instID, storeResultJs.Value, result);
			// The plain-variable copy is optional; the JSON key write above always happens.
			if(storeResult != null) storeResult.Value = result;
		}
	}
}
