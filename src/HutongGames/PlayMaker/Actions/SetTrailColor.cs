/*
 * Sets the colour of the TrailRenderer's material on the target object, once or every frame; the
 * renderer is found once on entry and reused by OnUpdate.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions {
    [ActionCategory(ActionCategory.Particle)]
    [Tooltip("Replay Particle And Animation.")]
    public class SetTrailColor : FsmStateAction {

        [RequiredField]
        public FsmOwnerDefault gameObject;
        [RequiredField]
        public FsmColor color;
        public bool everyFrame;

        TrailRenderer tr;

        public override void Reset() {
            gameObject = null;
            color = Color.white;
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
            // Going through material rather than sharedMaterial gives this renderer its own
            // material copy, so other trails sharing the material keep their colour.
            if (tr)
                tr.material.color = color.Value;
        }
    }
}
