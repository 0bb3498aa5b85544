/*
 * Tests whether the JSON object at jsNode contains a resolved key, stores the outcome as text
 * under storeJs, and raises isFind or isNotFind. It runs once, and OnExit removes the FSM's
 * jsonList entry.
 */
using UnityEngine;
using DMSimpleJSON;
using System.Collections.Generic;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("FB2")]
	[Tooltip("Gets the Position of a Game Object and stores it in a Vector3 Variable or each Axis in a Float Variable")]
	public class JsFindKey : FsmStateAction
	{
		[RequiredField]
		public FsmString jsNode;

		public FsmString valueJs;

		public FsmString storeJs;

		public FsmEvent isFind;
		public FsmEvent isNotFind;

		public override void Reset()
		{
			jsNode = (FsmString)"/DB/";
			valueJs = (FsmString)"/JS/";
			isFind = null;
			isNotFind = null;
		}
 
		public override void OnEnter()
		{
			JSONClass node = JsonPlaymaker.GetJsonFromKey(jsNode.Value, Fsm) as JSONClass;
			
			// A missing node, or one that is not an object, raises isNotFind without writing
			// storeJs.
			if(node == null)
			{
				Fsm.Event(isNotFind);
				Finish();
				return;
			}
			
			bool isFindKey = node.ContainsKey(JsonPlaymaker.GetStringFromKey(valueJs.Value, Fsm));
			// bool.ToString writes "True" or "False", with a capital first letter.
			JsonPlaymaker.SetStringFromKey(Fsm, storeJs.Value,isFindKey.ToString());
			Fsm.Event(isFindKey ? isFind : isNotFind);
			
			Finish();
		}
		
		public override void OnExit()
		{
			JsonPlaymaker.jsonList.Remove(Fsm);
		}
	}
}
