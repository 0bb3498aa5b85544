using UnityEngine;
using Spine.Unity;

public class animationMgr : MonoBehaviour {

	public SkeletonAnimation _skeletonAni;

	void Awake()
	{
		_skeletonAni = GetComponent<SkeletonAnimation>();
	}

	// TODO(issue 8): play the idle / walk loop on _skeletonAni.
	public void setIdleAni()
	{
	}

	public void setWalkAni()
	{
	}

	// TODO(issue 8): play the hero's entrance ("former") animation and return its length.
	public float setFormerAni()
	{
		return 0f;
	}

	// TODO(issue 8): play the rebirth (former life) animation and return its length.
	public float setformerLifeAni()
	{
		return 0f;
	}

	// TODO(issue 8): show the level-up effect at pos (gameMgr passes 20 as value).
	public void levelUpEffect(Vector3 pos, int value)
	{
	}
}
