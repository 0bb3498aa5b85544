/*
 * Deletes the node at jsValue through JsonPlaymaker.RemoveFromKey when deleteJs resolves to true,
 * then finishes.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("FB2")]
	[Tooltip("Gets the Position of a Game Object and stores it in a Vector3 Variable or each Axis in a Float Variable")]
	public class JsDel : FsmStateAction
	{
		[RequiredField]
		public FsmString jsValue;
		public FsmString deleteJs;
		
		public override void Reset()
		{
			jsValue = (FsmString)"/DB/";
			deleteJs = (FsmString)"true";
		}
		
		public override void OnEnter()
		{
			// The flag is resolved and converted by DMData.toBool; Reset sets it to the literal
			// "true", so deletion happens by default.
			if(DMData.toBool(JsonPlaymaker.GetStringFromKey(deleteJs.Value, Fsm)))
			{
				JsonPlaymaker.RemoveFromKey(jsValue.Value, Fsm);
			}
			
			Finish();
		}
	}
}
