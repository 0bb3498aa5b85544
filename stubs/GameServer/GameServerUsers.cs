// Stand-in for the studio's game server, its user side (with GameServer): keeps each user's data and
// mailbox, by user id, in files in the folder "server" of the save folder (GAME_DATA_DIR, else save/):
// users.json and mailbox.json. The mailbox holds, per id, an array of mails
// {"message": text, "coupon": bool, "item": {what the mail pays}}; a mail is handed over once.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json.Nodes;

public static class GameServerUsers
{
	public static string folder
	{
		get
		{
			var dir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
			if (string.IsNullOrEmpty(dir)) dir = Path.Combine(Directory.GetCurrentDirectory(), "save");
			return Path.Combine(dir, "server");
		}
	}

	public static string mailboxFile { get { return Path.Combine(folder, "mailbox.json"); } }

	static string usersFile { get { return Path.Combine(folder, "users.json"); } }

	internal static void Register(Dictionary<string, Action<JsonObject, JsonObject>> handlers)
	{
		// The user's data as last set, absent for an id the server has not seen.
		handlers["getUserData"] = (request, answer) =>
		{
			var user = Read(usersFile)[Id(request)];
			if (user != null) answer["user"] = user.DeepClone();
		};
		handlers["setUserData"] = (request, answer) =>
		{
			var users = Read(usersFile);
			users[Id(request)] = request["user"] == null ? null : request["user"].DeepClone();
			Write(usersFile, users);
		};
		// The mails waiting for the id, which leave the mailbox.
		handlers["getMailList"] = (request, answer) =>
		{
			var mailbox = Read(mailboxFile);
			var mails = mailbox[Id(request)];
			answer["mailList"] = mails == null ? new JsonArray() : mails.DeepClone();
			if (mails == null) return;
			mailbox.Remove(Id(request));
			Write(mailboxFile, mailbox);
		};
	}

	static string Id(JsonObject request)
	{
		return request["id"] == null ? "" : request["id"].ToString();
	}

	static JsonObject Read(string file)
	{
		return File.Exists(file) ? (JsonObject)JsonNode.Parse(File.ReadAllText(file)) : new JsonObject();
	}

	static void Write(string file, JsonObject json)
	{
		Directory.CreateDirectory(folder);
		File.WriteAllText(file, json.ToJsonString());
	}
}
