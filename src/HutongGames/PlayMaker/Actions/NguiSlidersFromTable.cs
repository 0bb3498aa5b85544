/*
 * Animates an experience bar between two experience totals read from stored data, using a level
 * table to turn totals into levels and fill ratios. At max level the bar is simply filled.
 * Otherwise the bar's TweenProgress plays from the old ratio to the new one. When a level boundary
 * is crossed, it first fills to the end, raises lvUpEvent, then restarts from empty to the new
 * ratio. finishEvent is sent when the last animation ends, after the action itself has already
 * finished.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions{
	[ActionCategory("NGUI")]
	public class NguiSlidersFromTable: FsmStateAction {
		[RequiredField]
		public UIProgressBar progress;
		public UILabel label;
		
		public FsmString fromJs;
		public FsmString toJs;
		public FsmString tableJs;

		public FsmEvent lvUpEvent;
		public FsmEvent finishEvent;
		
		public override void Reset(){
			progress = null;
			label = null;
			fromJs = "/JS/";
			toJs = "/JS/";
			tableJs = "/JS/";
			lvUpEvent = null;
			finishEvent = null;
		}
		
		private TweenProgress value;
		public override void OnEnter(){
            int f = DMData.toInt( JsonPlaymaker.GetStringFromKey( fromJs.Value, Fsm ) );
            int t = DMData.toInt( JsonPlaymaker.GetStringFromKey( toJs.Value, Fsm ) );
            var table = (DMSimpleJSON.JSONClass)JsonPlaymaker.GetJsonFromKey( tableJs.Value, Fsm );

            int fromLv = Tables.GetLv(table, f);
            int toLv = Tables.GetLv(table, t);
			
			//レベル最大時は最大値を表示
			if(fromLv == table.Count){
				progress.value = 1;
				FinishEvent();
				Finish();
				return;
			}
			
			//通常のNGUITween使用 
			value = progress.GetComponent<TweenProgress>();
			
			float from = Tables.GetRemainderRatio(table, f);
			float to = Tables.GetRemainderRatio(table, t);
			progress.value = from;
			
			SetLabel();
			
            // Without a TweenProgress, or with equal totals, the bar just shows the starting ratio
            // and no animation runs.
            if ( value == null || f == t )
            {
                FinishEvent();
                Finish();
				return;
            }
            else if ( fromLv == toLv ) {
				value.from = from;
				value.to = to;
				value.tweenFactor = 0;
				
				if(finishEvent != null)
					EventDelegate.Add(value.onFinished, FinishEvent, true);
				
				value.PlayForward();
			}
			else {
				//LVUPしたらイベント送って再びプレイ
				value.from = 0;
				value.to = 1;
				// With from 0 and to 1, starting the factor at the old ratio resumes the fill
				// where the bar already stands. Only one fill-and-restart cycle runs, however many
				// levels lie between fromLv and toLv.
				value.tweenFactor = from;
				EventDelegate.Add(value.onFinished, () =>{
					Fsm.Event(lvUpEvent);
					
					value.from = 0;
					value.to = to;
                    value.delay = 0;
					value.ResetToBeginning();
					value.tweenFactor = 0;
					value.PlayForward();
				
					if(finishEvent != null)
						EventDelegate.Add(value.onFinished, FinishEvent, true);
					}, true);
				value.PlayForward();
			}
			Finish();
		}
		
        public override void OnUpdate()
        {
            SetLabel();
        }
		
		// "exp / max" of the new total within its level: {"0":100,"1":250} and 180 give "80 / 150";
		// at the top level, as the full bar, the exp past the last threshold over itself.
		private void SetLabel(){
			if(label == null)
				return;
			int t = DMData.toInt( JsonPlaymaker.GetStringFromKey( toJs.Value, Fsm ) );
			var table = (DMSimpleJSON.JSONClass)JsonPlaymaker.GetJsonFromKey( tableJs.Value, Fsm );
			int lv = Tables.GetLv(table, t);
			int start = Tables.GetExp(table, lv);
			var next = Tables.GetExpNode(table, lv);
			label.text = string.Format("{0} / {1}", t - start, next == null ? t - start : next.AsInt - start);
        }
		
		private void FinishEvent(){
			Fsm.Event(finishEvent);
		}
	}
}
