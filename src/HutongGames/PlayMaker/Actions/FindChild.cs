/*
 * Looks up a descendant of the target GameObject by name or slash-separated path once, when the
 * state is entered. It writes the found GameObject, or null, into storeResult and finishes in the
 * same frame.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions {

	[ActionCategory(ActionCategory.GameObject)]
	[Tooltip("Finds the Child of a GameObject by Name.\nNote, you can specify a path to the child, e.g., LeftShoulder/Arm/Hand/Finger. If you need to specify a tag, use GetChild.")]
	public class FindChild : FsmStateAction
	{
		[RequiredField]
		[Tooltip("The GameObject to search.")]
		public FsmOwnerDefault gameObject;

		[RequiredField]
		[Tooltip("The name of the child. Note, you can specify a path to the child, e.g., LeftShoulder/Arm/Hand/Finger")]
		public FsmString childName;

		[UIHint(UIHint.Variable)]
		[RequiredField]
		[Tooltip("Store the child in a GameObject variable.")]
		public FsmGameObject storeResult;
		
		public override void Reset()
		{
			gameObject = null;
			childName = string.Empty;
			storeResult = null;
		}
		
		public override void OnEnter()
		{
			DoFindChild();
			
			Finish();
		}
		
		private void DoFindChild()
		{
			// GetOwnerDefaultTarget resolves either the owner or the chosen object. When it yields
			// null, the action returns early and storeResult keeps whatever value it held before.
			var go = Fsm.GetOwnerDefaultTarget(gameObject);
			if (go == null)
			{
				return;
			}
			
			var child = go.transform.FindChild(childName.Value);		

			storeResult.Value = child != null ? child.gameObject : null;			
		}
	}
}
