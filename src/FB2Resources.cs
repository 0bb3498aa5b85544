using UnityEngine;

/// <summary>The card game's access to its assets, through the studio's asset manager.</summary>
public static class FB2Resources
{
	public static DMAssetManager assetMng
	{
		get { return DMAssetManager.instance; }
	}

	/// <summary>Shows the texture at the asset path on the UITexture; a path that loads nothing leaves it.</summary>
	public static void LoadTexture(string path, UITexture target)
	{
		DMTexture tex = assetMng.LoadAsset<DMTexture>(path);
		if (tex != null && tex.texture != null)
		{
			target.mainTexture = tex.texture;
		}
	}
}
