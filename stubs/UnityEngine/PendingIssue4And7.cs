// TEMPORARY (bundle branch): the smallest version of the stand-in that issue 7 writes in its
// own file: GoogleAnalyticsV4 (Google Analytics
// for Unity, issue 7). Replace this file with theirs at merge; keep the members used here.
public class GoogleAnalyticsV4 : UnityEngine.MonoBehaviour
{
	public void LogScreen(string title) { UnityEngine.Debug.Log("GA screen " + title); }

	public void LogEvent(string category, string action, string label, long value)
	{
		UnityEngine.Debug.Log("GA event " + category + " " + action + " " + label + " " + value);
	}

	public void StopSession() { }
}
