/*
 * DMTime is a lazily created singleton that exposes frame delta and milliseconds since start.
 * SmoothTime blends Unity's delta, smoothed delta and its own real-time measure into one capped
 * step that is zero while paused.
 */
using UnityEngine;

public class DMTime : MonoBehaviour
{

	private static DMTime _instance;

	public static DMTime instance
	{
		get
		{
			if (_instance == null)
			{
				GameObject obj = new GameObject("DMTime", new System.Type[]{typeof( DMTime)});
				_instance = obj.GetComponent<DMTime>();
			}

			return _instance;
		}
	}

	public float deltaTime
	{
		get
		{
			return Time.deltaTime;
		}
	}

	/// <summary>
	/// Returns milliseconds since start, truncated: 12.3456 s gives 12345.
	/// </summary>
	public static int time2Time()
	{
		return (int)(Time.time * 1000);
	}
	
}

public struct SmoothTime
{
	float	timeHap;

	public float deltaTime;

	float	lastFrame;

	float	myDelta;
	
	public SmoothTime (float TimeScale)
	{
		timeHap = 0.33333f;

		lastFrame = 0f;

		deltaTime = myDelta = 0f;
	}

	public void SetTimeScale(float TimeScale) {
		Time.timeScale = TimeScale;
		ResetTime();
	}

	public void SetOnlyTimeScale(float TimeScale) {
		Time.timeScale = TimeScale;
	}	

	/// <summary>
	/// Backdates lastFrame by one smoothed frame, so the next UpdateTime measures about one frame
	/// rather than the whole gap since the last call.
	/// </summary>
	public void ResetTime () {
		myDelta = Time.smoothDeltaTime;
		lastFrame = Time.realtimeSinceStartup - myDelta;
	}

	public void UpdateTime () {		// Time Scale에 상관없이 실제 경과 Frame을 구함
		float t = Time.realtimeSinceStartup;
		myDelta = (t - lastFrame) * Time.timeScale;
		lastFrame = t;
	}

	public float LateUpdateTime() {
		// Since timeHap is near one third, this is the mean of three deltas: 0.02, 0.02 and 0.05
		// give about 0.03. Anything above 0.1 is clamped.
		deltaTime = (Time.deltaTime + Time.smoothDeltaTime + myDelta) * timeHap;
		if (deltaTime > 0.1f) deltaTime = 0.1f;
		return (Time.timeScale == 0f) ? 0f : deltaTime;
	}

	public static float SafetyDeltaTime() {
		return (Time.timeScale == 0f) ? 0f : Time.deltaTime;
	}
}
