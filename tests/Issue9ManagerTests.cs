using System;
using System.IO;
using System.Linq;
using DMSimpleJSON;
using Mad;
using UnityEngine;
using Xunit;

/// <summary>Issue 9: the managers, popups and the services behind them.</summary>
public class Issue9ManagerTests : GameTest
{
	static GameObject Live(string path) { return EngineLoop.Find(path, false); }

	static JSONNode User { get { return CDTables.rootJson["tables"]["user"]; } }

	/// <summary>Runs frames until the condition holds (the server answers in real time).</summary>
	static void FramesUntil(Func<bool> done, int max = 300)
	{
		for (int i = 0; i < max && !done(); i++) Run("frames 1");
		Assert.True(done());
	}

	[Fact]
	public void Back_key_closes_the_story_page_then_offers_the_quit_popup()
	{
		Run("scene game");
		Run("frames 2");
		Assert.Equal(new[] { "story0" }, popupMgr.instance.popoupNameList);

		Run("key Escape");
		Run("frames 1");
		Assert.Null(Live("story0"));
		Assert.Empty(popupMgr.instance.popoupNameList);
		Assert.Equal(1, User["history"]["storyStep"].AsInt);

		Run("key Escape");
		Run("frames 1");
		Assert.NotNull(Live("applicationQuitPopup"));
	}
}
