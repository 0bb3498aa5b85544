/*
 * Checks whether a JSON object's keys match the names of a GameObject's direct children and raises
 * equal or notEqual. It runs once or every frame.
 */
using UnityEngine;
using DMSimpleJSON;
using System;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("FB2")]
	[Tooltip("Sends Events based on the comparison of JS and GameObject Name Array.")]
	public class JsCompareObjectChildren : FsmStateAction
	{
		[RequiredField]
		public FsmString jsParent;
		[RequiredField]
		public FsmGameObject goParent;
		
		[Tooltip("Event sent if JS Array equals Object Array")]
		public FsmEvent equal;
		
		[Tooltip("Event sent if JS Array not equals Object Array")]
		public FsmEvent notEqual;
		
		public bool everyFrame;
		
		public override void Reset()
		{
			jsParent = (FsmString)"/DB/";
			goParent = null;
			equal = null;
			notEqual = null;

			everyFrame = false;
		}
 
		public override void OnEnter()
		{
			DoCompare();
			
			if (!everyFrame)
			{
				Finish();
			}
		}

		public override void OnUpdate()
		{
			DoCompare();
		}
		
		private void DoCompare()
		{
			// A node that is missing, or that is an array rather than an object, yields null here
			// and leads to notEqual.
			JSONClass jsNode = JsonPlaymaker.GetJsonFromKey(jsParent.Value, Fsm) as JSONClass;
			Transform parent = goParent.Value.transform;

			int ChildCount = parent.childCount;
			
			// A differing count fails before any name is checked. For example, 3 keys against 4
			// children raises notEqual.
			if(jsNode == null || jsNode.Count != ChildCount)
			{
				Fsm.Event(notEqual);
				return;
			}
			
			string childName = string.Empty;
			for(int i = 0 ; i < ChildCount ; ++i)
			{
				childName = parent.GetChild(i).name;
				// Each child name is passed through GetStringFromKey before the lookup, so a name
				// can itself resolve to the key that is looked up.
				bool contains = jsNode.ContainsKey(JsonPlaymaker.GetStringFromKey(childName, Fsm));
				// The first missing name ends the check. Two children that resolve to the same key
				// both pass, because only membership is tested.
				if(!contains)
				{
					Fsm.Event(notEqual);
					return;
				}
			}
			
			Fsm.Event(equal);
		}

		public override string ErrorCheck() { return string.Empty; }		
	}
}
