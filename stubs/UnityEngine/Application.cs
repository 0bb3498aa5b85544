// Stand-in for UnityEngine.Application (Unity engine). persistentDataPath is the folder named by
// GAME_DATA_DIR, else save/ in the working folder; the host sets platform and handles Quit.
using System;
using System.IO;

namespace UnityEngine
{
	public static class Application
	{
		public static RuntimePlatform platform = RuntimePlatform.Android;
		/// <summary>
		/// This is fixed at Korean here, whereas Unity reports the device's language.
		/// </summary>
		public static SystemLanguage systemLanguage = SystemLanguage.Korean;
		public static bool isPlaying = true;
		public static bool isEditor;
		public static bool runInBackground;
		public static int targetFrameRate = -1;
		public static string version = "1.0";
		public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;

		/// <summary>The host's handler for Quit.</summary>
		public static Action quitHandler;

		public static string persistentDataPath
		{
			get
			{
				var dir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
				if (string.IsNullOrEmpty(dir)) dir = Path.Combine(Directory.GetCurrentDirectory(), "save");
				Directory.CreateDirectory(dir);
				return dir;
			}
		}

		public static string dataPath { get { return AppContext.BaseDirectory; } }

		public static void Quit() { quitHandler?.Invoke(); }

		/// <summary>
		/// This only logs here, whereas Unity opens the address in the system browser.
		/// </summary>
		public static void OpenURL(string url) { Debug.Log("OpenURL " + url); }
	}

	public enum RuntimePlatform { OSXEditor, OSXPlayer, WindowsPlayer, WindowsEditor, IPhonePlayer, Android, LinuxPlayer, LinuxEditor }

	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

	public enum SystemLanguage { Chinese, English, French, German, Japanese, Korean, Spanish, Unknown, ChineseSimplified, ChineseTraditional }
}
