/*
 * Walks paired jsStores/jsValues entries and writes each FsmVar's value into JsonPlaymaker under
 * the matching store key. It runs once on entry and then finishes. Strings are resolved and stored
 * as text, while vectors, colors, rects and quaternions are converted to JSON through DMData.
 * Other types are stored as their ToString text. OnExit removes the FSM's jsonList entry.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("FB2")]
	[Tooltip("Replaces each format item in a specified string with the text equivalent of variable's value. Stores the result in a string variable.")]
	public class JsBuilder : FsmStateAction
	{
		[Tooltip("Key Special Types.")]
		[CompoundArray("String Parts", "Store JS", "JS Value")]
		public FsmString[] jsStores;

		public FsmVar[] jsValues;
		
		private Fsm instID;
		
		public override void Reset()
		{
			jsStores = new FsmString[1];
			jsValues = new FsmVar[1];
			jsStores[0] = null;
			jsValues[0] = null;
			instID = null;
		}

		public override void OnEnter()
		{
			instID = Fsm;
			// jsValues drives the loop, so every value needs a jsStores entry at the same index.
			int NumOfVariables = jsValues.Length;
			for (int i = 0 ; i < NumOfVariables ; ++i)
			{
				FsmVar freeVariable = jsValues[i];
				// Refreshes the FsmVar's cached fields from its source variable before they are
				// read.
				freeVariable.UpdateValue();
				FsmString jsKey = jsStores[i];
				
				
				switch(freeVariable.Type)
				{
					case VariableType.String:
						// String values are treated as keys or literals and resolved first, so a
						// key can copy another stored value.
						string str = JsonPlaymaker.GetStringFromKey(freeVariable.stringValue, instID);
						// When SetStringFromKey reports failure, the resolved string is written
						// into the key variable itself instead.
						if(!JsonPlaymaker.SetStringFromKey(instID, jsKey.Value, str))
						{
							jsKey.Value = str;
						}
					break;
					case VariableType.Vector2:
						// Structured types are stored as JSON nodes rather than text, so later
						// reads can address their parts.
						JsonPlaymaker.SetJsonFromKey(instID, jsKey.Value, DMData.Vector2toJson(freeVariable.vector2Value));
					break;
					case VariableType.Vector3:
						JsonPlaymaker.SetJsonFromKey(instID, jsKey.Value, DMData.Vector3toJson(freeVariable.vector3Value));
					break;
					case VariableType.Color:
						JsonPlaymaker.SetJsonFromKey(instID, jsKey.Value, DMData.Color2Json(freeVariable.colorValue));
					break;
					case VariableType.Rect:
						JsonPlaymaker.SetJsonFromKey(instID, jsKey.Value, DMData.Rect2Json(freeVariable.rectValue));
					break;
					case VariableType.Quaternion:
						JsonPlaymaker.SetJsonFromKey(instID, jsKey.Value, DMData.Quatenion2Json(freeVariable.quaternionValue));
					break;
					default:
						// Any other type, such as int, float or bool, is stored as its ToString
						// text.
						JsonPlaymaker.SetStringFromKey(instID, jsKey.Value, freeVariable.GetValue().ToString());
					break;
				}
			}
			Finish();
		}
		
		public override void OnExit()
		{
			
			if(instID != null) JsonPlaymaker.jsonList.Remove(instID);
			instID = null;
		}
	}
}
