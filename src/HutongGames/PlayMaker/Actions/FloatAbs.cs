/*
 * Replaces a float variable with its absolute value when the state is entered, and again on every
 * update when everyFrame is set; otherwise it finishes at once.
 */
using HutongGames.PlayMaker;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory(ActionCategory.Math)]
	[Tooltip("Sets a Float variable to its absolute value.")]
    public class FloatAbs : FsmStateAction
    {
        [RequiredField]
        [UIHint(UIHint.Variable)]
        [Tooltip("The Float variable.")]
        public FsmFloat floatVariable;

        [Tooltip("Repeat every frame. Useful if the Float variable is changing.")]
        public bool everyFrame;

        public override void Reset()
        {
            floatVariable = null;
            everyFrame = false;
        }

        public override void OnEnter()
        {
            DoFloatAbs();

            // With everyFrame set, the action stays running and OnUpdate keeps reapplying
            // Mathf.Abs, so a value that another action sets to -3.5 becomes 3.5 on the next
            // frame.
            if (!everyFrame)
            {
                Finish();
            }
        }

        public override void OnUpdate()
        {
            DoFloatAbs();
        }

        void DoFloatAbs()
        {
            floatVariable.Value = Mathf.Abs(floatVariable.Value);
        }
    }
}
