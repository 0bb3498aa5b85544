/*
 * Shows an experience value against its maximum. Both numbers are read as strings from stored data
 * keys, written to the optional label as "exp / max", and their ratio is set on the progress bar.
 * For 30 and 120 the label reads "30 / 120" and the bar is 0.25.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions{
	[ActionCategory("NGUI")]
	public class NguiSlidersFromExp: FsmStateAction {
		[RequiredField]
		public UIProgressBar progress;
		public UILabel label;
		public FsmString expJs;
		public FsmString maxJs;
		
		public override void Reset(){
			progress = null;
			label = null;
			expJs = "/JS/";
			maxJs = "/JS/";
		}

		public override void OnEnter(){
            float expFloat = DMData.toFloat(JsonPlaymaker.GetStringFromKey(expJs.Value, Fsm));
            float maxFloat = DMData.toFloat(JsonPlaymaker.GetStringFromKey(maxJs.Value, Fsm));

			if(label != null)
                label.text = string.Format("{0} / {1}", expFloat, maxFloat );
			

			progress.value = expFloat/maxFloat;
			
			Finish();
		}
	}
}
