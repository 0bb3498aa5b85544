/*
 * Starts one NGUI tween on the target object, chosen by component type name and tween group, with
 * optional reset, direction, start factor and immediate sampling. Without waiting, the action
 * finishes at once. With waitFinish or waitFinishEvent, it registers a one-shot onFinished
 * delegate that sets IsFinish; OnUpdate then sends the event and finishes. setEndToFrom also makes
 * that delegate move the tween's start to its final value.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions{
	[HutongGames.PlayMaker.ActionCategory("NGUI")]
	[Tooltip("Store Type : Float,Int,Vector2,Vector3")]
	public class NguiTweenPlay: FsmStateAction {
        [Tooltip("The GameObject to activate/deactivate.")]
        [RequiredField]
        public FsmOwnerDefault gameObject;
        [RequiredField]
        [UIHint(HutongGames.PlayMaker.UIHint.Behaviour)]
		public FsmString behaviour;
		public FsmInt tweenGroup;	//アニメ再生条件に使用する
		public FsmBool playReverse;
		public FsmBool resetToBeginning;
		
		[HasFloatSlider(0f, 1f)]
		public FsmFloat setFactor;
		public FsmBool setCurrentValueToStart;
		public FsmBool setEndToFrom;
		
		public FsmBool waitFinish;	//終了まで待機する
		public FsmEvent waitFinishEvent;	//終了した際に実行するイベント
		
		private bool IsFinish = false;
		
		public override void Reset(){
			tweenGroup = 0;
			setCurrentValueToStart = false;
			setFactor = new FsmFloat(){UseVariable = true};
			behaviour = null;
			gameObject = null;
			playReverse = false;
			resetToBeginning = true;
			setEndToFrom = false;
			waitFinishEvent = null;
			waitFinish = false;
		}
		
		public override void OnEnter(){
			IsFinish = false;
			
            GameObject targetObj = Fsm.GetOwnerDefaultTarget(gameObject);
            if(targetObj == null){
                Finish();
                return;
            }
            
            // The type is resolved from its name at run time, and only the first component of that
            // type in the matching group is used.
            var type = System.Type.GetType(behaviour.Value);
			var tws = targetObj.GetComponents(type);
			
			UITweener tw = null;
			foreach(var t in tws){
				if(tweenGroup.Value != (t as UITweener).tweenGroup)
					continue;
				
				tw = t as UITweener;
				break;
			}
			
			if( tw == null ){
				Finish();
				return;
			}
				
			if( resetToBeginning.Value )
				tw.ResetToBeginning();
			
			//すべてのイベント系が設定されていて踏んでいたらFSMが重くなる
			//このアクション単体ではワンタイムアクションにして使用する
			if( setEndToFrom.Value || waitFinishEvent != null || waitFinish.Value )
			{
				var ed_finish = new EventDelegate(() => {
					if(setEndToFrom.Value)
						tw.SetStartToCurrentValue();
						
					IsFinish = true;
				});
				EventDelegate.Add( tw.onFinished, ed_finish, true );
			}

			// The factor is set after the reset, so a factor of 0.5 starts the tween half way
			// instead of at the beginning.
			if( !setFactor.IsNone )
				tw.tweenFactor = setFactor.Value;
				
			tw.Play( !playReverse.Value );

			// Sampling right after Play shows the value at the current factor immediately, rather
			// than on the tween's next update.
			if( setCurrentValueToStart.Value )
				tw.Sample( tw.tweenFactor, false);
			
			if( !waitFinish.Value && waitFinishEvent == null )
				Finish();
		}
		
		public override void OnUpdate(){
			if(IsFinish)
			{
				if(waitFinishEvent != null)
					Fsm.Event(waitFinishEvent);

				if(waitFinish.Value)
					Finish();
			}
		}
	}
}
