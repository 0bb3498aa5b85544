/*
 * Sets the sprite name of the UISprite on the target object from a string variable, once on entry
 * or every frame while the state is active when everyFrame is set.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions{
	[ActionCategory("NGUI")]
	[Tooltip("Sets the Text used by the GUIText Component attached to a Game Object.")]
	public class NguiSpriteSetSpriteName: FsmStateAction{
		[RequiredField]
        [CheckForComponent(typeof(UISprite))]
        [Tooltip("The GameObject on which there is a UILabel")]
        public FsmOwnerDefault gameObject;
		
        [RequiredField]
        public FsmString spriteName;

        [Tooltip("Repeat every frame while the state is active. Useful to change the text over time")]
		public bool everyFrame;
		
        private UISprite uiSprite;
		
		public override void Reset(){
			gameObject = null;
            spriteName = null;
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
			
			
			// Runs before the everyFrame check, so the name is applied even when the action
			// finishes straight away.
			SetSpriteName();
			
			if(!everyFrame)
				Finish();
		}
		
		public override void OnUpdate(){
			SetSpriteName();
		}
		
		private void SetSpriteName(){
            // The value is written on every call with no comparison, so per-frame use reassigns
            // the same name each frame.
            uiSprite.spriteName = spriteName.Value;
        }
	}
}
