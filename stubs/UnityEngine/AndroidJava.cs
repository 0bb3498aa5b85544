// Stand-in for Unity's Java bridge (UnityEngine.AndroidJavaClass and AndroidJavaObject): there is no
// Java runtime here, so making one throws, as the bridge does where no Java VM runs.
using System;

namespace UnityEngine
{
	public class AndroidJavaObject : IDisposable
	{
		public AndroidJavaObject(string className, params object[] args) { throw new AndroidJavaException("no Java runtime for " + className); }

		protected AndroidJavaObject() { }

		public T Call<T>(string methodName, params object[] args) { throw new AndroidJavaException("no Java runtime"); }

		public void Dispose() { }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) { throw new AndroidJavaException("no Java runtime for " + className); }

		public T GetStatic<T>(string fieldName) { throw new AndroidJavaException("no Java runtime"); }
	}

	public class AndroidJavaException : Exception
	{
		public AndroidJavaException(string message) : base(message) { }
	}
}
