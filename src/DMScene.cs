using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The studio's scene lifetimes: objects placed in the current scene, objects kept across scene
/// loads, and objects (such as ones under a kept parent) to be destroyed when the scene changes.
/// </summary>
public static class DMScene
{
	private static readonly List<GameObject> destroyOnScene = new List<GameObject>();
	private static bool listening;

	public static GameObject InstantiateOnScene(GameObject prefab)
	{
		return Object.Instantiate(prefab);
	}

	public static GameObject InstantiateOnScene(GameObject prefab, Vector3 position, Quaternion rotation)
	{
		return Object.Instantiate(prefab, position, rotation);
	}

	public static void DontDestroyOnScene(Object obj)
	{
		Object.DontDestroyOnLoad(obj);
	}

	public static void AddDestroyOnScene(GameObject obj)
	{
		if (!listening)
		{
			SceneManager.sceneUnloaded += OnSceneUnloaded;
			listening = true;
		}
		destroyOnScene.Add(obj);
	}

	private static void OnSceneUnloaded(Scene scene)
	{
		foreach (GameObject obj in destroyOnScene)
		{
			if (obj != null)
			{
				Object.DestroyImmediate(obj);
			}
		}
		destroyOnScene.Clear();
	}
}
