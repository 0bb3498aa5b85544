using System;
using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts on the shipped tables, with its own save folder.</summary>
public abstract class GameTest
{
	protected GameTest()
	{
		var dir = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
		Environment.SetEnvironmentVariable("GAME_DATA_DIR", dir);
		CDTables.Load();
		// Today's hot-time gems already taken, whatever the hour the tests run at.
		foreach (string key in new[] { "hotTime1", "hotTime2", "hotTime3" }) CDTables.rootJson["tables"]["user"][key].AsInt = 1;
		CDTables.rootJson["tables"]["user"]["hotTimeLastInitTimeDay"].AsInt = 99991231;
		// As at a new start of the app: a pause a test left (a popup open) is not carried over.
		UnityEngine.Time.timeScale = 1f;
	}

	/// <summary>One line of the example, as a player types it.</summary>
	protected static string Run(string line) { return Host.Run(line); }
}
