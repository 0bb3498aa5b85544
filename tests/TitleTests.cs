/*
 * Plays the title and loading scenes as a player would, through Run commands that load scenes,
 * step frames, tap, press keys and read labels, animations and the save. Dispose unloads the scene
 * after each test, and FramesUntil gives a scene a bounded wait for a state change.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using DMSimpleJSON;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>The start as a player meets it: the title's touch intro, the loading start, the back key.</summary>
public class TitleTests : GameTest, IDisposable
{
	const string root = "/root/UI Root";

	// Leaves no title running into the frames of the next test.
	public void Dispose() { Run("scene none"); }

	/// <summary>
	/// Steps one frame at a time until the condition holds or 300 frames pass; it never fails by
	/// itself, so a timeout shows up in the assertion that follows.
	/// </summary>
	static void FramesUntil(Func<bool> done)
	{
		for (int i = 0; i < 300 && !done(); i++) Run("frames 1");
	}

	[Fact]
	public void TheTouchIntroStepsAtTheDocumentedTapsAndSavesBeforeTheSceneChange()
	{
		Run("scene mainTitle");
		Run("frames 1");
		// A new player goes straight to the countdown, then to the taps.
		FramesUntil(() => Run("active " + root + "/startObj") == "true");
		// Maps a tap count to the background animation expected after that tap: none up to 16, and
		// then a new stage at taps 17, 34 and 45.
		var steps = new Dictionary<int, string> { [16] = "none", [17] = "destroy_01", [33] = "destroy_01", [34] = "destroy_02", [44] = "destroy_02", [45] = "destroy_03" };
		for (int tap = 1; tap <= 57; tap++)
		{
			Run("touch " + root);
			Run("frames 1");
			if (steps.ContainsKey(tap)) Assert.Equal(steps[tap], Run("anim " + root + "/backgroundAni"));
			if (tap == 55) Assert.Equal("none", Run("anim " + root + "/thumbAni"));
		}
		// Tap 56 fills the gauge; tap 57 no longer counts.
		Assert.Equal("efc_02", Run("anim " + root + "/thumbAni"));
		// The 56 counted taps give 560 and 840, which is 10 exp and 15 mapae per tap.
		Assert.Equal("560", Run("label " + root + "/touchLabel"));
		Assert.Equal("840", Run("label " + root + "/mapaeLabel"));

		JSONNode saved = null;
		// Reads the save file at the moment the title unloads, which proves the save was written
		// before the scene change.
		Action<Scene> unloaded = s => saved = JSON.Parse(System.IO.File.ReadAllText(fileMgr.savePath));
		SceneManager.sceneUnloaded += unloaded;
		try
		{
			FramesUntil(() => Run("scene") != "scene mainTitle");
		}
		finally
		{
			// Unsubscribing in finally keeps the handler from firing when later tests unload
			// scenes.
			SceneManager.sceneUnloaded -= unloaded;
		}
		Assert.Equal("scene loading", Run("scene"));
		Assert.Equal("560", saved["user"]["player"]["exp"].Value);
		Assert.Equal("840", saved["user"]["mapae"].Value);
		Assert.True(saved["user"]["startGame"].AsBool);
	}

	[Fact]
	public void TheLoadingStartSetsUpTheStoreAndThenLoadsTheGame()
	{
		// Clears MadIAP's static singleton, so the store starts this test uninitialised.
		typeof(MadIAP).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		try
		{
			// notStart holds the loading scene in place, so the store is not set up yet and
			// product titles read empty.
			startScene.notStart = true;
			Run("scene loading");
			Run("frames 2");
			Assert.Equal("scene loading", Run("scene"));
			Assert.Equal("", IAPMgr.instance.getIAPProductMetadata("cash1").localizedTitle);
		}
		finally
		{
			startScene.notStart = false;
		}
		// With notStart cleared, loading reaches the game scene within two frames and sets up the
		// store on the way.
		Run("scene loading");
		Run("frames 2");
		Assert.Equal("scene game", Run("scene"));
		// The products of the chosen store (Google): OneStore's cfRewardUp is not among them.
		Assert.True(MadIAP.instance.available);
		Assert.Equal("cash1", IAPMgr.instance.getIAPProductMetadata("cash1").localizedTitle);
		Assert.Equal("", IAPMgr.instance.getIAPProductMetadata("cfRewardUp").localizedTitle);
	}

	[Fact]
	public void ASecondStartShowsTheStartButtonWhichStartsTheCountdown()
	{
		// A non-zero exp makes the player a returning one, who gets the start button instead of
		// the touch intro.
		CDTables.rootJson["tables"]["user"]["player"]["exp"].AsLong = 560;
		Run("scene mainTitle");
		Run("frames 60");
		Assert.Equal("true", Run("active " + root + "/btnObj"));
		Assert.Equal("false", Run("active " + root + "/openingPanelObj"));
		Assert.Equal("false", Run("active " + root + "/startDelayTimeLabel"));

		Run("send " + root + " startBtn");
		Assert.Equal("false", Run("active " + root + "/btnObj"));
		Assert.Equal("2", Run("label " + root + "/startDelayTimeLabel"));
		// The countdown shows 2, then 1 after 31 frames and 0 after 32 more.
		Run("frames 31");
		Assert.Equal("1", Run("label " + root + "/startDelayTimeLabel"));
		Run("frames 32");
		Assert.Equal("0", Run("label " + root + "/startDelayTimeLabel"));
	}

	[Fact]
	public void TheBackKeyOpensTheQuitPopupOrClosesTheLastListedPopup()
	{
		Run("scene mainTitle");
		Run("frames 1");
		Run("key Escape");
		Run("frames 1");
		Assert.Equal("true", Run("active /applicationQuitPopup"));

		// When the quit popup is on the popup list, Escape closes it instead of opening another
		// quit popup.
		popupMgr.instance.popoupNameList.Add("applicationQuitPopup");
		try
		{
			Run("key Escape");
			Run("frames 1");
			Assert.Equal("no object at /applicationQuitPopup", Run("active /applicationQuitPopup"));
		}
		finally
		{
			popupMgr.instance.popoupNameList.Remove("applicationQuitPopup");
		}
	}
}
