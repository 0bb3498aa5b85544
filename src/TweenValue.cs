using UnityEngine;

/// <summary>
/// Tweens a plain number from `from` to `to`. The current value is kept in thisVlaue and
/// callbackObject is called on every sample; the last sample is exactly `to`.
/// </summary>
public class TweenValue : UITweener
{
	public float from;
	public float to;
	public float thisVlaue;
	public DMDelagate.Callback callbackObject;

	protected override void OnUpdate(float factor, bool isFinished)
	{
		thisVlaue = from * (1f - factor) + to * factor;
		if (callbackObject != null)
		{
			callbackObject();
		}
	}

	public override void SetStartToCurrentValue()
	{
		from = thisVlaue;
	}

	public override void SetEndToCurrentValue()
	{
		to = thisVlaue;
	}
}
