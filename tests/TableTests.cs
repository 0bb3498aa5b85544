/*
 * Checks the text lookup per language, that every text key named in the scripts or the shipped
 * tables has Korean and English text, a save and reload of the user tables, and two small helpers:
 * one setting labels and sprites, and a camera fade. The tests share CDTables.rootJson and the
 * static game language, so a test that changes the language puts it back before it ends.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using DMSimpleJSON;
using UnityEngine;
using Xunit;

/// <summary>The texts, the shipped tables, the save, and the small managers over them.</summary>
public class TableTests : GameTest
{
	[Fact]
	public void StringMgrReadsTheCurrentLanguage()
	{
		// The language is a static global; the finally resets it to kr even when an assertion
		// fails, so later tests still read Korean text.
		try
		{
			Assert.Equal("{0}중복된 유물을 정리하고 보석 {1}개를 지급했습니다", stringMgr.instance.getJsonToStringData("relicRewardComment"));
			globalGameData.gameLanguageType = globalGameData.languageType.en;
			Assert.Equal("Not enough gold", stringMgr.instance.getJsonToStringData("goldFail"));
			// A key the table lacks reads as an empty string instead of throwing.
			Assert.Equal("", stringMgr.instance.getJsonToStringData("noSuchKey"));
			// A language the table lacks reads empty too.
			globalGameData.gameLanguageType = globalGameData.languageType.jp;
			Assert.Equal("", stringMgr.instance.getJsonToStringData("goldFail"));
		}
		finally
		{
			globalGameData.gameLanguageType = globalGameData.languageType.kr;
		}
	}

	/// <summary>Every key the scripts ask stringMgr for by name, and every key a table names for
	/// the inline reads, has its Korean and English text.</summary>
	[Fact]
	public void EveryTextTheGameAsksForIsShippedInKoreanAndEnglish()
	{
		// Climbs from the test binary's folder to the first folder that holds src/gameMgr.cs, so
		// the scan reads the game scripts themselves.
		var src = new DirectoryInfo(AppContext.BaseDirectory);
		while (!File.Exists(Path.Combine(src.FullName, "src", "gameMgr.cs"))) src = src.Parent;
		var code = string.Concat(Directory.GetFiles(Path.Combine(src.FullName, "src"), "*.cs").Select(File.ReadAllText));
		// Only literal keys are caught, the first quoted argument of each getJsonToStringData
		// call; keys built at run time must be added by hand, as the fixed list further down does.
		var keys = Regex.Matches(code, "getJsonToStringData\\s*\\(\\s*\"([^\"]+)\"").Select(m => m.Groups[1].Value).ToList();
		keys.AddRange(Regex.Matches(code, "commentStr = \"([^\"]+)\"").Select(m => m.Groups[1].Value));
		var db = CDTables.rootJson;
		// Each normal dungeon's text key is its table key with Title appended.
		foreach (var d in db["playData"]["cartoonNormalDungeon"].AsObject.Dict) keys.Add(d.Key + "Title");
		foreach (var d in db["playData"]["cartoonSaintDungeon"].Childs) keys.Add(d["title"].Value);
		foreach (var f in db["baseStateFellowList"]["arrayFellow"].Childs) keys.Add(f["charName"].Value);
		foreach (var r in db["relicInfo"]["relicArray"].Childs) keys.AddRange(new[] { r["name"].Value, r["text"].Value });
		keys.AddRange(db["string"]["missionTitleText"].Childs.Select(n => n.Value));
		keys.AddRange(db["speechBubble"]["playerText"].Childs.Concat(db["speechBubble"]["enemyText"].Childs).Select(n => n.Value));
		keys.AddRange(new[] { "internetError", "fellowShopSpeech", "fellowShopSpeech1", "clear", "apply", "damageUp", "speedUp", "skillDamageUp", "hpUp" });
		var translation = db["language"]["arrayTranslation"];
		// Distinct drops keys found more than once; a key absent from arrayTranslation reads empty
		// in both languages and so counts as missing.
		var missing = keys.Distinct().Where(k => translation[k]["kr"].Value == "" || translation[k]["en"].Value == "").ToList();
		// Without this, a regex that matched nothing would leave missing empty and let the test
		// pass.
		Assert.True(keys.Count > 150, "found " + keys.Count);
		Assert.Empty(missing);
	}

	[Fact]
	public void FileSaveThenLoadShowsTheSavedTables()
	{
		// Changes the save three ways: gold through SetData, review set directly, and cash
		// removed. Then it changes speedTime, which sits outside tables.
		CDTables.instance.SetData("tables/user/gold", "1234");
		CDTables.rootJson["tables"]["user"]["history"]["review"].AsInt = 1;
		CDTables.rootJson["tables"]["user"].Remove("cash");
		CDTables.instance.SetData("playData/time/speedTime", "1");
		fileMgr.instance.fileSave();
		Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "user.json")));

		CDTables.Load();
		Assert.Equal("1234", Run("db tables/user/gold"));
		Assert.Equal("1", Run("db tables/user/history/review"));
		// A key the save lacks keeps DB.json's value, and only the tables are saved.
		Assert.Equal("0", Run("db tables/user/cash"));
		Assert.Equal("0", Run("db tables/user/history/cfViewCount"));
		// speedTime was set to 1 before the save, yet it reads 1800 again, because only tables
		// goes into the file.
		Assert.Equal("1800", Run("db playData/time/speedTime"));
	}

	[Fact]
	public void GameObjectSetMgrSetsLabelsAndSprites()
	{
		var label = new GameObject("label").AddComponent<UILabel>();
		var sprite = new GameObject("sprite").AddComponent<UISprite>();
		gameObjectSetMgr.instance.setGameObjectLabel(label.transform, "130");
		gameObjectSetMgr.instance.setGameObjectSprite(sprite.transform, "19_gold_icon_00");
		Assert.Equal("130", label.text);
		Assert.Equal("19_gold_icon_00", sprite.spriteName);
		// No transform or no widget: nothing changes.
		gameObjectSetMgr.instance.setGameObjectLabel(null, "x");
		// The sprite object has no UILabel, and the call adds none.
		gameObjectSetMgr.instance.setGameObjectLabel(sprite.transform, "x");
		Assert.Null(sprite.GetComponent<UILabel>());
	}

	[Fact]
	public void DMCameraFadeShowsAndHidesItsRenderer()
	{
		var fade = new GameObject("fade").AddComponent<DMCameraFade>();
		var screen = new GameObject("screen");
		screen.SetActive(false);
		fade.fadeRNR = screen.AddComponent<Renderer>();
		bool done = false;
		// FadeOut turns the inactive screen on at once and raises its alpha to 1 before the
		// callback.
		fade.FadeOut(0.2f, () => done = true);
		Assert.True(screen.activeSelf);
		Run("frames 10");
		Assert.True(done);
		Assert.True(fade.fadeRNR.material.color.a >= 1f);
		bool activeAtCallback = true;
		// The callback captures activeSelf, which shows that FadeIn hides the screen before it
		// calls back.
		fade.FadeIn(0.2f, () => activeAtCallback = screen.activeSelf);
		Run("frames 10");
		Assert.False(activeAtCallback);
		Assert.True(fade.fadeRNR.material.color.a <= 0f);
	}
}
