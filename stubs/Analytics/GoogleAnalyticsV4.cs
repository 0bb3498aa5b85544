// Stand-in for GoogleAnalyticsV4 (Google Analytics plug-in for Unity): keeps the hits it is given
// in memory instead of sending them.
using System.Collections.Generic;
using UnityEngine;

public class GoogleAnalyticsV4 : MonoBehaviour
{
	/// <summary>The hits logged, as "screen NAME" or "event CATEGORY/ACTION/LABEL/VALUE".</summary>
	public readonly List<string> hits = new List<string>();

	public bool sessionStopped;

	public void LogScreen(string title)
	{
		hits.Add("screen " + title);
	}

	public void LogEvent(string eventCategory, string eventAction, string eventLabel, long value)
	{
		hits.Add("event " + eventCategory + "/" + eventAction + "/" + eventLabel + "/" + value);
	}

	public void StopSession()
	{
		sessionStopped = true;
	}
}
