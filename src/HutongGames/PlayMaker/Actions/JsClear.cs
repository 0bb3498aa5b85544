/*
 * Removes this FSM's entry from JsonPlaymaker.jsonList on entry and then finishes at once.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("FB2")]
	[Tooltip("Gets the Position of a Game Object and stores it in a Vector3 Variable or each Axis in a Float Variable")]
	public class JsClear : FsmStateAction
	{
		public override void OnEnter()
		{
			JsonPlaymaker.jsonList.Remove(Fsm);
			Finish();
		}
	}
}
