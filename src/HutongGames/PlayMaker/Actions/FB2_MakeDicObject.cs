/*
 * Builds a card-collection page from the dictionary JSON at dicJs. For each group, it clones the
 * partition template and labels it with the group's name from the str table. For each line in that
 * group, it clones the line template and fills its card slots through SetCard. Collected cards are
 * looked up in the getJs data under the group key plus the line key. SetCard adds to the counters
 * as it goes, and OnEnter writes them to the store keys as strings. It also writes the summed
 * BoxCollider heights of all clones to storeTotalHeight. The templates are switched on for cloning
 * and switched off afterwards.
 */
using DMSimpleJSON;
using UnityEngine;
using HutongGames.PlayMaker;
using System.Collections.Generic;


namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("FB2/Game")]
	[Tooltip("Gets the Position of a Game Object and stores it in a Vector3 Variable or each Axis in a Float Variable")]
	public class FB2_MakeDicObject : FsmStateAction
	{
		[RequiredField]
		public GameObject partition;
		public GameObject line;
		public GameObject parent;
		public FsmInt baseOffset;
		public FsmInt lineOffset;

		public FsmString dicJs;
		public FsmString getJs;
		public FsmString itemType;

		public FsmString storeTotalCardJs;
		public FsmString storeGetCardJs;
		public FsmString storeCompleteJs;
		public FsmString storeGetCompleteJs;
		public FsmString storeLineJs;
		public FsmFloat storeTotalHeight;

		/// <summary>
		/// Counters shared by SetCard and OnEnter, reset at the start of each OnEnter.
		/// </summary>
		int totalCount;
		int getCount;
		int completeCount;
		int getCompleteCount;
		int lineCount;

		public override void Reset()
		{
			partition = null;
			line = null;
			parent = null;
			baseOffset=0;
			lineOffset = 0;
			dicJs = "/DB/cardDic/";
			getJs = "/DB/user/cardDic";
			itemType = "characters";

			storeTotalCardJs = null;
			storeGetCardJs = null;
			storeCompleteJs = null;
			storeGetCompleteJs = null;
			storeLineJs = null;
			storeTotalHeight = null;
		}

		/// <summary>
		/// Fills the slots named "0", "1", … of one line with the card keys in array, renames each
		/// slot to its key, and serializes its display data into it. A card listed in getCard hides
		/// its "off" child and counts as collected, and a null getCard leaves every card
		/// uncollected. A line is complete when every card is collected. A complete line then shows
		/// "clear_tag" if its bonus is already claimed, or "button_get" if not. The reward label
		/// shows bonus[0].
		/// </summary>
		void SetCard(Transform line, JSONArray array,JSONArray bonus,JSONArray getCard, bool isBonusComplete)
		{
			int i = -1;
			int length = array.Count;
			// lineCount goes up once per SetCard call, so it counts lines.
			this.lineCount++;
			bool isComplete = true;
			while (++i < length)
			{
				Transform card = line.FindChild(i.ToString());
				string key = array[i].Value;
				card.name = key;
				JSONNode instanceCard = FB2ID2CardDisplay.Key2Card(null,Tables.instance.GetData(itemType.Value+"/"+key).AsObject,false);
				NguiSerialize.Serialize(card, instanceCard,false);
				if (getCard!=null && getCard.FindString(key) != -1)
				{
					this.getCount++;
					card.Find("off").gameObject.SetActive(false);
				}
				else
				{
					isComplete = false;
				}
				this.totalCount++;
			}
			if (isComplete)
			{
				if (isBonusComplete)
				{
					this.getCompleteCount++;
					line.Find("clear_tag").gameObject.SetActive(true);
				}
				else
				{
					line.Find("button_get").gameObject.SetActive(true);
				}
				this.completeCount++;
				
			}
			line.Find("reward/reward_label").GetComponent<UILabel>().text = bonus[0].AsInt.ToString();
			// Here i equals array.Count, so unused slots up to "3" are hidden; two cards hide
			// slots "2" and "3". With four or more cards, nothing is hidden.
			for (; i < 4; i++)
			{
				line.FindChild(i.ToString()).gameObject.SetActive(false);
			}

		}



		public override void OnEnter()
		{
			// The counters are zeroed here because they hold their values between entries to the
			// state.
			this.totalCount = 0;
			this.getCount = 0;
			this.completeCount = 0;
			this.getCompleteCount = 0;
			this.lineCount = 0;

			// The templates are activated so the clones made from them are active.
			this.partition.SetActive(true);
			this.line.SetActive(true);



			Vector3 dicPos = this.partition.transform.localPosition;
			Vector3 linePos = this.line.transform.localPosition;

			JSONClass dicGet = null;
			JSONNode get = JsonPlaymaker.GetJsonFromKey(getJs.Value, Fsm);
			// With no data at getJs, dicGet stays null and every card counts as uncollected.
			if (get != null) { dicGet = get.AsObject; }

			JSONClass playDic = JsonPlaymaker.GetJsonFromKey(dicJs.Value, Fsm).AsObject;
			

			float totalHeight = 0.0f;


			foreach(KeyValuePair<string,JSONNode> group in playDic.Dict)
			{

				Transform newDic = DMScene.InstantiateOnScene(partition).transform;
				newDic.parent = this.parent.transform;
				newDic.localPosition = dicPos;
				newDic.localScale = Vector3.one;

				totalHeight += newDic.GetComponent<BoxCollider>().size.y;


				newDic.FindChild("name").GetComponent<UILabel>().text = Tables.rootJson["str"]["CardDicGroups"][group.Key].Value;
				// Both cursors move by baseOffset once per group and by lineOffset once per line,
				// so they stay in step. With baseOffset -50, lineOffset -100 and two lines, each
				// cursor falls by 250 before the next group.
				dicPos.y += this.baseOffset.Value;


				foreach(KeyValuePair<string, JSONNode> line in group.Value.AsObject.Dict)
				{
					Transform newLine = DMScene.InstantiateOnScene(this.line).transform;
					newLine.parent = this.parent.transform;
					newLine.localPosition = linePos;
					newLine.localScale = Vector3.one;
					totalHeight += newLine.GetComponent<BoxCollider>().size.y;

					// For group "g1" and line "a", the collected cards are read from "g1a" and the
					// claimed flag from "g1aComplete".
					string lineKey = group.Key + line.Key;

					if (dicGet == null)
					{
						SetCard(newLine, line.Value["cards"].AsArray, line.Value["bonus"].AsArray,null,false);
					}
					else
					{
						SetCard(newLine, line.Value["cards"].AsArray, line.Value["bonus"].AsArray, dicGet.ContainsKey(lineKey)?dicGet[lineKey].AsArray:null, dicGet[lineKey+"Complete"].AsBool);
					}



					dicPos.y += this.lineOffset.Value;
					linePos.y += this.lineOffset.Value;

				}
				linePos.y += this.baseOffset.Value;
			}


			// The templates are hidden again so only the clones stay visible.
			this.partition.SetActive(false);
			this.line.SetActive(false);


			JsonPlaymaker.SetStringFromKey(Fsm, storeTotalCardJs.Value, this.totalCount.ToString());
			JsonPlaymaker.SetStringFromKey(Fsm, storeGetCardJs.Value, this.getCount.ToString());
			JsonPlaymaker.SetStringFromKey(Fsm, storeCompleteJs.Value, this.completeCount.ToString());
			JsonPlaymaker.SetStringFromKey(Fsm, storeGetCompleteJs.Value, this.getCompleteCount.ToString());
			JsonPlaymaker.SetStringFromKey(Fsm, storeLineJs.Value, this.lineCount.ToString());

			this.storeTotalHeight.Value = totalHeight;
			Finish();
		}


	}
}
