using UnityEngine;
using Xunit;

/// <summary>The scripts whose results only `call` shows: the game camera and the batting
/// box's trait icons.</summary>
public class CameraAndTraitIconTests : GameSceneTest
{
	[Fact]
	public void TheCameraSlidesInAtTheFormerStartFollowsTheHeroAndShakes()
	{
		// A player with exp back at the first page: the game starts the former camera, which
		// slides from the hero to 70 to its right after 1.2 s at speed 2 (18 frames).
		Returning(0);
		User["player"]["exp"] = "10";
		var game = StartGame();
		game.isGamePause = true;
		var cam = followCam.instance.camTransform;
		float hero = game.playerCharacterObj.transform.localPosition.x;
		Run("frames 10");
		Assert.Equal(hero, cam.localPosition.x, 3);
		Run("frames 30");
		Assert.Equal(hero + 70f, cam.localPosition.x, 3);

		// Stone defence puts the camera (and the hero it follows) at the place given; the start
		// position is where the camera stood at the scene's start.
		followCam.instance.setStoneDefencePos(new Vector3(5, 6, 7));
		Assert.Equal(new Vector3(5, 6, 7), cam.localPosition);
		Assert.Equal(new Vector3(5, 6, 7), game.playerCharacterObj.transform.localPosition);
		followCam.instance.setStartPos();
		Assert.Equal(Vector3.zero, cam.localPosition);
		// The next frame it follows the hero again, 70 to its right.
		Run("frames 1");
		Assert.Equal(new Vector3(75, 0, 0), cam.localPosition);

		// A shake of 0.2 s jitters y and z around where the camera stood, then it follows again.
		followCam.instance.setCameraShake(0.2f);
		Run("frames 2");
		Assert.Equal(75f, cam.localPosition.x);
		Assert.NotEqual(new Vector3(75, 0, 0), cam.localPosition);
		Run("frames 6");
		Assert.Equal(new Vector3(75, 0, 0), cam.localPosition);

		// The hero falls: with only the portal (a gargoyle) left on its side, the camera turns to
		// the first enemy past the enemies' portal, 70 to its left.
		followCam.instance.cameraTargetChange(game.playerCharacterObj.gameObject);
		Run("frames 2");
		var enemy = game.monsterPool.Find(m => !m.name.Contains("gargoyle"));
		Assert.Equal(enemy.transform.localPosition.x - 70f, cam.localPosition.x, 3);
	}

	[Fact]
	public void PlayDimsPassiveTraitIconsAtOnceAndTheOthersAfterItsWait()
	{
		Run("action FB2_MakePlayAthlete userJs=/DB/user storeAthleteJs=/DB/play/user/athlete");
		Run("add /iconbox Play");
		Run("send /iconbox Init /DB/play/user");
		Run("send /iconbox SetUIObject /icontraits");
		var play = GameObject.Find("/iconbox").GetComponent<Play>();
		// At the game's start power and revive are passive, eye is not.
		play.DefaultTraitColor("WhenGameStart");
		Assert.Equal(new[] { 0.4f, 1f, 0.4f }, new[] { Alpha("power"), Alpha("eye"), Alpha("revive") });
		// Of the traits in play (power, eye), the active one dims after restoreWait (1 s, 30 frames).
		play.RestoreTraitColor(CDTables.instance.GetData("play/user/athlete/actTrait"));
		Run("frames 29");
		Assert.Equal(1f, Alpha("eye"));
		Run("frames 2");
		Assert.Equal(0.4f, Alpha("eye"));
	}

	static float Alpha(string trait) { return GameObject.Find("/icontraits/" + trait + "/icon").GetComponent<UITexture>().color.a; }
}
