using UnityEngine;

/// <summary>
/// The studio's asset loader. Asset bundles are not part of this build: an asset path such as
/// "Assets/Game/Resources/UI/icon.png" or "Assets/UI/icon.png" loads "UI/icon" through Resources.
/// </summary>
public class DMAssetManager
{
	private static DMAssetManager _instance;

	public static DMAssetManager instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new DMAssetManager();
			}
			return _instance;
		}
	}

	public static string ResourcePath(string path)
	{
		int index = path.IndexOf("/Resources/");
		if (index != -1)
		{
			path = path.Substring(index + "/Resources/".Length);
		}
		else if (path.StartsWith("Assets/"))
		{
			path = path.Substring("Assets/".Length);
		}
		int dot = path.LastIndexOf('.');
		return dot > path.LastIndexOf('/') ? path.Substring(0, dot) : path;
	}

	/// <summary>A string asset is the file's text (null when there is none); an empty path gives null.</summary>
	public T LoadAsset<T>(string path)
	{
		if (string.IsNullOrEmpty(path))
		{
			return default(T);
		}
		string res = ResourcePath(path);
		object asset = null;
		if (typeof(T) == typeof(string))
		{
			TextAsset text = Resources.Load<TextAsset>(res);
			asset = text == null ? null : text.text;
		}
		else if (typeof(T) == typeof(DMTexture))
		{
			asset = new DMTexture { texture = Resources.Load<Texture>(res) };
		}
		else if (typeof(T) == typeof(DMMaterial))
		{
			asset = new DMMaterial { material = Resources.Load<Material>(res) };
		}
		else if (typeof(T) == typeof(DMObject))
		{
			asset = new DMObject { mainObj = Resources.Load(res) };
		}
		else if (typeof(T) == typeof(DMAssetObject))
		{
			asset = new DMAssetObject { gameObject = Resources.Load<GameObject>(res) };
		}
		else if (typeof(T) == typeof(DMGif))
		{
			TextAsset gif = Resources.Load<TextAsset>(res);
			asset = new DMGif { mainObj = gif == null ? null : new DMGif.DMStream { stream = new System.IO.MemoryStream(gif.bytes) } };
		}
		return (T)asset;
	}
}
