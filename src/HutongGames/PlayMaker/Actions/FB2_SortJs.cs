/*
 * Reorders the JSON object or array at nodeJs by the integer field keyJs in each element, then
 * writes the new container back. Each element gets a key of value × maxCount plus a running
 * counter tempT in a SortedDictionary, so the keys stay unique and equal values keep their input
 * order. For an object, "attr" maps normal, rare and unique to 2, 1 and 0; the array branch always
 * uses AsInt.
 */
using DMSimpleJSON;
using UnityEngine;
using HutongGames.PlayMaker;
using System.Collections.Generic;


namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("FB2/Game")]
	[Tooltip("Gets the Position of a Game Object and stores it in a Vector3 Variable or each Axis in a Float Variable")]
	public class FB2_SortJs : FsmStateAction
	{
		[RequiredField]
		public FsmString nodeJs;
		public FsmString keyJs;

		public enum eSort { ascending, descending }

		public eSort sort;

		public FsmInt maxCount;


		public FsmInt limitCount;

		/// <summary>
		/// Tie-breaking counter, zeroed in OnEnter and raised once per element. The order holds
		/// only while the element count stays below maxCount; past that, the keys spill into the
		/// next value's range.
		/// </summary>
		int tempT;

		


		public override void Reset()
		{
			nodeJs = "/DB/user/characters";
			keyJs = "T";
			sort = eSort.ascending;
			maxCount = 1000;
			limitCount = 1000;
		}




		// 昇順
		public int GetAscendingKeyIndex(int index)
		{
			// Values above limitCount are clamped and tie with it. With maxCount 1000, the values
			// 3, 1, 3 give keys 3000, 1001 and 3002, in the order second, first, third.
			if(index > limitCount.Value) { index = limitCount.Value; }
			return index * maxCount.Value + tempT++;
		}

		// 降順
		public int GetDescendingKeyIndex(int index)
		{
			// Subtracting from int.MaxValue flips the order. The values 3, 1, 3 sort as third,
			// first, second, so equal values come out in reverse input order.
			if (index > limitCount.Value) { index = limitCount.Value; }
			return int.MaxValue - (index * maxCount.Value + tempT++);
		}

		public override void OnEnter()
		{

			tempT = 0;

			JSONNode json = JsonPlaymaker.GetJsonFromKey(nodeJs.Value, Fsm);
			string key = JsonPlaymaker.GetStringFromKey(keyJs.Value, Fsm);
			
			// Anything other than an object is handled as an array.
			if (json.GetType() == typeof(JSONClass))
			{
				JSONClass newJs = new JSONClass();
				SortedDictionary<int, KeyValuePair<string, JSONNode>> sortedDictionary = new SortedDictionary<int, KeyValuePair<string, JSONNode>>();
				if (sort == eSort.ascending)
				{
					foreach (KeyValuePair<string, JSONNode> kvp in json.AsObject.Dict)
					{
						int value=0;
						// Ascending puts unique (0) before rare (1) and normal (2); descending
						// reverses that.
						if (key.Equals("attr"))
						{
							if (kvp.Value[key].Value.Equals("normal")) { value = 2; }
							else if (kvp.Value[key].Value.Equals("rare")) { value = 1; }
							else if (kvp.Value[key].Value.Equals("unique")) { value = 0; }
							else
							{
								value = kvp.Value[key].AsInt;
							}
						}
						else
						{
							value = kvp.Value[key].AsInt;
						}
						sortedDictionary[GetAscendingKeyIndex(value)] = kvp;
					}
				}
				else
				{
					foreach (KeyValuePair<string, JSONNode> kvp in json.AsObject.Dict)
					{
						int value = 0;
						if (key.Equals("attr"))
						{
							if (kvp.Value[key].Value.Equals("normal")) { value = 2; }
							else if (kvp.Value[key].Value.Equals("rare")) { value = 1; }
							else if (kvp.Value[key].Value.Equals("unique")) { value = 0; }
							else
							{
								value = kvp.Value[key].AsInt;
							}
						}
						else
						{
							value = kvp.Value[key].AsInt;
						}
						sortedDictionary[GetDescendingKeyIndex(value)] = kvp;
					}
				}
				foreach (KeyValuePair<int, KeyValuePair<string, JSONNode>> kvp in sortedDictionary)
				{
					newJs[kvp.Value.Key] = kvp.Value.Value;
				}
				JsonPlaymaker.SetJsonFromKey(Fsm, nodeJs.Value, newJs);
			}


			else
			{
				JSONArray newJs = new JSONArray();
				var sortedDictionary = new SortedDictionary<int, JSONNode>();
				int max = json.Count;
				if (sort == eSort.ascending)
				{
					int i = -1;
					while (++i < max)
					{
						sortedDictionary[GetAscendingKeyIndex(json[i][key].AsInt)] = json[i];
					}
				}
				else
				{
					int i = -1;
					while (++i < max)
					{
						sortedDictionary[GetDescendingKeyIndex(json[i][key].AsInt)] = json[i];
					}
				}
				
				foreach (KeyValuePair<int, JSONNode> kvp in sortedDictionary)
				{
					newJs.Add(kvp.Value);
				}
				JsonPlaymaker.SetJsonFromKey(Fsm, nodeJs.Value, newJs);
			}

			
			



			Finish();
		}
	}
}
