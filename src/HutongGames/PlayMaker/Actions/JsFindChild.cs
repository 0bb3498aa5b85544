/*
 * Finds a child of the owner or target GameObject by a name resolved through JsonPlaymaker and
 * stores it in storeResult. It runs once or every frame.
 */
using UnityEngine;
using HutongGames.PlayMaker;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("FB2")]
	public class JsFindChild : FsmStateAction
	{
		[Tooltip("The GameObject to search.")]
		[RequiredField]
		public FsmOwnerDefault gameObject;
		
		[Tooltip("The name of the child. Note, you can specify a path to the child, e.g., LeftShoulder/Arm/Hand/Finger")]
		[RequiredField]
		public FsmString childNameJs;

		/// <summary>
		/// Selects SerachChild instead of Transform.FindChild, which takes a plain name or a slash
		/// path such as "Arm/Hand".
		/// </summary>
		public bool hardFind;

		[RequiredField]
		[UIHint(UIHint.Variable)]
		[Tooltip("Store the child in a GameObject variable.")]
		public FsmGameObject storeResult;
		
		public bool everyFrame;
		
		public override void Reset()
		{
			gameObject = null;
			childNameJs = (FsmString)(string.Empty);
			storeResult = null;
			everyFrame = false;
			hardFind = false;
		}
 
		public override void OnEnter()
		{
			DoFindChild();
			
			if (!everyFrame)
			{
				Finish();
			}
		}

		public override void OnUpdate()
		{
			DoFindChild();
		}
		
		
		private void DoFindChild()
		{
			var go = Fsm.GetOwnerDefaultTarget(gameObject);
			if (go == null)
			{
				// With no target object, storeResult keeps its previous value.
				return;
			}
			
			string childName = JsonPlaymaker.GetStringFromKey(childNameJs.Value, Fsm);
			Transform child = hardFind ? go.transform.SerachChild(childName) : go.transform.FindChild(childName);
			
			// A failed search stores null, which overwrites any earlier result.
			storeResult.Value = child != null ? child.gameObject : null;
		}
	}
}
