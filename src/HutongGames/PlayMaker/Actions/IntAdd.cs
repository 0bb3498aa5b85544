/*
 * Adds add to intVariable on entering and, when everyFrame is set, again on every update.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory(ActionCategory.Math)]
	[Tooltip("Adds a value to an Integer Variable.")]
	public class IntAdd : FsmStateAction
	{
		[RequiredField]
		[UIHint(UIHint.Variable)]
		public FsmInt intVariable;

		[RequiredField]
		public FsmInt add;

		public bool everyFrame;

		public override void Reset()
		{
			intVariable = null;
			add = null;
			everyFrame = false;
		}

		public override void OnEnter()
		{
			intVariable.Value += add.Value;
			
			if (!everyFrame)
			{
				Finish();
			}
		}
		
		/// <summary>
		/// With everyFrame set, a value of 5 and add 3 gives 8 on entering, then 11, then 14 on the
		/// following frames.
		/// </summary>
		public override void OnUpdate()
		{
			intVariable.Value += add.Value;
		}
	}
}
