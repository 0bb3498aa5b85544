using System;
using System.IO;
using UnityEngine;
using DMSimpleJSON;

/// <summary>
/// The game's table tree, loaded once from Resources/DB. Paths are '/'-separated; a number
/// under an array is an index, and empty segments are skipped.
/// </summary>
public class CDTables
{
	private static CDTables _instance;
	private static JSONClass root;

	public static CDTables instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new CDTables();
			}
			return _instance;
		}
	}

	public static JSONClass rootJson
	{
		get
		{
			if (root == null)
			{
				Load();
			}
			return root;
		}
	}

	/// <summary>
	/// Reads the tables from Resources/DB, then lays the player's save (fileMgr's user.json, when
	/// there is one) over DB's tables: saved values win, keys the save lacks keep DB's value.
	/// </summary>
	public static void Load()
	{
		TextAsset db = Resources.Load<TextAsset>("DB");
		root = JSON.Parse(db.text).AsObject;
		if (File.Exists(fileMgr.savePath))
		{
			JSONClass saved = JSON.Parse(File.ReadAllText(fileMgr.savePath)).AsObject;
			if (saved != null)
			{
				LayOver(root["tables"].AsObject, saved);
			}
		}
	}

	/// <summary>Copies every key of saved into node, going into objects both sides hold.</summary>
	private static void LayOver(JSONClass node, JSONClass saved)
	{
		foreach (var pair in saved.Dict)
		{
			JSONClass inner = node[pair.Key] as JSONClass;
			if (inner != null && pair.Value is JSONClass)
			{
				LayOver(inner, (JSONClass)pair.Value);
			}
			else
			{
				node[pair.Key] = pair.Value;
			}
		}
	}

	/// <summary>The live node at the path, or null when it is missing.</summary>
	public JSONNode GetData(string path)
	{
		JSONNode node = rootJson;
		foreach (string key in path.Split('/'))
		{
			if (key.Length == 0)
			{
				continue;
			}
			node = Child(node, key);
			if (node == null)
			{
				return null;
			}
		}
		return node;
	}

	public void SetData(string path, string value)
	{
		SetData(path, (JSONNode)new JSONData(value));
	}

	/// <summary>Stores the node itself (no copy), creating objects on the way.</summary>
	public void SetData(string path, JSONNode value)
	{
		string[] keys = path.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
		if (keys.Length == 0)
		{
			return;
		}
		JSONNode node = rootJson;
		for (int i = 0; i < keys.Length - 1; i++)
		{
			JSONNode next = Child(node, keys[i]);
			if (next == null || next is JSONData)
			{
				next = new JSONClass();
				Put(node, keys[i], next);
			}
			node = next;
		}
		Put(node, keys[keys.Length - 1], value);
	}

	private static JSONNode Child(JSONNode node, string key)
	{
		int index;
		if (node is JSONArray)
		{
			return int.TryParse(key, out index) ? node[index] : null;
		}
		return node[key];
	}

	private static void Put(JSONNode node, string key, JSONNode value)
	{
		int index;
		if (node is JSONArray && int.TryParse(key, out index))
		{
			node[index] = value;
		}
		else
		{
			node[key] = value;
		}
	}
}
