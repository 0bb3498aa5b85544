// Stand-in for UnityEngine.Resources (Unity engine): a file under the program's Resources folder
// loads as a TextAsset; any other path is art and gives a blank placeholder of the asked type.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	/// <summary>
	/// Loads are cached per path and type, rebuilt if the cached one was destroyed; a file matching
	/// path.* under Resources becomes a TextAsset, a missing TextAsset gives null, and other types
	/// get a fresh placeholder.
	/// </summary>
	public static class Resources
	{
		static readonly Dictionary<(string, Type), Object> loaded = new Dictionary<(string, Type), Object>();

		public static string Folder { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

		public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

		public static Object Load(string path) { return Load(path, typeof(Object)); }

		public static Object Load(string path, Type type)
		{
			var key = (path, type);
			if (loaded.TryGetValue(key, out var asset) && asset) return asset;
			return loaded[key] = Make(path, type);
		}

		static Object Make(string path, Type type)
		{
			var file = FindFile(path);
			var name = Path.GetFileName(path);
			if (file != null && type.IsAssignableFrom(typeof(TextAsset))) return new TextAsset(File.ReadAllBytes(file)) { name = name };
			if (type == typeof(TextAsset)) return null;
			if (type == typeof(Object) || type == typeof(GameObject)) return GameObject.Placeholder(name, false);
			if (typeof(Component).IsAssignableFrom(type)) return GameObject.Placeholder(name, false).GetComponent(type);
			var placeholder = (Object)Activator.CreateInstance(type, true);
			placeholder.name = name;
			return placeholder;
		}

		static string FindFile(string path)
		{
			var dir = Path.Combine(Folder, Path.GetDirectoryName(path) ?? "");
			if (!Directory.Exists(dir)) return null;
			var files = Directory.GetFiles(dir, Path.GetFileName(path) + ".*");
			return files.Length > 0 ? files[0] : null;
		}

		/// <summary>
		/// Does nothing in this stub.
		/// </summary>
		public static void UnloadUnusedAssets() { }
	}

	public class TextAsset : Object
	{
		readonly byte[] data;

		public TextAsset() : this(new byte[0]) { }

		public TextAsset(string text) : this(System.Text.Encoding.UTF8.GetBytes(text)) { }

		internal TextAsset(byte[] data) { this.data = data; }

		public byte[] bytes { get { return data; } }

		public string text { get { return System.Text.Encoding.UTF8.GetString(data); } }
	}

	public class Texture : Object
	{
		public int width, height;
	}

	public class Texture2D : Texture
	{
		public Texture2D() { }

		public Texture2D(int width, int height) { this.width = width; this.height = height; }
	}

	public class Material : Object
	{
		public Texture mainTexture;
		public Color color = Color.white;

		public Material() { }

		public Material(Material source) { mainTexture = source.mainTexture; color = source.color; }
	}
}
