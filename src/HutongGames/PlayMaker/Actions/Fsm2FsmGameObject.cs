/*
 * Copies the value of a GameObject variable in one FSM into a GameObject variable of another FSM,
 * either once on entering the state or on every update when everyFrame is set. Each run resolves
 * both owner GameObjects and looks up an owner's FSM variables again only when that owner differs
 * from the previous run. It then finds both named variables and assigns the source value, null
 * included, to the target. A missing owner, FSM or variable makes that run silently do nothing.
 */
using System;
using HutongGames.PlayMaker;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory(ActionCategory.GameObject)]
	[Tooltip("Set the value of a Game Object Variable in another FSM. Accept null reference")]
	public class Fsm2FsmGameObject : FsmStateAction
	{
		[RequiredField]
		[Tooltip("The GameObject that owns the FSM.")]
		public FsmOwnerDefault fromGameObject;
		[UIHint(UIHint.FsmName)]
		[Tooltip("Optional name of FSM on Game Object")]
		public FsmString fromFsmName;
		[RequiredField]
		[UIHint(UIHint.FsmGameObject)]
		[Tooltip("The name of the FSM variable.")]
		public FsmString fromVariableName;

		[RequiredField]
		[Tooltip("The GameObject that owns the FSM.")]
		public FsmOwnerDefault toGameObject;
		[UIHint(UIHint.FsmName)]
		[Tooltip("Optional name of FSM on Game Object")]
		public FsmString toFsmName;
		[RequiredField]
		[UIHint(UIHint.FsmGameObject)]
		[Tooltip("The name of the FSM variable.")]
		public FsmString toVariableName;

		[Tooltip("Repeat every frame. Useful if the value is changing.")]
		public bool everyFrame;

		/// <summary>
		/// Owners from the previous run, compared against the current ones so the FSM lookup is
		/// skipped while the owners stay the same.
		/// </summary>
		private GameObject toLastFrame;
		private GameObject fromLastFrame;

		/// <summary>
		/// Cached variable sets of the resolved FSMs, or null when the last lookup found no
		/// matching FSM.
		/// </summary>
		private FsmVariables toFsm;
		private FsmVariables fromFsm;

		public override void Reset()
		{
			fromGameObject = null;
			fromFsmName = string.Empty;
			fromVariableName = null;

			toGameObject = null;
			toFsmName = string.Empty;
			toVariableName = null;

			everyFrame = false;
		}

		public override void OnEnter()
		{
			DoSetFsmGameObject();

			// Without everyFrame the copy happens once and the action ends; with it, OnUpdate
			// repeats the copy.
			if (!everyFrame)
			{
				Finish();
			}
		}

		void DoSetFsmGameObject()
		{
			GameObject toGameObject = Fsm.GetOwnerDefaultTarget(this.toGameObject);
			GameObject fromGameObject = Fsm.GetOwnerDefaultTarget(this.fromGameObject);

			if (toGameObject == null || fromGameObject == null)
			{
				return;
			}

			if (toGameObject != toLastFrame)
			{
				toLastFrame = toGameObject;

				var fsm = ActionHelpers.GetGameObjectFsm(toGameObject, toFsmName.Value);
				toFsm = fsm != null ? fsm.FsmVariables : null;
			}

			if (fromGameObject != fromLastFrame)
			{
				fromLastFrame = fromGameObject;

				var fsm = ActionHelpers.GetGameObjectFsm(fromGameObject, fromFsmName.Value);
				fromFsm = fsm != null ? fsm.FsmVariables : null;
			}


			// A null cache stays null until the owner changes, because the lookups above rerun
			// only for a new GameObject.
			if (toFsm == null || fromFsm == null)
			{
				return;
			}

			FsmGameObject to = toFsm.FindFsmGameObject(toVariableName.Value);
			FsmGameObject from = fromFsm.FindFsmGameObject(fromVariableName.Value);

			if (to == null || from == null)
			{
				return;
			}

			// Copies the reference, so a null source value clears the target.
			to.Value = from.Value;
		}

		public override void OnUpdate()
		{
			DoSetFsmGameObject();
		}
	}
}
