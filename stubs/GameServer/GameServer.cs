// Stand-in for the game's server (the studio's backend): a small HTTP and UDP server that listens
// on 127.0.0.1 only. A request is a packet with a "method": an HTTP body in JSON or form fields
// (with the URL's query), or a UDP datagram in JSON. The answer, in JSON, carries the request's
// method and code and the server's currentTime (seconds since 1970), plus what the handler of that
// method adds.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;

public class GameServer
{
	/// <summary>What the server does for each method, by name: the handler reads the request and
	/// fills the answer. A method without a handler gets the common fields alone.</summary>
	public static readonly Dictionary<string, Action<JsonObject, JsonObject>> handlers = new Dictionary<string, Action<JsonObject, JsonObject>>();

	static GameServer()
	{
		GameServerUsers.Register(handlers);
	}

	HttpListener http;
	UdpClient udp;

	public int port { get; private set; }

	public string url { get { return "http://127.0.0.1:" + port; } }

	/// <summary>Starts listening on the port, or on a free one for 0.</summary>
	public static GameServer Start(int port)
	{
		for (int tries = 0; ; tries++)
		{
			var server = new GameServer();
			try
			{
				server.udp = new UdpClient(new IPEndPoint(IPAddress.Loopback, port));
				server.port = ((IPEndPoint)server.udp.Client.LocalEndPoint).Port;
				server.http = new HttpListener();
				server.http.Prefixes.Add(server.url + "/");
				server.http.Start();
			}
			catch (Exception) when (port == 0 && tries < 20)
			{
				server.Stop();
				continue;
			}
			new Thread(server.ServeHttp) { IsBackground = true }.Start();
			new Thread(server.ServeUdp) { IsBackground = true }.Start();
			return server;
		}
	}

	public void Stop()
	{
		if (http != null && http.IsListening) http.Close();
		if (udp != null) udp.Close();
	}

	static JsonObject Answer(JsonObject request)
	{
		string method = request["method"] == null ? "" : request["method"].ToString();
		var answer = new JsonObject
		{
			["method"] = method,
			["code"] = request["code"] == null ? "" : request["code"].DeepClone(),
			["currentTime"] = DateTimeOffset.UtcNow.ToUnixTimeSeconds(),
		};
		Action<JsonObject, JsonObject> handler;
		lock (handlers)
		{
			if (handlers.TryGetValue(method, out handler)) handler(request, answer);
		}
		return answer;
	}

	void ServeHttp()
	{
		while (true)
		{
			HttpListenerContext context;
			try
			{
				context = http.GetContext();
			}
			catch (Exception)
			{
				return;
			}
			try
			{
				var request = Form(context.Request.Url.Query.TrimStart('?'));
				string body = new StreamReader(context.Request.InputStream, Encoding.UTF8).ReadToEnd();
				if (body.TrimStart().StartsWith("{")) request = (JsonObject)JsonNode.Parse(body);
				else foreach (var field in Form(body)) request[field.Key] = field.Value.DeepClone();
				byte[] answer = Encoding.UTF8.GetBytes(Answer(request).ToJsonString());
				context.Response.ContentType = "application/json";
				context.Response.OutputStream.Write(answer, 0, answer.Length);
			}
			catch (Exception)
			{
				context.Response.StatusCode = 400;
			}
			context.Response.Close();
		}
	}

	static JsonObject Form(string text)
	{
		var form = new JsonObject();
		foreach (string pair in text.Split('&', StringSplitOptions.RemoveEmptyEntries))
		{
			int eq = pair.IndexOf('=');
			string key = eq < 0 ? pair : pair.Substring(0, eq);
			string value = eq < 0 ? "" : pair.Substring(eq + 1);
			form[Uri.UnescapeDataString(key.Replace('+', ' '))] = Uri.UnescapeDataString(value.Replace('+', ' '));
		}
		return form;
	}

	void ServeUdp()
	{
		while (true)
		{
			var from = new IPEndPoint(IPAddress.Any, 0);
			byte[] packet;
			try
			{
				packet = udp.Receive(ref from);
			}
			catch (SocketException)
			{
				continue;
			}
			catch (ObjectDisposedException)
			{
				return;
			}
			try
			{
				var request = (JsonObject)JsonNode.Parse(Encoding.UTF8.GetString(packet));
				byte[] answer = Encoding.UTF8.GetBytes(Answer(request).ToJsonString());
				udp.Send(answer, answer.Length, from);
			}
			catch (ObjectDisposedException)
			{
				return;
			}
			catch (Exception)
			{
			}
		}
	}
}
