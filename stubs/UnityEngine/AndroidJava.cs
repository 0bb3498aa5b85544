// Stand-in for Unity's Java bridge (UnityEngine.AndroidJavaClass and AndroidJavaObject): there is no
// Java runtime here, so making one throws, as the bridge does where no Java VM runs; only the battery
// broadcast is answered: the player's current activity, asked to registerReceiver an IntentFilter,
// gives the battery intent, whose "level" is the environment variable BATTERY_LEVEL (0 to 100,
// default 100) and "scale" 100.
using System;

namespace UnityEngine
{
	public class AndroidJavaObject : IDisposable
	{
		internal string className;

		public AndroidJavaObject(string className, params object[] args)
		{
			if (className != "android.content.IntentFilter") throw new AndroidJavaException("no Java runtime for " + className);
			this.className = className;
		}

		internal AndroidJavaObject() { }

		public T Call<T>(string methodName, params object[] args)
		{
			if (className == "android.app.Activity" && methodName == "registerReceiver")
				return (T)(object)new AndroidJavaObject { className = "android.content.Intent" };
			if (className == "android.content.Intent" && methodName == "getIntExtra")
				return (T)(object)((string)args[0] == "level" ? int.Parse(Environment.GetEnvironmentVariable("BATTERY_LEVEL") ?? "100") : 100);
			throw new AndroidJavaException("no Java runtime");
		}

		public void Dispose() { }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className)
		{
			if (className != "com.unity3d.player.UnityPlayer") throw new AndroidJavaException("no Java runtime for " + className);
			this.className = className;
		}

		public T GetStatic<T>(string fieldName)
		{
			if (fieldName != "currentActivity") throw new AndroidJavaException("no Java runtime");
			return (T)(object)new AndroidJavaObject { className = "android.app.Activity" };
		}
	}

	public class AndroidJavaException : Exception
	{
		public AndroidJavaException(string message) : base(message) { }
	}
}
