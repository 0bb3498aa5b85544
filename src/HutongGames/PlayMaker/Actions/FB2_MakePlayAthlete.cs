/*
 * Builds the in-play athlete JSON from the user data at userJs and stores it at storeAthleteJs. It
 * holds the athlete and bat cards resolved through Key2Card, one merged skills object, the trait
 * point count and the user's active-trait list. The skills come from the character table entry for
 * the card's pitcher id, followed by the bat's skills. The trait level is worked out from the
 * trait exp and written back into the card. On exit, this Fsm's entry is removed from
 * JsonPlaymaker.jsonList.
 */
using DMSimpleJSON;
using UnityEngine;
using HutongGames.PlayMaker;
using System.Collections.Generic;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("FB2/Game")]
    public class FB2_MakePlayAthlete : FsmStateAction
    {

        //userJs:       /DB/user/
        //storeAthleteJs:       /DB/play/user/
        public FsmString userJs;
        public FsmString storeAthleteJs;


        public override void Reset()
        {
            userJs = "/DB/";
            storeAthleteJs = "/DB/";
        }

        public override void OnEnter()
        {

            JSONClass user = JsonPlaymaker.GetJsonFromKey(userJs.Value, Fsm).AsObject;

            JSONClass card = FB2ID2CardDisplay.Key2Card(userJs.Value, "athlete", false, Fsm).AsObject;
            JSONClass bat = FB2ID2CardDisplay.Key2Card(userJs.Value, "bat", false, Fsm).AsObject;

            
            JSONClass playAthlete = new JSONClass();
            playAthlete["card"] = card;
            playAthlete["bat"] = bat;
            playAthlete["skills"] = new JSONClass();
            foreach (KeyValuePair<string, JSONNode> skill in Tables.instance.chaJson[(string)card["pitcher"]["id"]]["skills"].AsObject.Dict)
            {
                playAthlete["skills"][skill.Key] = skill.Value;
            }
            // Bat skills are copied second, so a bat skill overwrites a character skill with the
            // same key.
            foreach (KeyValuePair<string, JSONNode> skill in bat["skills"].AsObject.Dict)
            {
                playAthlete["skills"][skill.Key] = skill.Value;
            }

            // Recomputes the trait level from the accumulated exp with the upgrade/trait table and
            // stores it in the card.
            card["trait"]["lv"].AsInt = Tables.GetLv(Tables.instance.GetData("upgrade/trait").AsObject, card["trait"]["exp"].AsInt);

            // Unspent points are level minus traits already taken: level 5 with 2 taken gives 3.
            playAthlete["traitPoint"].AsInt = card["trait"]["lv"].AsInt - card["trait"]["get"].AsArray.Count;

            // A user without actTrait gets an empty array first, so playAthlete always gets an
            // actTrait node.
            if (!user.AsObject.ContainsKey("actTrait")) { user["actTrait"] = new JSONArray(); }
            playAthlete["actTrait"] = user["actTrait"];


            JsonPlaymaker.SetJsonFromKey(Fsm, storeAthleteJs.Value, playAthlete);

            // These empty mult, add and keep containers are set after the SetJsonFromKey call.
            playAthlete["mult"] = new JSONClass();
            playAthlete["add"] = new JSONClass();

            playAthlete["keep"]["mult"] = new JSONClass();
            playAthlete["keep"]["add"] = new JSONClass();

            
            Finish();
        }

        public override void OnExit()
        {
            JsonPlaymaker.jsonList.Remove(Fsm);
        }
    }
}
