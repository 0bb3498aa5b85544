/*
 * Runs action lines through Run and checks that each one finishes even when its target, trail,
 * tween or title is missing, and checks where the created objects land and how full the sliders
 * are.
 */
using UnityEngine;
using Xunit;

/// <summary>The trail, tween and object-array actions finish on a missing target, trail or
/// title, the array's first row keeps its start column, and a segment slider fills without its max widget.</summary>
public class TrailTweenArrayActionTests : GameTest
{
	/// <summary>
	/// The path is absolute from the scene root, as with /array/list/0.
	/// </summary>
	static GameObject At(string path) { return GameObject.Find(path); }

	[Theory]
	[InlineData("action GetTrailTime gameObject= store=0")]
	[InlineData("action SetTrailColor gameObject= color=1,0,0")]
	[InlineData("action SetTrailColor gameObject=/bare color=1,0,0")]
	[InlineData("action SetTrailTime gameObject= time=2")]
	[InlineData("action SetTrailTime gameObject=/bare time=2")]
	[InlineData("action SetTrailEnable gameObject= enable=false")]
	[InlineData("action NguiTweenPlay gameObject= behaviour=TweenTransformCamera")]
	[InlineData("action NguiTweenPlay gameObject=/tween/plain behaviour=TweenTransformCamera")]
	[InlineData("action CreateObjectArrayEx gameObject=/tween/item parent=/tween/list createCount=2 maxLine=0")]
	[InlineData("action CreateObjectArrayEx gameObject=/tween/item titleObject=/tween/title parent=/tween/list createCount=0 maxLine=0")]
	public void A_missing_target_trail_tween_or_title_still_finishes(string line)
	{
		// A root object that has neither a trail nor a tween, for the /bare cases.
		new GameObject("bare");
		var output = Run(line);
		// Run reports "finished true" when the action completes, and "threw" when it raised an
		// exception.
		Assert.Contains("finished true", output);
		Assert.DoesNotContain("threw", output);
	}

	[Fact]
	public void CreateObjectArrayEx_places_the_first_row_from_its_start_column()
	{
		// startPos=1 puts item 0 in column 1 (x 10) and item 1 in column 2 (x 20) on row 0 at y
		// -20. Item 2 wraps to column 0 of row 1 at y -40, so each row sits lineOffset times (row
		// + 1) down.
		Run("action CreateObjectArrayEx gameObject=/array/item titleObject=/array/title parent=/array/list createCount=3 maxLine=3 startPos=1 localOffset=10,0,0 lineOffset=0,-20,0");
		Assert.Equal(new Vector3(10, -20, 0), At("/array/list/0").transform.localPosition);
		Assert.Equal(new Vector3(20, -20, 0), At("/array/list/1").transform.localPosition);
		Assert.Equal(new Vector3(0, -40, 0), At("/array/list/2").transform.localPosition);
	}

	[Fact]
	public void NguiSlidersSwitch_fills_a_slider_whose_max_widget_is_empty()
	{
		At("/switch/gauge").AddComponent<TweenValue>().enabled = false;
		// The value 2.5 spread over three sliders fills s0 and s1 and half of s2, even though the
		// first maxWidget is empty.
		CDTables.instance.SetData("switch", "2.5");
		Run("action NguiSlidersSwitch value=/switch/gauge jsTo=/DB/switch sliders=/switch/s0 sliders=/switch/s1 sliders=/switch/s2 maxWidget= maxWidget=/switch/m1 maxWidget=/switch/m2");
		Run("frames 40");
		Assert.Equal(1f, At("/switch/s0").GetComponent<UISlider>().value);
		Assert.Equal(0.5f, At("/switch/s2").GetComponent<UISlider>().value, 4);
	}
}
