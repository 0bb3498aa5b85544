/*
 * Measures a widget's rectangle on screen: the world bounds of the widget and its child widgets
 * are taken, the lower-left and upper-right corners are projected through the UI camera, and a
 * Rect with a top-left origin is stored.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions {  
    [ActionCategory("NGUI")]
    [Tooltip("NguiSerializeList.")]
    public class NguiWidgetGetScreenRect : FsmStateAction {

        [RequiredField]
        public UICamera uiCamera;
        [RequiredField]
        public FsmGameObject wiget;
        [UIHint(UIHint.Variable)]
        [RequiredField]
        public FsmRect rect;
        
        public override void Reset()
        {
            uiCamera = null;
            wiget = null;
            rect = null;
        }

        public override void OnEnter()
        {
            Bounds b = NGUIMath.CalculateAbsoluteWidgetBounds(wiget.Value.transform);
            Camera _uiCamera = uiCamera.GetComponent<Camera>();
            Vector3 _min = _uiCamera.WorldToScreenPoint(new Vector3(b.min.x,b.min.y));
            Vector3 _max = _uiCamera.WorldToScreenPoint(new Vector3(b.max.x,b.max.y));
            // Screen points count y upward, so y is flipped: on a 1080-pixel-high screen, min
            // (100,200) and max (300,500) give Rect(100, 580, 200, 300).
            rect.Value = new Rect(_min.x, Screen.height - _max.y, _max.x - _min.x, _max.y - _min.y);
            Finish();
        }
    }
}
