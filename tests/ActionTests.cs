/*
 * Drives PlayMaker actions one at a time through the harness's Run command, which takes an action
 * name and name=value fields and prints whether the action finished, which events it sent and the
 * resulting variable values. A field value is either a literal or a path such as /DB/t into the
 * shared data table, and a repeated field name gives several values for an array field. The two
 * theories cover actions that store a result and actions that branch by event. The facts chain
 * actions together, build scene objects and FSMs for them, and call some actions' OnEnter
 * directly.
 */
using DMSimpleJSON;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using UnityEngine;
using Xunit;

/// <summary>The JSON, variable and object actions, each run as the example runs it. Data goes
/// under /DB/t, written with ' for "; results are read back with `db`.</summary>
public class ActionTests : GameTest
{
	/// <summary>
	/// Single quotes are turned into double quotes before parsing, so seeded strings cannot contain
	/// an apostrophe.
	/// </summary>
	static void Set(string json) { CDTables.instance.SetData("t", JSON.Parse(json.Replace('\'', '"'))); }

	/// <summary>
	/// Db output turns numbers and booleans into strings, so {'T':2} reads back as {'T':'2'} and
	/// true as 'true'.
	/// </summary>
	static string Db(string path) { return Run("db " + path).Replace('"', '\''); }

	/// <summary>
	/// Target for the SendMessage actions; it keeps the last node it was sent, so the test can
	/// inspect it.
	/// </summary>
	public class Receiver : MonoBehaviour
	{
		/// <summary>
		/// Stays null until OnJs has been called.
		/// </summary>
		public JSONNode got;

		/// <summary>
		/// Private, so the message name that the action sends is the only way this is reached.
		/// </summary>
		void OnJs(JSONNode node) { got = node; }
	}

	/// <summary>
	/// Worked rows: for JsExpTable, exp 180 with 100 at level 0 and 250 at level 1 gives 80 of 150,
	/// because 100 is subtracted from both; isTotalExp=true keeps the raw 180 of 250. 90061 seconds
	/// is 1 day, 1 hour, 1 minute and 1 second, yet JsTime2TimeStr prints 25:01:01, keeping the day
	/// in the hours. JsTimeStr shows 3725 seconds as 02:05, dropping the hour, while
	/// JsTimeCount2TimeStr writes 01:02:05 next to each timeCount and 05 for 5 seconds.
	/// </summary>
	[Theory]
	[InlineData("{'x':'X'}", "action JsBuildString jsValues=a jsValues=/DB/t/x separator=, storeResultJs=/DB/o", "o", "a,X,")]
	[InlineData("{'x':'X'}", "action JsBuilder jsStores=/DB/o jsValues=/DB/t/x", "o", "X")]
	[InlineData(null, "action JsClamp jsValue=12 jsMinValue=0 jsMaxValue=10 storeJs=/DB/o", "o", "10")]
	[InlineData("{'a':'1','b':'2'}", "action JsDelFromKey jsNode=/DB/t keyJs=a", "t", "{'b':'2'}")]
	[InlineData("{'n':{'a':1,'b':2,'c':3},'d':['a','c']}", "action JsDelFromKeyArray jsNode=/DB/t/n arrayJs=/DB/t/d", "t/n", "{'b':'2'}")]
	[InlineData("{'e':'180','tab':{'0':100,'1':250}}", "action JsExpTable jsExp=/DB/t/e jsExpTable=/DB/t/tab storeCurrentExp=/DB/o/c storeMaxExp=/DB/o/m", "o", "{'c':'80','m':'150'}")]
	[InlineData("{'e':'180','tab':{'0':100,'1':250}}", "action JsExpTable jsExp=/DB/t/e jsExpTable=/DB/t/tab isTotalExp=true storeCurrentExp=/DB/o/c storeMaxExp=/DB/o/m", "o", "{'c':'180','m':'250'}")]
	[InlineData("{'h1':{'id':'x'},'h2':{'id':'y'},'h3':{'id':'x'}}", "action JsFindNodeFromString nodeJs=/DB/t keyJs=id valueJs=x storeArrayJs=/DB/o", "o", "['h1','h3']")]
	[InlineData("{'h1':{'id':'x'},'h2':{'id':'y'}}", "action JsGetNodeFromString nodeJs=/DB/t keyJs=id valueJs=y storeArrayJs=/DB/o", "o", "[{'id':'y'}]")]
	[InlineData("{'a':{'T':2,'recvPoint':false},'b':{'T':0,'recvPoint':false},'c':{'recvPoint':true,'lastConnectCounter':5}}", "action JsFirstSort nodeJs=/DB/t", "t", "{'c':{'recvPoint':'true','lastConnectCounter':'5'},'b':{'T':'0','recvPoint':'false'},'a':{'T':'2','recvPoint':'false'}}")]
	[InlineData("{'c':{'recvPoint':false,'sendTime':5},'b':{'recvPoint':false,'sendTime':0,'lastConnectCounter':1},'a':{'recvPoint':true,'lastConnectCounter':3}}", "action JsFriendSort nodeJs=/DB/t", "t", "{'a':{'recvPoint':'true','lastConnectCounter':'3'},'b':{'recvPoint':'false','sendTime':'0','lastConnectCounter':'1'},'c':{'recvPoint':'false','sendTime':'5'}}")]
	[InlineData("{'a':{'id':'y'},'b':{'id':'x'},'c':{'id':'x'}}", "action JsSortFirst FirstValueJs=x nodeJs=/DB/t keyJs=id", "t", "{'b':{'id':'x'},'c':{'id':'x'},'a':{'id':'y'}}")]
	[InlineData("{'x':'2.5'}", "action JsFormatStringType format={0:F2}/{1} jsTypes=Float jsTypes=String jsValues=/DB/t/x jsValues=b storeResultJs=/DB/o", "o", "2.50/b")]
	[InlineData(null, "action JsFormatStringTypeFixed format={0:D3} jsTypes=Int jsValues=7 storeResultJs=/DB/o", "o", "007")]
	[InlineData(null, "action JsGetBool jsValue=0 storeJs=/DB/o", "o", "True")]
	[InlineData("{'a':1,'b':2}", "action JsGetChildCount jsValue=/DB/t storeJs=/DB/o", "o", "2")]
	[InlineData(null, "action JsGetFloat jsValue=2.5 storeJs=/DB/o", "o", "2.5")]
	[InlineData("{'a':1,'b':2,'c':3}", "action JsGetIndexFromKey jsValue=/DB/t jsKey=b storeJs=/DB/o", "o", "1")]
	[InlineData(null, "action JsSetBoolTest jsValue1=1.0 jsValue2=1 type=Float storeJs=/DB/o", "o", "True")]
	[InlineData(null, "action JsSetBoolsFromCount jsSetFalseCount=3 jsSetTrueCount=1 storeJs=/DB/o", "o", "{'0':'true','1':'false','2':'false'}")]
	[InlineData(null, "action JsSetFloat value=2.5 storeJs=/DB/o", "o", "2.5")]
	[InlineData(null, "action JsSetKeyArray jsArrayCount=2 startArrayIndex=3 value=v storeJs=/DB/o", "o", "{'3':'v','4':'v'}")]
	[InlineData(null, "action JsSetVector value=1,2,3 storeJs=/DB/o", "o", "{'x':'1','y':'2','z':'3'}")]
	[InlineData(null, "action JsTime2TimeData secondJs=90061 storeDayJs=/DB/o/d storeHoursJs=/DB/o/h storeMinJs=/DB/o/m storeSecJs=/DB/o/s", "o", "{'d':'1','h':'1','m':'1','s':'1'}")]
	[InlineData(null, "action JsTime2TimeStr secondJs=90061 storeJs=/DB/o", "o", "25:01:01")]
	[InlineData(null, "action JsTimeStr secondJs=3725 storeJs=/DB/o", "o", "02:05")]
	[InlineData("{'timeCount':3725,'sub':{'timeCount':5}}", "action JsTimeCount2TimeStr jsNode=/DB/t recursive=true", "t", "{'timeCount':'3725','sub':{'timeCount':'5','timeStr':'05'},'timeStr':'01:02:05'}")]
	[InlineData("['a','b','c']", "action changeRegular regularString=/DB/t selectSlot=1 changeRegularResult=z", "t", "['a','z','c']")]
	[InlineData("['a','b','c']", "action changeRegular regularString=/DB/t changeMode=false changeSlot=2", "t", "['a','c','b']")]
	[InlineData(null, "action JsAddInt jsValue=7 value=3 storeJs=/DB/o", "o", "10")]
	[InlineData(null, "action JsAddIntFromTrue jsBool=true valueJs=4 storeJs=/DB/o", "o", "5")]
	[InlineData(null, "action JsAddIntFromTrue jsBool=true valueJs=4 storeJs=/DB/o compare=False", "o", "4")]
	[InlineData("{'a':['a','a','b'],'b':['b','c']}", "action JsArrayAddArray jsArray0=/DB/t/a jsArray1=/DB/t/b isEqualExclude=true storeJs=/DB/o", "o", "['a','a','b','c']")]
	[InlineData("['a','b','c']", "action JsArrayDelFromIndex jsArray=/DB/t indexJs=1", "t", "['a','c']")]
	[InlineData("['a','b','c']", "action JsArrayDelFromValue jsArray=/DB/t valueJs=b", "t", "['a','c']")]
	[InlineData("['a','b','c']", "action JsArrayGetValue arrayJs=/DB/t index=2 storeJs=/DB/o", "o", "c")]
	[InlineData(null, "action JsArraySetIndex jsArrayCount=3 startIndex=2 startValueJs=10 addValueJs=5 storeJs=/DB/o", "o", "{'2':'10','3':'15','4':'20'}")]
	[InlineData("{'a':{'a':1,'b':1,'c':1},'b':{'c':1,'b':1,'d':1}}", "action JsArraySetMatch nodeJs1=/DB/t/a nodeJs2=/DB/t/b storeArrayJs=/DB/o", "o", "['b','c']")]
	[InlineData(null, "action JsArraySetValue jsArrayCount=2 startIndex=5 value=v storeJs=/DB/o", "o", "{'5':'v','6':'v'}")]
	[InlineData("{'l':['h1','h9'],'o':{'h1':{'n':25,'m':'k'}}}", "action JsArrayToObjects jsArray=/DB/t/l jsObjects=/DB/t/o keys=n formats={0:D4} storeJs=/DB/o", "o", "{'h1':{'n':'0025','m':'k'}}")]
	[InlineData("{'x':'X'}", "action JsGetString jsValue=/DB/t/x storeJs=/DB/o", "o", "X")]
	[InlineData(null, "action JsGetTimeLabel secondJs=90061 DayHourFormatJs={0}d{1}h storeJs=/DB/o", "o", "1d1h")]
	[InlineData(null, "action JsGetTimeLabel secondJs=125 MinSecFormatJs={0}m{1}s storeJs=/DB/o", "o", "2m5s")]
	[InlineData("[true,false,'True']", "action JsGetTrueCount jsValue=/DB/t storeJs=/DB/o", "o", "2")]
	[InlineData("{'x':3,'y':4,'z':0}", "action JsGetVectorLength jsValue=/DB/t storeJs=/DB/o", "o", "5")]
	[InlineData("{'x':3,'y':4,'z':0}", "action JsGetVector3 jsValue=/DB/t storeJs=/DB/o", "o", "{'x':'3','y':'4','z':'0'}")]
	[InlineData("{'a':[true,false,true],'n':3}", "action JsProgressFromArray jsBoolArray=/DB/t/a jsCount=/DB/t/n storeSucessedJs=/DB/o/c storeFailedJs=/DB/o/p storeProgressJs=/DB/o/t", "o", "{'c':'False','p':'True','t':'2/3'}")]
	[InlineData("[{'v':9},{'v':10},{'w':1}]", "action JsQuery jsNode=/DB/t compare=GreaterThan keyJs=v valueJs=8 storeArrayJs=/DB/o", "o", "[{'v':'9'},{'v':'10'}]")]
	[InlineData("{'a':'9','b':'10','c':'b'}", "action JsQuery jsNode=/DB/t compare=LessEqual valueJs=9 storeArrayJs=/DB/o", "o", "{'a':'9'}")]
	[InlineData(null, "action JsOperation jsValue1=7.5 jsValue2=2 oper=Divide storeJs=/DB/o", "o", "3")]
	[InlineData(null, "action JsOperation jsValue1=7 jsValue2=2 oper=Remainder storeJs=/DB/o", "o", "1")]
	[InlineData(null, "action JsOperation jsValue1=7.5 jsValue2=2 oper=Divide storeType=Float storeJs=/DB/o", "o", "3.75")]
	[InlineData("{'a':{'x':1,'y':2,'z':3},'b':{'x':1,'y':1,'z':1}}", "action JsOperation jsValue1=/DB/t/a jsValue2=/DB/t/b oper=Subtract storeType=Vector3 storeJs=/DB/o", "o", "{'x':'0','y':'1','z':'2'}")]
	[InlineData(null, "action JsRandomFloat minJs=2 maxJs=2 storeJs=/DB/o", "o", "2")]
	[InlineData("{'f':{'a':1,'n':{'x':1},'l':[1]},'t':{'b':2,'n':{'y':2},'l':[2,3]}}", "action JsReplaceJs jsValue=/DB/t/f storeJs=/DB/t/t", "t/t", "{'b':'2','n':{'y':'2','x':'1'},'l':['1'],'a':'1'}")]
	[InlineData("{'f':{'a':1}}", "action JsReplaceJs jsValue=/DB/t/f storeJs=/DB/t/new isNullNewStore=true", "t/new", "{'a':'1'}")]
	[InlineData(null, "action JsSetBool value=false storeJs=/DB/o", "o", "False")]
	[InlineData(null, "action JsSetBoolCompare jsInteger1=2.5 jsInteger2=3 compare=LessThan storeJs=/DB/o", "o", "True")]
	[InlineData(null, "action JsSetBoolCompare jsInteger1=10 jsInteger2=9 compare=GreaterEqual storeJs=/DB/o", "o", "True")]
	public void Action_stores_what_its_rule_gives(string data, string line, string path, string expected)
	{
		// In the sort rows, JsFirstSort and JsFriendSort put recvPoint true first and then order
		// by T or sendTime ascending, and JsSortFirst moves the id x entries ahead of the rest.
		// JsReplaceJs copies scalars into the target, merges nested objects (n keeps y and gains
		// x), replaces arrays whole (l becomes ['1']) and keeps target-only keys such as b.
		if (data != null) Set(data);
		// In the number rows, JsOperation divides 7.5 by 2 to 3 by default and to 3.75 with
		// storeType=Float. JsClamp turns 12 into 10. JsArraySetIndex writes 10, 15 and 20 from key
		// 2. JsAddIntFromTrue adds 1 only when jsBool matches compare (true by default). JsGetBool
		// reads 0 as True. JsQuery drops '10' under LessEqual 9 and skips the non-numeric 'b'.
		Assert.Contains("finished true", Run(line));
		// In the string rows, JsBuildString puts the separator after every value, the last one
		// included, giving a,X,. JsProgressFromArray counts 2 true out of 3, so it stores 2/3,
		// with c False and p True.
		Assert.Equal(expected, Db(path));
	}

	/// <summary>
	/// JsBoolTest reads 0 as true and a missing node as false. JsCompare takes a missing node as 0.
	/// Two missing nodes are not equal for JsStringCompare. '02' matches '2' in JsSwitch, so that
	/// comparison is not plain text. The bare word user is a literal rather than a path, so
	/// JsFindKey finds no key gold in it.
	/// </summary>
	[Theory]
	[InlineData("action JsBoolTest jsBoolVariable=0 isTrue=yes isFalse=no", "yes")]
	[InlineData("action JsBoolTest jsBoolVariable=/DB/none isTrue=yes isFalse=no", "no")]
	[InlineData("action JsCompare jsValue1=2.5 jsValue2=3 equal=eq lessThan=lt greaterThan=gt", "lt")]
	[InlineData("action JsCompare jsValue1=/DB/none jsValue2=0 equal=eq lessThan=lt greaterThan=gt", "eq")]
	[InlineData("action JsStringCompare jsValue1=a jsValue2=a equal=eq notEqual=ne", "eq")]
	[InlineData("action JsStringCompare jsValue1=/DB/none jsValue2=/DB/none equal=eq notEqual=ne", "ne")]
	[InlineData("action JsSwitch jsVariable=02 jsCompareTo=a jsCompareTo=2 sendEvent=ea sendEvent=two", "two")]
	[InlineData("action JsFindKey jsNode=/DB/tables/user valueJs=gold storeJs=/DB/o isFind=found isNotFind=missing", "found")]
	[InlineData("action JsFindKey jsNode=user valueJs=gold isFind=found isNotFind=missing", "missing")]
	[InlineData("action JsArrayFind jsArray=/DB/none valueJs=a isFind=found isNotFind=missing", "missing")]
	public void Action_sends_the_event_its_test_gives(string line, string sent)
	{
		// The bracketed list must hold exactly this one event.
		Assert.Contains("events [" + sent + "]", Run(line));
	}

	[Fact]
	public void JsSort_orders_an_object_by_its_key_and_db_shows_that_order()
	{
		// a and c tie on T, which shows what each direction does with equal keys.
		Set("{'a':{'T':5},'b':{'T':2},'c':{'T':5}}");
		Run("action JsSort nodeJs=/DB/t");
		// Ascending order keeps the tie as a before c.
		Assert.Equal("{'b':{'T':'2'},'a':{'T':'5'},'c':{'T':'5'}}", Db("t"));
		Run("action JsSort nodeJs=/DB/t sort=descending");
		// Descending order gives c before a, the reverse of the ascending result rather than the
		// seeded order.
		Assert.Equal("{'c':{'T':'5'},'a':{'T':'5'},'b':{'T':'2'}}", Db("t"));
	}

	[Fact]
	public void JsFormatStringEx_builds_a_string_from_two_db_values()
	{
		Set("{'n':'Kim','lv':'7'}");
		// Each value is first run through its own formatValues entry (Kim through {0}, 7 through
		// Lv{0}), and the results fill format.
		var got = Run("action JsFormatStringEx format={0}:{1} formatValues={0} formatValues=Lv{0} jsValues=/DB/t/n jsValues=/DB/t/lv storeResultJs=/DB/o storeResult=x");
		Assert.Equal("Kim:Lv7", Db("o"));
		// The same text also goes to the plain storeResult variable, which the output shows.
		Assert.Contains("storeResult = Kim:Lv7", got);
	}

	[Fact]
	public void JsArrayAdd_then_JsArrayFind_sends_found_with_the_index()
	{
		// The first add creates /DB/list, because nothing had been stored there before.
		Run("action JsArrayAdd jsArray=/DB/list valueJs=apple");
		Run("action JsArrayAdd jsArray=/DB/list valueJs=pear");
		Assert.Equal("['apple','pear']", Db("list"));
		Assert.Contains("events [found]", Run("action JsArrayFind jsArray=/DB/list valueJs=pear storeIndexJs=/DB/idx isFind=found isNotFind=missing"));
		// pear is the second entry, so its index is 1.
		Assert.Equal("1", Db("idx"));
		Assert.Contains("events [missing]", Run("action JsArrayFind jsArray=/DB/list valueJs=fig storeIndexJs=/DB/idx isFind=found isNotFind=missing"));
		// A miss still writes the index, as -1, overwriting the earlier 1.
		Assert.Equal("-1", Db("idx"));
	}

	[Fact]
	public void Missing_nodes_and_literals_end_in_the_branch_the_code_has()
	{
		// A missing node counts as having 0 children.
		Assert.Contains("finished true", Run("action JsGetChildCount jsValue=/DB/none storeJs=/DB/o"));
		Assert.Equal("0", Db("o"));
		// A missing node makes JsGetIndexFromKey store null, not a number as JsGetChildCount does.
		Run("action JsGetIndexFromKey jsValue=/DB/none jsKey=b storeJs=/DB/o2");
		Assert.Equal("null", Db("o2"));
		// Neither object exists, and the action still finishes.
		Assert.Contains("finished true", Run("action Fsm2FsmGameObject fromGameObject=/noFsmA fromVariableName=a toGameObject=/noFsmB toVariableName=b"));
		new GameObject("cmpNone");
		// A missing node against an object with no children is reported as not equal.
		Assert.Contains("events [ne]", Run("action JsCompareObjectChildren jsParent=/DB/none goParent=/cmpNone equal=eq notEqual=ne"));
		Assert.Contains("finished true", Run("action JsGetVector3 jsValue=/DB/none storeJs=/DB/o"));
	}

	[Fact]
	public void Object_actions_find_name_move_and_switch_objects()
	{
		var root = new GameObject("actroot");
		var arm = new GameObject("arm");
		arm.transform.SetParent(root.transform);
		var hand = new GameObject("hand");
		hand.transform.SetParent(arm.transform);
		hand.SetActive(false);
		// A slash path reaches the inactive grandchild.
		Assert.Contains("storeResult = hand", Run("action FindChild gameObject=/actroot childName=arm/hand storeResult=x"));
		// A bare name only matches a direct child, so hand is not found and the result is None.
		Assert.Contains("storeResult = None", Run("action FindChild gameObject=/actroot childName=hand storeResult=x"));
		// hardFind=true searches below direct children, so the bare name finds hand.
		Assert.Contains("storeResult = hand", Run("action JsFindChild gameObject=/actroot childNameJs=hand hardFind=true storeResult=x"));

		Run("action JsGetObjectChildNames gameObject=/actroot/arm storeJs=/DB/o");
		// By default the inactive hand is left out.
		Assert.Equal("[]", Db("o"));
		Run("action JsGetObjectChildNames gameObject=/actroot/arm includeActiveObject=false storeJs=/DB/o");
		// includeActiveObject=false lists the inactive hand too.
		Assert.Equal("['hand']", Db("o"));
		Set("{'arm':1}");
		// The key arm in /DB/t matches the child arm under actroot, so the event is eq.
		Assert.Contains("events [eq]", Run("action JsCompareObjectChildren jsParent=/DB/t goParent=/actroot equal=eq notEqual=ne"));

		Run("action JsActivateGameObject gameObject=/actroot/arm/hand jsActivate=true");
		Assert.True(hand.activeSelf);
		arm.transform.localPosition = new Vector3(1, 2, 3);
		Run("action JsGetPosition gameObject=/actroot/arm storeJs=/DB/o");
		// Each coordinate of the localPosition comes back as a string.
		Assert.Equal("{'x':'1','y':'2','z':'3'}", Db("o"));
		Run("action JsGetObjectName gameObject=/actroot/arm storeJs=/DB/o");
		Assert.Equal("arm", Db("o"));
		// Here storeJs holds the new name as a literal.
		Run("action JsSetObjectName gameObject=/actroot/arm storeJs=leg");
		Assert.Equal("leg", arm.name);

		var col = new GameObject("actcol").AddComponent<Collider>();
		// The literal false switches the collider off.
		Run("action JsColliderSetEnable collider=/actcol jsValue=false");
		Assert.False(col.enabled);
	}

	[Fact]
	public void JsSendMessage_passes_the_node_and_FindScene_an_empty_one_for_a_missing_key()
	{
		var r = new GameObject("actrecv").AddComponent<Receiver>();
		Set("{'a':1}");
		// The node itself reaches OnJs, so its children are readable there.
		Run("action JsSendMessage gameObject=/actrecv jsFunctionCall=OnJs jsValue=/DB/t");
		Assert.Equal("1", r.got["a"].Value);
		// The object is found by its name without a leading slash.
		Run("action JsSendMessageFindScene gameObject=actrecv functionCall=OnJs jsValue=/DB/none");
		// A missing node arrives as an empty object rather than null.
		Assert.Equal("{}", r.got.ToString());
	}

	[Fact]
	public void State_machine_actions_read_keys_variables_and_states()
	{
		// A key is queued before AnyKey runs, so the action finds a key press and sends pressed.
		Input.QueueKey(KeyCode.Space);
		Assert.Contains("events [pressed]", Run("action AnyKey sendEvent=pressed"));
		// The absolute value of -2.5 is 2.5, and 1 plus 5 gives 6.
		Assert.Contains("floatVariable = 2.5", Run("action FloatAbs floatVariable=-2.5"));
		Assert.Contains("intVariable = 6", Run("action IntAdd intVariable=1 add=5"));

		var fsm = new Fsm(new GameObject("actfsm")) { PreviousActiveState = new FsmState("Menu") };
		// OnEnter is called directly on an action bound to a hand-built Fsm, skipping Run.
		new GotoPreviousState { Fsm = fsm }.OnEnter();
		// The state set as previous becomes the active one.
		Assert.Equal("Menu", fsm.ActiveStateName);

		JsonPlaymaker.SetStringFromKey(fsm, "/JS/a", "1");
		new JsClear { Fsm = fsm }.OnEnter();
		// After JsClear, a /JS/ key that held 1 reads back as an empty string.
		Assert.Equal("", JsonPlaymaker.GetStringFromKey("/JS/a", fsm));

		var from = new GameObject("actfrom").AddComponent<PlayMakerFSM>();
		var to = new GameObject("actto").AddComponent<PlayMakerFSM>();
		from.FsmVariables.Add(new FsmGameObject("a") { Value = from.gameObject });
		to.FsmVariables.Add(new FsmGameObject("b"));
		Run("action Fsm2FsmGameObject fromGameObject=/actfrom fromVariableName=a toGameObject=/actto toVariableName=b");
		// Variable a of the first FSM is copied into variable b of the second, so b holds the
		// first FSM's own object.
		Assert.Equal(from.gameObject, to.FsmVariables.FindFsmGameObject("b").Value);
	}
}
