using UnityEngine;
using DMSimpleJSON;

/// <summary>
/// Fills NGUI objects from JSON by name: a child whose name is a key of the JSON takes that
/// key's value, and an object value fills that child's children the same way.
/// </summary>
public static class NguiSerialize
{
	/// <summary>
	/// Walks root's children and the JSON together. With searchChild each key is looked for
	/// anywhere below root instead of among the direct children.
	/// </summary>
	public static void Serialize(Transform root, JSONNode json, bool searchChild)
	{
		JSONClass obj = json == null ? null : json.AsObject;
		if (obj == null)
		{
			return;
		}
		if (searchChild)
		{
			foreach (System.Collections.Generic.KeyValuePair<string, JSONNode> pair in obj.Dict)
			{
				Transform child = root.SerachChild(pair.Key);
				if (child != null)
				{
					Fill(child, pair.Value, true);
				}
			}
			return;
		}
		foreach (Transform child in root)
		{
			if (obj.ContainsKey(child.name))
			{
				Fill(child, obj[child.name], false);
			}
		}
	}

	private static void Fill(Transform tm, JSONNode value, bool searchChild)
	{
		if (value.GetType() == typeof(JSONClass))
		{
			Serialize(tm, value, searchChild);
		}
		else
		{
			SerialzeWiget(tm.gameObject, value.Value);
		}
	}

	/// <summary>
	/// Puts the value into the object's widget: a label's text, a sprite's name, a texture's
	/// image (an asset path) or a progress bar's value.
	/// </summary>
	public static void SerialzeWiget(GameObject go, string value)
	{
		UILabel label = go.GetComponent<UILabel>();
		if (label != null)
		{
			label.text = value;
			return;
		}
		UISprite sprite = go.GetComponent<UISprite>();
		if (sprite != null)
		{
			sprite.spriteName = value;
			return;
		}
		UITexture texture = go.GetComponent<UITexture>();
		if (texture != null)
		{
			DMTexture asset = DMAssetManager.instance.LoadAsset<DMTexture>(value);
			texture.mainTexture = asset == null ? null : asset.texture;
			return;
		}
		UIProgressBar bar = go.GetComponent<UIProgressBar>();
		if (bar != null)
		{
			bar.value = DMData.toFloat(value);
		}
	}
}
