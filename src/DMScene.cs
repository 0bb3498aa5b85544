using UnityEngine;

/// <summary>
/// The studio's scene helpers. For now only what the managers' Start calls; the asset issue
/// brings the rest.
/// </summary>
public static class DMScene
{
	/// <summary>Keeps the object (its whole root) when a scene loads.</summary>
	public static void DontDestroyOnScene(Object obj)
	{
		Object.DontDestroyOnLoad(obj);
	}
}
