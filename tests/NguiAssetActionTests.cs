/*
 * Runs the NGUI, asset, trail, camera and scene-object actions on objects in the test scene under
 * /c1 to /c14 and checks the components they change. At and Get look objects up by path; Idle adds
 * a tweener disabled, so it moves only when an action plays it; Children joins a parent's child
 * names in order with commas. Timed tests compare Time.time before and after Run to see how long
 * an action waited.
 */
using System;
using DMSimpleJSON;
using UnityEngine;
using Xunit;

/// <summary>The NGUI, asset and scene-object actions, each run as the example runs it.</summary>
public class NguiAssetActionTests : GameTest
{
	static GameObject At(string path) { return GameObject.Find(path); }

	static T Get<T>(string path) { return At(path).GetComponent<T>(); }

	static T Idle<T>(string path) where T : UITweener
	{
		var tw = At(path).AddComponent<T>();
		tw.enabled = false;
		return tw;
	}

	static string Children(string path)
	{
		var names = new System.Collections.Generic.List<string>();
		foreach (Transform t in At(path).transform) names.Add(t.name);
		return string.Join(",", names);
	}

	[Fact]
	public void CreateObjectArray_lays_out_rows_and_DeleteObjectArray_closes_the_gap()
	{
		// Three copies at two a line: 0 at the origin, 1 one localOffset along at (100,0,0), and 2
		// opening the next line one lineOffset down at (0,-50,0).
		Run("action CreateObjectArray gameObject=/c1/slot parent=/c1/grid createCount=3 maxLine=2 localOffset=100,0,0 lineOffset=0,-50,0");
		Assert.Equal("0,1,2", Children("/c1/grid"));
		Assert.Equal(new Vector3(100, 0, 0), At("/c1/grid/1").transform.localPosition);
		Assert.Equal(new Vector3(0, -50, 0), At("/c1/grid/2").transform.localPosition);
		// Deleting 0 moves the rest up a slot, so 2 takes the place 1 had.
		Assert.Contains("finished true", Run("action DeleteObjectArray parent=/c1/grid deleteIndex=0"));
		Assert.Equal("1,2", Children("/c1/grid"));
		Assert.Equal(new Vector3(100, 0, 0), At("/c1/grid/2").transform.localPosition);
	}

	[Fact]
	public void CreateObjectArrayEx_puts_the_title_first_and_names_items_from_an_array()
	{
		CDTables.instance.SetData("c2names", JSON.Parse("[\"a\",\"b\"]"));
		Run("action CreateObjectArrayEx gameObject=/c2/item titleObject=/c2/title parent=/c2/list createCount=2 maxLine=0 nameMatchKeyJS=/DB/c2names localOffset=10,0,0 lineOffset=0,-20,0");
		// The title comes first among the children, and the items take their names from c2names
		// rather than numbers.
		Assert.Equal("title,a,b", Children("/c2/list"));
		Assert.Equal(new Vector3(10, -20, 0), At("/c2/list/b").transform.localPosition);
	}

	[Fact]
	public void Trail_actions_set_and_read_the_trail()
	{
		Run("action SetTrailTime gameObject=/c3/trail time=2");
		// GetTrailTime reads back the 2 just set.
		Assert.Contains("store = 2", Run("action GetTrailTime gameObject=/c3/trail store=0"));
		Run("action SetTrailEnable gameObject=/c3/trail enable=false");
		Run("action SetTrailColor gameObject=/c3/trail color=1,0,0");
		var trail = Get<TrailRenderer>("/c3/trail");
		Assert.False(trail.enabled);
		// color 1,0,0 sets the trail material to pure red.
		Assert.Equal(Color.red, trail.material.color);
	}

	[Fact]
	public void LoadAssetData_loads_a_texture_or_parses_a_text_into_the_tables()
	{
		Assert.Contains("storeObject = icon", Run("action LoadAssetData path=Assets/UI/icon.png storeObject=Texture"));
		// parserJs=true parses the loaded text as JSON and stores the node under /DB/copy, so its
		// nested gold is readable by path.
		Run("action LoadAssetData path=Assets/Game/Resources/DB.json storeObject=String parserJs=true storeObjectJs=/DB/copy");
		Assert.Equal("0", Run("db copy/tables/user/gold"));
	}

	[Fact]
	public void LoadAssetObject_and_Ex_place_instances_and_keep_or_drop_them_on_a_scene_change()
	{
		// An empty storeObject still receives the new instance, named c4hero, while the Ex child
		// below keeps its "(Clone)" suffix.
		Assert.Contains("storeObject = c4hero", Run("action LoadAssetObject path=Assets/Game/Resources/Prefabs/c4hero.prefab position=1,2,0 dontDestroyOnLoad=true storeObject="));
		Assert.Equal(new Vector3(1, 2, 0), At("/c4hero").transform.position);
		UnityEngine.Object.DontDestroyOnLoad(At("/c4/keep"));
		Run("action LoadAssetObjectEx path=Assets/Prefabs/c4item.prefab parent=/c4/keep position=5,0,0 destroyOnLoad=true");
		Assert.Equal(new Vector3(5, 0, 0), EngineLoop.Find("/c4/keep/c4item(Clone)", false).transform.localPosition);
		// After the scene change the dontDestroyOnLoad instance and the kept parent remain, while
		// the child made with destroyOnLoad is gone.
		Run("scene c4");
		Assert.NotNull(EngineLoop.Find("/c4hero", false));
		Assert.NotNull(EngineLoop.Find("/c4/keep", false));
		Assert.Null(EngineLoop.Find("/c4/keep/c4item(Clone)", false));
	}

	[Fact]
	public void NguiSetTweenRotation_adds_to_onto_the_new_start()
	{
		Idle<TweenRotation>("/c5/spin").from = new Vector3(0, 0, 10);
		// operation=Add makes to = new from + given to: (0,0,90) + (0,0,45) = (0,0,135); the old
		// from of 10 is replaced first and plays no part.
		Run("action NguiSetTweenRotation tweenTarget=/c5/spin from=0,0,90 to=0,0,45 operation=Add");
		Assert.Equal(new Vector3(0, 0, 135), Get<TweenRotation>("/c5/spin").to);
	}

	[Fact]
	public void NguiSetTweenTransforms_retargets_both_kinds_and_the_camera_tween_arrives()
	{
		var tw = Idle<TweenTransform>("/c6/cam");
		var cam = Idle<TweenTransformCamera>("/c6/cam");
		At("/c6/goal").transform.position = new Vector3(0, 3, 10);
		// Both tween kinds on the object get the goal's transform as their target.
		Run("action NguiSetTweenTransforms tweenTarget=/c6/cam to=/c6/goal");
		Assert.Equal(At("/c6/goal").transform, tw.to);
		Assert.Equal(At("/c6/goal").transform, cam.to);
		// waitFinish holds the action until the camera tween ends, so the camera is at the goal
		// when Run returns.
		Assert.Contains("finished true", Run("action NguiTweenPlay gameObject=/c6/cam behaviour=TweenTransformCamera waitFinish=true"));
		Assert.Equal(new Vector3(0, 3, 10), At("/c6/cam").transform.position);
	}

	[Fact]
	public void NguiSlidersFromExp_writes_the_label_and_the_ratio()
	{
		CDTables.instance.SetData("c7/exp", "30");
		CDTables.instance.SetData("c7/max", "120");
		Run("action NguiSlidersFromExp progress=/c7/bar label=/c7/text expJs=/DB/c7/exp maxJs=/DB/c7/max");
		Assert.Equal("30 / 120", Run("label /c7/text"));
		// 30 / 120 = 0.25.
		Assert.Equal(0.25f, Get<UIProgressBar>("/c7/bar").value);
	}

	[Fact]
	public void NguiSlidersFromTable_shows_the_ratio_of_the_level_and_fills_through_a_level_up()
	{
		CDTables.instance.SetData("c8", JSON.Parse("{\"table\":{\"0\":100,\"1\":250},\"low\":\"50\",\"exp\":\"150\",\"top\":\"250\"}"));
		var bar = Get<UIProgressBar>("/c8/bar");
		Idle<TweenProgress>("/c8/bar");
		// With from and to equal the bar is set at once to 150's place in level 1: (150 − 100) /
		// (250 − 100) = 1/3.
		Assert.Contains("events [done]", Run("action NguiSlidersFromTable progress=/c8/bar fromJs=/DB/c8/exp toJs=/DB/c8/exp tableJs=/DB/c8/table finishEvent=done"));
		Assert.Equal(1f / 3f, bar.value, 4);
		// 250, the top row's value, gives a full bar.
		Assert.Contains("events [done]", Run("action NguiSlidersFromTable progress=/c8/bar fromJs=/DB/c8/top toJs=/DB/c8/top tableJs=/DB/c8/table finishEvent=done"));
		Assert.Equal(1f, bar.value);
		float top = 0f;
		EventDelegate.Add(bar.onChange, () => top = Math.Max(top, bar.value));
		// From 50 in level 0 to 150 in level 1 the fill passes the end of level 0, so onChange
		// sees 1, and it ends at 1/3.
		Run("action NguiSlidersFromTable progress=/c8/bar fromJs=/DB/c8/low toJs=/DB/c8/exp tableJs=/DB/c8/table lvUpEvent=up finishEvent=done");
		Run("frames 60");
		Assert.Equal(1f, top);
		Assert.Equal(1f / 3f, bar.value, 4);
	}

	[Fact]
	public void NguiSlidersSwitch_fills_whole_segments_and_part_of_the_next()
	{
		Idle<TweenValue>("/c9/gauge");
		CDTables.instance.SetData("c9", "2.5");
		// 2.5 over three sliders: s0 and s1 fill whole and s2 gets the half left; the max marker
		// shows for a full segment and stays hidden for the part-filled one.
		Run("action NguiSlidersSwitch value=/c9/gauge jsTo=/DB/c9 sliders=/c9/s0 sliders=/c9/s1 sliders=/c9/s2 maxWidget=/c9/m0 maxWidget=/c9/m1 maxWidget=/c9/m2 finishEvent=full");
		Run("frames 40");
		Assert.Equal(1f, Get<UISlider>("/c9/s1").value);
		Assert.Equal(0.5f, Get<UISlider>("/c9/s2").value, 4);
		Assert.True(At("/c9/m1").activeSelf);
		Assert.False(At("/c9/m2").activeSelf);
	}

	[Fact]
	public void A_TweenValue_from_0_to_10_finishes_after_its_duration_on_10()
	{
		var tv = Idle<TweenValue>("/c10/value");
		tv.to = 10f;
		float start = Time.time;
		// Run returns only after the tween's duration of about one second; the window allows for
		// frame steps.
		Assert.Contains("events [done]", Run("action NguiTweenPlay gameObject=/c10/value behaviour=TweenValue waitFinishEvent=done"));
		Assert.InRange(Time.time - start, 0.99f, 1.1f);
		// The value stays at 10 after the tween and is written both to the output and to the
		// tables.
		Assert.Contains("store = 10", Run("action NguiTweenValue twValue=/c10/value store=0 storeJs=/DB/c10"));
		Assert.Equal("10", Run("db c10"));
	}

	[Fact]
	public void NguiTweenPlayEx_takes_its_values_from_the_tables_and_sends_both_events()
	{
		Idle<TweenPosition>("/c11/mover");
		CDTables.instance.SetData("c11", JSON.Parse("{\"from\":{\"x\":0,\"y\":0,\"z\":0},\"to\":{\"x\":0,\"y\":100,\"z\":0},\"time\":\"0.5\"}"));
		float start = Time.time;
		// The 0.5 s duration is read from text in the tables; endEvent is sent before
		// waitFinishEvent.
		var got = Run("action NguiTweenPlayEx gameObject=/c11/mover behaviour=TweenPosition fromJs=/DB/c11/from toJs=/DB/c11/to durationJs=/DB/c11/time endEvent=moved waitFinishEvent=done");
		Assert.Contains("events [moved, done]", got);
		Assert.InRange(Time.time - start, 0.49f, 0.6f);
		Assert.Equal(new Vector3(0, 100, 0), At("/c11/mover").transform.localPosition);
	}

	[Fact]
	public void Sprite_and_texture_actions_set_what_they_name()
	{
		Run("action NguiSpriteSetSpriteName gameObject=/c12/icon spriteName=hero");
		Assert.Contains("store = hero", Run("action NguiSpriteGetSpriteName gameObject=/c12/icon store=x"));
		Get<UISprite>("/c12/icon").fillAmount = 0.25f;
		Assert.Contains("store = 0.25", Run("action NguiSpriteGetFillMount gameObject=/c12/icon store=0 storeJs=/DB/c12"));
		Assert.Equal("0.25", Run("db c12"));
		Run("action NguiSpriteSetColor gameObject=/c12/icon color=1,0,0");
		Run("action NguiSpriteSetSpriteSize gameObject=/c12/icon spriteWidth=128 spriteHeight=0");
		var sprite = Get<UISprite>("/c12/icon");
		Assert.Equal(Color.red, sprite.color);
		Assert.Equal(128, sprite.width);
		// A height of 0 leaves the height as it was, 100, while the width becomes 128.
		Assert.Equal(100, sprite.height);
		Run("action NguiTextureSetColor gameObject=/c12/tex color=0,1,0");
		CDTables.instance.SetData("c12tex", "Assets/UI/card.png");
		// jsName gives an asset path through the tables; the texture takes the file's name without
		// its extension.
		Run("action NguiTextureSetTexture gameObject=/c12/tex jsName=/DB/c12tex");
		Assert.Equal(Color.green, Get<UITexture>("/c12/tex").color);
		Assert.Equal("card", Get<UITexture>("/c12/tex").mainTexture.name);
	}

	[Fact]
	public void Widget_sound_camera_and_particle_settings_are_applied()
	{
		Run("action NguiSoundSetVolume volume=0.5");
		Assert.Equal(0.5f, NGUITools.soundVolume);
		CDTables.instance.SetData("c13", "false");
		Run("action NguiWidgetSetEnable wiget=/c13/w jsValue=/DB/c13");
		Assert.False(Get<UIWidget>("/c13/w").enabled);
		Run("action SetCameraCullingMaskFromValue gameObject=/c13/cam cullingMask=5");
		// cullingMask is a layer bit mask, so 5 selects layers 0 and 2.
		Assert.Equal(5, Get<Camera>("/c13/cam").cullingMask);
		Run("action SetParticleSystem gameObject=/c13/fx loop=false");
		Assert.False(Get<ParticleSystem>("/c13/fx").loop);
	}

	[Fact]
	public void Camera_actions_project_through_the_cameras()
	{
		var ui = At("/c14/ui").AddComponent<Camera>();
		ui.orthographic = true;
		ui.orthographicSize = Screen.height / 2f;
		ui.transform.position = new Vector3(0, 0, -10);
		At("/c14/w").AddComponent<UIWidget>();
		// An orthographic size of half the screen height makes one world unit one pixel, so the
		// widget's rectangle comes out in screen pixels.
		Assert.Contains("rect = (x:310.00, y:590.00, width:100.00, height:100.00)", Run("action NguiWidgetGetScreenRect uiCamera=/c14/ui wiget=/c14/w rect=0,0,0,0"));
		At("/c14/a").AddComponent<Camera>().transform.position = new Vector3(0, 0, -10);
		At("/c14/b").AddComponent<Camera>().transform.position = new Vector3(5, 0, -10);
		// The origin's viewport point through camera a, turned back into world space through
		// camera b placed 5 along x, gives (5,0,0).
		Assert.Contains("store = (5.0, 0.0, 0.0)", Run("action WorldToViewportToWorld cameraToViewport=/c14/a cameraToWrold=/c14/b value=0,0,0 store=0,0,0"));
	}

	[Fact]
	public void A_missing_target_takes_the_actions_own_branch_and_the_example_goes_on()
	{
		Assert.Contains("finished true", Run("action NguiSpriteSetColor gameObject= color=1,0,0"));
		Assert.Contains("finished true", Run("action NguiTweenPlay gameObject= behaviour=TweenAlpha"));
		Assert.Contains("finished true", Run("action SetTrailTime gameObject= time=2"));
		// An empty target makes each action take its own branch and still finish, but
		// NguiSlidersFromExp without a bar throws, which Run reports as text; the next action
		// still finishes.
		Assert.Contains("threw NullReferenceException", Run("action NguiSlidersFromExp progress= expJs=/DB/x maxJs=/DB/y"));
		Assert.Contains("finished true", Run("action NguiSoundSetVolume volume=1"));
	}
}
