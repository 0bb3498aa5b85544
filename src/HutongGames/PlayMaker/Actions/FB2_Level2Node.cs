/*
 * Looks up the table node for a number read under lvJs with Tables.GetExpNode, then stores that
 * node under storeJs, or sends nullEvent when there is none.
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
	public class FB2_Level2Node : FsmStateAction {
        
        [RequiredField]
        public FsmString expTableJs;
        public FsmString lvJs;
        public FsmString storeJs;
        public FsmEvent nullEvent;
   
		public override void Reset() {
            expTableJs = "/DB/upgrade/characters";
		    lvJs = "/JS/";
		    storeJs = "/JS/lv";
            nullEvent = null;
		}
   
		public override void OnEnter() {
            JSONClass _jsonClass = JsonPlaymaker.GetJsonFromKey(expTableJs.Value, Fsm).AsObject;
            int _level = DMData.toInt(JsonPlaymaker.GetStringFromKey(lvJs.Value, Fsm));
            JSONNode Node = Tables.GetExpNode(_jsonClass, _level);
            // With no node nothing is stored and nullEvent is sent; Finish runs in both cases.
            if (Node == null)
                Fsm.Event(nullEvent);
            else
                JsonPlaymaker.SetJsonFromKey(Fsm, storeJs.Value, Node);
			Finish ();
		}
        public override void OnExit()
        {
            // Removes this FSM's entry from JsonPlaymaker.jsonList when the state exits.
            JsonPlaymaker.jsonList.Remove(Fsm);
        }
	}
}
