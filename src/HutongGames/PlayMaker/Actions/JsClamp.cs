/*
 * Clamps a resolved value between resolved min and max bounds, read as float or int according to
 * storeType. It writes the result as text under the storeJs key, and optionally into the store
 * variable. It runs once or every frame, and removes the FSM's jsonList entry on exit.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("FB2")]
	[Tooltip("Gets the Position of a Game Object and stores it in a Vector3 Variable or each Axis in a Float Variable")]
	public class JsClamp : FsmStateAction
	{
		/// <summary>
		/// Chooses whether the three inputs are parsed and clamped as floats or as ints.
		/// </summary>
		public enum varType
		{
			Float,
			Int
		}
		[RequiredField]
		public FsmString jsValue;
		[RequiredField]
		public FsmString jsMinValue;
		[RequiredField]
		public FsmString jsMaxValue;
		public varType storeType;
		public FsmString storeJs;
		/// <summary>
		/// Left as an unset variable by Reset, so copying the result is optional.
		/// </summary>
		public FsmString store;		
		public bool everyFrame;

		public override void Reset()
		{
			jsValue = (FsmString)"/JS/";
			storeType = varType.Int;
			storeJs = (FsmString)"/JS/";
			store = new FsmString() { UseVariable = true };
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
			string resultStore = null;
			// The destination key is read before the switch, so it is fixed for this run.
			string stringKey = storeJs.Value;
			switch (storeType)
			{
				case varType.Float:
					float floatValue 	= DMData.toFloat(JsonPlaymaker.GetStringFromKey(jsValue.Value, Fsm));
					float min 			= DMData.toFloat(JsonPlaymaker.GetStringFromKey(jsMinValue.Value, Fsm));
					float max 			= DMData.toFloat(JsonPlaymaker.GetStringFromKey(jsMaxValue.Value, Fsm));
					// For example, a value of 15 with min 0 and max 10 stores "10", and 2.5 within
					// 0 to 10 stores "2.5".
					resultStore 		= Mathf.Clamp(floatValue, min, max).ToString();
					break;
				case varType.Int:
					int intValue		= DMData.toInt(JsonPlaymaker.GetStringFromKey(jsValue.Value, Fsm));
					int minInt 			= DMData.toInt(JsonPlaymaker.GetStringFromKey(jsMinValue.Value, Fsm));
					int maxInt 			= DMData.toInt(JsonPlaymaker.GetStringFromKey(jsMaxValue.Value, Fsm));
					// The int branch uses Mathf's int overload, so the result has no decimal part.
					// For example, 7 clamped to 0 to 5 gives "5".
					resultStore 		= Mathf.Clamp(intValue, minInt, maxInt).ToString();
					break;
			}
			
			JsonPlaymaker.SetStringFromKey(Fsm, stringKey, resultStore);
			// IsNone is true when no variable is bound, so the copy is skipped in that case.
			if(!store.IsNone)
				store.Value = resultStore;
		}
		
		public override void OnExit()
		{
			JsonPlaymaker.jsonList.Remove(Fsm);
		}
	}
}
