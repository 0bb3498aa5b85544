// Stand-in for NGUI's SpringPosition (NGUI): while enabled it moves its object toward the target
// (a world position) a spring's share each frame, and turns itself off on arrival.
using UnityEngine;

public class SpringPosition : MonoBehaviour
{
	public Vector3 target = Vector3.zero;
	public float strength = 10f;

	void Update()
	{
		Vector3 pos = transform.position;
		pos = Vector3.Lerp(pos, target, 1f - (float)System.Math.Exp(-strength * Time.deltaTime));
		if ((target - pos).sqrMagnitude < 0.01f)
		{
			pos = target;
			enabled = false;
		}
		transform.position = pos;
	}
}
