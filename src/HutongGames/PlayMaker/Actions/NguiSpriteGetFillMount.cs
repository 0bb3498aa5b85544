/*
 * Reads the fill amount of a UISprite on the target object and publishes it twice. It is stored as
 * a string under a data key, unless storeJs is none, and as a float variable. This happens once on
 * entry, or every frame while the state is active when everyFrame is set.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions{
	[ActionCategory("NGUI")]
	[Tooltip("Sets the Text used by the GUIText Component attached to a Game Object.")]
	public class NguiSpriteGetFillMount: FsmStateAction{
		[RequiredField]
        [CheckForComponent(typeof(UISprite))]
        [Tooltip("The GameObject on which there is a UILabel")]
		public FsmOwnerDefault gameObject;
		
        public FsmString storeJs;
        [UIHint(HutongGames.PlayMaker.UIHint.Variable)]
        public FsmFloat store;

        [Tooltip("Repeat every frame while the state is active. Useful to change the text over time")]
		public bool everyFrame;
		
        private UISprite uiSprite;
		
		public override void Reset(){
			gameObject = null;
            storeJs = "/JS/";
			store = null;
		}
		
		public override void OnEnter(){
            GameObject go = Fsm.GetOwnerDefaultTarget(gameObject);
            // With no object or no UISprite, a warning is logged and the action ends without
            // reading anything, so OnUpdate never runs.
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
			
			
			StoreFillAmount();
			
			if(!everyFrame)
				Finish();
		}
		
		public override void OnUpdate(){
			StoreFillAmount();
		}
		
		private void StoreFillAmount(){
            if(!storeJs.IsNone)
                JsonPlaymaker.SetStringFromKey( Fsm, storeJs.Value, uiSprite.fillAmount.ToString());

            store.Value = uiSprite.fillAmount;
        }
	}
}
