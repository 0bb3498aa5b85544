/*
 * Turns an experience total into progress within the current level, using a JSON object table
 * whose keys are "0", "1" and so on. It writes the current and maximum values as text under two
 * keys. OnExit removes the FSM's jsonList entry.
 */
using UnityEngine;
using DMSimpleJSON;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("FB2")]
	[Tooltip("Gets the Position of a Game Object and stores it in a Vector3 Variable or each Axis in a Float Variable")]
	public class JsExpTable : FsmStateAction
	{
		[RequiredField]
		public FsmString jsExp;
		[RequiredField]
		public FsmString jsExpTable;
		public FsmBool isTotalExp;
		public FsmString jsCurrentExp;
		
		[RequiredField]
		public FsmString storeCurrentExp;
		[RequiredField]
		public FsmString storeMaxExp;
		
		public override void Reset()
		{
			jsExp = (FsmString)"/DB/";
			jsExpTable = (FsmString)"/DB/";
			isTotalExp = (FsmBool)false;
			jsCurrentExp = new FsmString() {UseVariable = true };
			storeCurrentExp = (FsmString)"/JS/";
			storeMaxExp = (FsmString)"/JS/";
		}

		public override void OnEnter()
		{
			int totalExp = DMData.toInt(JsonPlaymaker.GetStringFromKey(jsExp.Value, Fsm));
			// The cast expects the table to be a JSON object keyed by level index.
			JSONClass exptable = (JSONClass)JsonPlaymaker.GetJsonFromKey(jsExpTable.Value, Fsm);
			if(isTotalExp.Value)
			{
				JsonPlaymaker.SetStringFromKey(Fsm, storeCurrentExp.Value, totalExp.ToString());
				// In total mode the maximum is the last table entry, at key Count-1, and the
				// current value is the raw total.
				JsonPlaymaker.SetStringFromKey(Fsm, storeMaxExp.Value, exptable[(exptable.Count-1).ToString()].Value);
			}
			else
			{
				// The level is chosen from jsCurrentExp when that variable is set, and from the
				// total otherwise.
				int currentExp = jsCurrentExp.IsNone ? totalExp : DMData.toInt(JsonPlaymaker.GetStringFromKey(jsCurrentExp.Value, Fsm));
				
				int lv = Tables.GetLv(exptable, currentExp);
				// A result equal to Count is pulled back to the last valid key.
				if(lv == exptable.Count)
					lv--;
					
				// Level 0 has no previous threshold, so its base is 0.
				int preExp = (lv==0) ? 0 : exptable[(lv-1).ToString()].AsInt;
				int maxExp = exptable[lv.ToString()].AsInt-preExp;
				
				// For example, with a table of {"0":100,"1":250}, lv 1 and a total of 180, the
				// previous threshold is 100, so the action stores 80 of 150. The current value
				// always subtracts from totalExp, even when the level came from jsCurrentExp.
				JsonPlaymaker.SetStringFromKey(Fsm, storeCurrentExp.Value, (totalExp - preExp).ToString());
				JsonPlaymaker.SetStringFromKey(Fsm, storeMaxExp.Value, maxExp.ToString());
			}
			
			Finish();
		}
		
		public override void OnExit()
		{
			JsonPlaymaker.jsonList.Remove(Fsm);
		}
	}
}
