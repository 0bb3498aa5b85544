/*
 * Formats a string like JsFormatString, but first converts each value according to its chosen
 * varType. A value can be parsed as float or int from a looked-up string, read directly from a
 * named FSM float, int or string variable, or kept as the looked-up string. Keeping numbers as
 * boxed float or int lets numeric format items in the template take effect. The result is stored
 * through the Fsm and optionally in a string variable. With everyFrame, OnUpdate repeats
 * conversion and formatting each frame, and OnExit removes the Fsm from JsonPlaymaker.jsonList.
 */
using System;
using System.Collections.Generic;

namespace HutongGames.PlayMaker.Actions
{
	[Tooltip("Replaces each format item in a specified string with the text equivalent of variable's value. Stores the result in a string variable.")]
	[ActionCategory("FB2")]
	public class JsFormatStringType : FsmStateAction
	{
		public override void Reset()
		{
			this.format = "/DB/";
			this.jsTypes = null;
			this.jsValues = null;
			this.storeResultJs = string.Empty;
			this.storeResult = null;
			this.everyFrame = false;
			this.storeGetJs = false;
		}

		public override void OnEnter()
		{
			this.objectArray = new object[this.jsValues.Length];
			this.DoFormatString();
			if (!this.everyFrame)
			{
				base.Finish();
			}
		}

		public override void OnExit()
		{
			JsonPlaymaker.jsonList.Remove(this.Fsm);
		}

		public override void OnUpdate()
		{
			this.DoFormatString();
		}

		private void DoFormatString()
		{
			for (int i = 0; i < this.jsValues.Length; i++)
			{
				// jsTypes and jsValues are paired by index, so jsTypes needs at least
				// jsValues.Length entries.
				switch (this.jsTypes[i])
				{
				// Example: if toFloat yields 3.14159 and the template uses {0:F2}, the output is
				// 3.14. The same text passed as a string ignores F2 and prints unchanged.
				case JsFormatStringType.varType.Float:
					this.objectArray[i] = this.jsValues[i].Value.GetStringFromKey(this.Fsm).toFloat();
					break;
				case JsFormatStringType.varType.Int:
					this.objectArray[i] = this.jsValues[i].Value.GetStringFromKey(this.Fsm).toInt();
					break;
				// In the GetFsm cases the jsValues entry is the name of an FSM variable, not a key
				// for GetStringFromKey.
				case JsFormatStringType.varType.GetFsmFloat:
					this.objectArray[i] = this.Fsm.GetFsmFloat(this.jsValues[i].Value).Value;
					break;
				case JsFormatStringType.varType.GetFsmInt:
					this.objectArray[i] = this.Fsm.GetFsmInt(this.jsValues[i].Value).Value;
					break;
				case JsFormatStringType.varType.GetFsmString:
					this.objectArray[i] = this.Fsm.GetFsmString(this.jsValues[i].Value).Value;
					break;
				// String and any other value take this plain lookup, so the item is formatted as
				// text.
				default:
					this.objectArray[i] = this.jsValues[i].Value.GetStringFromKey(this.Fsm);
					break;
				}
			}
			try
			{
				// A placeholder index at or beyond jsValues.Length throws FormatException, which
				// is caught below.
				string text = string.Format(this.format.Value.CheckValueString(this.Fsm), this.objectArray);
				if (this.storeGetJs.Value)
				{
					// The formatted text is used as a key. A missing node becomes an empty
					// JSONData, an exact JSONData is stored as text, and other nodes are stored as
					// JSON.
					DMSimpleJSON.JSONNode jsonFromKey = text.GetJsonFromKey(this.Fsm);
					if (jsonFromKey == null)
					{
						jsonFromKey = new DMSimpleJSON.JSONData(string.Empty);
					}
					if (jsonFromKey.GetType() == typeof(DMSimpleJSON.JSONData))
					{
						text = jsonFromKey.Value;
						this.Fsm.SetStringFromKey(this.storeResultJs.Value, jsonFromKey.Value);
					}
					else
					{
						this.Fsm.SetJsonFromKey(this.storeResultJs.Value, jsonFromKey);
					}
				}
				else
				{
					this.Fsm.SetStringFromKey(this.storeResultJs.Value, text);
				}
				if (this.storeResult != null)
				{
					this.storeResult.Value = text;
				}
			}
			catch (global::System.FormatException ex)
			{
				// Finishing after the log stops an everyFrame loop at the first failed format.
				base.LogError(ex.Message);
				base.Finish();
			}
		}

		[Tooltip("E.g. Hello {0} and {1}\nWith 2 variables that replace {0} and {1}\nSee C# string.Format docs.")]
		[RequiredField]
		public FsmString format;

		[Tooltip("Variables to use for each formatting item.")]
		[CompoundArray("Values", "Type", "Value")]
		public JsFormatStringType.varType[] jsTypes;

		public FsmString[] jsValues;

		public FsmBool storeGetJs;

		public FsmString storeResultJs;

		[UIHint(UIHint.Variable)]
		[Tooltip("Store the formatted result in a string variable.")]
		public FsmString storeResult;

		[Tooltip("Repeat every frame. This is useful if the variables are changing.")]
		public bool everyFrame;

		private object[] objectArray;

		/// <summary>
		/// Unity serializes enum fields by integer value, so inserting or reordering members
		/// changes which type existing actions select.
		/// </summary>
		public enum varType
		{
			Float,
			Int,
			String,
			GetFsmFloat,
			GetFsmInt,
			GetFsmString
		}
	}
}
