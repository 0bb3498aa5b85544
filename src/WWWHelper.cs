using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// HTTP for the object it is on: get and post run as coroutines here and raise OnHttpRequest with
/// the caller's id and the finished request (www.error is set when it failed).
/// </summary>
public class WWWHelper : MonoBehaviour
{
	public delegate void HttpRequest(int id, WWW www);

	public event HttpRequest OnHttpRequest;

	public void get(int id, string url)
	{
		StartCoroutine(Request(id, new WWW(url)));
	}

	public void post(int id, string url, byte[] data)
	{
		StartCoroutine(Request(id, new WWW(url, data)));
	}

	/// <summary>Posts the fields as a form: key=value pairs joined by '&amp;'.</summary>
	public void post(int id, string url, Dictionary<string, string> form)
	{
		StringBuilder body = new StringBuilder();
		foreach (KeyValuePair<string, string> field in form)
		{
			if (body.Length > 0) body.Append('&');
			body.Append(Uri.EscapeDataString(field.Key)).Append('=').Append(Uri.EscapeDataString(field.Value));
		}
		post(id, url, Encoding.UTF8.GetBytes(body.ToString()));
	}

	IEnumerator Request(int id, WWW www)
	{
		yield return www;

		if (OnHttpRequest != null) OnHttpRequest(id, www);
	}
}
