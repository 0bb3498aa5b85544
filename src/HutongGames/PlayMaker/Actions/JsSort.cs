/*
 * Reorders the children of a JSON object or array by an integer field of each child, ascending or
 * descending, and writes the result back in place of the original at nodeJs. Each child goes into
 * a SortedDictionary under a key that GetAscendingKeyIndex or GetDescendingKeyIndex builds from
 * its field value. The children are then copied out in key order into a new node. Both key methods
 * depend on tempT and maxCount, which OnEnter sets before any key is built.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using System.Collections.Generic;
namespace HutongGames.PlayMaker.Actions {
	[Tooltip("Gets the Position of a Game Object and stores it in a Vector3 Variable or each Axis in a Float Variable")]
	[ActionCategory("FB2")]
	public class JsSort : FsmStateAction {
		[RequiredField]	
		public FsmString nodeJs;
		public FsmString keyJs;
		public eSort sort;
		/// <summary>
		/// tempT counts the children keyed so far. Because it stays below maxCount, each key falls
		/// inside its own value's block of maxCount slots.
		/// </summary>
		int tempT;
		int maxCount;
		public enum eSort
		{
			ascending,
			descending
		}
		public override void Reset() {
			nodeJs="/DB/user/characters";
			keyJs="T";
			sort=eSort.ascending;
		}

		public int GetAscendingKeyIndex(int index)//获取key的算法
		{
			// Example with 3 children whose values are 2, 1 and 2: the keys are 6, 4 and 8, so the
			// order becomes second, first, third, and equal values keep their input order.
			return index*maxCount+tempT++;
		}
		/// <summary>
		/// Subtracting from -1 puts larger values first without overflow, negative values
		/// included, and ties come out in reverse input order.
		/// </summary>
		public int GetDescendingKeyIndex(int index)//获取key的算法
		{
			// With the same input of 2, 1 and 2 this gives -7, -5 and -9, so the order becomes
			// third, first, second.
			return -1-(index*maxCount+tempT++);
		}

		public override void OnEnter()
		{
			// Reset on each entry so that the keys of one run never depend on an earlier run.
			tempT=0;
			var node = JsonPlaymaker.GetJsonFromKey(nodeJs.Value,Fsm);
			maxCount=node.Count;
			var key=JsonPlaymaker.GetStringFromKey(keyJs.Value,Fsm);
			// An object keeps its member names in the result. Any other node is read by position
			// and rebuilt as an array.
			if(node.GetType()==typeof(DMSimpleJSON.JSONClass))
			{
				DMSimpleJSON.JSONClass resault=new DMSimpleJSON.JSONClass();
				SortedDictionary<int,KeyValuePair<string,DMSimpleJSON.JSONNode>> sortedDictionary=new SortedDictionary<int, KeyValuePair<string, DMSimpleJSON.JSONNode>>();
				if(sort==eSort.ascending)
				{
					foreach(var kv in node.AsObject.Dict)
					{
						// The sort value is the child's field named by key, read with AsInt.
						sortedDictionary[GetAscendingKeyIndex(kv.Value[key].AsInt)]=kv;
					}
				}
				else
				{
					foreach(var kv in node.AsObject.Dict)
					{
						sortedDictionary[GetDescendingKeyIndex(kv.Value[key].AsInt)]=kv;
					}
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
				if(sort==eSort.ascending)
				{
					var j=-1;
					while(++j<count)
					{
						sortedDictionary[GetAscendingKeyIndex(node[j][key].AsInt)]=node[j];
					}
				}
				else
				{
					var j=-1;
					while(++j<count)
					{
						sortedDictionary[GetDescendingKeyIndex(node[j][key].AsInt)]=node[j];
					}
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
