/*
 * Maps a world point seen by one camera to the matching point for another camera: the point is
 * projected into the first camera's viewport (x and y from 0 to 1, z as depth), then turned back
 * into a world point through the second camera, and the result is stored.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions {
	[ActionCategory(ActionCategory.Camera)]
	[Tooltip("Sets Field of View used by the Camera.")]
	public class WorldToViewportToWorld : FsmStateAction {
		
		[RequiredField]
		[CheckForComponent(typeof(Camera))]
		public FsmOwnerDefault cameraToViewport;
		[RequiredField]
		[CheckForComponent(typeof(Camera))]
		public FsmOwnerDefault cameraToWrold;
		[RequiredField]
		public FsmVector3 value;
		/// <summary>
		/// setViewPortZ replaces the viewport depth before the second camera converts it back; setZ
		/// replaces the world z of the result.
		/// </summary>
		public FsmFloat setViewPortZ;
		public FsmFloat setZ;
		[RequiredField]
		[UIHint(UIHint.Variable)]
		public FsmVector3 store;
		public bool everyFrame;

		Camera toViewport;
		Camera toWorld;

		public override void Reset() {
			// setZ defaults to 0 rather than None, so the stored z is 0 unless changed;
			// setViewPortZ defaults to None, so the first camera's depth is kept.
			setZ = 0;
			setViewPortZ = new FsmFloat { UseVariable = true };
			cameraToViewport = null;
			cameraToWrold = null;
			store = null;
			everyFrame = false;
		}
		
		public override void OnEnter () {
			// Both cameras are found once on entry and reused by every OnUpdate call.
			GameObject goViewport = Fsm.GetOwnerDefaultTarget (cameraToViewport);
			GameObject goWorld = Fsm.GetOwnerDefaultTarget (cameraToWrold);
			toViewport = goViewport == null ? null : goViewport.GetComponent<Camera> ();
			toWorld = goWorld == null ? null : goWorld.GetComponent<Camera> ();
			DoWorldToViewportToWorld();
			
			if (!everyFrame) {
				Finish();
			}
		}
		
		public override void OnUpdate() {
			DoWorldToViewportToWorld();
		}
		
		void DoWorldToViewportToWorld() {
			// Nothing is stored while either camera is missing.
			if (toViewport == null || toWorld == null	)
				return;
			Vector3 _viewPoint = toViewport.WorldToViewportPoint (value.Value);
			if(!setViewPortZ.IsNone)
				_viewPoint.z = setViewPortZ.Value;
			Vector3 _worldPoint = toWorld.ViewportToWorldPoint (_viewPoint);
			if(!setZ.IsNone)
				_worldPoint.z = setZ.Value;
			store.Value = _worldPoint;
		}
	}
}
