using DMSimpleJSON;
using Spine;
using Spine.Unity;
using UnityEngine;
using Xunit;

/// <summary>The costume skins on a skeleton in its default skin, a whole-number skill,
/// the event's saint level and stored step 1, and gold taken in a unit above the highest held.</summary>
public class ComponentEdgeCaseTests : GameSceneTest
{
	[Fact]
	public void ACostumeWakesOnASkeletonStillInItsDefaultSkin()
	{
		var hero = new GameObject("edgehero");
		hero.SetActive(false);
		Skeleton skeleton = hero.AddComponent<SkeletonAnimation>().skeleton;
		skeleton.slots.Add(new Slot(new SlotData("weapon")));
		var attach = hero.AddComponent<MadSpineAttachmentControl>();
		attach.weaponSlotAttachName = new string[0];
		attach.armorSlotAttachName = new string[0];
		EngineLoop.lastException = null;
		hero.SetActive(true);
		Assert.Null(EngineLoop.lastException);
		Assert.NotNull(skeleton.skin);
		Object.DestroyImmediate(hero);
	}

	[Fact]
	public void AWholeNumberSkillIsCountedOnce()
	{
		var play = new GameObject("edgeplay").AddComponent<Play>();
		play.playJs = JSON.Parse("{\"athlete\":{\"skills\":{\"s1\":\"30\"}}}");
		Assert.Equal(30, play.GetSkill("s1"));
		Object.DestroyImmediate(play.gameObject);
	}

	[Fact]
	public void ASaintLevelMarksOnlyTheRewardsItReaches()
	{
		// The saint level rewards stand at 1, 3 and 5.
		eventMgr.instance.eventStep1CompleteCheck(eventMgr.EEVENTSTEP1_TYPE.saintLevel, 1);
		Assert.Equal("[\"1\",\"0\",\"0\"]", User["eventInfo"]["eventStep0"]["saintLevel"]["state"].ToString());
	}

	[Fact]
	public void AStoredEventStepOneStartsAtTheStepItIsCorrectedTo()
	{
		// As at an app's start: no eventMgr kept from an earlier test.
		Object.DestroyImmediate(eventMgr.instance.gameObject);
		User["eventInfo"]["eventStep"].AsInt = 1;
		StartGame();
		Assert.Equal(2, User["eventInfo"]["eventStep"].AsInt);
		Assert.Equal(eventMgr.EEVENTSTEP.eventStep3, eventMgr.instance.currentEventStep);
	}

	[Fact]
	public void GoldTakenInAUnitAboveTheHighestHeldIsNotCovered()
	{
		var gold = new GameObject("edgegold").AddComponent<goldManager>();
		gold.setDBLoadGold("5500");
		Assert.Equal("", gold.goldMinus("1C"));
		Assert.Equal("005500", gold.getDBSaveGold());
		Object.DestroyImmediate(gold.gameObject);
	}
}
