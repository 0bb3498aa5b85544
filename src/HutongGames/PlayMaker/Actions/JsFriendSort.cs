/*
 * Reorders the children of a JSON node read through GetJsonFromKey and writes back a new JSONClass
 * or JSONArray in a computed order. GetKeyIndex turns each child's values into an int sort key,
 * and a SortedDictionary emits the children in ascending key order. The tempT counter is reset at
 * the start of OnEnter and advanced on every call, so equal values still get distinct keys in
 * visiting order. The action finishes within OnEnter.
 */
using System;
using System.Collections.Generic;
using DMSimpleJSON;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("FB2")]
	[Tooltip("Gets the Position of a Game Object and stores it in a Vector3 Variable or each Axis in a Float Variable")]
	public class JsFriendSort : FsmStateAction
	{
		public override void Reset()
		{
			this.jsKeyRecv = "recvPoint";
			this.jsKeyLastConnect = "lastConnectCounter";
			this.nodeJs = "/DB/user/characters";
			this.keyJs = "sendTime";
		}

		/// <summary>
		/// Returns index*maxCount+tempT, offset into one of three bands. Example with maxCount 100,
		/// index 2 and tempT 4: isRecv gives 204, canSend gives 939524300, and neither gives
		/// 1879048396. isRecv is checked first, so it wins over canSend. The bands stay apart only
		/// while index*maxCount+tempT is below 939524096.
		/// </summary>
		public int GetKeyIndex(int index, bool canSend = false, bool isRecv = false)
		{
			if (isRecv)
			{
				return index * this.maxCount + this.tempT++;
			}
			if (canSend)
			{
				return 939524096 + index * this.maxCount + this.tempT++;
			}
			return 1879048192 + (index * this.maxCount + this.tempT++);
		}

		public override void OnEnter()
		{
			this.tempT = 0;
			JSONNode jsonFromKey = this.nodeJs.Value.GetJsonFromKey(this.Fsm);
			string stringFromKey = this.keyJs.Value.GetStringFromKey(this.Fsm);
			// For object nodes, children with a true jsKeyRecv flag sort first, by
			// jsKeyLastConnect. Next come children whose value under the key read from keyJs is 0,
			// also by jsKeyLastConnect. All remaining children sort last, by that keyJs value.
			if (jsonFromKey.GetType() == typeof(JSONClass))
			{
				JSONClass jsonclass = new JSONClass();
				SortedDictionary<int, KeyValuePair<string, JSONNode>> sortedDictionary = new SortedDictionary<int, KeyValuePair<string, JSONNode>>();
				foreach (KeyValuePair<string, JSONNode> keyValuePair in jsonFromKey.AsObject.Dict)
				{
					if (keyValuePair.Value[this.jsKeyRecv.Value].AsBool)
					{
						sortedDictionary[this.GetKeyIndex(keyValuePair.Value[this.jsKeyLastConnect.Value].AsInt, false, true)] = keyValuePair;
					}
					else if (keyValuePair.Value[stringFromKey].AsInt == 0)
					{
						sortedDictionary[this.GetKeyIndex(keyValuePair.Value[this.jsKeyLastConnect.Value].AsInt, true, false)] = keyValuePair;
					}
					else
					{
						sortedDictionary[this.GetKeyIndex(keyValuePair.Value[stringFromKey].AsInt, false, false)] = keyValuePair;
					}
				}
				foreach (KeyValuePair<int, KeyValuePair<string, JSONNode>> keyValuePair in sortedDictionary)
				{
					// Inserting in ascending key order gives the new JSONClass that order while
					// keeping the original keys.
					jsonclass[keyValuePair.Value.Key] = keyValuePair.Value.Value;
				}
				this.Fsm.SetJsonFromKey(this.nodeJs.Value, jsonclass);
			}
			else
			{
				// Array nodes use only two bands. Recv entries go to the middle band by
				// jsKeyLastConnect, and all others go to the top band by their keyJs value.
				JSONArray jsonarray = new JSONArray();
				SortedDictionary<int, JSONNode> sortedDictionary = new SortedDictionary<int, JSONNode>();
				int count = jsonFromKey.Count;
				for (int i = 0; i < count; i++)
				{
					if (jsonFromKey[i][this.jsKeyRecv.Value].AsBool)
					{
						sortedDictionary[this.GetKeyIndex(jsonFromKey[i][this.jsKeyLastConnect.Value].AsInt, true, false)] = jsonFromKey[i];
					}
					else
					{
						sortedDictionary[this.GetKeyIndex(jsonFromKey[i][stringFromKey].AsInt, false, false)] = jsonFromKey[i];
					}
				}
				foreach (KeyValuePair<int, JSONNode> keyValuePair in sortedDictionary)
				{
					jsonarray.Add(keyValuePair.Value);
				}
				this.Fsm.SetJsonFromKey(this.nodeJs.Value, jsonarray);
			}
			base.Finish();
		}

		[RequiredField]
		public FsmString jsKeyRecv;

		public FsmString jsKeyLastConnect;

		[RequiredField]
		public FsmString nodeJs;

		public FsmString keyJs;

		private int tempT;

		/// <summary>
		/// This is the spacing between consecutive index values within a band; tempT is added
		/// inside that space.
		/// </summary>
		private int maxCount = 100;
	}
}
