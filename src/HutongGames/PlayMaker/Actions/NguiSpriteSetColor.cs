/*
 * Applies a colour variable to the UISprite on the target object, once on entry. With everyFrame
 * set, it repeats every frame so the sprite follows changes to the variable.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions{
    [ActionCategory("NGUI")]
    [Tooltip("Sets the Text used by the GUIText Component attached to a Game Object.")]
    public class NguiSpriteSetColor: FsmStateAction{
        [RequiredField]
        [CheckForComponent(typeof(UISprite))]
        [Tooltip("The GameObject on which there is a UILabel")]
        public FsmOwnerDefault gameObject;
		
        [RequiredField]
        public FsmColor color;

        [Tooltip("Repeat every frame while the state is active. Useful to change the text over time")]
        public bool everyFrame;
		
        private UISprite uiSprite;
		
        public override void Reset(){
            gameObject = null;
            color = null;
        }
		
        public override void OnEnter(){
            GameObject go = Fsm.GetOwnerDefaultTarget(gameObject);
            if(go == null){
                LogWarning("no gameObject");
                Finish();
                return;
            }

            // Without a UISprite the action warns and ends, so OnUpdate is never used even when
            // everyFrame is set.
            uiSprite = go.GetComponent<UISprite>();
            if(uiSprite == null){
                LogWarning("no UILabel");
                Finish();
                return;
            }

			
            SetColor();
			
            if(!everyFrame)
                Finish();
        }
		
        public override void OnUpdate(){
            SetColor();
        }
        
        private void SetColor(){
            // The whole colour is assigned, alpha included.
            uiSprite.color = color.Value;
        }
    }
}
