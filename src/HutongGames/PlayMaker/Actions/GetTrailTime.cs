/*
 * Copies the trail lifetime (TrailRenderer.time) of the owner-default GameObject into a float
 * variable, once on entry or every frame when everyFrame is set.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory(ActionCategory.Input)]
	[Tooltip("Replay Particle And Animation.")]
	public class GetTrailTime : FsmStateAction
	{
        [RequiredField]
		public FsmOwnerDefault gameObject;

        [RequiredField]
        [UIHint(UIHint.Variable)]
        public FsmFloat store;

        public bool everyFrame;

        private TrailRenderer tr;

        public override void Reset()
        {
            gameObject = null;
            store = null;
            everyFrame = false;
        }

        public override void OnEnter()
        {
            GameObject go = Fsm.GetOwnerDefaultTarget(this.gameObject);
            // With no target the action finishes without writing, even when everyFrame is set.
            if (go == null)
            {
                Finish();
                return;
            }
            // The TrailRenderer is looked up once and cached; if the object has none, OnUpdate
            // leaves store unchanged on every frame.
            tr = go.GetComponent<TrailRenderer>();
            OnUpdate();
            if (!everyFrame)
            {
                Finish();
            }
        }
        public override void OnUpdate()
        {
            if (tr != null)
                store.Value = tr.time;
        }
	}
}
