/*
 * Copies the current thisVlaue of a TweenValue component into a JSON key as text and into a float
 * variable, once or every frame.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions {  
    [ActionCategory("NGUI")]
    public class NguiTweenValue : FsmStateAction {

        [RequiredField]
        public TweenValue twValue;
        public FsmString storeJs;
        [UIHint(UIHint.Variable)]
        public FsmFloat store;
        
        public bool everyFrame;

        public override void Reset()
        {
            twValue = null;
            storeJs = new FsmString { UseVariable = true };
            store = null;
            everyFrame = false;
        }

        /// <summary>
        /// Runs the copy at once; with everyFrame the action stays active and OnUpdate repeats it
        /// each frame.
        /// </summary>
        public override void OnEnter()
        {
            OnUpdate();
            if (!everyFrame)
                Finish();
        }

        public override void OnUpdate() {
            // Each target is skipped when it is None, so either one or both can be filled.
            if (!storeJs.IsNone)
                JsonPlaymaker.SetStringFromKey(Fsm, storeJs.Value, twValue.thisVlaue.ToString());
            if (!store.IsNone)
                store.Value = twValue.thisVlaue;
        }
    }
}
