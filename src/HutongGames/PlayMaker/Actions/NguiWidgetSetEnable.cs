/*
 * Enables or disables a widget from a true/false value read under a JSON key, falling back to a
 * UIWidgetContainer when the object has no UIWidget.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions {  
    [ActionCategory("NGUI")]
    [Tooltip("NguiSerializeList.")]
    public class NguiWidgetSetEnable : FsmStateAction {

        [RequiredField]
        public FsmGameObject wiget;
        [RequiredField]
        public FsmString jsValue;
        
        public override void Reset()
        {
            wiget = null;
            jsValue = null;
        }

        public override void OnEnter()
        {
            bool bo = false;
            // Text other than "true" or "false" (in any letter case) leaves bo false, so the
            // component is disabled.
            bool.TryParse(JsonPlaymaker.GetStringFromKey(jsValue.Value, Fsm), out bo);
            UIWidget _widget = wiget.Value.GetComponent<UIWidget>();
            if (_widget != null)
                _widget.enabled = bo;
            else
            {
                UIWidgetContainer _container = wiget.Value.GetComponent<UIWidgetContainer>();
                if(_container != null)
                    _container.enabled = bo;
            }
            Finish();
        }
    }
}
