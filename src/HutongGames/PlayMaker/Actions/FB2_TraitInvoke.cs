/*
 * Runs the athlete's active traits for one timing, whenActivated. It reads actTrait from the play
 * JSON and keeps only the traits listed in the trait table's WhenActivated entry for that timing.
 * A trait that passes CheckTrait applies its ability and is recorded. A trait whose invoke
 * condition fails applies its "failed" ability, if it has one, and is removed from actTrait. The
 * recorded keys are stored as an array under storeInvokeTraitArrayJs + "/invoke".
 */
using DMSimpleJSON;
using UnityEngine;
using HutongGames.PlayMaker;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("FB2/Game")]
    public class FB2_TraitInvoke : FsmStateAction
    {

        //playJs:       /DB/user/
        public FsmString playJs;
        public FsmString whenActivated;
        public FsmString storeInvokeTraitArrayJs;


        public override void Reset()
        {
            playJs = "/DB/";
            whenActivated = "WhenGameStart";
            storeInvokeTraitArrayJs = "/DB/";
        }

        public override void OnEnter()
        {

            JSONClass play = JsonPlaymaker.GetJsonFromKey(playJs.Value, Fsm).AsObject;

            JSONNode allTrait = Tables.instance.GetData("trait");
            JSONArray whenList = allTrait["WhenActivated"][whenActivated.Value].AsArray;

            JSONArray activeTraitArray = play["athlete"]["actTrait"] as JSONArray;

            //invoke記録Array
            JSONArray invokeTraitArray = new JSONArray();

            foreach (JSONNode traitKey in activeTraitArray.Childs)
            {
                //WhenGameStartに含んでいない
                if (whenList.FindString(traitKey.Value) == -1) { continue; }
                JSONClass trait = allTrait[traitKey.Value].AsObject;

                int resultCheckTrait = CheckTrait(play, trait);

                // Result 1, from a failed check, skips the trait with no effect.
                if (resultCheckTrait == 0)
                {
                    //パラメーター加算減算
                    Trait.ApplyAbility(play, trait["ability"].AsArray);
                    invokeTraitArray.Add(traitKey.Value);
                    //invokeTrait記録
                }
                else if (resultCheckTrait == -1)
                {
                    // A failed trait without a "failed" entry stays in actTrait and changes
                    // nothing.
                    if (trait.ContainsKey("failed"))
                    {
                        Trait.ApplyAbility(play, trait["failed"].AsArray);
                        activeTraitArray.Remove(traitKey);//traitを使用済みにする
                    }
                }
            }


            JsonPlaymaker.SetJsonFromKey(Fsm, storeInvokeTraitArrayJs.Value+"/invoke", invokeTraitArray);
            Finish();
        }

        /// <summary>
        /// Evaluates "check" first and returns 1 if it fails. It then returns 0 when there is no
        /// "invoke" or invoke holds, and -1 when invoke fails.
        /// </summary>
        int CheckTrait(JSONClass play, JSONClass trait)
        {

            if (trait.ContainsKey("check"))
            {
                if (!Trait.CheckWhere(play, trait["check"].AsObject)) { return 1; }
            }
            if (!trait.ContainsKey("invoke")){ return 0; } //なければ真
            else
            {
                return Trait.CheckWhere(play, trait["invoke"].AsObject)?0:-1;
            }

        }

        public override void OnExit()
        {
            JsonPlaymaker.jsonList.Remove(Fsm);
        }
    }
}
