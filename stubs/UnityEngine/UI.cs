// Stand-in for Unity UI (UnityEngine.UI) and UnityEngine.Events: Button, Text and the click event.
// A click reaches a button as the OnClick message, as with the NGUI stand-in.
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	public class UnityEvent
	{
		readonly List<UnityAction> listeners = new List<UnityAction>();

		public void AddListener(UnityAction call) { listeners.Add(call); }

		public void Invoke() { foreach (var call in listeners.ToArray()) call(); }
	}
}

namespace UnityEngine.UI
{
	public class Selectable : MonoBehaviour
	{
		public bool interactable = true;
	}

	public class Button : Selectable
	{
		public class ButtonClickedEvent : Events.UnityEvent { }

		public readonly ButtonClickedEvent onClick = new ButtonClickedEvent();

		void OnClick() { if (interactable) onClick.Invoke(); }
	}

	public class Text : MonoBehaviour
	{
		public string text = "";
	}
}
