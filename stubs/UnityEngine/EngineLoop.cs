// Part of the engine stand-in (Unity engine): the scene's objects and the frame loop that the host
// drives. Each frame runs Start, Update, delayed calls, coroutines and LateUpdate on active
// scripts, then the end of the frame: destroys and a requested scene change.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class EngineLoop
	{
		internal static readonly List<Transform> roots = new List<Transform>();
		static readonly List<Component> live = new List<Component>();
		static readonly List<(Object obj, float at)> doomed = new List<(Object, float)>();
		static readonly List<Invocation> invokes = new List<Invocation>();
		static string pendingScene;
		static int fillDepth;

		/// <summary>The host builds a scene by name: SceneManager.LoadScene goes through it.</summary>
		public static Action<string> sceneBuilder;

		/// <summary>The last exception a script threw inside the loop (Unity logs it and goes on).</summary>
		public static Exception lastException;

		class Invocation
		{
			public MonoBehaviour owner;
			public string method;
			public float at;
			public float repeat;
		}

		internal static IEnumerable<Component> SceneComponents()
		{
			return live.Where(c => !c.destroyed && c.gameObject.inScene).ToArray();
		}

		internal static IEnumerable<GameObject> SceneObjects()
		{
			var list = new List<GameObject>();
			foreach (var r in roots.ToArray()) Walk(r, list);
			return list;
		}

		static void Walk(Transform t, List<GameObject> list)
		{
			list.Add(t.gameObject);
			foreach (var c in t.children) Walk(c, list);
		}

		/// <summary>The object at a path: "/a/b" from a root, "a/b" or "a" anywhere. With create,
		/// a missing object is supplied as a blank placeholder, with its parents.</summary>
		public static GameObject Find(string path, bool create)
		{
			if (string.IsNullOrEmpty(path)) return null;
			var parts = path.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
			if (parts.Length == 0) return null;
			if (path[0] != '/')
			{
				// Inactive objects are searched too, after the active ones; Unity's
				// GameObject.Find looks at active objects only.
				foreach (var go in SceneObjects().OrderBy(g => g.activeInHierarchy ? 0 : 1))
				{
					if (go.destroyed || go.name != parts[0]) continue;
					var found = Walk(go.transform, parts, 1, false);
					if (found != null) return found.gameObject;
				}
			}
			var root = roots.FirstOrDefault(r => !r.destroyed && r.name == parts[0]);
			if (root == null)
			{
				if (!create) return null;
				// With create, a name missing from the scene becomes a new placeholder root, and
				// Walk supplies missing children the same way; Unity's GameObject.Find returns
				// null when nothing matches.
				root = GameObject.Placeholder(parts[0], true).transform;
			}
			return Walk(root, parts, 1, create)?.gameObject;
		}

		static Transform Walk(Transform t, string[] parts, int from, bool create)
		{
			for (int i = from; i < parts.Length && t != null; i++)
			{
				var next = t.children.FirstOrDefault(c => !c.destroyed && c.name == parts[i]);
				if (next == null && create)
				{
					next = GameObject.Placeholder(parts[i], true).transform;
					next.SetParent(t, false);
				}
				t = next;
			}
			return t;
		}

		internal static void Added(Component c)
		{
			live.Add(c);
			var go = c.gameObject;
			if (go.inScene && go.activeInHierarchy) Wake(c);
		}

		static void Wake(Component c)
		{
			if (c.awoken || c.destroyed) return;
			c.awoken = true;
			Messages.Call(c, "Awake");
			if (!c.destroyed && (!(c is Behaviour b) || b.enabled)) Messages.Call(c, "OnEnable");
		}

		/// <summary>Awake for scripts that have not had it, OnEnable for the rest.</summary>
		internal static void Activated(GameObject go)
		{
			if (!go.inScene || !go.activeInHierarchy) return;
			foreach (var c in go.components.ToArray())
			{
				if (c.awoken) { if (c is Behaviour b && b.enabled) Messages.Call(c, "OnEnable"); }
				else Wake(c);
			}
			foreach (var child in go.transform.children.ToArray())
				if (child.gameObject.selfActive) Activated(child.gameObject);
		}

		internal static void Deactivated(GameObject go)
		{
			foreach (var c in go.components.ToArray())
				if (c.awoken && c is Behaviour b && b.enabled) Messages.Call(c, "OnDisable");
			foreach (var child in go.transform.children.ToArray())
				if (child.gameObject.selfActive) Deactivated(child.gameObject);
		}

		/// <summary>On a placeholder, a script's empty object fields of engine or stand-in types get
		/// a blank placeholder child named after the field.</summary>
		internal static void FillPlaceholderFields(Component c)
		{
			if (fillDepth > 3) return;
			fillDepth++;
			try
			{
				for (var t = c.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Component); t = t.BaseType)
				{
					foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
						var ft = f.FieldType;
						bool engineType = ft == typeof(GameObject) || typeof(Component).IsAssignableFrom(ft) && ft.Assembly == typeof(Object).Assembly;
						if (!engineType || f.GetValue(c) != null) continue;
						var child = GameObject.Placeholder(f.Name, c.gameObject.inScene);
						child.transform.SetParent(c.transform, false);
						f.SetValue(c, ft == typeof(GameObject) ? child : (object)child.GetComponent(ft));
					}
				}
			}
			finally
			{
				fillDepth--;
			}
		}

		internal static void Schedule(MonoBehaviour owner, string method, float delay, float repeat)
		{
			invokes.Add(new Invocation { owner = owner, method = method, at = Time.time + delay, repeat = repeat });
		}

		internal static void CancelInvoke(MonoBehaviour owner, string method)
		{
			invokes.RemoveAll(i => i.owner == (object)owner && (method == null || i.method == method));
		}

		internal static bool IsInvoking(MonoBehaviour owner, string method)
		{
			return invokes.Any(i => i.owner == (object)owner && i.method == method);
		}

		internal static void Destroy(Object o, float delay)
		{
			if (!ReferenceEquals(o, null)) doomed.Add((o, Time.time + delay));
		}

		internal static void DestroyNow(Object o)
		{
			if (ReferenceEquals(o, null) || o.destroyed) return;
			if (o is GameObject go)
			{
				foreach (var child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
				foreach (var c in go.components.ToArray()) Remove(c);
				go.destroyed = true;
				var t = go.transform;
				if (t.parent != null) t.parent.children.Remove(t);
				roots.Remove(t);
			}
			else if (o is Transform tr) DestroyNow(tr.gameObject);
			else if (o is Component c)
			{
				Remove(c);
				c.gameObject.components.Remove(c);
			}
			else o.destroyed = true;
		}

		static void Remove(Component c)
		{
			if (c.destroyed) return;
			if (c.awoken && c is Behaviour b && b.enabled && c.gameObject.activeInHierarchy) Messages.Call(c, "OnDisable");
			if (c.awoken) Messages.Call(c, "OnDestroy");
			c.destroyed = true;
			live.Remove(c);
			invokes.RemoveAll(i => i.owner == (object)c);
			foreach (var co in Coroutine.running.ToArray()) if (co.owner == (object)c) co.Kill();
		}

		internal static void RequestScene(string name) { pendingScene = name; }

		static bool Runs(Component c)
		{
			return !c.destroyed && c.gameObject.inScene && c.gameObject.activeInHierarchy && (!(c is Behaviour b) || b.enabled);
		}

		/// <summary>One frame of the game.</summary>
		public static void Frame()
		{
			// No FixedUpdate or physics step runs in a frame here, though Unity calls FixedUpdate
			// on its fixed timestep ahead of Update.
			Input.BeginFrame();
			Time.Advance();
			var scripts = live.OfType<MonoBehaviour>().ToArray();
			foreach (var c in scripts)
			{
				if (!Runs(c) || c.started) continue;
				c.started = true;
				Messages.Call(c, "Start");
			}
			foreach (var c in scripts) if (Runs(c) && c.started) Messages.Call(c, "Update");
			foreach (var i in invokes.Where(i => i.at <= Time.time).ToArray())
			{
				if (i.repeat > 0) i.at += i.repeat;
				else invokes.Remove(i);
				if (!i.owner.destroyed) Messages.Invoke(i.owner, i.method, null, true);
			}
			StepCoroutines(false);
			foreach (var c in scripts) if (Runs(c) && c.started) Messages.Call(c, "LateUpdate");
			StepCoroutines(true);
			EndOfFrame();
			Input.EndFrame();
		}

		static void StepCoroutines(bool endOfFrame)
		{
			foreach (var co in Coroutine.running.ToArray())
			{
				if (co.done) continue;
				if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy) co.Kill();
				else if (co.Ready(endOfFrame)) co.Step();
			}
		}

		/// <summary>Destroys what is due and builds a requested scene; also run by the host after a
		/// command that reached the game outside a frame.</summary>
		public static void EndOfFrame()
		{
			foreach (var d in doomed.Where(d => d.at <= Time.time).ToArray())
			{
				doomed.Remove(d);
				DestroyNow(d.obj);
			}
			if (pendingScene == null) return;
			var name = pendingScene;
			pendingScene = null;
			foreach (var r in roots.ToArray()) if (!r.gameObject.keep) DestroyNow(r.gameObject);
			SceneManagement.SceneManager.Unloaded();
			SceneManagement.SceneManager.activeScene = name;
			sceneBuilder?.Invoke(name);
		}
	}
}
