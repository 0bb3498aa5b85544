using UnityEngine;
using Spine.Unity;

public class animationMgr : MonoBehaviour {

	public SkeletonAnimation _skeletonAni;

	void Awake()
	{
		_skeletonAni = GetComponent<SkeletonAnimation>();
	}

	/// <summary>Plays the animation on track 0 and returns its length in seconds.</summary>
	public float playAni(string aniName, bool loop)
	{
		if(_skeletonAni == null)
		{
			return 0f;
		}

		Spine.TrackEntry entry = _skeletonAni.state.SetAnimation(0, aniName, loop);
		return entry.endTime;
	}

	public void setIdleAni()
	{
		playAni("idle", true);
	}

	public void setWalkAni()
	{
		playAni("walk", true);
	}

	/// <summary>The hero's entrance after a rebirth; returns its length.</summary>
	public float setFormerAni()
	{
		return playAni("former", false);
	}

	/// <summary>The rebirth (former life) animation; returns its length.</summary>
	public float setformerLifeAni()
	{
		return playAni("formerLife", false);
	}

	/// <summary>
	/// The level-up effect at pos, drawn at sorting order order (gameMgr passes 20 to show it over
	/// the saint); it is removed when its animation ends.
	/// </summary>
	public void levelUpEffect(Vector3 pos, int order)
	{
		GameObject uiEffect = resourceLoadMgr.instance.uiEffect;
		if(uiEffect == null)
		{
			return;
		}

		GameObject effect = Instantiate(uiEffect, pos, Quaternion.identity);
		effect.name = uiEffect.name;
		effect.transform.parent = transform.parent;
		SkeletonAnimation ani = effect.GetComponent<SkeletonAnimation>();
		Renderer effectRenderer = ani.GetComponent<Renderer>();
		effectRenderer.sortingOrder = order;

		Spine.TrackEntry entry = ani.state.SetAnimation(0, "levelUp", false);
		Destroy(effect, entry.endTime);
	}
}
