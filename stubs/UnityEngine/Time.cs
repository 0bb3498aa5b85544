// Stand-in for UnityEngine.Time (Unity engine): each frame adds a fixed step of 1/30 s, scaled by
// timeScale for game time.
namespace UnityEngine
{
	public static class Time
	{
		public const float step = 1f / 30f;
		public static float timeScale = 1f;
		public static float time { get; private set; }
		public static float deltaTime { get; private set; }
		public static float unscaledTime { get; private set; }
		public static float unscaledDeltaTime { get { return step; } }
		public static float realtimeSinceStartup { get { return unscaledTime; } }
		public static float timeSinceLevelLoad { get { return time; } }
		public static float fixedDeltaTime = 0.02f;
		public static float smoothDeltaTime { get { return deltaTime; } }
		public static int frameCount { get; private set; }

		internal static void Advance()
		{
			deltaTime = step * timeScale;
			time += deltaTime;
			unscaledTime += step;
			frameCount++;
		}
	}
}
