/*
 * Converts and formats items the same way as JsFormatStringType, except that each item's type is
 * chosen by a plain string in jsTypes instead of an enum. Matching is exact and case-sensitive
 * against Float, Int, GetFsmFloat, GetFsmInt and GetFsmString. Any other text, such as float or
 * String, uses the looked-up string. The formatted result then goes through the storeGetJs
 * branching and is written to storeResultJs and, if set, storeResult. OnEnter formats once and
 * finishes unless everyFrame is set, and OnExit removes the Fsm from JsonPlaymaker.jsonList.
 */
using System;
using System.Collections.Generic;
using DMSimpleJSON;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("FB2")]
	[Tooltip("Replaces each format item in a specified string with the text equivalent of variable's value. Stores the result in a string variable.")]
	public class JsFormatStringTypeFixed : FsmStateAction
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
				// Example: "float" in lowercase does not match here and falls to the final else,
				// so its item is formatted as the raw string.
				if (this.jsTypes[i] == "Float")
				{
					this.objectArray[i] = this.jsValues[i].Value.GetStringFromKey(this.Fsm).toFloat();
				}
				else if (this.jsTypes[i] == "Int")
				{
					this.objectArray[i] = this.jsValues[i].Value.GetStringFromKey(this.Fsm).toInt();
				}
				else if (this.jsTypes[i] == "GetFsmFloat")
				{
					// The jsValues entry names an FSM variable. Its current value is boxed with
					// its numeric type kept, so format items such as {0:N0} apply.
					this.objectArray[i] = this.Fsm.GetFsmFloat(this.jsValues[i].Value).Value;
				}
				else if (this.jsTypes[i] == "GetFsmInt")
				{
					this.objectArray[i] = this.Fsm.GetFsmInt(this.jsValues[i].Value).Value;
				}
				else if (this.jsTypes[i] == "GetFsmString")
				{
					this.objectArray[i] = this.Fsm.GetFsmString(this.jsValues[i].Value).Value;
				}
				else
				{
					this.objectArray[i] = this.jsValues[i].Value.GetStringFromKey(this.Fsm);
				}
			}
			try
			{
				// As in the enum version, a placeholder index at or beyond jsValues.Length throws
				// FormatException, which is caught below.
				string text = string.Format(this.format.Value.CheckValueString(this.Fsm), this.objectArray);
				if (this.storeGetJs.Value)
				{
					// The formatted text serves as a key here. Only a result whose type is exactly
					// JSONData is unwrapped to a string; other node types are stored whole.
					JSONNode jsonFromKey = text.GetJsonFromKey(this.Fsm);
					if (jsonFromKey == null)
					{
						jsonFromKey = new JSONData(string.Empty);
					}
					if (jsonFromKey.GetType() == typeof(JSONData))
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
				// Finishing after the log ends an everyFrame loop on the first failure.
				base.LogError(ex.Message);
				base.Finish();
			}
		}

		[RequiredField]
		[Tooltip("E.g. Hello {0} and {1}\nWith 2 variables that replace {0} and {1}\nSee C# string.Format docs.")]
		public FsmString format;

		[CompoundArray("Values", "Type", "Value")]
		[Tooltip("Variables to use for each formatting item.")]
		public string[] jsTypes;

		public FsmString[] jsValues;

		public FsmBool storeGetJs;

		public FsmString storeResultJs;

		[UIHint(UIHint.Variable)]
		[Tooltip("Store the formatted result in a string variable.")]
		public FsmString storeResult;

		[Tooltip("Repeat every frame. This is useful if the variables are changing.")]
		public bool everyFrame;

		private object[] objectArray;
	}
}
