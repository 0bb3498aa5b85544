/*
 * Rebuilds the JSON object at nodeJs so that it holds only the keys that match the names of
 * gameObject's direct children, in child order, each with its old value. The new object then
 * replaces the original at nodeJs.
 */
using DMSimpleJSON;
using UnityEngine;
using HutongGames.PlayMaker;

namespace HutongGames.PlayMaker.Actions
{
	[Tooltip("Hit Position Judgment. foul/single/homerun")]
	[ActionCategory("FB2/Game")]
	public class FB2_RefreshJsonKey : FsmStateAction
	{

		[RequiredField]
		public FsmGameObject gameObject;
		[RequiredField]
		public FsmString nodeJs;

		public override void Reset()
		{
			gameObject = null;
			nodeJs = null;
		}

		public override void OnEnter()
		{
			JSONClass newJs = new JSONClass();
			JSONClass node = JsonPlaymaker.GetJsonFromKey(nodeJs.Value, Fsm).AsObject;
			foreach (Transform trans in gameObject.Value.transform)
			{
				newJs[trans.name] = node[trans.name];
			}
			JsonPlaymaker.SetJsonFromKey(Fsm, nodeJs.Value, newJs);
			Finish();
		}
	}
}
