/*
 * Each FB2 card action is run through the harness's Run command against JSON tables under /DB, and
 * its result is read back with the db command or from the scene objects it touched. Set and Db
 * swap single and double quotes in opposite directions, so expected JSON can be written inline
 * with single quotes. The trait tests run FB2_MakePlayAthlete first, because the trait actions
 * read the athlete it stores under /DB/play/user/athlete. The last test builds a Play component
 * from hand-written data and checks how it turns card, bat and kept values into stats and skills.
 */
using DMSimpleJSON;
using UnityEngine;
using Xunit;

/// <summary>The baseball card layer: the FB2 actions and the card deck as the example runs them
/// (data under /DB/t, written with ' for "), and the batting box's Play.</summary>
public class CardTests : GameTest
{
	/// <summary>
	/// Replaces the whole table t, so each case starts without the previous case's data.
	/// </summary>
	static void Set(string json) { CDTables.instance.SetData("t", JSON.Parse(json.Replace('\'', '"'))); }

	/// <summary>
	/// Turns the dump's double quotes into single quotes so it can be compared with the inline
	/// expectations.
	/// </summary>
	static string Db(string path) { return Run("db " + path).Replace('"', '\''); }

	static GameObject At(string path) { return GameObject.Find(path); }

	/// <summary>
	/// Worked example for the first case: exp 150 lies between table entries 100 and 250, and the
	/// stored ratio 0.33333334 equals (150 - 100) / (250 - 100). Level2Exp at level 2 and
	/// Level2Node at level 1 both give entry '1', 250.
	/// </summary>
	[Theory]
	[InlineData("{'tab':{'0':100,'1':250}}", "action FB2_Exp2Level expTableJs=/DB/t/tab expJs=150 storeJs=/DB/o/lv storeRatioInLevelJs=/DB/o/r", "o", "{'lv':'1','r':'0.33333334'}")]
	[InlineData("{'tab':{'0':100,'1':250}}", "action FB2_Level2Exp expTableJs=/DB/t/tab lvJs=2 storeJs=/DB/o", "o", "250")]
	[InlineData("{'tab':{'0':100,'1':250}}", "action FB2_Level2Node expTableJs=/DB/t/tab lvJs=1 storeJs=/DB/o", "o", "250")]
	[InlineData("{'m':{'0':{'0':3,'1':2},'1':{'0':1,'1':3},'2':{'0':2}},'open':[1,1]}", "action FB2_GetStar mapStarJs=/DB/t/m openJs=/DB/t/open storeJs=/DB/o/s recordJs=/DB/o/r", "o", "{'r':'11','s':'6'}")]
	[InlineData("{'s':{'s1':'30','s3':'10'}}", "action FB2_Key2SkillInfo skillKeyJs=/DB/t/s index=1 storeJs=/DB/o", "o", "{'name':'Slider','icon':'Skill/s3'}")]
	[InlineData("{'a':['/DB/t/cur','+','/DB/t/mul'],'cur':'0.1','mul':'0.05','lv':'2'}", "action FB2_SetCatcherOption abilityValue=/DB/t/a catcherLvJs=/DB/t/lv stringFormatJs=+{0} storeOptionJs=/DB/o", "o", "+20%")]
	[InlineData("{'a':{'attr':'normal'},'b':{'attr':'unique'},'c':{'attr':'rare'}}", "action FB2_SortJs nodeJs=/DB/t keyJs=attr", "t", "{'b':{'attr':'unique'},'c':{'attr':'rare'},'a':{'attr':'normal'}}")]
	[InlineData("{'d':['a',['b']],'s':{'a':{'n':1},'b':'B'}}", "action FB2_ReplaceFromFindKey srcJs=/DB/t/s desJs=/DB/t/d", "t/d", "[{'n':'1'},['B']]")]
	[InlineData("{'d':{'x':{'id':'a'},'y':'a'},'s':{'a':'A'}}", "action FB2_ReplaceFromFindKey srcJs=/DB/t/s desJs=/DB/t/d userKeyJs=id", "t/d", "{'x':{'id':'A'},'y':'a'}")]
	public void Table_actions_store_their_result(string data, string line, string path, string expected)
	{
		Set(data);
		// Every case must report a finished run before its stored value means anything.
		Assert.Contains("finished true", Run(line));
		Assert.Equal(expected, Db(path));
	}

	[Fact]
	public void Level2Node_past_the_table_sends_its_null_event()
	{
		Set("{'tab':{'0':100,'1':250}}");
		// Level 2 is past the table's last key '1', so the action fires the event named in
		// nullEvent and stores null.
		Assert.Contains("events [past]", Run("action FB2_Level2Node expTableJs=/DB/t/tab lvJs=2 storeJs=/DB/o nullEvent=past"));
		Assert.Equal("null", Db("o"));
	}

	[Fact]
	public void AddBallOrder_shifts_the_marks_and_puts_the_first_at_the_ball()
	{
		// Children 0 to 2 start at x 0, 10 and 20, all at z 5.
		for (int i = 0; i < 3; i++) At("/cardrow/" + i).transform.localPosition = new Vector3(i * 10, 0, 5);
		At("/cardball").transform.position = new Vector3(7, 8, 9);
		Assert.Contains("markCount = 2", Run("action FB2_AddBallOrder gameObject=/cardrow ballTarget=/cardball markCount=1 maxCount=3"));
		// Child 1 takes child 0's former local position.
		Assert.Equal(new Vector3(0, 0, 5), At("/cardrow/1").transform.localPosition);
		// Child 0 moves to the ball's x and y but keeps its own z of 5, not the ball's 9.
		Assert.Equal(new Vector3(7, 8, 5), At("/cardrow/0").transform.position);
		// The mark textures are renamed to the new counts, 2 for the first child and 1 for the
		// second.
		Assert.Equal("2", At("/cardrow/0").GetComponent<Renderer>().material.mainTexture.name);
		Assert.Equal("1", At("/cardrow/1").GetComponent<Renderer>().material.mainTexture.name);
	}

	[Fact]
	public void RefreshJsonKey_keeps_the_keys_of_the_children_in_their_order()
	{
		// These two lookups only set up the scene. The expected result lists b before a, the order
		// of these calls, and drops c, which has no child.
		At("/cardkeys/b");
		At("/cardkeys/a");
		Set("{'a':1,'b':2,'c':3}");
		Run("action FB2_RefreshJsonKey gameObject=/cardkeys nodeJs=/DB/t");
		Assert.Equal("{'b':'2','a':'1'}", Db("t"));
	}

	[Fact]
	public void MakeDicObject_builds_the_groups_and_lines_of_the_card_dictionary()
	{
		At("/carddic/line/0/name");
		// storeTotalHeight=0 is passed to the action as written here.
		Run("action FB2_MakeDicObject partition=/carddic/partition line=/carddic/line parent=/carddic/list storeTotalCardJs=/DB/o/total storeGetCardJs=/DB/o/get storeCompleteJs=/DB/o/complete storeGetCompleteJs=/DB/o/claimed storeLineJs=/DB/o/lines storeTotalHeight=0");
		Assert.Equal("{'total':'5','get':'3','complete':'1','claimed':'0','lines':'2'}", Db("o"));
		Transform list = At("/carddic/list").transform;
		Assert.Equal("Pitchers", list.GetChild(0).Find("name").GetComponent<UILabel>().text);
		Transform line0 = list.GetChild(1), line1 = list.GetChild(2);
		Assert.Equal("Kim", line0.Find("h00/name").GetComponent<UILabel>().text);
		Assert.True(line0.Find("button_get").gameObject.activeSelf);
		Assert.False(line0.Find("2").gameObject.activeSelf);
		Assert.False(line1.Find("h02/off").gameObject.activeSelf);
		Assert.True(line1.Find("h03/off").gameObject.activeSelf);
		Assert.Equal("300", line1.Find("reward/reward_label").GetComponent<UILabel>().text);
		// The line template stays hidden after being copied into the list.
		Assert.False(At("/carddic/line").activeSelf);
	}

	[Fact]
	public void MakePlayAthlete_merges_the_skills_and_counts_the_trait_points()
	{
		Assert.Contains("finished true", Run("action FB2_MakePlayAthlete userJs=/DB/user storeAthleteJs=/DB/play/user/athlete"));
		// s2 is a fraction (0.5) and the other two are whole numbers. The Play test below shows
		// how each kind is read.
		Assert.Equal("{'s1':'30','s2':'0.5','s3':'10'}", Db("play/user/athlete/skills"));
		Assert.Equal("2", Db("play/user/athlete/card/trait/lv"));
		Assert.Equal("1", Db("play/user/athlete/traitPoint"));
		Assert.Equal("['power','eye']", Db("play/user/athlete/actTrait"));
		Assert.Equal("{'mult':{},'add':{}}", Db("play/user/athlete/keep"));
	}

	[Fact]
	public void TraitTermsList_splits_the_traits_by_their_terms()
	{
		Run("action FB2_MakePlayAthlete userJs=/DB/user storeAthleteJs=/DB/play/user/athlete");
		// Depends on the athlete stored by the run above.
		Run("action FB2_TraitTermsList storeEnableArrayJs=/DB/o/on storeDisableArrayJs=/DB/o/off");
		Assert.Equal("{'on':['clutch'],'off':['eye']}", Db("o"));
	}

	[Fact]
	public void TraitInvoke_applies_the_abilities_of_the_traits_that_hold()
	{
		Run("action FB2_MakePlayAthlete userJs=/DB/user storeAthleteJs=/DB/play/user/athlete");
		// With grade -1 only power holds: it adds 0.1 to power's multiplier and -5 to impact.
		CDTables.instance.SetData("play/user/athlete/cha/grade", "-1");
		Run("action FB2_TraitInvoke playJs=/DB/play/user storeInvokeTraitArrayJs=/DB/play/user");
		Assert.Equal("['power']", Db("play/user/invoke"));
		Assert.Equal("{'power':'0.1'}", Db("play/user/athlete/mult"));
		Assert.Equal("{'impact':'-5'}", Db("play/user/athlete/add"));
		CDTables.instance.SetData("play/user/athlete/cha/grade", "2");
		// The second run uses grade 2 with both power and eye active. Both are then invoked, and
		// the kept multiplier gains impact 0.15.
		CDTables.instance.SetData("play/user/athlete/actTrait", JSON.Parse("['power','eye']".Replace('\'', '"')));
		Run("action FB2_TraitInvoke playJs=/DB/play/user storeInvokeTraitArrayJs=/DB/play/user");
		Assert.Equal("['power','eye']", Db("play/user/invoke"));
		Assert.Equal("{'impact':'0.15'}", Db("play/user/athlete/keep/mult"));
	}

	[Fact]
	public void CharacterDeck_builds_the_rows_and_hides_the_line_up()
	{
		At("/carddeck/0/lv");
		At("/carddeck/1/lv");
		Run("action NguiCharacterDeck gameObject=/carddeck");
		// Keys gives the rows' order as the node's dictionary holds it: 0, 3, 1, 4, 2.
		Assert.Equal("0,3,1,4,2", Keys("userAllCardList"));
		Assert.Equal("12 / 5", Db("userAllCardList/1/count"));
		Assert.Equal("True", Db("userAllCardList/4/lineUp"));
		Assert.False(At("/carddeck/0").activeSelf);
		Assert.True(At("/carddeck/3").activeSelf);
		Assert.Equal("1", At("/carddeck/1/lv").GetComponent<UILabel>().text);
		// Row 0 is hidden, and its level label is left empty.
		Assert.Equal("", At("/carddeck/0/lv").GetComponent<UILabel>().text);
	}

	/// <summary>
	/// Lists the node's keys in dictionary order, joined by commas.
	/// </summary>
	static string Keys(string path)
	{
		var keys = new System.Collections.Generic.List<string>();
		foreach (var pair in CDTables.instance.GetData(path).AsObject.Dict) keys.Add(pair.Key);
		return string.Join(",", keys);
	}

	[Fact]
	public void Play_reads_stats_values_and_skills_from_the_play_json()
	{
		CDTables.instance.SetData("play/card", JSON.Parse(("{'user':{'isUser':true,'isHitter':true},'opponent':{'card':{'grade':5}},"
			+ "'athlete':{'card':{'grade':3,'stat':[100,80,60,90]},'bat':{'stat':[20,10,5,0]},'keep':{'mult':{'power':0.15},'add':{}},'skills':{'s1':'60','s2':'0.5'}}}").Replace('\'', '"')));
		Assert.Equal("added Play to cardbox", Run("add /cardbox Play"));
		Run("send /cardbox Init /DB/play/card");
		Play play = At("/cardbox").GetComponent<Play>();
		// Init on data with isUser and isHitter set makes this instance both static Play.user and
		// Play.hitter.
		Assert.Same(play, Play.user);
		Assert.Same(play, Play.hitter);
		Assert.Equal("2", Db("play/card/athlete/cha/grade"));
		Assert.Equal(2, play.skillTexList.Count);
		// Applies one multiplier and one flat bonus to power before the stats are read.
		Trait.ApplyAbility(play.playJs.AsObject, JSON.Parse("[['athlete/mult/power','+',0.1],['athlete/add/power','+',5]]".Replace('\'', '"')).AsArray);
		Assert.Equal(155, play.GetStat(Play.eStat.power));
		// With power 155, distance is 50 + 100 × 155 / 999, about 65.52.
		Assert.Equal(50 + 100 * 155 / 999f, play.GetStatValue("power", "distance"), 3);
		Assert.Equal(2 + 2 * (90 / 155f - 0.5f) / 0.5f, play.GetStatValue(Play.eStat.impact, "speed"), 3);
		Assert.Equal(60, play.GetSkill("s1"));
		// A fractional skill scales a base: 0.5 × (50 + 50 × 90 / 999) = 0.5 × 54.50 = 27.25,
		// truncated to 27. A whole-number skill such as s1 comes back as stored, 60.
		Assert.Equal((int)(0.5f * (50 + 50 * 90 / 999f)), play.GetSkill("s2"));
	}
}
