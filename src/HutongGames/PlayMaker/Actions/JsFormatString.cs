/*
 * Builds a string with string.Format from a template and a list of values looked up through
 * GetStringFromKey. It writes the result to a key through the Fsm and, if set, to a string
 * variable. OnEnter sizes the shared objectArray and formats once. With everyFrame set, OnUpdate
 * repeats the formatting into the same array, so jsValues must keep its length while the state is
 * active. OnExit removes the owning Fsm from the shared JsonPlaymaker.jsonList.
 */
using System;
using System.Collections.Generic;
using DMSimpleJSON;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("FB2")]
	[Tooltip("Replaces each format item in a specified string with the text equivalent of variable's value. Stores the result in a string variable.")]
	public class JsFormatString : FsmStateAction
	{
		public override void Reset()
		{
			this.format = "/DB/";
			this.jsValues = null;
			this.storeResultJs = string.Empty;
			this.storeResult = null;
			this.everyFrame = false;
			this.storeGetJs = false;
		}

		public override void OnEnter()
		{
			// Sized once here and reused by every OnUpdate. jsValues must be assigned before
			// entry, because its Length is read directly.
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
				this.objectArray[i] = this.jsValues[i].Value.GetStringFromKey(this.Fsm);
			}
			try
			{
				// The template is passed through CheckValueString before formatting. A placeholder
				// index at or beyond jsValues.Length raises FormatException, which is handled
				// below.
				string text = string.Format(this.format.Value.CheckValueString(this.Fsm), this.objectArray);
				// With storeGetJs, the formatted text is treated as a key and the node it names is
				// stored instead. A missing node becomes an empty JSONData. A node whose type is
				// exactly JSONData is stored as its string value and also replaces text. Any other
				// node type is stored as JSON.
				if (this.storeGetJs.Value)
				{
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
				// Finishing after the log also ends an everyFrame loop, so a bad template is
				// reported once instead of every frame.
				base.LogError(ex.Message);
				base.Finish();
			}
		}

		[RequiredField]
		[Tooltip("E.g. Hello {0} and {1}\nWith 2 variables that replace {0} and {1}\nSee C# string.Format docs.")]
		public FsmString format;

		[Tooltip("Variables to use for each formatting item.")]
		public FsmString[] jsValues;

		public FsmBool storeGetJs;

		public FsmString storeResultJs;

		[UIHint(UIHint.Variable)]
		public FsmString storeResult;

		[Tooltip("Repeat every frame. This is useful if the variables are changing.")]
		public bool everyFrame;

		private object[] objectArray;
	}
}
