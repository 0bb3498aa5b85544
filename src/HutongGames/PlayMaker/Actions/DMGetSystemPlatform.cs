/*
 * Writes the fixed string "android" into store and finishes at once, whatever device is running.
 */
using UnityEngine;


namespace HutongGames.PlayMaker.Actions
{

	[ActionCategory("FB2/DM")]
	public class DMGetSystemPlatform : FsmStateAction
	{
		[UIHint(UIHint.Variable)]
		[Tooltip("android,ios 등등을 알아온다.")]
		[RequiredField]
		public FsmString store;

		public override void Reset()
		{
			store = null;
		}

		public override void OnEnter()
		{
			store.Value = "android";
			Finish();
		}
	}



}
