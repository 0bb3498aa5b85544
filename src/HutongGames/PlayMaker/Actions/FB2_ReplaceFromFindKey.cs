/*
 * Swaps leaf values in the JSON at desJs for entries of the source object at srcJs, using the
 * leaf's string as the lookup key. When userKeyJs resolves to an empty string, every leaf whose
 * value is a source key is replaced by the whole source node. Otherwise, only object entries named
 * that key have their string replaced by the source entry's string.
 */
using DMSimpleJSON;
using UnityEngine;
using HutongGames.PlayMaker;
using System.Collections.Generic;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("FB2/Game")]
    public class FB2_ReplaceFromFindKey : FsmStateAction
    {

        //srcJs:       /DB/user/characters
        //desJs:       /DB/user/cardDic
        public FsmString srcJs;
        public FsmString desJs;
        public FsmString userKeyJs;
        

        public override void Reset()
        {
            srcJs = "/DB/";
            desJs = "/DB/";
            userKeyJs = new FsmString() { UseVariable = true };
        }

        public override void OnEnter()
        {
            string key = JsonPlaymaker.GetStringFromKey(userKeyJs.Value, Fsm);
            if (string.IsNullOrEmpty(key))
            {
                ReplaceFindKey(JsonPlaymaker.GetJsonFromKey(desJs.Value, Fsm), JsonPlaymaker.GetJsonFromKey(srcJs.Value, Fsm).AsObject);
            }
            else
            {
                ReplaceFindKey(JsonPlaymaker.GetJsonFromKey(desJs.Value, Fsm), key, JsonPlaymaker.GetJsonFromKey(srcJs.Value, Fsm).AsObject);
            }
            Finish();
        }

        //全部指定keyを置き換え しない
        void ReplaceFindKey(JSONNode des, JSONClass src)
        {
            // Walks children by index, so arrays and objects are both visited, and recurses into
            // any child that is not a JSONData leaf.
            int max = des.Count;
            int i = -1;
            while (++i < max)
            {

                if (des[i].GetType() != typeof(JSONData))
                {
                    ReplaceFindKey(des[i], src);
                }
                else
                {
                    if (src.ContainsKey(des[i].Value))
                    {
                        // The whole leaf is replaced, so a leaf "c01" becomes whatever node
                        // src["c01"] holds, even an object.
                        des[i] = src[des[i].Value];
                    }
                }
            }
        }

        /// <summary>
        /// Recurses only into JSONClass nodes; an array, at the top or nested, is not entered.
        /// </summary>
        void ReplaceFindKey(JSONNode des, string key, JSONClass src)
        {
            if (des.GetType() == typeof(JSONClass))
            {
                foreach (KeyValuePair<string, JSONNode> item in des.AsObject.Dict)
                {

                    if (item.Value.GetType() != typeof(JSONData))
                    {
                        ReplaceFindKey(item.Value, key, src);
                    }
                    else
                    {
                        if (item.Key == key && src.ContainsKey(item.Value.Value))
                        {
                            // Changes the leaf's string in place instead of reassigning the
                            // dictionary entry: with key "id", {"id":"c01"} and src {"c01":"Name"}
                            // it becomes {"id":"Name"}.
                            item.Value.Value = src[item.Value.Value].Value;
                        }
                    }
                }
            }
        }
    }
}
