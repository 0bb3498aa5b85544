/*
 * Configures the rotation tweens on a target object but does not start them. Each TweenRotation
 * whose group matches tweenGroup gets its start angle from `from`. Its end angle comes from `to`,
 * either taken as is or added to or subtracted from the tween's start. Only the object itself is
 * scanned unless includeChildren is set.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions{
	[ActionCategory("NGUI")]
	[Tooltip("Store Type : Float,Int,Vector2,Vector3")]
	public class NguiSetTweenRotation: FsmStateAction {

		[RequiredField]
		[Tooltip("The GameObject on which there is one or more NGUI tween.")]
		public FsmOwnerDefault tweenTarget;
		[Tooltip("If there are multiple tweens, you can choose which ones get activated by changing their group. Default is 0")]
		public FsmInt tweenGroup;
		public FsmVector3 from;
		public Operation operation;
		public FsmVector3 to;

		[Tooltip("Whether the tweens on the child game objects will be considered.")]
		public FsmBool includeChildren;

		public enum Operation
		{
			None,
			Add,
			Subtract
		}
		
		public override void Reset(){
			operation = Operation.None;
            tweenTarget = null;
            tweenGroup = null;
            includeChildren = false;
            // Both vectors default to variable mode with nothing bound, so IsNone stays true and
            // that end of each tween is left as it was.
            from = new FsmVector3(){UseVariable=true};
			to = new FsmVector3(){UseVariable=true};
		}
		
		public override void OnEnter(){
            GameObject targetObj = Fsm.GetOwnerDefaultTarget(tweenTarget);
            if(targetObj == null)
                return;
			
			PlayTweeners(targetObj);
			Finish();
		}

		public void PlayTweeners(GameObject _tweenTarget){
			TweenRotation[] tweens = includeChildren.Value
				? _tweenTarget.GetComponentsInChildren<TweenRotation>()
					: _tweenTarget.GetComponents<TweenRotation>();
			foreach( var tween in tweens ){
				if(tween.tweenGroup != tweenGroup.Value)
					continue;
				
				if(!from.IsNone)
					tween.from = from.Value;
				
				if(!to.IsNone){
					switch (operation) {
					case Operation.None:    tween.to = to.Value; break;
					// Add and Subtract use tween.from after it may just have been overwritten:
					// from (0,0,90) with to (0,0,45) gives an end of (0,0,135) for Add and
					// (0,0,45) for Subtract.
					case Operation.Add:		tween.to = tween.from + to.Value; break;
					case Operation.Subtract:tween.to = tween.from - to.Value; break;
					}
				}
			}
		}
	}
}
