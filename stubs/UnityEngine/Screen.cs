// Stand-in for UnityEngine.Screen (Unity engine): the device screen's size and orientation, as set.
namespace UnityEngine
{
	public static class Screen
	{
		public static ScreenOrientation orientation = ScreenOrientation.Portrait;

		public static int width { get; private set; } = 720;

		public static int height { get; private set; } = 1280;

		public static void SetResolution(int w, int h, bool fullscreen)
		{
			width = w;
			height = h;
		}
	}

	public enum ScreenOrientation { Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4 }
}
