using UnityEngine;

/// <summary>A texture loaded by DMAssetManager.</summary>
public class DMTexture
{
	public Texture texture;
}
