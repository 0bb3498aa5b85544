// Stand-in for PlayMaker's Fsm, FsmState and FsmEvent (HutongGames PlayMaker): the state machine an
// action runs in. An event sent is recorded and ends the active state; a null event is ignored.
using System.Collections.Generic;
using UnityEngine;

namespace HutongGames.PlayMaker
{
	public class Fsm
	{
		public Fsm() { }

		public Fsm(GameObject owner) { Owner = owner; }

		public string Name = "FSM";

		public GameObject Owner { get; set; }

		public GameObject GameObject { get { return Owner; } }

		public FsmVariables Variables = new FsmVariables();

		public FsmState ActiveState = new FsmState("State");

		public FsmState PreviousActiveState;

		public string ActiveStateName { get { return ActiveState == null ? "" : ActiveState.Name; } }

		/// <summary>The names of the events sent, in order.</summary>
		public readonly List<string> SentEvents = new List<string>();

		/// <summary>True once an event or a state change has ended the active state.</summary>
		public bool StateEnded;

		/// <summary>
		/// Here an event only records its name and marks the state ended, while PlayMaker's Fsm
		/// follows the active state's transition for that event into the next state.
		/// </summary>
		public void Event(FsmEvent fsmEvent)
		{
			if (fsmEvent == null) return;
			SentEvents.Add(fsmEvent.Name);
			StateEnded = true;
		}

		public void Event(string fsmEventName) { Event(FsmEvent.GetFsmEvent(fsmEventName)); }

		/// <summary>An event sent to a target is recorded; it reaches the target's machines but does
		/// not end this state.</summary>
		public void Event(FsmEventTarget eventTarget, string fsmEventName)
		{
			// A Self target only records the name without ending the state, and every target other
			// than FSMComponent resolves through the gameObject field, so broadcasts and parent or
			// sub-machine targets reach no further here.
			if (eventTarget == null || eventTarget.target == FsmEventTarget.EventTarget.Self)
			{
				SentEvents.Add(fsmEventName);
				return;
			}
			var go = eventTarget.target == FsmEventTarget.EventTarget.FSMComponent && eventTarget.fsmComponent != null
				? eventTarget.fsmComponent.gameObject
				: GetOwnerDefaultTarget(eventTarget.gameObject);
			if (go == null) return;
			foreach (var fsm in go.GetComponents<PlayMakerFSM>())
				if (string.IsNullOrEmpty(eventTarget.fsmName?.Value) || fsm.FsmName == eventTarget.fsmName.Value) fsm.SendEvent(fsmEventName);
		}

		public GameObject GetOwnerDefaultTarget(FsmOwnerDefault ownerDefault)
		{
			if (ownerDefault == null || ownerDefault.OwnerOption == OwnerDefaultOption.UseOwner) return Owner;
			return ownerDefault.GameObject.Value;
		}

		public void GotoPreviousState()
		{
			if (PreviousActiveState == null) return;
			var current = ActiveState;
			ActiveState = PreviousActiveState;
			PreviousActiveState = current;
			StateEnded = true;
		}

		public FsmFloat GetFsmFloat(string name) { return Variables.GetOrAdd(name, () => new FsmFloat(name)); }

		public FsmInt GetFsmInt(string name) { return Variables.GetOrAdd(name, () => new FsmInt(name)); }

		public FsmString GetFsmString(string name) { return Variables.GetOrAdd(name, () => new FsmString(name)); }

		public FsmGameObject GetFsmGameObject(string name) { return Variables.GetOrAdd(name, () => new FsmGameObject(name)); }
	}

	public class FsmState
	{
		public FsmState(string name) { Name = name; }

		public string Name { get; set; }
	}

	public class FsmEvent
	{
		static readonly Dictionary<string, FsmEvent> events = new Dictionary<string, FsmEvent>();

		public FsmEvent(string name) { Name = name; }

		public string Name { get; private set; }

		public static FsmEvent Finished { get { return GetFsmEvent("FINISHED"); } }

		public static FsmEvent GetFsmEvent(string name)
		{
			if (!events.TryGetValue(name, out var e)) events[name] = e = new FsmEvent(name);
			return e;
		}

		public static bool IsNullOrEmpty(FsmEvent fsmEvent) { return fsmEvent == null || string.IsNullOrEmpty(fsmEvent.Name); }

		public override string ToString() { return Name; }
	}

	public class FsmEventTarget
	{
		public enum EventTarget { Self, GameObject, GameObjectFSM, FSMComponent, BroadcastAll, HostFSM, ParentFSM, SubFSMs }

		public EventTarget target;
		public FsmOwnerDefault gameObject = new FsmOwnerDefault();
		public FsmString fsmName = "";
		public FsmBool sendToChildren = false;
		public PlayMakerFSM fsmComponent;
	}

	public enum OwnerDefaultOption { UseOwner, SpecifyGameObject }

	public class FsmOwnerDefault
	{
		public OwnerDefaultOption OwnerOption = OwnerDefaultOption.UseOwner;
		public FsmGameObject GameObject = new FsmGameObject();
	}
}
