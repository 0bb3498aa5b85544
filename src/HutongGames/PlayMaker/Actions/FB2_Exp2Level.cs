/*
 * Turns an experience value into a level with Tables.GetLv over the table at expTableJs, and also
 * works out how far the value lies between that level's threshold and the next, storing both as
 * text under JSON keys.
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
	public class FB2_Exp2Level : FsmStateAction {
        
        [RequiredField]
        public FsmString expTableJs;
        public FsmString expJs;
        public FsmString storeJs;
        public FsmString storeRatioInLevelJs;
   
		public override void Reset() {
            expTableJs = "/DB/upgrade/characters";
		    expJs = "/JS/";
		    storeJs = "/JS/lv";
            storeRatioInLevelJs = "/JS/ratio";
		}
   
		public override void OnEnter() {
            JSONClass _jsonClass = JsonPlaymaker.GetJsonFromKey(expTableJs.Value, Fsm).AsObject;
            int _exp = DMData.toInt(JsonPlaymaker.GetStringFromKey(expJs.Value, Fsm));
            int _level = Tables.GetLv(_jsonClass, _exp);
            JsonPlaymaker.SetStringFromKey(Fsm, storeJs.Value, _level.ToString());
            // Thresholds are table entries keyed by level number; example: table
            // {"0":100,"1":250}, exp 150 and level 1 give last 100, next 250 and ratio
            // (150-100)/(250-100) = 0.33.
            int _lastExp = _level == 0 ? 0 : _jsonClass[(_level - 1).ToString()].AsInt;
            // When the level equals the entry count there is no next entry, so next equals last
            // and the ratio comes out as 1.
            int _nextExp = _level == _jsonClass.Count ? _jsonClass[(_level - 1).ToString()].AsInt : _jsonClass[(_level).ToString()].AsInt;
            float ratio = _lastExp == _nextExp ? 1 : ((float)(_exp - _lastExp) / (float)(_nextExp - _lastExp));
            JsonPlaymaker.SetStringFromKey(Fsm, storeRatioInLevelJs.Value, ratio.ToString());
			Finish ();
		}
        public override void OnExit()
        {
            // Removes this FSM's entry from JsonPlaymaker.jsonList when the state exits.
            JsonPlaymaker.jsonList.Remove(Fsm);
        }
	}
}
