/*
 * On entering, returns the FSM to its previously active state if there is one, logging that
 * state's name, then finishes.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[Tooltip("Immediately return to the previously active state.")]
	[ActionCategory(ActionCategory.StateMachine)]
	public class GotoPreviousState : FsmStateAction
	{
		public override void Reset()
		{
		}

		public override void OnEnter()
		{
			if (Fsm.PreviousActiveState != null)
			{
				Log("Goto Previous State: " + Fsm.PreviousActiveState.Name);
				Fsm.GotoPreviousState();
			}

			Finish();
		}
	}
}
