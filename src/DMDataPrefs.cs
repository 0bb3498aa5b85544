using UnityEngine;

/// <summary>The studio's access to the saved preferences (PlayerPrefs).</summary>
public static class DMDataPrefs
{
	/// <summary>Removes every key and saves at once.</summary>
	public static void DeleteAll()
	{
		PlayerPrefs.DeleteAll();
		PlayerPrefs.Save();
	}
}
