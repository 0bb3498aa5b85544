using System.IO;
using UnityEngine;

/// <summary>
/// Saves the player's data: the tables node of CDTables (the save under tables/user) goes to
/// user.json in Application.persistentDataPath. CDTables.Load lays it over DB.json's tables.
/// </summary>
public class fileMgr
{
	private const string saveFileName = "user.json";

	private static fileMgr _instance;

	public static fileMgr instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new fileMgr();
			}
			return _instance;
		}
	}

	public static string savePath
	{
		get { return Path.Combine(Application.persistentDataPath, saveFileName); }
	}

	public void fileSave()
	{
		File.WriteAllText(savePath, CDTables.rootJson["tables"].ToString());
	}
}
