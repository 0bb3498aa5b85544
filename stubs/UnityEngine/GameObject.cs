// Stand-in for UnityEngine.GameObject (Unity engine): named objects in a hierarchy, with components,
// an active flag and a tag. Objects the scene supplies where the code expects one are placeholders
// (see EngineLoop): they grow the children and components asked of them.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool selfActive = true;
		internal bool placeholder;
		internal bool inScene;
		internal bool keep;
		// A placeholder prefab the game has given scripts of its own (AddComponent on a loaded asset,
		// as its file would hold them) grows no more of the game's scripts: a presence test on it or
		// its clones answers what it holds.
		internal bool holdsScripts;
		Transform m_transform;

		public string tag = "Untagged";
		public int layer;

		public GameObject() : this("New Game Object") { }

		public GameObject(string name) : this(name, true) { }

		public GameObject(string name, params Type[] types) : this(name, true)
		{
			foreach (var t in types) AddComponent(t);
		}

		internal GameObject(string name, bool inScene)
		{
			this.name = name;
			this.inScene = inScene;
			m_transform = new Transform();
			m_transform.Attach(this);
			components.Add(m_transform);
			if (inScene) EngineLoop.roots.Add(m_transform);
		}

		internal static GameObject Placeholder(string name, bool inScene)
		{
			return new GameObject(name, inScene) { placeholder = true };
		}

		public Transform transform { get { return m_transform; } }

		public GameObject gameObject { get { return this; } }

		public bool activeSelf { get { return selfActive; } }

		public bool activeInHierarchy
		{
			get
			{
				for (var t = m_transform; t != null; t = t.parent)
					if (!t.gameObject.selfActive) return false;
				return true;
			}
		}

		public void SetActive(bool value)
		{
			if (selfActive == value) return;
			bool was = activeInHierarchy;
			selfActive = value;
			if (!was && activeInHierarchy) EngineLoop.Activated(this);
			else if (was && !activeInHierarchy) EngineLoop.Deactivated(this);
		}

		public bool CompareTag(string t) { return tag == t; }

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type type)
		{
			if (type == typeof(Transform)) return m_transform;
			var c = (Component)Activator.CreateInstance(type, true);
			c.Attach(this);
			components.Add(c);
			if (placeholder) EngineLoop.FillPlaceholderFields(c);
			if (placeholder && !inScene && !growing && type.Assembly != typeof(Object).Assembly) holdsScripts = true;
			EngineLoop.Added(c);
			return c;
		}

		bool growing;

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

		public Component GetComponent(Type type)
		{
			foreach (var c in components)
				if (!c.destroyed && type.IsInstanceOfType(c)) return c;
			// A placeholder adds and returns a missing concrete component type, unless
			// holdsScripts rules out a game script; Unity's GetComponent returns null when the
			// object has no such component.
			if (placeholder && type.IsClass && !type.IsAbstract && typeof(Component).IsAssignableFrom(type)
				&& !(holdsScripts && type.Assembly != typeof(Object).Assembly))
			{
				growing = true;
				try { return AddComponent(type); } finally { growing = false; }
			}
			return null;
		}

		public Component GetComponent(string type)
		{
			return components.FirstOrDefault(c => !c.destroyed && c.GetType().Name == type);
		}

		public T[] GetComponents<T>() { return components.Where(c => !c.destroyed).OfType<T>().ToArray(); }

		public Component[] GetComponents(Type type) { return components.Where(c => !c.destroyed && type.IsInstanceOfType(c)).ToArray(); }

		public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }

		public T GetComponentInChildren<T>(bool includeInactive)
		{
			var all = GetComponentsInChildren<T>(includeInactive);
			return all.Length > 0 ? all[0] : default(T);
		}

		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			var list = new List<T>();
			Collect(this, includeInactive, list);
			return list.ToArray();
		}

		static void Collect<T>(GameObject go, bool includeInactive, List<T> list)
		{
			if (!includeInactive && !go.selfActive) return;
			list.AddRange(go.GetComponents<T>());
			foreach (var child in go.transform.children.ToArray()) Collect(child.gameObject, includeInactive, list);
		}

		public T GetComponentInParent<T>()
		{
			for (var t = m_transform; t != null; t = t.parent)
			{
				var c = t.gameObject.GetComponents<T>();
				if (c.Length > 0) return c[0];
			}
			return default(T);
		}

		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }

		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }

		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			if (!Messages.Send(this, methodName, value) && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		public void BroadcastMessage(string methodName) { BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver); }

		public void BroadcastMessage(string methodName, object value) { BroadcastMessage(methodName, value, SendMessageOptions.RequireReceiver); }

		public void BroadcastMessage(string methodName, SendMessageOptions options) { BroadcastMessage(methodName, null, options); }

		public void BroadcastMessage(string methodName, object value, SendMessageOptions options)
		{
			bool any = Messages.Send(this, methodName, value);
			foreach (var child in transform.children.ToArray())
			{
				if (!child.gameObject.activeInHierarchy) continue;
				child.gameObject.BroadcastMessage(methodName, value, SendMessageOptions.DontRequireReceiver);
				// Any active child counts as a receiver, so with RequireReceiver the error is
				// logged only when this object has no receiver and no active child; Unity logs it
				// whenever no object in the tree has one.
				any = true;
			}
			if (!any && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
		}

		public void SendMessageUpwards(string methodName, SendMessageOptions options) { SendMessageUpwards(methodName, null, options); }

		/// <summary>Calls the method on this object, then on each parent up to the root.</summary>
		public void SendMessageUpwards(string methodName, object value, SendMessageOptions options)
		{
			bool any = false;
			for (var t = transform; t != null; t = t.parent) any |= Messages.Send(t.gameObject, methodName, value);
			if (!any && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessageUpwards " + methodName + " has no receiver!");
		}

		/// <summary>"/a/b" is a path from a scene root; a plain name is looked for everywhere.</summary>
		public static GameObject Find(string name) { return EngineLoop.Find(name, true); }

		public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }

		public static GameObject FindGameObjectWithTag(string tag)
		{
			return FindGameObjectsWithTag(tag).FirstOrDefault();
		}

		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			return EngineLoop.SceneObjects().Where(g => g.tag == tag && g.activeInHierarchy).ToArray();
		}
	}

	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
}
