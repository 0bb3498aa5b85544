// Stand-in for UnityEngine.Screen (Unity engine): the size of the screen in pixels.
namespace UnityEngine
{
	public static class Screen
	{
		public static int width = 1280;
		public static int height = 720;
	}
}
