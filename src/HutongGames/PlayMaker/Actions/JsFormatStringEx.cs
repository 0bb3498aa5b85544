/*
 * Works like JsFormatString, but formats each value in two stages. Each jsValues entry is looked
 * up, placed into its own template from formatValues, and the result is looked up again through
 * GetStringFromKey. The final template then combines these results. Output uses the same
 * storeGetJs branching and storage, and OnExit removes the Fsm from JsonPlaymaker.jsonList.
 */
using System.Collections.Generic;
using DMSimpleJSON;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("FB2")]
	[Tooltip("Replaces each format item in a specified string with the text equivalent of variable's value. Stores the result in a string variable.")]
	public class JsFormatStringEx : FsmStateAction
	{
		public override void Reset()
		{
			this.format = "/DB/";
			this.formatValues = null;
			this.jsValues = null;
			this.storeResultJs = string.Empty;
			this.everyFrame = false;
			this.storeGetJs = false;
			this.storeResult = null;
		}

		public override void OnEnter()
		{
			// Holds the resolved string for each item; it is allocated once in OnEnter and
			// refilled on each update.
			this.objectArray = new string[this.jsValues.Length];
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
				// formatValues is paired with jsValues by index through the compound array, so it
				// needs at least as many entries. Example: with formatValues[i] set to "{0}", the
				// inner format returns the looked-up value unchanged, and that value goes to a
				// second GetStringFromKey call.
				this.objectArray[i] = string.Format(this.formatValues[i].Value, this.jsValues[i].Value.GetStringFromKey(this.Fsm)).GetStringFromKey(this.Fsm);
			}
			// This call sits outside any try block, so a FormatException from the template or an
			// item template propagates out of DoFormatString.
			string text = string.Format(this.format.Value.CheckValueString(this.Fsm), this.objectArray);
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

		[RequiredField]
		[Tooltip("E.g. Hello {0} and {1}\nWith 2 variables that replace {0} and {1}\nSee C# string.Format docs.")]
		public FsmString format;

		/// <summary>
		/// Per-item templates; each receives its looked-up jsValues entry as {0}.
		/// </summary>
		[CompoundArray("Js Values", "Format", "Js Value")]
		public FsmString[] formatValues;

		public FsmString[] jsValues;

		public FsmBool storeGetJs;

		public FsmString storeResultJs;

		[UIHint(UIHint.Variable)]
		public FsmString storeResult;

		[Tooltip("Repeat every frame. This is useful if the variables are changing.")]
		public bool everyFrame;

		private string[] objectArray;
	}
}
