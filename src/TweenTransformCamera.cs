using UnityEngine;

/// <summary>
/// Moves the camera's object from the place of one object to another: world position and
/// rotation, with no scale. Without `from` it starts where the camera stood when the tween began.
/// </summary>
public class TweenTransformCamera : UITweener
{
	public Transform from;
	public Transform to;

	private Vector3 mStartPos;
	private Quaternion mStartRot;
	private bool mHasStart;

	protected override void OnUpdate(float factor, bool isFinished)
	{
		if (to == null)
		{
			return;
		}
		if (from == null && !mHasStart)
		{
			mStartPos = transform.position;
			mStartRot = transform.rotation;
			mHasStart = true;
		}
		Vector3 startPos = from != null ? from.position : mStartPos;
		Quaternion startRot = from != null ? from.rotation : mStartRot;
		transform.position = startPos * (1f - factor) + to.position * factor;
		transform.rotation = Quaternion.Slerp(startRot, to.rotation, factor);
	}
}
