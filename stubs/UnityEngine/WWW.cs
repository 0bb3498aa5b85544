// Stand-in for UnityEngine.WWW (Unity engine): a real HTTP request, GET without post data and a
// form POST with it, run in the background. A coroutine yields it until isDone; a player's frame
// lasts about 1/30 s, so each frame a coroutine waits on it, it waits up to that long for the answer.
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW : CustomYieldInstruction
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
		readonly Task<(string text, string error)> request;

		public WWW(string url) : this(url, null) { }

		public WWW(string url, byte[] postData)
		{
			var message = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
			if (postData != null)
			{
				message.Content = new ByteArrayContent(postData);
				message.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
			}
			request = Send(message);
		}

		static async Task<(string, string)> Send(HttpRequestMessage message)
		{
			try
			{
				using (var response = await client.SendAsync(message).ConfigureAwait(false))
				{
					var body = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
					if (!response.IsSuccessStatusCode) return (body, (int)response.StatusCode + " " + response.ReasonPhrase);
					return (body, null);
				}
			}
			catch (Exception e)
			{
				return ("", e.Message);
			}
		}

		public bool isDone { get { return request.IsCompleted; } }

		/// <summary>The answer's body (waits for it).</summary>
		public string text { get { return request.Result.text; } }

		/// <summary>Null on success; the failure or the HTTP status otherwise (waits for it).</summary>
		public string error { get { return request.Result.error; } }

		public override bool keepWaiting { get { return !request.Wait(TimeSpan.FromSeconds(Time.step)); } }
	}
}
