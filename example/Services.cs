using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using HutongGames.PlayMaker;
using UnityEngine;

/// <summary>
/// What the device and the studio's servers give the game, set up when the example starts: the game
/// server stand-in in this process (at the GAME_SERVER address when that is set, else on a free
/// port, which GAME_SERVER then names), the objects the game keeps over every scene (the card
/// game's common UI, whose FSM has the variable "waitText"), and the components that the object
/// owning an action's FSM carries in the game's scenes.
/// </summary>
public static class Services
{
	public static GameServer server;

	static readonly Dictionary<string, Type[]> ownerParts = new Dictionary<string, Type[]>
	{
		{ "DMWWW", new[] { typeof(WWWHelper) } },
	};

	[ModuleInitializer]
	internal static void Start()
	{
		StartServer();
		var ui = new GameObject("FB2CommonUI");
		UnityEngine.Object.DontDestroyOnLoad(ui);
		ui.AddComponent<PlayMakerFSM>().FsmVariables.Add(new FsmString("waitText"));
	}

	public static string StartServer()
	{
		if (server == null)
		{
			var address = Environment.GetEnvironmentVariable("GAME_SERVER");
			try
			{
				server = GameServer.Start(string.IsNullOrEmpty(address) ? 0 : new Uri(address).Port);
			}
			catch (Exception e)
			{
				Debug.LogWarning("no game server started at " + address + ": " + e.Message);
				return "server not started";
			}
			if (string.IsNullOrEmpty(address)) Environment.SetEnvironmentVariable("GAME_SERVER", server.url);
		}
		return "server at " + server.url;
	}

	public static string StopServer()
	{
		if (server != null) server.Stop();
		server = null;
		return "server stopped";
	}

	/// <summary>Gives the owner of the action's FSM the components it has in the game's scenes.</summary>
	public static void Fit(string action, GameObject owner)
	{
		if (ownerParts.TryGetValue(action, out var parts))
			foreach (var part in parts) owner.AddComponent(part);
	}
}
