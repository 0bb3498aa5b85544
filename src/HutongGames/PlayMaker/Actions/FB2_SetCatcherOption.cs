/*
 * Turns an ability value into display text and stores it at storeOptionJs. If the node at
 * abilityValue is an array, entries [0] and [2] name the keys for the current level and the
 * multiplier. The value is then nowLv + catcherLv × mul, in float if nowLv parses as a float, else
 * in int. Otherwise the node's own string is parsed. A float result is shown as a percentage
 * before it is put into the format string.
 */
using DMSimpleJSON;
using UnityEngine;
using HutongGames.PlayMaker;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("FB2/Game")]
	public class FB2_SetCatcherOption : FsmStateAction
	{

		public FsmString abilityValue;
		public FsmString catcherLvJs;

		public FsmString stringFormatJs;
		public FsmString storeOptionJs;



		public override void Reset()
		{
			abilityValue = "/JS/";
			stringFormatJs = new FsmString() { UseVariable = true };
			storeOptionJs = new FsmString() { UseVariable = true };
		}

		public override void OnEnter()
		{

			JSONNode abilityNode = JsonPlaymaker.GetJsonFromKey(abilityValue.Value, Fsm);
			object value;
			if (abilityNode.GetType() == typeof(JSONArray))
			{
				JSONArray array = abilityNode.AsArray;
				var nowLv = DMData.String2Object(JsonPlaymaker.GetStringFromKey(array[0].Value, Fsm));
				var catcherLv = DMData.String2Object(JsonPlaymaker.GetStringFromKey(catcherLvJs.Value, Fsm));
				var mul = DMData.String2Object(JsonPlaymaker.GetStringFromKey(array[2].Value, Fsm));
				// The type of nowLv alone decides float or integer arithmetic: 0.5 + 2 × 0.25
				// gives 1.0, which prints as "100%".
				if (nowLv.GetType() == typeof(float))
				{
					value = DMData.toFloat(nowLv) + DMData.toFloat(catcherLv) * DMData.toFloat(mul);
				}
				else
				{
					value = DMData.toInt(nowLv) + DMData.toInt(catcherLv) * DMData.toInt(mul);
				}
			}
			else
			{
				value = DMData.String2Object(abilityNode.Value);
			}

			// Turns any float, from either branch, into a percent string, so the format string
			// receives text.
			if (value.GetType() == typeof(float)) { value = (((float)value) * 100.0f) + "%"; }

			// The format string takes the value as {0}.
			value = string.Format(JsonPlaymaker.GetStringFromKey(stringFormatJs.Value, Fsm), value);
			JsonPlaymaker.SetStringFromKey(Fsm, storeOptionJs.Value, value.ToString());


			Finish();
		}

		public override void OnExit()
		{
			JsonPlaymaker.jsonList.Remove(Fsm);
		}
	}
}
