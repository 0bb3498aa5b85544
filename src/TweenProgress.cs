/*
 * UITweener's samples drive the bar's value from `from` to `to`; the value property looks for the
 * bar until one is found and reads 0 while there is none.
 */
using UnityEngine;

/// <summary>Tweens the value of the UIProgressBar (or UISlider) on the same object.</summary>
public class TweenProgress : UITweener
{
	public float from;
	public float to = 1f;

	private UIProgressBar mBar;

	public float value
	{
		get
		{
			if (mBar == null)
			{
				mBar = GetComponent<UIProgressBar>();
			}
			return mBar != null ? mBar.value : 0f;
		}
		set
		{
			if (mBar == null)
			{
				mBar = GetComponent<UIProgressBar>();
			}
			if (mBar != null)
			{
				mBar.value = value;
			}
		}
	}

	protected override void OnUpdate(float factor, bool isFinished)
	{
		// Linear blend: with from 0, to 1 and factor 0.25, the bar gets 0.25.
		value = from * (1f - factor) + to * factor;
	}

	public override void SetStartToCurrentValue()
	{
		from = value;
	}

	public override void SetEndToCurrentValue()
	{
		to = value;
	}
}
