using UnityEngine;

/// <summary>A prefab loaded by DMAssetManager, to be placed in the scene.</summary>
public class DMAssetObject
{
	public GameObject gameObject;

	public GameObject Instantiate()
	{
		return Object.Instantiate(gameObject);
	}

	public GameObject Instantiate(Vector3 position, Quaternion rotation)
	{
		return Object.Instantiate(gameObject, position, rotation);
	}
}
