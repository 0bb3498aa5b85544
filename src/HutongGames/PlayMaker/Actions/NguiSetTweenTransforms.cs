/*
 * Points the transform tweens of a target object at new start and end objects. Every
 * TweenTransform and TweenTransformCamera in the chosen group gets the transforms of `from` and
 * `to`. Both component types are handled by identical loops that share the same group filter and
 * includeChildren choice.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions{
	[ActionCategory("NGUI")]
	[Tooltip("Store Type : Float,Int,Vector2,Vector3")]
	public class NguiSetTweenTransforms: FsmStateAction {

		[RequiredField]
		[Tooltip("The GameObject on which there is one or more NGUI tween.")]
		public FsmOwnerDefault tweenTarget;
		[Tooltip("If there are multiple tweens, you can choose which ones get activated by changing their group. Default is 0")]
		public FsmInt tweenGroup;
		public FsmGameObject from;
		[RequiredField]
		public FsmGameObject to;

		[Tooltip("Whether the tweens on the child game objects will be considered.")]
		public FsmBool includeChildren;
		
		public override void Reset(){
			tweenTarget = null;
			tweenGroup = null;
			includeChildren = false;
			from = null;
			to = null;
		}
		
		public override void OnEnter(){
            GameObject targetObj = Fsm.GetOwnerDefaultTarget(tweenTarget);
            if(targetObj == null)
                return;
			
			PlayTweeners(targetObj);
			Finish();
		}

		public void PlayTweeners(GameObject _tweenTarget){
			// `from` is optional: an empty variable gives a null start transform, which is copied
			// into each tween as is.
			Transform f = (from.Value != null) ? from.Value.transform : null;
			Transform t = to.Value.transform;
			
			TweenTransform[] tweens = includeChildren.Value? _tweenTarget.GetComponentsInChildren<TweenTransform>() : _tweenTarget.GetComponents<TweenTransform>();
			foreach( var tween in tweens )
			{
				if(tween.tweenGroup != tweenGroup.Value)
					continue;
				
				tween.from = f;
				tween.to = t;
			}

			// Camera tweens are filtered and assigned the same way, so one action retargets both
			// kinds in a group together.
			TweenTransformCamera[] tweenCameras = includeChildren.Value? _tweenTarget.GetComponentsInChildren<TweenTransformCamera>() : _tweenTarget.GetComponents<TweenTransformCamera>();
			foreach( var tween in tweenCameras)
			{
				if(tween.tweenGroup != tweenGroup.Value)
					continue;
				
				tween.from = f;
				tween.to = t;
			}
		}
	}
}
