/*
 * Removes from the node at jsNode every key listed in the JSON array at arrayJs, then finishes.
 */
using DMSimpleJSON;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("FB2")]
	[Tooltip("Gets the Position of a Game Object and stores it in a Vector3 Variable or each Axis in a Float Variable")]
	public class JsDelFromKeyArray : FsmStateAction
	{		
		[RequiredField]
		public FsmString jsNode;
		public FsmString arrayJs;
		
		public override void Reset()
		{
			jsNode = (FsmString)"/DB/";
			arrayJs = null;
		}
 
		public override void OnEnter()
		{
			JSONNode node = JsonPlaymaker.GetJsonFromKey(jsNode.Value, Fsm);
			JSONNode array = JsonPlaymaker.GetJsonFromKey(arrayJs.Value, Fsm);
			// Each element's Value is used as a key name. For example, ["a","b"] removes keys "a"
			// and "b" from the node.
			foreach(JSONNode del in array.Childs)
			{
				node.Remove(del.Value);
			}
			Finish();
		}
	}
}
