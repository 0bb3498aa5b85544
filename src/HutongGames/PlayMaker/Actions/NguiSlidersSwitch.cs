/*
 * Drives a row of segment sliders from one TweenValue. Each whole unit of the tweened value fills
 * one slider and shows its paired max widget, and the fractional part partly fills the next
 * slider. OnEnter starts the tween from the previous target to a new target read from stored data,
 * and registers ValueUpdate as its callback. ValueUpdate keeps sliders and widgets in step and
 * sends finishEvent once the value reaches the target.
 */
using HutongGames.PlayMaker;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("NGUI")]
    public class NguiSlidersSwitch : FsmStateAction
    {
        [RequiredField]
        public TweenValue value;

        public FsmString jsTo;

        [RequiredField, CompoundArray("SliderLists", "UISlider", "Max Widget")]
        public FsmGameObject[] sliders;

        public FsmGameObject[] maxWidget;

        public FsmEvent finishEvent;
        private UISlider[] uiSliders;
        private int oldTo;

        public override void Reset()
        {
            this.jsTo = "/JS/";
            this.value = null;
            this.sliders = null;
            this.maxWidget = null;
            this.finishEvent = null;
        }

        public override void OnEnter()
        {
            this.uiSliders = new UISlider[this.sliders.Length];
            for (int i = 0; i < this.sliders.Length; i++)
            {
                this.uiSliders[i] = this.sliders[i].Value.GetComponent<UISlider>();
            }
            // oldTo starts at the whole part of the previous target, so widgets are only rebuilt
            // once the tweened value crosses a unit boundary.
            this.oldTo = (int)this.value.to;
            this.value.from = this.value.to;
            this.value.to = DMData.toFloat(JsonPlaymaker.GetStringFromKey(this.jsTo.Value, base.Fsm) );
            this.value.ResetToBeginning();
            this.value.PlayForward();
            this.value.callbackObject = new DMDelagate.Callback(this.ValueUpdate);
            base.Finish();
        }

        private void ValueUpdate()
        {
            // Example with four widgets and a value of 2.3: num is 2, so widgets 0 and 1 show with
            // full sliders, slider 2 gets 0.3 and slider 3 is emptied.
            int num = Mathf.Clamp((int)this.value.thisVlaue, 0, this.maxWidget.Length);
            if (num != this.oldTo)
            {
                this.MaxWidgetActive(num);
            }
            if (num < this.maxWidget.Length)
            {
                this.uiSliders[num].value = this.value.thisVlaue - num;
            }
            this.oldTo = num;
            if (this.value.to == this.value.thisVlaue && this.finishEvent != null)
            {
                base.Fsm.Event(this.finishEvent);
            }
        }

        private void MaxWidgetActive(int activeCount)
        {
            for (int i = 0; i < activeCount; i++)
            {
                this.uiSliders[i].value = 1f;
                if (this.maxWidget[i].IsNone || this.maxWidget[i].Value == null)
                {
                    continue;
                }
                this.maxWidget[i].Value.SetActive(true);
            }
            for (int i = activeCount; i < this.maxWidget.Length; i++)
            {
                // The slider at activeCount is left alone because ValueUpdate sets its fractional
                // fill right after this call.
                if (i != activeCount)
                {
                    this.uiSliders[i].value = 0f;
                }
                if (this.maxWidget[i].IsNone || this.maxWidget[i].Value == null)
                {
                    continue;
                }
                this.maxWidget[i].Value.SetActive(false);
            }
        }
    }
}
