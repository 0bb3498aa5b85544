/*
 * Drives each Js* action through Run, the same text line a player types, and checks the result by
 * reading the shared tables back, either with the db command or through CDTables. A "/DB/" prefix
 * on a parameter names a path in those tables. Run's reply carries the finish flag, the outputs as
 * "name = value" and the events sent.
 */
using Xunit;

public class JsonActionTests : GameTest
{
	[Fact]
	public void JsSetInt_then_JsGetInt_read_back_through_the_tables()
	{
		Assert.Contains("finished true", Run("action JsSetInt value=41 storeJs=/DB/tables/user/gold"));
		var got = Run("action JsGetInt jsValue=/DB/tables/user/gold store=0");
		Assert.Contains("store = 41", got);
		Assert.Equal("41", Run("db tables/user/gold"));
	}

	[Fact]
	public void JsGetInt_with_an_empty_key_or_a_decimal_finishes_with_zero()
	{
		Assert.Contains("finished true", Run("action JsGetInt jsValue= store=5"));
		// The decimal text 12.5 is not read as an int, so the output becomes 0 rather than keeping
		// 5 or cutting to 12.
		CDTables.instance.SetData("tables/user/gold", "12.5");
		Assert.Contains("store = 0", Run("action JsGetInt jsValue=/DB/tables/user/gold store=5"));
	}

	[Fact]
	public void JsGetJs_copies_a_node_or_its_element()
	{
		CDTables.instance.SetData("list", DMSimpleJSON.JSON.Parse("[\"a\",\"b\"]"));
		Run("action JsGetJs jsValue=/DB/list index=1 storeJs=/DB/picked");
		Assert.Equal("b", Run("db picked"));
		Assert.Contains("finished true", Run("action JsGetJs jsValue=/DB/nothing storeJs=/DB/picked"));
		Assert.Equal("b", Run("db picked"));
	}

	[Fact]
	public void JsGetKey_stores_the_key_at_a_position()
	{
		Run("action JsGetKey jsValue=/DB/tables/user index=1 storeJs=/DB/key");
		// Position 1 of the shipped user object is "cash", so this relies on that key order.
		Assert.Equal("cash", Run("db key"));
	}

	[Fact]
	public void JsDel_removes_only_when_its_flag_reads_true()
	{
		Run("action JsDel jsValue=/DB/tables/user/cash deleteJs=false");
		Assert.Equal("0", Run("db tables/user/cash"));
		Run("action JsDel jsValue=/DB/tables/user/cash");
		Assert.Equal("null", Run("db tables/user/cash"));
	}

	[Fact]
	public void JsTest_sends_the_event_its_comparison_gives()
	{
		// Gold is 0 in the shipped tables: as Float it equals 0.0, but as String "0" differs from
		// "0.0".
		Assert.Contains("events [same]", Run("action JsTest jsValue1=/DB/tables/user/gold jsValue2=0.0 type=Float isTrue=same isFalse=other"));
		Assert.Contains("events [other]", Run("action JsTest jsValue1=/DB/tables/user/gold jsValue2=0.0 type=String isTrue=same isFalse=other"));
	}

	[Fact]
	public void JsFormatString_builds_text_from_stored_values_and_can_read_it_as_a_key()
	{
		var got = Run("action JsFormatString format=/DB/tables/user/{0} jsValues=gold storeResultJs=/DB/path storeResult=x");
		Assert.Equal("/DB/tables/user/gold", Run("db path"));
		Assert.Contains("storeResult = /DB/tables/user/gold", got);
		CDTables.instance.SetData("tables/user/gold", "7");
		// storeGetJs=true takes the built text as a table path and stores the value found there,
		// 7, not the text.
		Run("action JsFormatString format=/DB/tables/user/{0} jsValues=gold storeGetJs=true storeResultJs=/DB/read");
		Assert.Equal("7", Run("db read"));
		Assert.Contains("finished true", Run("action JsFormatString format={1} jsValues=a"));
	}
}
