// Stand-in for NGUI's tweens (NGUI): UITweener and TweenAlpha, TweenColor, TweenPosition,
// TweenRotation, TweenScale, TweenTransform. A tween runs while enabled, advancing with the
// engine's frames after its delay; at the end it stops and calls onFinished.
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public enum Style { Once, Loop, PingPong }

	public static UITweener current;
	public Style style = Style.Once;
	public float delay;
	public float duration = 1f;
	public bool ignoreTimeScale = true;
	public int tweenGroup;
	public List<EventDelegate> onFinished = new List<EventDelegate>();
	bool started;
	float startTime;
	float factor;
	float direction = 1f;

	public float amountPerDelta { get { return duration > 0f ? 1f / duration : 1000f; } }

	public float tweenFactor { get { return factor; } set { factor = Mathf.Clamp01(value); } }

	void Update()
	{
		float delta = ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
		float now = ignoreTimeScale ? Time.unscaledTime : Time.time;
		if (!started)
		{
			delta = 0f;
			started = true;
			startTime = now + delay;
		}
		if (now < startTime) return;
		factor += amountPerDelta * delta * direction;
		if (style == Style.Loop && factor > 1f) factor -= Mathf.Floor(factor);
		else if (style == Style.PingPong && (factor > 1f || factor < 0f))
		{
			factor = Mathf.Clamp01(factor);
			direction = -direction;
		}
		if (style == Style.Once && (factor > 1f || factor < 0f))
		{
			factor = Mathf.Clamp01(factor);
			Sample(factor, true);
			enabled = false;
			current = this;
			EventDelegate.Execute(onFinished);
			current = null;
		}
		else Sample(factor, false);
	}

	/// <summary>
	/// Unlike NGUI, whose Sample first passes the factor through the tween's method and
	/// animationCurve, this stub hands it on unchanged, so every tween moves linearly.
	/// </summary>
	public void Sample(float f, bool isFinished) { OnUpdate(Mathf.Clamp01(f), isFinished); }

	protected abstract void OnUpdate(float f, bool isFinished);

	public void Play() { Play(true); }

	public void PlayForward() { Play(true); }

	public void PlayReverse() { Play(false); }

	public void Play(bool forward)
	{
		direction = forward ? 1f : -1f;
		enabled = true;
		Update();
	}

	public void ResetToBeginning()
	{
		started = false;
		factor = direction < 0f ? 1f : 0f;
		Sample(factor, false);
	}

	public virtual void SetStartToCurrentValue() { }

	public virtual void SetEndToCurrentValue() { }
}

public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;

	public float value
	{
		get { var w = GetComponent<UIWidget>(); if (w != null) return w.alpha; var p = GetComponent<UIPanel>(); return p != null ? p.alpha : 1f; }
		set { var w = GetComponent<UIWidget>(); if (w != null) w.alpha = value; var p = GetComponent<UIPanel>(); if (p != null) p.alpha = value; }
	}

	protected override void OnUpdate(float f, bool isFinished) { value = Mathf.Lerp(from, to, f); }

	public override void SetStartToCurrentValue() { from = value; }

	public override void SetEndToCurrentValue() { to = value; }
}

public class TweenColor : UITweener
{
	public Color from = Color.white;
	public Color to = Color.white;

	public Color value
	{
		get { var w = GetComponent<UIWidget>(); return w != null ? w.color : Color.white; }
		set { var w = GetComponent<UIWidget>(); if (w != null) w.color = value; }
	}

	protected override void OnUpdate(float f, bool isFinished) { value = Color.Lerp(from, to, f); }

	public override void SetStartToCurrentValue() { from = value; }

	public override void SetEndToCurrentValue() { to = value; }
}

public class TweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;
	public bool worldSpace;

	public Vector3 value
	{
		get { return worldSpace ? transform.position : transform.localPosition; }
		set { if (worldSpace) transform.position = value; else transform.localPosition = value; }
	}

	protected override void OnUpdate(float f, bool isFinished) { value = from * (1f - f) + to * f; }

	public override void SetStartToCurrentValue() { from = value; }

	public override void SetEndToCurrentValue() { to = value; }
}

public class TweenRotation : UITweener
{
	public Vector3 from;
	public Vector3 to;

	public Quaternion value { get { return transform.localRotation; } set { transform.localRotation = value; } }

	protected override void OnUpdate(float f, bool isFinished) { value = Quaternion.Euler(Vector3.LerpUnclamped(from, to, f)); }

	public override void SetStartToCurrentValue() { from = value.eulerAngles; }

	public override void SetEndToCurrentValue() { to = value.eulerAngles; }
}

public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;

	public Vector3 value { get { return transform.localScale; } set { transform.localScale = value; } }

	protected override void OnUpdate(float f, bool isFinished) { value = from * (1f - f) + to * f; }

	public override void SetStartToCurrentValue() { from = value; }

	public override void SetEndToCurrentValue() { to = value; }
}

public class TweenTransform : UITweener
{
	public Transform from;
	public Transform to;

	protected override void OnUpdate(float f, bool isFinished)
	{
		if (to == null) return;
		// With from unset, NGUI blends from the position, rotation and scale the object had when
		// the tween first ran; this stub blends from where the object stands each frame, so the
		// move eases out instead of running evenly.
		var start = from != null ? from : transform;
		transform.position = Vector3.Lerp(start.position, to.position, f);
		transform.rotation = Quaternion.Slerp(start.rotation, to.rotation, f);
		transform.localScale = Vector3.Lerp(start.localScale, to.localScale, f);
	}
}
