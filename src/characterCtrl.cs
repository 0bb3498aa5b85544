using UnityEngine;
using DMSimpleJSON;

public class characterCtrl : MonoBehaviour {

	public enum ECHARACTERTYPE
	{
		player = 0,
		fellow,
		playerPotal,
		boss,
		enemy,
		enemyPotal
	};

	public enum EATTRIBUTETYPE
	{
		none = 0,
		stun,
		poison,
		fire,
		ice
	};

	public ECHARACTERTYPE _cType;
	public EATTRIBUTETYPE _attribute;

	public numUnitAlphabet _hp;
	public numUnitAlphabet _totalHp;
	public numUnitAlphabet _damage;

	public float _attackSpeed;
	public float _skillChance;
	public float _skillCoolTime;
	public float _critical;
	public float _deadly;
	public float _evasion;
	public float _moveSpeed;
	public float _attackRange;
	public int _grade;

	public animationMgr _aniMgr;
	public bool _playerStartAni;
	public UISlider _hpSlider;

	public Transform _shadowEffectTransform;
	public Transform _poisonEffectTransform;
	public Transform _fireEffectTransform;
	public Transform _iceEffectTransform;
	public Transform _damageEffectTransform;

	private int _slot;

	void Awake()
	{
		_aniMgr = GetComponent<animationMgr>();
		// bring-up (c10): numbers to show until issue 8 sets the stats.
		if (_hp == null) { _hp = new numUnitAlphabet(); _totalHp = new numUnitAlphabet(); _damage = new numUnitAlphabet(); }
	}

	// TODO(issue 8): fight its targets while alive; show _hp on _hpSlider; when _hp reaches zero
	// (gameMgr's stageClear*AllDie set it to "0") die and tell gameMgr: fellowDieCount for a fellow,
	// nextStageClear once the stage's enemies are down, the revive popup for the hero.

	/// <summary>The side it fights for and its spawn slot.</summary>
	public void characterType(ECHARACTERTYPE type, int slot)
	{
		_cType = type;
		_slot = slot;
	}

	// TODO(issue 8): the render order by spawn slot (a higher slot draws in front).
	public void oderSort(int order)
	{
	}

	// TODO(issue 8): the base stats from its table row, overridden by the dungeon/stage state node;
	// null keeps the table stats.
	public void setCharState(JSONNode state)
	{
	}

	// TODO(issue 8): start and stop its speech bubbles (speechBubbleRate/Time/ZenTime).
	public void startSpeech()
	{
	}

	public void stopSpeech()
	{
	}

	// TODO(issue 8): an opposing unit entered its range (enemyCtrl): add it to its targets.
	public void addTarget(GameObject target)
	{
	}

	// TODO(issue 8): the tap attack: take the damage dealt.
	public void userClieckUnderAttack(numUnitAlphabet damage)
	{
	}

	// TODO(issue 8): the enemy portal's area hit: take damagePer of the attacker's damage.
	public void gargoyleUnderAttack(float damagePer, characterCtrl attacker)
	{
	}

	// TODO(issue 8): the enemy portal plays its attack animation.
	public void enemyPotalStartSkill()
	{
	}

	// TODO(issue 8): a saint buff: show its effect at effectPos and scale the stat it names by
	// multiplier (1 + bonus); endBuff removes it.
	public void startBuff(gameMgr.ESAINTBUFF type, Vector3 effectPos, float multiplier)
	{
	}

	public void endBuff()
	{
	}
}
