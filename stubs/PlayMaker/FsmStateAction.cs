// Stand-in for PlayMaker's FsmStateAction (HutongGames PlayMaker): the base of an action in a state.
using UnityEngine;

namespace HutongGames.PlayMaker
{
	public abstract class FsmStateAction
	{
		public Fsm Fsm { get; set; }

		public GameObject Owner { get { return Fsm == null ? null : Fsm.Owner; } }

		public FsmState State { get { return Fsm == null ? null : Fsm.ActiveState; } }

		public bool Finished { get; private set; }

		public bool Enabled = true;

		public virtual void Reset() { }

		public virtual void Awake() { }

		public virtual void OnEnter() { }

		public virtual void OnUpdate() { }

		public virtual void OnLateUpdate() { }

		public virtual void OnExit() { }

		public virtual string ErrorCheck() { return null; }

		/// <summary>
		/// Only sets the flag here, while PlayMaker sends FINISHED once every action in the state
		/// finishes.
		/// </summary>
		public void Finish() { Finished = true; }

		public void Log(string text) { Debug.Log(text); }

		public void LogWarning(string text) { Debug.LogWarning(text); }

		public void LogError(string text) { Debug.LogError(text); }
	}
}
