using UnityEngine;

/// <summary>The studio's helpers over Transform.</summary>
public static class DMTransform
{
	/// <summary>The first object named so anywhere below the transform (depth first), or null.</summary>
	public static Transform SerachChild(this Transform transform, string name)
	{
		foreach (Transform child in transform)
		{
			if (child.name == name)
			{
				return child;
			}
			Transform found = child.SerachChild(name);
			if (found != null)
			{
				return found;
			}
		}
		return null;
	}

	/// <summary>Puts the child under the parent (or at the root) with the given local place.</summary>
	public static void SetChild(Transform parent, Transform child, Vector3 localPosition, Quaternion localRotation, Vector3 localScale)
	{
		child.SetParent(parent, false);
		child.localPosition = localPosition;
		child.localRotation = localRotation;
		child.localScale = localScale;
	}
}
