/*
 * Writes an integer layer mask into the Camera on the owner or on the chosen object, either once
 * on entry or every frame while the state is active.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions {
    [ActionCategory(ActionCategory.Camera)]
    [Tooltip("Sets Field of View used by the Camera.")]
    public class SetCameraCullingMaskFromValue : FsmStateAction {

        [RequiredField]
        [CheckForComponent(typeof(Camera))]
        public FsmOwnerDefault gameObject;
        [RequiredField]
        public FsmInt cullingMask;
        public bool everyFrame;

        public override void Reset() {
            gameObject = null;
            cullingMask = 0;
            everyFrame = false;
        }

        public override void OnEnter() {
            DoSetCullingMask();

            if (!everyFrame) {
                Finish();
            }
        }

        public override void OnUpdate() {
            DoSetCullingMask();
        }

        void DoSetCullingMask() {
            // The target is resolved on every call, so a changed GameObject variable takes effect
            // on the next frame.
            var go = gameObject.OwnerOption == OwnerDefaultOption.UseOwner ? Owner : gameObject.GameObject.Value;
            if (go == null) {
                return;
            }

            var camera = go.GetComponent<Camera>();
            // An object without a Camera logs an error and is skipped; the action still finishes
            // or keeps running according to everyFrame.
            if (camera == null) {
                LogError("Missing Camera Component!");
                return;
            }
            camera.cullingMask = cullingMask.Value;
        }
    }
}
