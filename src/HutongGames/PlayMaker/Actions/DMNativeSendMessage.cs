/*
 * Calls SendMessage on the native object, using method as the message name, passes the string
 * resolved from valueJs when it is set, and finishes at once.
 */
using UnityEngine;
using HutongGames.PlayMaker;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("FB2/DM")]
	public class DMNativeSendMessage : FsmStateAction
	{
		public FsmString method;
		public FsmString valueJs;

		public override void Reset()
		{
			method = string.Empty;
			valueJs = new FsmString { UseVariable = true };
		}

		public override void OnEnter()
		{
			if (valueJs.IsNone)
			{
				// DontRequireReceiver keeps an unknown message name from logging an error.
				FB2Native.native.SendMessage(method.Value, SendMessageOptions.DontRequireReceiver);
			}
			else
			{ 
				FB2Native.native.SendMessage(method.Value, JsonPlaymaker.GetStringFromKey(valueJs.Value, Fsm), SendMessageOptions.DontRequireReceiver);
			}
			
			Finish();
		}
	}
}
