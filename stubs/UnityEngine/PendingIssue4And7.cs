// TEMPORARY (bundle branch): the smallest versions of stand-ins that issues 4 and 7 write in their
// own files: Camera and Renderer (Unity engine, issue 4) and GoogleAnalyticsV4 (Google Analytics
// for Unity, issue 7). Replace this file with theirs at merge; keep the members used here.
namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float orthographicSize = 5f;

		/// <summary>A ray from the screen point straight into the scene along the camera's view.</summary>
		public Ray ScreenPointToRay(Vector3 position)
		{
			return new Ray(transform.position + new Vector3(position.x, position.y, 0f), transform.forward);
		}
	}

	public class Renderer : Component
	{
		public int sortingOrder;
		public Material material = new Material();
	}
}

public class GoogleAnalyticsV4 : UnityEngine.MonoBehaviour
{
	public void LogScreen(string title) { UnityEngine.Debug.Log("GA screen " + title); }

	public void LogEvent(string category, string action, string label, long value)
	{
		UnityEngine.Debug.Log("GA event " + category + " " + action + " " + label + " " + value);
	}

	public void StopSession() { }
}
