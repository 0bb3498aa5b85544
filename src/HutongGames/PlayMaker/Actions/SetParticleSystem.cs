/*
 * Sets the looping flag of the ParticleSystem on the target object when a loop value is given,
 * then finishes.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions {
    [ActionCategory(ActionCategory.Particle)]
    [Tooltip("Replay Particle And Animation.")]
    public class SetParticleSystem : FsmStateAction {

        [RequiredField]
        [Tooltip("The GameObject to blink on/off.")]
        public FsmOwnerDefault gameObject;
        public FsmBool loop;

        public override void Reset() {
            // loop defaults to None, so the flag is left untouched unless a variable or value is
            // set.
            loop = new FsmBool { UseVariable = true };
            gameObject = null;
        }

        public override void OnEnter() {
            GameObject go = Fsm.GetOwnerDefaultTarget(gameObject);
            if (!go)
            {
                Finish();
                return;
            }

            ParticleSystem particle = go.GetComponent<ParticleSystem>();
            // An object without a ParticleSystem finishes with no change.
            if (!particle)
            {
                Finish();
                return;
            }

            if(!loop.IsNone)
                particle.loop = loop.Value;
            Finish();
        }
    }
}
