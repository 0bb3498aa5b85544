// Stand-in for UnityEngine.SceneManagement (Unity engine): a scene change happens at the end of the
// frame, through the host's scene builder (EngineLoop.sceneBuilder).
namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		internal static string activeScene = "";

		public static void LoadScene(string sceneName) { EngineLoop.RequestScene(sceneName); }

		public static Scene GetActiveScene() { return new Scene { name = activeScene }; }

		/// <summary>Called once the objects of the scene being left have been destroyed.</summary>
		public static event System.Action<Scene> sceneUnloaded;

		internal static void Unloaded() { sceneUnloaded?.Invoke(GetActiveScene()); }
	}

	public struct Scene
	{
		public string name { get; internal set; }
	}
}
