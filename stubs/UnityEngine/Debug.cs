// Stand-in for UnityEngine.Debug (Unity engine): log lines go to standard error.
using System;

namespace UnityEngine
{
	public static class Debug
	{
		public static bool isDebugBuild = true;

		static void Write(string kind, object message)
		{
			Console.Error.WriteLine(kind + (message == null ? "Null" : message.ToString()));
		}

		public static void Log(object message) { Write("log: ", message); }

		public static void Log(object message, Object context) { Log(message); }

		public static void LogFormat(string format, params object[] args) { Log(string.Format(format, args)); }

		public static void LogWarning(object message) { Write("warning: ", message); }

		public static void LogWarning(object message, Object context) { LogWarning(message); }

		public static void LogError(object message) { Write("error: ", message); }

		public static void LogError(object message, Object context) { LogError(message); }

		public static void LogErrorFormat(string format, params object[] args) { LogError(string.Format(format, args)); }

		public static void LogException(Exception e)
		{
			EngineLoop.lastException = e;
			Write("exception: ", e);
		}

		/// <summary>
		/// Draws nothing here; in Unity these lines show in the editor's Scene view.
		/// </summary>
		public static void DrawLine(Vector3 start, Vector3 end) { }

		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }

		public static void DrawRay(Vector3 start, Vector3 dir) { }
	}
}
