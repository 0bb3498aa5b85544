using UnityEngine;

/// <summary>The studio's common paths and strings.</summary>
public static class DMString
{
	/// <summary>The folder the game keeps its files in.</summary>
	public static string persistentDataPath
	{
		get
		{
			return Application.persistentDataPath;
		}
	}
}
