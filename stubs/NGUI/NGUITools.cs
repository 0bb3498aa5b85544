// Stand-in for NGUI's NGUITools and NGUIMath (NGUI).
using UnityEngine;

public static class NGUITools
{
	public static float soundVolume = 1f;

	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		var go = Object.Instantiate(prefab, parent.transform);
		go.name = prefab.name;
		return go;
	}

	public static void SetActive(GameObject go, bool state) { go.SetActive(state); }
}

public static class NGUIMath
{
	/// <summary>The world bounds of the widgets at and below the transform.</summary>
	public static Bounds CalculateAbsoluteWidgetBounds(Transform trans)
	{
		var widgets = trans.GetComponentsInChildren<UIWidget>();
		if (widgets.Length == 0) return new Bounds(trans.position, Vector3.zero);
		var b = new Bounds(widgets[0].worldCorners[0], Vector3.zero);
		foreach (var w in widgets) foreach (var c in w.worldCorners) b.Encapsulate(c);
		return b;
	}
}
