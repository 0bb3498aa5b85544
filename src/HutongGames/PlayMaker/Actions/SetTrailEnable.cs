/*
 * Turns the TrailRenderer on the target object on or off from enable, which defaults to true, and
 * finishes at once.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions {
    [ActionCategory(ActionCategory.Particle)]
    [Tooltip("Replay Particle And Animation.")]
    public class SetTrailEnable : FsmStateAction {

        [RequiredField]
        public FsmOwnerDefault gameObject;
        [RequiredField]
        public FsmBool enable;

        TrailRenderer tr;

        public override void Reset() {
            gameObject = null;
            enable = true;
        }

        public override void OnEnter() {
            GameObject go = Fsm.GetOwnerDefaultTarget(gameObject);
            if (!go) {
                Finish();
                return;
            }
            // The renderer is looked up again on every entry, so the target may change between
            // visits.
            tr = go.GetComponent<TrailRenderer>();
            if (tr)
                tr.enabled = enable.Value;
            Finish();
        }
    }
}
