/*
 * Moves every child of a JSON object or array whose field matches a given string to the front, and
 * writes the result back at nodeJs. Input order is kept within the matching group and within the
 * non-matching group. Keys from GetIndex drive a SortedDictionary, and its iteration order gives
 * the new order.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using System.Collections.Generic;
namespace HutongGames.PlayMaker.Actions {
	[Tooltip("Gets the Position of a Game Object and stores it in a Vector3 Variable or each Axis in a Float Variable")]
	[ActionCategory("FB2")]
	public class JsSortFirst : FsmStateAction {
		[RequiredField]	
		public FsmString FirstValueJs;
		[RequiredField]	
		public FsmString nodeJs;
		public FsmString keyJs;
		int tempT;
		int maxCount;
		public override void Reset() {
			FirstValueJs=string.Empty;
			nodeJs="/DB/user/characters";
			keyJs=string.Empty;
		}
		
		/// <summary>
		/// Matches get tempT alone and others get maxCount plus tempT. Because tempT stays below
		/// maxCount, every match sorts before every non-match. With 3 children where only the
		/// second matches, the keys are 3, 1 and 5, giving second, first, third.
		/// </summary>
		public int GetIndex(bool isFirst = false)//获取key的算法
		{
			if(isFirst)
				return tempT++;
			return maxCount+tempT++;
		}
		
		public override void OnEnter()
		{
			var FirstValue = JsonPlaymaker.GetStringFromKey(FirstValueJs.Value,Fsm);
			tempT=0;
			var node = JsonPlaymaker.GetJsonFromKey(nodeJs.Value,Fsm);
			maxCount=node.Count;
			var key=JsonPlaymaker.GetStringFromKey(keyJs.Value,Fsm);
			if(node.GetType()==typeof(DMSimpleJSON.JSONClass))
			{
				DMSimpleJSON.JSONClass resault=new DMSimpleJSON.JSONClass();
				SortedDictionary<int,KeyValuePair<string,DMSimpleJSON.JSONNode>> sortedDictionary=new SortedDictionary<int, KeyValuePair<string, DMSimpleJSON.JSONNode>>();
				foreach(var kv in node.AsObject.Dict)
				{
					// The field is compared through its string Value, ordinal and case-sensitive.
					if(FirstValue==kv.Value[key].Value)
						sortedDictionary[GetIndex(true)]=kv;
					else
						sortedDictionary[GetIndex(false)]=kv;
				}
				foreach(var kv in sortedDictionary)
				{
					resault[kv.Value.Key]=kv.Value.Value;
				}
				JsonPlaymaker.SetJsonFromKey(Fsm,nodeJs.Value,resault);
			}
			else
			{
				DMSimpleJSON.JSONArray resault=new DMSimpleJSON.JSONArray();
				SortedDictionary<int,DMSimpleJSON.JSONNode> sortedDictionary=new SortedDictionary<int,DMSimpleJSON.JSONNode>();
				var count=node.Count;
				
				var j=-1;
				while(++j<count)
				{
					if(FirstValue==node[j][key].Value)
						sortedDictionary[GetIndex(true)]=node[j];
					else
						sortedDictionary[GetIndex(false)]=node[j];
				}
				
				foreach(var kv in sortedDictionary)
				{
					resault.Add(kv.Value);
				}
				JsonPlaymaker.SetJsonFromKey(Fsm,nodeJs.Value,resault);
			}
			
			Finish();

		}

		
	}
}
