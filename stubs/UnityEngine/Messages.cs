// Part of the engine stand-in: calls a script's method by name, as Unity does for messages and
// for Awake, Start, Update and the rest.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Looks up a script method by name through the type and its bases up to Object, caching the
	/// first with at most one parameter, and invokes it with the argument converted to that
	/// parameter's type; exceptions thrown inside are logged, not rethrown.
	/// </summary>
	static class Messages
	{
		const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		static readonly Dictionary<(Type, string), MethodInfo> cache = new Dictionary<(Type, string), MethodInfo>();

		internal static MethodInfo Find(Type type, string name)
		{
			var key = (type, name);
			if (cache.TryGetValue(key, out var found)) return found;
			MethodInfo best = null;
			for (var t = type; t != null && t != typeof(Object); t = t.BaseType)
			{
				foreach (var m in t.GetMethods(Flags))
					if (m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethod) { best = m; break; }
				if (best != null) break;
			}
			return cache[key] = best;
		}

		/// <summary>Calls the method on every component of the object; false when none has it.</summary>
		internal static bool Send(GameObject go, string name, object value)
		{
			bool any = false;
			foreach (var c in go.components.ToArray())
			{
				if (c.destroyed) continue;
				if (Find(c.GetType(), name) == null) continue;
				any = true;
				Invoke(c, name, value, false);
			}
			return any;
		}

		/// <summary>A lifecycle call: Start returning an enumerator runs as a coroutine.</summary>
		internal static void Call(Component c, string name)
		{
			if (Find(c.GetType(), name) == null) return;
			var result = Invoke(c, name, null, false);
			if (result is IEnumerator routine && c is MonoBehaviour mb) Coroutine.Start(mb, routine, null);
		}

		internal static object Invoke(Component c, string name, object value, bool logMissing)
		{
			var m = Find(c.GetType(), name);
			if (m == null)
			{
				if (logMissing) Debug.LogError("Method " + name + " not found on " + c.GetType().Name);
				return null;
			}
			var ps = m.GetParameters();
			object[] args = ps.Length == 0 ? null : new[] { Convert(value, ps[0].ParameterType) };
			try
			{
				return m.Invoke(c, args);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
				return null;
			}
		}

		static object Convert(object value, Type type)
		{
			if (value == null) return type.IsValueType ? Activator.CreateInstance(type) : null;
			if (type.IsInstanceOfType(value)) return value;
			if (value is string s)
			{
				if (type.IsEnum) return Enum.Parse(type, s);
				if (typeof(IConvertible).IsAssignableFrom(type))
					return System.Convert.ChangeType(s, type, System.Globalization.CultureInfo.InvariantCulture);
				if (typeof(Object).IsAssignableFrom(type))
				{
					var go = GameObject.Find(s);
					return type == typeof(GameObject) ? go : go.GetComponent(type);
				}
			}
			return System.Convert.ChangeType(value, type);
		}
	}
}
