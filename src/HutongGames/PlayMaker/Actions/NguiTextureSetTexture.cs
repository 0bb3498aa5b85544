/*
 * Loads a texture into the UITexture on the target object. The path is read from stored data under
 * the key in jsName and passed, with the component, to FB2Resources.LoadTexture. It runs once on
 * entry, or again each frame while the state is active when everyFrame is set.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions{
    [ActionCategory("NGUI")]
    [Tooltip("Sets the Text used by the GUIText Component attached to a Game Object.")]
    public class NguiTextureSetTexture: FsmStateAction {
        [RequiredField]
        [Tooltip("The GameObject on which there is a UILabel")]
        [CheckForComponent(typeof(UITexture))]
        public FsmOwnerDefault gameObject;
        [Tooltip("The texture path")]
        public FsmString jsName;

        [Tooltip("Repeat every frame while the state is active. Useful to change the text over time")]
        public bool everyFrame;
		
        private UITexture _tex;
		private string oldTex = string.Empty;
		
        public override void Reset(){
            gameObject = null;
            _tex = null;
			jsName = string.Empty;
        }
		
        public override void OnEnter(){
            GameObject go = Fsm.GetOwnerDefaultTarget(gameObject);
            if(go == null){
                LogWarning("no gameObject");
                Finish();
                return;
            }

            _tex = go.GetComponent<UITexture>();
            if(_tex == null){
                LogWarning("no UILabel");
                Finish();
                return;
            }

            this.SetTexture();

            if(!everyFrame)
                Finish();
        }
		
        public override void OnUpdate(){
            this.SetTexture();
        }
		
        private void SetTexture(){
			if(oldTex == jsName.Value)
				return;
			
            // jsName holds the data key, not the path, and the path is looked up again on every
            // call that gets past the check above.
            FB2Resources.LoadTexture( JsonPlaymaker.GetStringFromKey( jsName.Value, Fsm ), _tex );
        }
    }
}
