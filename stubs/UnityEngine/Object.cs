// Stand-in for UnityEngine.Object (Unity engine): a named engine object that reads as null once destroyed.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// A destroyed object compares equal to null and converts to false; ids come from a static
	/// counter and also serve as hash codes.
	/// </summary>
	public class Object
	{
		static int nextId;
		readonly int id = ++nextId;
		string objectName = "";
		internal bool destroyed;

		public virtual string name { get { return objectName; } set { objectName = value; } }

		public int GetInstanceID() { return id; }

		public override string ToString() { return name; }

		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }

		public static implicit operator bool(Object o) { return !IsNull(o); }

		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			return (an || bn) ? an && bn : ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public override bool Equals(object o) { return o is Object other ? this == other : o == null && IsNull(this); }

		public override int GetHashCode() { return id; }

		public static void Destroy(Object o) { EngineLoop.Destroy(o, 0f); }

		public static void Destroy(Object o, float t) { EngineLoop.Destroy(o, t); }

		public static void DestroyImmediate(Object o) { EngineLoop.DestroyNow(o); }

		public static void DontDestroyOnLoad(Object o)
		{
			var go = o as GameObject ?? (o as Component)?.gameObject;
			if (go != null) go.transform.root.gameObject.keep = true;
		}

		public static T Instantiate<T>(T original) where T : Object { return (T)Cloner.Clone(original, null); }

		public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Cloner.Clone(original, parent); }

		/// <summary>
		/// worldPositionStays is ignored in this stub, unlike Unity, where it decides whether the
		/// world position is kept.
		/// </summary>
		public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object { return (T)Cloner.Clone(original, parent); }

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
		{
			return Instantiate(original, position, rotation, null);
		}

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
		{
			var clone = (T)Cloner.Clone(original, parent);
			var t = (clone as GameObject)?.transform ?? (clone as Component)?.transform;
			if (t != null)
			{
				t.position = position;
				t.rotation = rotation;
			}
			return clone;
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			var all = FindObjectsOfType<T>();
			return all.Length > 0 ? all[0] : null;
		}

		public static Object FindObjectOfType(Type type)
		{
			foreach (var c in EngineLoop.SceneComponents())
				if (type.IsInstanceOfType(c) && c.gameObject.activeInHierarchy) return c;
			return null;
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			var list = new List<T>();
			foreach (var c in EngineLoop.SceneComponents())
				if (c is T t && c.gameObject.activeInHierarchy) list.Add(t);
			return list.ToArray();
		}
	}
}
