// Stand-in for NGUI's UIButton, UIProgressBar, UISlider and UICamera (NGUI). A click reaches a
// button as the OnClick message; UICamera.hoveredObject is the object the host's touch is over.
using System.Collections.Generic;
using UnityEngine;

public class UIButton : UIWidgetContainer
{
	public static UIButton current;
	public List<EventDelegate> onClick = new List<EventDelegate>();
	public string normalSprite = "";
	public string pressedSprite = "";
	public string disabledSprite = "";
	public bool isEnabled = true;

	protected virtual void OnClick()
	{
		if (current != null || !isEnabled) return;
		current = this;
		EventDelegate.Execute(onClick);
		current = null;
	}
}

public class UIProgressBar : UIWidgetContainer
{
	public static UIProgressBar current;
	public List<EventDelegate> onChange = new List<EventDelegate>();
	public UIWidget foregroundWidget;
	public int numberOfSteps;
	[SerializeField] float mValue = 1f;

	public float value
	{
		get { return mValue; }
		set
		{
			float v = Mathf.Clamp01(value);
			if (mValue == v) return;
			mValue = v;
			current = this;
			EventDelegate.Execute(onChange);
			current = null;
		}
	}
}

public class UISlider : UIProgressBar
{
}

public class UICamera : MonoBehaviour
{
	public static GameObject hoveredObject { get { return Input.touchedObject; } }
}
