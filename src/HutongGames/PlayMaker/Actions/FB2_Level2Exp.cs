/*
 * Reads a number under lvJs, passes it together with the table at expTableJs to Tables.GetExp, and
 * stores the integer result as text under storeJs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using HutongGames.PlayMaker;
using DMSimpleJSON;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("FB2/Game")]
	[Tooltip("Gets the Position of a Game Object and stores it in a Vector3 Variable or each Axis in a Float Variable")]
	public class FB2_Level2Exp : FsmStateAction {
        
        [RequiredField]
        public FsmString expTableJs;
        public FsmString lvJs;
        public FsmString storeJs;
   
		public override void Reset() {
            expTableJs = "/DB/upgrade/characters";
		    lvJs = "/JS/";
		    storeJs = "/JS/lv";
		}
   
		public override void OnEnter() {
            JSONClass _jsonClass = JsonPlaymaker.GetJsonFromKey(expTableJs.Value, Fsm).AsObject;
            // The stored text is turned into an int by DMData.toInt before the table lookup.
            int _level = DMData.toInt(JsonPlaymaker.GetStringFromKey(lvJs.Value, Fsm));
            int exp = Tables.GetExp(_jsonClass, _level);
            JsonPlaymaker.SetStringFromKey(Fsm, storeJs.Value, exp.ToString());
			Finish ();
		}
        public override void OnExit()
        {
            // Removes this FSM's entry from JsonPlaymaker.jsonList when the state exits.
            JsonPlaymaker.jsonList.Remove(Fsm);
        }
	}
}
