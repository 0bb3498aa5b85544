/*
 * Sets how many seconds the TrailRenderer on the target object keeps its trail, once or every
 * frame; the renderer is found on entry and reused by OnUpdate.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions {
    [ActionCategory(ActionCategory.Particle)]
    [Tooltip("Replay Particle And Animation.")]
    public class SetTrailTime : FsmStateAction {

        [RequiredField]
        public FsmOwnerDefault gameObject;
        [RequiredField]
        public FsmFloat time;
        public bool everyFrame;

        TrailRenderer tr;

        public override void Reset() {
            gameObject = null;
            // Defaults to a one-second trail.
            time = 1;
            everyFrame = false;
        }

        public override void OnEnter() {
            GameObject go = Fsm.GetOwnerDefaultTarget(gameObject);
            if (!go) {
                Finish();
                return;
            }
            tr = go.GetComponent<TrailRenderer>();

            OnUpdate();

            if (!everyFrame)
                Finish();
        }

        public override void OnUpdate() {
            // Applied again each frame in everyFrame mode, so a changing float variable is
            // followed live.
            if (tr)
                tr.time = time.Value;
        }

    }
}
