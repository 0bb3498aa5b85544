/*
 * Takes the key at position index in the object stored under skillKeyJs, looks that key up with
 * Tables.instance.GetSkill and stores the result under storeJs.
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
	public class FB2_Key2SkillInfo : FsmStateAction {
        
        [RequiredField]
        public FsmString skillKeyJs;
        public FsmInt index;
        public FsmString storeJs;
   
		public override void Reset() {
            skillKeyJs = "/JS/skill";
            index = 0;
		    storeJs = "/JS/skillInfo";
		}
   
		public override void OnEnter() {
            JSONClass skillJson = JsonPlaymaker.GetJsonFromKey(skillKeyJs.Value, Fsm).AsObject;
            // An index at or past the key count stores nothing and still finishes, so storeJs
            // keeps its earlier value.
            if (index.Value < skillJson.Count)
            {
                JSONNode skillInfo = Tables.instance.GetSkill(skillJson.GetKey(index.Value));
                JsonPlaymaker.SetJsonFromKey(Fsm, storeJs.Value, skillInfo);
            }
			Finish ();
		}
        public override void OnExit()
        {
            // Removes this FSM's entry from JsonPlaymaker.jsonList when the state exits.
            JsonPlaymaker.jsonList.Remove(Fsm);
        }
	}
}
