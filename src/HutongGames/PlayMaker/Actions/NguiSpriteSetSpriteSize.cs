/*
 * Resizes the UISprite on the target object from width and height variables, once on entry or
 * every frame when everyFrame is set. Each dimension is applied on its own.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions{
	[ActionCategory("NGUI")]
	[Tooltip("Sets the Text used by the GUIText Component attached to a Game Object.")]
	public class NguiSpriteSetSpriteSize: FsmStateAction{
		[RequiredField]
        [CheckForComponent(typeof(UISprite))]
        [Tooltip("The GameObject on which there is a UILabel")]
		public FsmOwnerDefault gameObject;
		
        [RequiredField]
        public FsmInt spriteWidth;
		
        [RequiredField]
        public FsmInt spriteHeight;

        [Tooltip("Repeat every frame while the state is active. Useful to change the text over time")]
		public bool everyFrame;
		
        private UISprite uiSprite;
		
		public override void Reset(){
			gameObject = null;
			spriteWidth = null;
            spriteHeight = null;
		}
		
		public override void OnEnter(){
            GameObject go = Fsm.GetOwnerDefaultTarget(gameObject);
            if(go == null){
				LogWarning("no gameObject");
				Finish();
				return;
			}
			
            uiSprite = go.GetComponent<UISprite>();
			if(uiSprite == null){
				LogWarning("no UILabel");
				Finish();
				return;
			}
			
			
			SetSpriteSize();
			
			if(!everyFrame)
				Finish();
		}
		
		public override void OnUpdate(){
			SetSpriteSize();
		}
		
		private void SetSpriteSize(){
            // Only positive values are applied, so 0 or a negative number leaves that side
            // unchanged. For example, width 128 with height 0 sets the width to 128 and keeps the
            // current height.
            if( spriteWidth.Value > 0)
                uiSprite.width = spriteWidth.Value;

            if( spriteHeight.Value > 0)
                uiSprite.height = spriteHeight.Value;
		}
	}
}
