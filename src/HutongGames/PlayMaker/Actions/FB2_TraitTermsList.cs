/*
 * Sorts the trait table into two lists for the play data at playJs, kept in table order. Traits
 * without containsKey (default "price") are skipped, as are those already in excludeArray and
 * those whose "sign" condition fails. The rest go to the enable array when they have no "terms" or
 * their terms pass, and to the disable array otherwise. On exit, this Fsm's entry is removed from
 * JsonPlaymaker.jsonList.
 */
using DMSimpleJSON;
using UnityEngine;
using HutongGames.PlayMaker;
using System.Collections.Generic;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("FB2/Game")]
	public class FB2_TraitTermsList : FsmStateAction
	{

		public FsmString playJs;
		public FsmString containsKeyJs;
		public FsmString excludeArrayJs;
		public FsmString storeEnableArrayJs;
		public FsmString storeDisableArrayJs;





		public override void Reset()
		{

			playJs = "/DB/play/user";
			containsKeyJs = "price";
			excludeArrayJs = "/DB/play/user/athlete/card/trait/get";
			storeEnableArrayJs = "/JS/traitEnable";
			storeDisableArrayJs = "/JS/traitDisable";
		}

		public override void OnEnter()
		{

			JSONClass play = JsonPlaymaker.GetJsonFromKey(playJs.Value, Fsm).AsObject;
			string containsKey = JsonPlaymaker.GetStringFromKey(containsKeyJs.Value, Fsm);
			JSONArray excludeArray = JsonPlaymaker.GetJsonFromKey(excludeArrayJs.Value, Fsm).AsArray;
			
			JSONArray activeArray = new JSONArray();
			JSONArray inactiveArray = new JSONArray();


			JSONClass allTrait = Tables.instance.GetData("trait").AsObject;

			foreach (KeyValuePair<string, JSONNode> trait in allTrait.Dict)
			{

				JSONClass traitJson = trait.Value.AsObject;

				//復活などの特別付与trait
				if (!traitJson.ContainsKey(containsKey)) { continue; }

				//すでに獲得済み
				if (excludeArray.FindString(trait.Key) != -1) { continue; }

				//表示条件
				if (traitJson.ContainsKey("sign") && !Trait.CheckWhere(play, traitJson["sign"].AsObject)) { continue; }

				//獲得条件                            //獲得不可に表示
				if (!traitJson.ContainsKey("terms") || Trait.CheckWhere(play, traitJson["terms"].AsObject))
				{
					// With no terms condition, a trait is always available.
					activeArray.Add(trait.Key);
				}
				else
				{
					// Shown but locked: its sign condition passed but its terms did not.
					inactiveArray.Add(trait.Key);
				}

			}

			JsonPlaymaker.SetJsonFromKey(Fsm, storeEnableArrayJs.Value, activeArray);
			JsonPlaymaker.SetJsonFromKey(Fsm, storeDisableArrayJs.Value, inactiveArray);

			Finish();
		}

		public override void OnExit()
		{
			JsonPlaymaker.jsonList.Remove(Fsm);
		}
	}
}
