using UnityEngine;

/// <summary>A material loaded by DMAssetManager.</summary>
public class DMMaterial
{
	public Material material;
}
