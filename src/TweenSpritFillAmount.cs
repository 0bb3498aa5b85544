/*
 * UITweener's samples drive the sprite's fillAmount from `from` to `to`; the value property looks
 * for the sprite until one is found, and without one it reads 0 and ignores writes.
 */
using UnityEngine;

/// <summary>Tweens the fillAmount of the UISprite on the same object.</summary>
public class TweenSpritFillAmount : UITweener
{
	public float from;
	public float to = 1f;

	private UISprite mSprite;

	public float value
	{
		get
		{
			if (mSprite == null)
			{
				mSprite = GetComponent<UISprite>();
			}
			return mSprite != null ? mSprite.fillAmount : 0f;
		}
		set
		{
			if (mSprite == null)
			{
				mSprite = GetComponent<UISprite>();
			}
			if (mSprite != null)
			{
				mSprite.fillAmount = value;
			}
		}
	}

	protected override void OnUpdate(float factor, bool isFinished)
	{
		// Linear blend: with from 0.2, to 1 and factor 0.5, the fill is 0.6.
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
