/*
 * Checks the JSON node library and the table store under the actions: when a missing key is
 * created, key order, text round trips, array search and removal, that stored nodes stay live, and
 * the one-step key lookup on an Fsm.
 */
using DMSimpleJSON;
using HutongGames.PlayMaker;
using Xunit;

public class JsonStoreTests : GameTest
{
	[Fact]
	public void A_missing_node_reads_empty_and_is_created_only_on_write_or_typed_read()
	{
		var o = new JSONClass();
		// The missing child compares equal to null and reads as empty text; the parent stays empty
		// until a value is set or a typed getter such as AsBool runs.
		Assert.True(o["a"]["b"] == null);
		Assert.Equal("", o["a"]["b"].Value);
		Assert.Equal(0, o.Count);
		o["a"]["b"].Value = "1";
		Assert.Equal("{\"a\":{\"b\":\"1\"}}", o.ToString());
		Assert.False(o["c"].AsBool);
		Assert.True(o.ContainsKey("c"));
	}

	[Fact]
	public void Objects_keep_insertion_order_and_round_trip_as_text()
	{
		var o = JSON.Parse("{\"z\":1,\"a\":[true,\"x\\\"y\"],\"m\":{}}").AsObject;
		Assert.Equal("a", o.GetKey(1));
		Assert.Equal("m", o.GetKey(2));
		Assert.Equal(1, o["z"].AsInt);
		Assert.True(o["a"][0].AsBool);
		Assert.Equal(o.ToString(), JSON.Parse(o.ToString()).ToString());
		Assert.Equal(typeof(JSONArray), o["a"].GetType());
	}

	[Fact]
	public void Arrays_find_strings_and_ignore_bad_removals()
	{
		var a = JSON.Parse("[\"p\",\"q\"]").AsArray;
		Assert.Equal(1, a.FindString("q"));
		Assert.Equal(-1, a.FindString("r"));
		Assert.Null(a.Remove(5));
		Assert.Equal(2, a.Count);
	}

	[Fact]
	public void Tables_give_live_nodes_and_store_by_reference()
	{
		Assert.Null(CDTables.instance.GetData("tables/none"));
		JSONNode node = new JSONClass();
		CDTables.instance.SetData("/made/deep/", node);
		node["late"] = "yes";
		Assert.Equal("yes", CDTables.instance.GetData("made/deep/late").Value);
		CDTables.instance.SetData("tables/user/gold/x", "1");
		Assert.Equal("1", CDTables.rootJson["tables"]["user"]["gold"]["x"].Value);
	}

	[Fact]
	public void A_value_key_reads_through_one_indirection()
	{
		var fsm = new Fsm();
		fsm.SetStringFromKey("/JS/k", "/DB/tables/user/cash");
		CDTables.instance.SetData("tables/user/cash", "9");
		// The ".value" suffix reads the string held at /JS/k as a table path and returns what lies
		// there.
		Assert.Equal("9", "/JS/k.value".GetStringFromKey(fsm));
		Assert.Equal("literal", "literal".GetStringFromKey(fsm));
		Assert.False(fsm.SetStringFromKey("literal", "x"));
	}
}
