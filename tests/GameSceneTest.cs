using System;
using DMSimpleJSON;
using Xunit;

/// <summary>Tests that play the game scene as the example loads it.</summary>
public abstract class GameSceneTest : GameTest
{
	protected static JSONNode User { get { return CDTables.rootJson["tables"]["user"]; } }

	protected static long Now { get { return DateTimeOffset.UtcNow.ToUnixTimeSeconds(); } }

	/// <summary>A player past the opening story (the stage is built at the start), with the cash
	/// given and the one-off start bonuses already taken.</summary>
	protected static void Returning(int cash)
	{
		User["history"]["firstStart"].AsInt = 1;
		User["history"]["googlePlus"].AsBool = true;
		User["cash"] = cash.ToString();
	}

	/// <summary>Loads the game scene and runs its first frame (Start).</summary>
	protected static gameMgr StartGame()
	{
		UnityEngine.EngineLoop.lastException = null;
		Run("scene game");
		Run("frames 1");
		return gameMgr.instance;
	}

	/// <summary>Runs frames until the condition holds (at most max), then asserts it.</summary>
	protected static void FramesUntil(Func<bool> done, int max = 300)
	{
		for (int i = 0; i < max && !done(); i++) Run("frames 1");
		Assert.True(done());
	}
}
