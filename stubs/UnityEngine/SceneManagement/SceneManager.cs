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

		/// <summary>Set while the objects of the scene being left are destroyed.</summary>
		internal static bool unloading;
	}

	public struct Scene
	{
		public string name { get; internal set; }

		internal bool leaving;

		/// <summary>False while the scene is being left (as an object's OnDestroy sees it then).</summary>
		public bool isLoaded { get { return !leaving; } }
	}
}
