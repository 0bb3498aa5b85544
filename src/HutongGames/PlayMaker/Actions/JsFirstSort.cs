/*
 * Reorders the JSON object or array at nodeJs by an integer field and writes the reordered node
 * back to the same key. Each entry gets a unique integer sort key in a SortedDictionary. The
 * helper methods build that key from the field value and a running counter. For objects, entries
 * whose jsKeyRecv field is true are ordered by jsKeyLastConnect and placed before all others.
 */
using UnityEngine;
using DMSimpleJSON;
using System.Collections.Generic;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("FB2")]
	[Tooltip("Gets the Position of a Game Object and stores it in a Vector3 Variable or each Axis in a Float Variable")]
	public class JsFirstSort : FsmStateAction
	{
		public enum eSort
		{
			ascending,
			descending
		}

		//==========받았는가?==============
		[RequiredField]
		public FsmString jsKeyRecv;
		public FsmString jsKeyLastConnect;

		[RequiredField]
		public FsmString nodeJs;
		public FsmString keyJs;
		public eSort sort;
		
		/// <summary>
		/// A running counter, reset on entry and incremented once per sort key. It separates
		/// entries that share the same field value, in iteration order.
		/// </summary>
		private int tempT;
		/// <summary>
		/// The entry count. Multiplying by it makes the field value dominate the counter in the
		/// sort key.
		/// </summary>
		private int maxCount;
		
		public override void Reset()
		{
			jsKeyRecv = (FsmString)"recvPoint";
			jsKeyLastConnect = (FsmString)"lastConnectCounter";
			nodeJs = (FsmString)"/DB/user/characters";
			keyJs = (FsmString)"T";
			sort = eSort.ascending;
		}
		
		public int GetAscendingKeyIndex(int index, bool isRecv = false)
		{
			// Key = index*maxCount + tempT. Because tempT stays below maxCount, the keys are
			// unique and ordered by index first. For example, with maxCount 3, index 1 at tempT 2
			// gives 5, and index 2 at tempT 0 gives 6. Entries that are not recv are shifted up by
			// 0x70000000, so they follow the recv entries.
			if(isRecv) return index * maxCount + tempT++;
			else return 0x70000000 + (index * maxCount + tempT++);
		}
		
		public int GetDescendingKeyIndex(int index, bool isRecv = false)
		{
			// These keys mirror the ascending form by subtracting from the top of the range, so
			// larger field values get smaller keys and come first.
			if(isRecv) return 0x6fffffff - (index * maxCount + tempT++);
			else return int.MaxValue - (index * maxCount + tempT++);
		}
 
		public override void OnEnter()
		{
			tempT = 0;
			JSONNode jsNode = JsonPlaymaker.GetJsonFromKey(nodeJs.Value, Fsm);
			// The count is taken before any keys are built, because the key formulas depend on it.
			maxCount = jsNode.Count;
			string key = JsonPlaymaker.GetStringFromKey(keyJs.Value, Fsm);
			if(jsNode.GetType() == typeof(JSONClass))
			{
				JSONClass toJsonClass = new JSONClass();

				SortedDictionary<int, KeyValuePair<string, JSONNode>> pairs = new SortedDictionary<int, KeyValuePair<string, JSONNode>>();
				
				if(sort == eSort.ascending)
				{
					foreach(KeyValuePair<string, JSONNode> pair in jsNode.AsObject.Dict)
					{
					// For objects, the recv flag selects which field orders the entry.
					if(pair.Value[jsKeyRecv.Value].AsBool)
					{
						pairs[GetAscendingKeyIndex(pair.Value[jsKeyLastConnect.Value].AsInt, true)] = pair;
					}
					else 
					{
						pairs[GetAscendingKeyIndex(pair.Value[key].AsInt)] = pair;
					}
					}
				}
				else
				{
					foreach(KeyValuePair<string, JSONNode> pair in jsNode.AsObject.Dict)
					{
					if(pair.Value[jsKeyRecv.Value].AsBool)
					{
						// In descending mode, recv entries still use the ascending key, so they
						// stay first and in ascending jsKeyLastConnect order.
						pairs[GetAscendingKeyIndex(pair.Value[jsKeyLastConnect.Value].AsInt, true)] = pair;
					}
					else 
					{
						pairs[GetDescendingKeyIndex(pair.Value[key].AsInt)] = pair;
					}
					}
				}
				
				foreach(KeyValuePair<int, KeyValuePair<string, JSONNode>> pair in pairs)
				{
					// Entries are re-inserted in SortedDictionary key order, which gives the new
					// object its order.
					toJsonClass[pair.Value.Key] = pair.Value.Value;
				}
				
				JsonPlaymaker.SetJsonFromKey(Fsm, nodeJs.Value, toJsonClass);
			}
			else
			{
				// Arrays are sorted only by the key field; the recv and lastConnect fields are not
				// consulted here.
				JSONArray toJsonArray = new JSONArray();
				SortedDictionary<int, JSONNode> pairs = new SortedDictionary<int, JSONNode>();
				int count = jsNode.Count;
				if(sort == eSort.ascending)
				{
					for(int i = 0 ; i < count ; ++i)
					{
						pairs[GetAscendingKeyIndex(jsNode[i][key].AsInt)] = jsNode[i];
					}
				}
				else
				{
					for(int i = 0 ; i < count ; ++i)
					{
						pairs[GetDescendingKeyIndex(jsNode[i][key].AsInt)] = jsNode[i];
					}
				}
				foreach(KeyValuePair<int, JSONNode> pair in pairs)
				{
					toJsonArray.Add(pair.Value);
				}
				// The sorted array replaces the original node at the same key.
				JsonPlaymaker.SetJsonFromKey(Fsm, nodeJs.Value, toJsonArray);
			}
			
			Finish();
		}
	}
}
