/*
 * Runs single actions through the shared harness on input outside their usual path, then checks
 * that each still ends normally and leaves the expected value behind. Data is seeded under t with
 * Set, actions reach it as /DB/t, and results are read back with Db; the last two facts also
 * advance frames or talk to the harness's test server.
 */
using System;
using DMSimpleJSON;
using HutongGames.PlayMaker;
using Xunit;

/// <summary>The JSON actions on a missing or other-kind node, the descending sort of
/// negative values, a failed trait, a deck card the table lacks, and replies after the wait is
/// over or with no store, each run as the example runs it (data under /DB/t, ' for ").</summary>
public class ActionEdgeCaseTests : GameTest
{
	/// <summary>
	/// Every single quote becomes a double quote before parsing, so seeded JSON cannot hold an
	/// apostrophe inside a string.
	/// </summary>
	static void Set(string json) { CDTables.instance.SetData("t", JSON.Parse(json.Replace('\'', '"'))); }

	/// <summary>
	/// Db output for a key that nothing wrote is the text null, as several rows below expect.
	/// </summary>
	static string Db(string path) { return Run("db " + path).Replace('"', '\''); }

	/// <summary>
	/// Rows with null data skip Set. The JsSort row shows numbers coming back as strings, ordered
	/// 7, 2, -3 from highest to lowest.
	/// </summary>
	[Theory]
	[InlineData(null, "action JsGetNodeFromString nodeJs=/DB/none keyJs=id valueJs=y storeArrayJs=/DB/o", "o", "[]")]
	[InlineData("[{'id':'x'}]", "action JsFindNodeFromString nodeJs=/DB/t keyJs=id valueJs=x storeArrayJs=/DB/o", "o", "[]")]
	[InlineData("{'a':{'id':'x'}}", "action JsArraySetMatch nodeJs1=/DB/none nodeJs2=/DB/t storeArrayJs=/DB/o", "o", "[]")]
	[InlineData("['a']", "action JsArrayToObjects jsArray=/DB/t jsObjects=/DB/none storeJs=/DB/o", "o", "{}")]
	[InlineData(null, "action JsGetVector3 jsValue=/DB/none storeJs=/DB/o", "o", "null")]
	[InlineData(null, "action JsGetKey jsValue=/DB/none storeJs=/DB/o", "o", "null")]
	[InlineData("{'a':{'T':-3},'b':{'T':2},'c':{'T':7}}", "action JsSort nodeJs=/DB/t sort=descending", "t", "{'c':{'T':'7'},'b':{'T':'2'},'a':{'T':'-3'}}")]
	[InlineData("[{'id':'zz','lv':0,'count':1}]", "action NguiCharacterDeck gameObject=/missingdeck jsUserCharacterList=/DB/t", "characters/zz", "null")]
	public void Actions_finish_on_missing_or_other_kind_nodes(string data, string line, string path, string expected)
	{
		if (data != null) Set(data);
		string got = Run(line);
		// Together with the next check, this shows the action reached its end and did not throw.
		Assert.Contains("finished true", got);
		Assert.DoesNotContain("threw", got);
		Assert.Equal(expected, Db(path));
	}

	[Fact]
	public void The_parent_of_a_top_level_entry_is_the_root_table()
	{
		// Assert.Same checks identity: the parent found for /DB/user must be the rootJson object
		// itself.
		Assert.Same(CDTables.rootJson, JsonPlaymaker.GetJsonParentFromKey("/DB/user", 1, new Fsm()));
	}

	[Fact]
	public void A_failed_trait_is_used_up_and_does_not_fail_again()
	{
		Run("action FB2_MakePlayAthlete userJs=/DB/user storeAthleteJs=/DB/play/user/athlete");
		// Grade -1 is written after the athlete is built so that the trait fails; after two
		// invokes, power must be listed once and impact must stay -5, not -10.
		CDTables.instance.SetData("play/user/athlete/cha/grade", "-1");
		Run("action FB2_TraitInvoke playJs=/DB/play/user storeInvokeTraitArrayJs=/DB/play/user");
		Run("action FB2_TraitInvoke playJs=/DB/play/user storeInvokeTraitArrayJs=/DB/play/user");
		Assert.Equal("['power']", Db("play/user/athlete/actTrait"));
		Assert.Equal("{'impact':'-5'}", Db("play/user/athlete/add"));
	}

	[Fact]
	public void A_native_reply_after_the_state_ended_is_not_stored()
	{
		Run("action DMNativeSend classJs=DMGooglePlus methodJs=ConnectCheck storeJs=/DB/gp finishWait=false showLoadingBar=false finishEvent=done");
		// Two frames give the reply time to arrive after the state has ended; gp must still read
		// null.
		Run("frames 2");
		Assert.Equal("null", Run("db gp"));
	}

	[Fact]
	public void A_udp_packet_sent_with_the_defaults_finishes_on_its_reply()
	{
		// The port is taken from the test server's URL, so the UDP manager connects to the local
		// server the harness runs.
		CDTables.instance.SetData("udp", JSON.Parse("{\"server\":\"127.0.0.1\",\"port\":" + new Uri(Services.server.url).Port + ",\"platform\":\"android\"}"));
		Run("action DMUDPManager func=ConnectEx send=/DB/udp isFinishWait=true");
		Run("action DMUDPMakePacket method=iv storeJs=/DB/packet");
		Assert.Contains("finished true", Run("action DMUDPSendPacket sendJs=/DB/packet"));
	}
}
