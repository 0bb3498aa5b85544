/*
 * Tints the UITexture on the target object with a colour variable, once on entry or every frame
 * while the state is active when everyFrame is set.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions{
    [ActionCategory("NGUI")]
    [Tooltip("Sets the Text used by the GUIText Component attached to a Game Object.")]
    public class NguiTextureSetColor: FsmStateAction {
        [RequiredField]
        [Tooltip("The GameObject on which there is a UILabel")]
        [CheckForComponent(typeof(UITexture))]
        public FsmOwnerDefault gameObject;
        [Tooltip("The texture path")]
        public FsmColor color;

        [Tooltip("Repeat every frame while the state is active. Useful to change the text over time")]
        public bool everyFrame;
		
        private UITexture _tex;
		
        public override void Reset(){
            gameObject = null;
            _tex = null;
            // The default colour is black, so an action left unconfigured turns the texture black.
            color = Color.black;
        }
		
        public override void OnEnter(){
            GameObject go = Fsm.GetOwnerDefaultTarget(gameObject);
            if(go == null){
                LogWarning("no gameObject");
                Finish();
                return;
            }

            // The UITexture is looked up once on entry and reused on every later frame.
            _tex = go.GetComponent<UITexture>();
            if(_tex == null){
                LogWarning("no UILabel");
                Finish();
                return;
            }

            this.SetColor();

            if(!everyFrame)
                Finish();
        }
		
        public override void OnUpdate(){
            this.SetColor();
        }
		
        private void SetColor(){
			// The whole colour is assigned, alpha included.
			_tex.color = color.Value;
		}
    }
}
