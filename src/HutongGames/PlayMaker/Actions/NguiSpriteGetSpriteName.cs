/*
 * Copies the sprite name of the UISprite on the target object into a string variable, once on
 * entry or every frame while the state is active when everyFrame is set.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions{
    [ActionCategory("NGUI")]
    [Tooltip("Sets the Text used by the GUIText Component attached to a Game Object.")]
    public class NguiSpriteGetSpriteName: FsmStateAction{
        [RequiredField]
        [CheckForComponent(typeof(UISprite))]
        [Tooltip("The GameObject on which there is a UILabel")]
        public FsmOwnerDefault gameObject;

        [RequiredField]
        [UIHint(HutongGames.PlayMaker.UIHint.Variable)]
        public FsmString store;

        [Tooltip("Repeat every frame while the state is active. Useful to change the text over time")]
        public bool everyFrame;

        private UISprite uiSprite;
		
        public override void Reset(){
            gameObject = null;
			store = null;
        }
		
        public override void OnEnter(){
            GameObject go = Fsm.GetOwnerDefaultTarget(gameObject);
            if(go == null){
                LogWarning("no gameObject");
                Finish();
                return;
            }

            // A missing object or sprite logs a warning and finishes at once, so OnUpdate never
            // runs and the variable keeps its old value.
            uiSprite = go.GetComponent<UISprite>();
            if(uiSprite == null){
                LogWarning("no UILabel");
                Finish();
                return;
            }

			
            GetSpriteName();
			
            if(!everyFrame)
                Finish();
        }
		
        public override void OnUpdate(){
            GetSpriteName();
        }
        
        private void GetSpriteName(){
			// Only reads the name; nothing on the sprite is changed.
			store.Value = uiSprite.spriteName;
        }
    }
}
