/*
 * Removes one key, resolved from keyJs, from the JSON node found at jsNode, then finishes.
 */
using DMSimpleJSON;

namespace HutongGames.PlayMaker.Actions
{	
	[ActionCategory("FB2")]
	[Tooltip("Gets the Position of a Game Object and stores it in a Vector3 Variable or each Axis in a Float Variable")]
	public class JsDelFromKey : FsmStateAction
	{		
		[RequiredField]
		public FsmString jsNode;
		public FsmString keyJs;
		
		public override void Reset()
		{
			jsNode = (FsmString)"/DB/";
		}
 
		public override void OnEnter()
		{			
			JSONNode node = JsonPlaymaker.GetJsonFromKey(jsNode.Value, Fsm);
			// If no node is found, nothing is removed and the action still finishes.
			if(node != null)
			{
				// The key is resolved first, so it may come from another stored value.
				node.Remove(JsonPlaymaker.GetStringFromKey(keyJs.Value, Fsm));
			}
			Finish();
		}
	}
}
