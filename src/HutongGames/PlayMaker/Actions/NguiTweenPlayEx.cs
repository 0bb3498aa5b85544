/*
 * Finds one tween component on the target object, optionally loads its start, end, duration and
 * delay from JSON keys, then plays it forward or backward. The chosen component is the first one
 * of the named type whose tween group equals tweenGroup. Start and end values are read by tween
 * type: plain numbers for progress, fill-amount and alpha tweens, vectors for position, rotation
 * and scale, and colours for colour tweens. When the tween ends, a callback can send endEvent and
 * set a flag that OnUpdate turns into waitFinishEvent; without waitFinishEvent the action finishes
 * as soon as play starts.
 */
using UnityEngine;
using System;

namespace HutongGames.PlayMaker.Actions {  
    [ActionCategory("NGUI")]
    [Tooltip("Store Type : Float,Int,Vector2,Vector3")]
    public class NguiTweenPlayEx : FsmStateAction {

        [Tooltip("The GameObject to activate/deactivate.")]
        [RequiredField]
        public FsmOwnerDefault gameObject;

        [RequiredField]
        [UIHint(UIHint.BehaviourName)]
        public FsmString behaviour;
        /// <summary>
        /// Only a component whose tweenGroup equals this value is chosen, so several tweens of the
        /// same type on one object can be told apart.
        /// </summary>
        public FsmInt tweenGroup;

        public FsmBool playReverse;
        public FsmBool setStartToCurrentValue;
        public FsmBool setEndToCurrentValue;

        public FsmBool resetToBeginning;
        /// <summary>
        /// Key whose stored text is parsed as the delay in seconds; text that does not parse as a
        /// float leaves the component's own delay.
        /// </summary>
        public FsmString setTweenDelay;


        /// <summary>
        /// An empty or None key leaves that value as it is set on the component.
        /// </summary>
        public FsmString fromJs;
        public FsmString toJs;
        public FsmString durationJs;
        [HasFloatSlider(0, 1)]
        public FsmFloat setFactor;

        /// <summary>
        /// After play starts, samples the tween at its current factor so the object shows that
        /// state at once rather than on the next tween update.
        /// </summary>
        public FsmBool setCurrentValueToStart;
        /// <summary>
        /// When the tween ends, its current value is stored as its new start value.
        /// </summary>
        public FsmBool setEndToFrom;
        
        [Tooltip("Where to send the event.")]
        public FsmEventTarget endEventTarget;
        [Tooltip("The event to send. NOTE: Events must be marked Global to send between FSMs.")]
        public FsmString endEvent;
        
        /// <summary>
        /// When set, the action stays active after play and sends this event from OnUpdate once the
        /// tween has ended.
        /// </summary>
        public FsmEvent waitFinishEvent;
        /// <summary>
        /// Set by the finish callback and read by OnUpdate; cleared on every entry because the
        /// field keeps its value between visits to the state.
        /// </summary>
        bool IsFinish = false;

        public override void Reset()
        {
            setCurrentValueToStart = false;
            // setFactor and setTweenDelay default to None, so they are skipped unless a variable
            // is bound.
            setFactor = new FsmFloat { UseVariable = true };

            tweenGroup = 0;
            behaviour = null;
            gameObject = null;
            playReverse = false;
            setEndToFrom = false;
            endEventTarget = null;
            endEvent = null;
            setStartToCurrentValue = false;
            setEndToCurrentValue = false;
            resetToBeginning = true;

            fromJs = null;
            toJs = null;
            durationJs = null;

            waitFinishEvent = null;
            setTweenDelay = new FsmString { UseVariable = true };
        }

        public override void OnEnter()
        {
            IsFinish = false;
            GameObject go = Fsm.GetOwnerDefaultTarget(gameObject);
            if (go == null)
            {
                Finish();
                return;
            }
            UITweener tw = null;
            // Type.GetType resolves the type name held in behaviour; matching components are
            // scanned in order and the first one in the right group wins.
            foreach (var item in go.GetComponents(Type.GetType(behaviour.Value)))
            {
                if (tweenGroup.Value != (item as UITweener).tweenGroup)
                    continue;
                tw = item as UITweener;
                break;
            }

            // With no matching tween the action finishes at once, so waitFinishEvent is never
            // sent.
            if (tw == null)
            {
                Finish();
                return;
            }

            // The current values are captured before the JSON values are applied, so any from or
            // to key below overrides what was captured.
            if (setStartToCurrentValue.Value)
                tw.SetStartToCurrentValue();

            if (setEndToCurrentValue.Value)
                tw.SetEndToCurrentValue();
                
            // The type is compared exactly: a subclass of one of these tweens gets no JSON start
            // or end values, only delay and duration.
            Type type = tw.GetType();
            if (type == typeof(TweenProgress))
            {
                var _tw = tw as TweenProgress;
                if(!fromJs.IsNone && !string.IsNullOrEmpty(fromJs.Value))
                    _tw.from = DMData.toFloat(JsonPlaymaker.GetStringFromKey(fromJs.Value, Fsm));

                if (!toJs.IsNone && !string.IsNullOrEmpty(toJs.Value))
                    _tw.to = DMData.toFloat(JsonPlaymaker.GetStringFromKey(toJs.Value, Fsm));
            }
            else if (type == typeof(TweenSpritFillAmount))
            {
                var _tw = tw as TweenSpritFillAmount;
                if(!fromJs.IsNone && !string.IsNullOrEmpty(fromJs.Value))
                    _tw.from = DMData.toFloat(JsonPlaymaker.GetStringFromKey(fromJs.Value, Fsm));

                if (!toJs.IsNone && !string.IsNullOrEmpty(toJs.Value))
                    _tw.to = DMData.toFloat(JsonPlaymaker.GetStringFromKey(toJs.Value, Fsm));
            }
            else if (type == typeof(TweenAlpha))
            {
                var _tw = tw as TweenAlpha;
                if(!fromJs.IsNone && !string.IsNullOrEmpty(fromJs.Value))
                    _tw.from = DMData.toFloat(JsonPlaymaker.GetStringFromKey(fromJs.Value, Fsm));

                if (!toJs.IsNone && !string.IsNullOrEmpty(toJs.Value))
                    _tw.to = DMData.toFloat(JsonPlaymaker.GetStringFromKey(toJs.Value, Fsm));
            }
            else if (type == typeof(TweenPosition))
            {
                var _tw = tw as TweenPosition;
                if(!fromJs.IsNone && !string.IsNullOrEmpty(fromJs.Value))
                    _tw.from = DMData.Json2Vector3(JsonPlaymaker.GetJsonFromKey(fromJs.Value, Fsm));

                if (!toJs.IsNone && !string.IsNullOrEmpty(toJs.Value))
                    _tw.to = DMData.Json2Vector3(JsonPlaymaker.GetJsonFromKey(toJs.Value, Fsm));
            }
            else if (type == typeof(TweenRotation))
            {
                var _tw = tw as TweenRotation;
                if(!fromJs.IsNone && !string.IsNullOrEmpty(fromJs.Value))
                    _tw.from = DMData.Json2Vector3(JsonPlaymaker.GetJsonFromKey(fromJs.Value, Fsm));

                if (!toJs.IsNone && !string.IsNullOrEmpty(toJs.Value))
                    _tw.to = DMData.Json2Vector3(JsonPlaymaker.GetJsonFromKey(toJs.Value, Fsm));
            }
            else if (type == typeof(TweenScale))
            {
                var _tw = tw as TweenScale;

                if(!fromJs.IsNone && !string.IsNullOrEmpty(fromJs.Value))
                    _tw.from = DMData.Json2Vector3(JsonPlaymaker.GetJsonFromKey(fromJs.Value, Fsm));

                if (!toJs.IsNone && !string.IsNullOrEmpty(toJs.Value))
                    _tw.to = DMData.Json2Vector3(JsonPlaymaker.GetJsonFromKey(toJs.Value, Fsm));
            }
            else if (type == typeof(TweenColor))
            {
                var _tw = tw as TweenColor;
                if(!fromJs.IsNone && !string.IsNullOrEmpty(fromJs.Value))
                    _tw.from = DMData.Json2Color(JsonPlaymaker.GetJsonFromKey(fromJs.Value, Fsm));

                if (!toJs.IsNone && !string.IsNullOrEmpty(toJs.Value))
                    _tw.to = DMData.Json2Color(JsonPlaymaker.GetJsonFromKey(toJs.Value, Fsm));
            }


            float value;
            // Example: stored text "0.5" sets a 0.5 second delay; "abc" fails to parse and leaves
            // the delay unchanged.
            if (!setTweenDelay.IsNone && float.TryParse(JsonPlaymaker.GetStringFromKey(setTweenDelay.Value, Fsm), out value))
            {
                tw.delay = value;
            }

            if (!durationJs.IsNone && !string.IsNullOrEmpty(durationJs.Value))
            {
                tw.duration = DMData.toFloat(JsonPlaymaker.GetJsonFromKey(durationJs.Value, Fsm));
            }

            // Resetting before Play makes the tween run again from its beginning instead of
            // continuing from where it stopped.
            if (resetToBeginning.Value)
                tw.ResetToBeginning();
            

            // With endEvent the callback also sends that event to endEventTarget; it is added to
            // onFinished with the one-shot flag, so it runs once.
            if (endEvent != null && !string.IsNullOrEmpty(endEvent.Value))
            {
                EventDelegate t = new EventDelegate(()=>{
                    if (setEndToFrom.Value)
                    {
                        tw.SetStartToCurrentValue();
                    }
                    IsFinish = true;
                    Fsm.Event(endEventTarget, endEvent.Value);
                });
                EventDelegate.Add(tw.onFinished, t, true);
            }
            else if (setEndToFrom.Value || waitFinishEvent != null)
            {
                EventDelegate t = new EventDelegate(() => {
                    if (setEndToFrom.Value)
                    {
                        tw.SetStartToCurrentValue();
                    }
                    IsFinish = true;
                });
                EventDelegate.Add(tw.onFinished, t, true);
            }

            // The factor is set before Play so playback resumes from that point; for example 0.5
            // starts halfway through.
            if (!setFactor.IsNone)
                tw.tweenFactor = setFactor.Value;

            // Play(true) runs forward, so playReverse true passes false and runs the tween
            // backward.
            tw.Play (!playReverse.Value);

            if (setCurrentValueToStart.Value)
                tw.Sample(tw.tweenFactor, false);

            // Finish only when nothing waits for the end; otherwise the action stays active and
            // OnUpdate keeps polling.
            if(waitFinishEvent == null)
                Finish();
        }

        /// <summary>
        /// Polled every frame; sends waitFinishEvent once the finish callback has set IsFinish.
        /// </summary>
        public override void OnUpdate() {
            if(IsFinish)
                Fsm.Event(waitFinishEvent);
        }
    }

}
