// Stand-in for NGUI's widgets (NGUI): UIWidget, UILabel, UISprite, UITexture, UIPanel, UIRoot.
// They hold what the game sets on them; nothing is drawn.
using UnityEngine;

public class UIWidgetContainer : MonoBehaviour { }

public class UIWidget : MonoBehaviour
{
	public Color color = Color.white;
	public int width = 100;
	public int height = 100;
	public int depth;
	public Material material;
	public Texture mainTexture;

	public float alpha { get { return color.a; } set { color.a = value; } }

	public virtual void MakePixelPerfect() { }

	/// <summary>The four world corners, from the widget's position and size.</summary>
	public Vector3[] worldCorners
	{
		get
		{
			var p = transform.position;
			float w = width / 2f, h = height / 2f;
			return new[] { p + new Vector3(-w, -h), p + new Vector3(-w, h), p + new Vector3(w, h), p + new Vector3(w, -h) };
		}
	}
}

public class UILabel : UIWidget
{
	public string text = "";
	public int fontSize = 16;
	public Color effectColor = Color.black;
}

public class UISprite : UIWidget
{
	public string spriteName = "";
	public float fillAmount = 1f;
}

public class UITexture : UIWidget { }

public class UIPanel : MonoBehaviour
{
	public float alpha = 1f;
	public int depth;
	public Vector4 baseClipRegion;
}

public class UIRoot : MonoBehaviour
{
	public int manualWidth = 1280;
	public int manualHeight = 720;
	public int minimumHeight = 320;
	public int maximumHeight = 1536;

	public int activeHeight { get { return manualHeight; } }
}
