/*
 * Counts stars from a table of worlds, each holding star counts per position: the total of every
 * entry is stored under recordJs, and the total over unlocked worlds and positions, given by an
 * array under openJs, is stored under storeJs.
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
	public class FB2_GetStar : FsmStateAction {
        
        [RequiredField]
        public FsmString mapStarJs;
        public FsmString openJs;
        public FsmString storeJs;
        public FsmString recordJs;
   
		public override void Reset() {
            mapStarJs = "/DB/user/mapStar";
		    storeJs = "/JS/";
            recordJs = "/JS/";
		}
   
		public override void OnEnter() {
            int _star = 0;
            JSONClass _mapStarJson = JsonPlaymaker.GetJsonFromKey(mapStarJs.Value, Fsm).AsObject;
            // Each child of the table is a world and each of its children a star count; all of
            // them are added up.
            foreach (JSONNode item in _mapStarJson.Childs)
            {
                foreach (JSONNode stars in item.Childs)
                {
                    _star += stars.AsInt;
                }
            }
            JsonPlaymaker.SetStringFromKey(Fsm, recordJs.Value, _star.ToString());

            // openJs must hold an array whose element 0 is the current world index and element 1
            // the number of open positions in that world.
            JSONArray _map = JsonPlaymaker.GetJsonFromKey(openJs.Value, Fsm).AsArray;
            int canGet = _map[0].AsInt;
            int positionCanGet = _map[1].AsInt;
            _star = 0;
            // i runs from 0 to canGet inclusive; earlier worlds count in full, world canGet only
            // positions "0" to positionCanGet-1. Example: canGet 2, positionCanGet 3 counts worlds
            // "0" and "1" whole plus positions 0, 1 and 2 of world "2".
            for (int i = -1; ++i <= canGet; )
            {
                // Missing worlds or positions are skipped, so they count as zero.
                if (!_mapStarJson.ContainsKey(i.ToString()))
                    continue;
                JSONClass _world = _mapStarJson[i.ToString()].AsObject;
                if (i < canGet)
                {
                    foreach (JSONNode item in _world.Childs)
                    {
                        _star += item.AsInt;
                    }
                }
                else
                {
                    for (int j = -1; ++j < positionCanGet; )
                    {
                        if (!_world.ContainsKey(j.ToString()))
                            continue;
                        _star += _world[j.ToString()].AsInt;
                    }
                }
            }

            JsonPlaymaker.SetStringFromKey(Fsm, storeJs.Value, _star.ToString());
			Finish ();
		}
        public override void OnExit()
        {
            // Removes this FSM's entry from JsonPlaymaker.jsonList when the state exits.
            JsonPlaymaker.jsonList.Remove(Fsm);
        }
	}
}
