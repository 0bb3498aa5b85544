// Part of the engine stand-in (Unity engine): Instantiate's copy of an object with its children and
// its scripts' serialized fields; references inside the copied tree point at the copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	static class Cloner
	{
		internal static Object Clone(Object original, Transform parent)
		{
			if (original is GameObject go) return CloneTree(go, parent);
			if (original is Component c)
			{
				var map = new Dictionary<object, object>();
				CloneTree(c.gameObject, parent, map);
				return (Object)map[c];
			}
			var copy = (Object)typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(original, null);
			copy.name = original.name + "(Clone)";
			return copy;
		}

		static GameObject CloneTree(GameObject original, Transform parent)
		{
			return CloneTree(original, parent, new Dictionary<object, object>());
		}

		static GameObject CloneTree(GameObject original, Transform parent, Dictionary<object, object> map)
		{
			var root = Copy(original, map);
			foreach (var pair in map)
				if (pair.Key is Component from && !(from is Transform)) CopyFields(from, (Component)pair.Value, map);
			root.name = original.name + "(Clone)";
			root.inScene = parent == null || parent.gameObject.inScene;
			if (parent != null) root.transform.SetParent(parent, false);
			else if (root.inScene) EngineLoop.roots.Add(root.transform);
			MarkInScene(root.transform, root.inScene);
			foreach (var pair in map)
				if (pair.Value is Component added && !(added is Transform)) EngineLoop.Added(added);
			return root;
		}

		static void MarkInScene(Transform t, bool value)
		{
			t.gameObject.inScene = value;
			foreach (var c in t.children) MarkInScene(c, value);
		}

		static GameObject Copy(GameObject original, Dictionary<object, object> map)
		{
			var go = new GameObject(original.name, false)
			{
				placeholder = original.placeholder,
				holdsScripts = original.holdsScripts,
				tag = original.tag,
				layer = original.layer,
				selfActive = original.selfActive,
			};
			map[original] = go;
			map[original.transform] = go.transform;
			go.transform.localPosition = original.transform.localPosition;
			go.transform.localRotation = original.transform.localRotation;
			go.transform.localScale = original.transform.localScale;
			foreach (var c in original.components)
			{
				if (c is Transform || c.destroyed) continue;
				var copy = (Component)Activator.CreateInstance(c.GetType(), true);
				copy.Attach(go);
				go.components.Add(copy);
				map[c] = copy;
			}
			foreach (var child in original.transform.children)
			{
				var childCopy = Copy(child.gameObject, map).transform;
				go.transform.children.Add(childCopy);
				childCopy.AttachParent(go.transform);
			}
			return go;
		}

		static void CopyFields(Component from, Component to, Dictionary<object, object> map)
		{
			for (var t = from.GetType(); t != typeof(Component); t = t.BaseType)
			{
				bool engine = t.Assembly == typeof(Object).Assembly;
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly || !engine && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
					if (f.GetCustomAttribute<NonSerializedAttribute>() != null) continue;
					f.SetValue(to, Map(f.GetValue(from), map));
				}
			}
		}

		static object Map(object value, Dictionary<object, object> map)
		{
			if (value == null) return null;
			if (map.TryGetValue(value, out var mapped)) return mapped;
			if (value is Array array && !array.GetType().GetElementType().IsValueType)
			{
				var copy = (Array)array.Clone();
				for (int i = 0; i < copy.Length; i++) copy.SetValue(Map(copy.GetValue(i), map), i);
				return copy;
			}
			if (value is IList list && value.GetType().IsGenericType)
			{
				var copy = (IList)Activator.CreateInstance(value.GetType());
				foreach (var item in list) copy.Add(Map(item, map));
				return copy;
			}
			// An array of value types, or any other reference not in the map (such as an instance
			// of a plain serializable class), is returned as is here, so the original and the copy
			// share it; Unity's Instantiate gives the copy its own instance.
			return value;
		}
	}
}
