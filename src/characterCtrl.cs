using UnityEngine;
using System.Collections;
using System.Collections.Generic;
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

	private numUnitAlphabet _skillDamage;
	private bool _die = false;
	private bool _walk = false;
	private float _attackDelay = 0f;
	private float _skillDelay = 0f;
	private List<characterCtrl> _targets = new List<characterCtrl>();

	//말풍선
	private bool _speech = true;
	private GameObject _speechObj;

	//성자 버프
	public gameMgr.ESAINTBUFF _buff = gameMgr.ESAINTBUFF.none;
	private float _buffMultiplier = 1f;
	private GameObject _buffEffect;

	void Awake()
	{
		_aniMgr = GetComponent<animationMgr>();
		loadState(null);
	}

	void Start()
	{
		if(_speech && gameMgr.instance != null && gameMgr.instance.isSpeechOn)
		{
			startSpeech();
		}
	}

	/// <summary>The side it fights for and its spawn slot; its stats and its tag (what enemyCtrl
	/// of the other side lets in) follow the side.</summary>
	public void characterType(ECHARACTERTYPE type, int slot)
	{
		_cType = type;
		_slot = slot;
		loadState(null);
	}

	void setSideTag()
	{
		switch(_cType)
		{
		case ECHARACTERTYPE.player:
		case ECHARACTERTYPE.fellow:
			gameObject.tag = "PLAYER";
			break;
		case ECHARACTERTYPE.playerPotal:
			gameObject.tag = "PLAYERPOTAL";
			break;
		case ECHARACTERTYPE.boss:
		case ECHARACTERTYPE.enemy:
			gameObject.tag = "ENEMY";
			break;
		case ECHARACTERTYPE.enemyPotal:
			gameObject.tag = "ENEMYPOTAL";
			break;
		}
	}

	/// <summary>The render order: a higher slot draws in front.</summary>
	public void oderSort(int order)
	{
		Renderer characterRenderer = GetComponent<Renderer>();
		if(characterRenderer != null)
		{
			characterRenderer.sortingOrder = order;
		}
	}

	/// <summary>
	/// The stats of its table row (characterStateDataMgr.getCharacterBaseState) with the keys of
	/// state (a dungeon's stage state) over them; null keeps the table's. Hp keeps the share it
	/// had left, and the raise of a drifting buff it is under.
	/// </summary>
	public void setCharState(JSONNode state)
	{
		loadState(state);
	}

	// 테이블 능력치 : 영웅은 영웅 행을 영웅 레벨만큼, 적 편은 스테이지 강화 단계만큼 성장
	void loadState(JSONNode state)
	{
		setSideTag();
		string prefabName = gameObject.name.Replace("(Clone)", string.Empty);
		if(_cType == ECHARACTERTYPE.player)
		{
			prefabName = "player";
		}

		int level = 0;
		bool enemySide = _cType == ECHARACTERTYPE.boss || _cType == ECHARACTERTYPE.enemy || _cType == ECHARACTERTYPE.enemyPotal;
		if(enemySide && gameMgr.instance != null)
		{
			level = gameMgr.instance.getStageUpgradeStep();
		}
		else if(_cType == ECHARACTERTYPE.player)
		{
			level = CDTables.instance.GetData("tables/user/player/lv").AsInt;
		}
		bool saint = _cType == ECHARACTERTYPE.fellow && GetComponent<bossExtend>() != null;

		globalGameData.characterState s = characterStateDataMgr.instance.getCharacterBaseState(_cType, prefabName, level, state, saint);

		float hpShare = 1f;
		if(_hp != null && _totalHp != null && !_totalHp.IsZero())
		{
			hpShare = _hp / _totalHp;
		}
		_totalHp = s.hp;
		_hp = s.hp * hpShare;
		if(_buff == gameMgr.ESAINTBUFF.drifting)
		{
			_totalHp = _totalHp * _buffMultiplier;
			_hp = _hp * _buffMultiplier;
		}
		_damage = s.damage;
		_skillDamage = s.skillDamage;
		_attackSpeed = s.attackSpeed;
		_skillChance = s.skillChance;
		_skillCoolTime = s.skillCoolTime;
		_critical = s.critical;
		_deadly = s.deadly;
		_evasion = s.evasion;
		_moveSpeed = s.moveSpeed;
		_attackRange = s.attackRange;
		_grade = s.grade;

		_attribute = EATTRIBUTETYPE.none;
		JSONNode row = CDTables.instance.GetData("baseStateFellowList/arrayFellow/" + prefabName);
		string attribute = row == null ? string.Empty : row["attribute"].Value;
		if(System.Enum.IsDefined(typeof(EATTRIBUTETYPE), attribute))
		{
			_attribute = (EATTRIBUTETYPE)System.Enum.Parse(typeof(EATTRIBUTETYPE), attribute);
		}

		updateHpSlider();
	}

	/// <summary>Dead: its hp has reached zero (a character with no hp at all never fights).</summary>
	public bool isDie()
	{
		return _die || _hp == null || _hp.IsZero();
	}

	void Update()
	{
		if(_die)
		{
			return;
		}

		// gameMgr's stageClear*AllDie set hp to "0" directly, so death is seen here.
		if(_hp != null && _hp.IsZero() && _totalHp != null && !_totalHp.IsZero())
		{
			die();
			return;
		}

		updateHpSlider();

		gameMgr mgr = gameMgr.instance;
		if(_playerStartAni || mgr == null || mgr.isGamePause || mgr.isStageClear || mgr.isGameOver)
		{
			return;
		}

		//포탈은 제자리
		if(isPotal())
		{
			return;
		}

		fight(Time.deltaTime * mgr.gameSpeed);
	}

	void updateHpSlider()
	{
		if(_hpSlider != null && _hp != null && _totalHp != null && !_totalHp.IsZero())
		{
			_hpSlider.value = _hp / _totalHp;
		}
	}

	/// <summary>
	/// One step of the fight, dt game seconds: it walks to its nearest living target (a portal
	/// only when no other is left) and hits it once every _attackSpeed seconds. Distances count in
	/// its own size (its scale): attackRange 100 reaches one body length, moveSpeed 1 walks one
	/// body length a second. A hit is its skill (skillDamage, then _skillCoolTime seconds of rest)
	/// with _skillChance per cent, else its damage; _critical per cent of hits do double and
	/// _deadly per cent triple.
	/// </summary>
	void fight(float dt)
	{
		_skillDelay -= dt;
		_attackDelay -= dt;

		characterCtrl target = findTarget();
		if(target == null)
		{
			setWalk(false);
			return;
		}

		float size = Mathf.Abs(transform.localScale.x);
		float distance = target.transform.position.x - transform.position.x;
		if(Mathf.Abs(distance) > _attackRange * 0.01f * size)
		{
			if(_moveSpeed > 0)
			{
				setWalk(true);
				float step = Mathf.Min(_moveSpeed * size * dt, Mathf.Abs(distance));
				transform.position = transform.position + new Vector3(Mathf.Sign(distance) * step, 0, 0);
			}
			return;
		}

		setWalk(false);
		if(_attackDelay > 0)
		{
			return;
		}

		float attackTime = _attackSpeed;
		if(_buff == gameMgr.ESAINTBUFF.religiousBody)
		{
			attackTime /= _buffMultiplier;
		}
		_attackDelay = attackTime;

		numUnitAlphabet hit = _damage;
		if(_skillDelay <= 0 && Random.Range(0f, 100f) < _skillChance)
		{
			_skillDelay = _skillCoolTime;
			hit = _skillDamage;
			if(_buff == gameMgr.ESAINTBUFF.indie)
			{
				hit = hit * _buffMultiplier;
			}
			_aniMgr.playAni("skill", false);
		}
		else
		{
			if(_buff == gameMgr.ESAINTBUFF.animal || _buff == gameMgr.ESAINTBUFF.hsiYuChi)
			{
				hit = hit * _buffMultiplier;
			}
			_aniMgr.playAni("attack", false);
		}

		if(Random.Range(0f, 100f) < _deadly)
		{
			hit = hit * 3f;
		}
		else if(Random.Range(0f, 100f) < _critical)
		{
			hit = hit * 2f;
		}

		target.underAttack(hit);
	}

	void setWalk(bool walk)
	{
		if(_walk == walk)
		{
			return;
		}
		_walk = walk;
		if(walk)
		{
			_aniMgr.setWalkAni();
		}
		else
		{
			_aniMgr.setIdleAni();
		}
	}

	bool isPotal()
	{
		return _cType == ECHARACTERTYPE.playerPotal || _cType == ECHARACTERTYPE.enemyPotal;
	}

	bool isPlayerSide()
	{
		return _cType == ECHARACTERTYPE.player || _cType == ECHARACTERTYPE.fellow || _cType == ECHARACTERTYPE.playerPotal;
	}

	// 타겟 : 들어온 적(addTarget)이 먼저, 없으면 상대 편에서 가장 가까운 적 (포탈은 마지막)
	characterCtrl findTarget()
	{
		_targets.RemoveAll(t => t == null || t.isDie());
		if(_targets.Count > 0)
		{
			return _targets[0];
		}

		List<GameObject> pool = isPlayerSide() ? gameMgr.instance.monsterPool : gameMgr.instance.playerPool;
		characterCtrl nearest = null;
		float nearestDistance = 0;
		for(int i = 0; i < pool.Count; i++)
		{
			if(pool[i] == null)
			{
				continue;
			}

			characterCtrl other = pool[i].GetComponent<characterCtrl>();
			if(other == null || other.isDie() || other.isPlayerSide() == isPlayerSide())
			{
				continue;
			}

			float distance = Mathf.Abs(other.transform.position.x - transform.position.x);
			if(other.isPotal())
			{
				distance += float.MaxValue / 2;
			}
			if(nearest == null || distance < nearestDistance)
			{
				nearest = other;
				nearestDistance = distance;
			}
		}

		return nearest;
	}

	/// <summary>An opposing unit entered its range (enemyCtrl): it becomes a target.</summary>
	public void addTarget(GameObject target)
	{
		characterCtrl other = target.GetComponent<characterCtrl>();
		if(other != null && other != this && !_targets.Contains(other))
		{
			_targets.Add(other);
		}
	}

	// 회피 : _evasion 퍼센트 확률로 피한다
	void underAttack(numUnitAlphabet hit)
	{
		if(Random.Range(0f, 100f) < _evasion)
		{
			return;
		}
		takeDamage(hit);
	}

	/// <summary>
	/// Loses the hit's worth of hp (never below zero) and shows it on the hp bar. At zero it dies
	/// on its next frame, so the pools gameMgr is walking do not change under it.
	/// </summary>
	public void takeDamage(numUnitAlphabet hit)
	{
		if(isDie() || hit == null)
		{
			return;
		}

		_hp = _hp - hit;
		updateHpSlider();
	}

	/// <summary>The tap attack: takes the damage dealt.</summary>
	public void userClieckUnderAttack(numUnitAlphabet damage)
	{
		takeDamage(damage);
	}

	/// <summary>The enemy portal's area hit: damagePer times the portal's damage.</summary>
	public void gargoyleUnderAttack(float damagePer, characterCtrl attacker)
	{
		if(attacker == null)
		{
			return;
		}
		takeDamage(attacker._damage * damagePer);
	}

	/// <summary>The enemy portal plays its attack animation.</summary>
	public void enemyPotalStartSkill()
	{
		_aniMgr.playAni("skill", false);
	}

	/// <summary>
	/// Leaves the field and tells gameMgr: a fellow counts down (fellowDieCount), a saint saves its
	/// hp of 0 and takes its buff away, the stage's last boss down clears the stage
	/// (nextStageClear), the hero brings up the revive popup. Nothing is told while the stage is
	/// changing (gameMgr's stageClear*AllDie).
	/// </summary>
	void die()
	{
		_die = true;
		stopSpeech();
		endBuff();
		_aniMgr.playAni("die", false);

		gameMgr mgr = gameMgr.instance;
		if(mgr != null)
		{
			bool saint = GetComponent<bossExtend>() != null;
			if(saint && _cType == ECHARACTERTYPE.fellow && !mgr.isStageClear)
			{
				mgr.saintHpSave();
			}

			mgr.playerPool.Remove(gameObject);
			mgr.monsterPool.Remove(gameObject);

			switch(_cType)
			{
			case ECHARACTERTYPE.player:
				if(!mgr.isStageClear && mgr.playerCharacterObj == GetComponent<playerCtrl>())
				{
					mgr.playerRevivePopupView(true);
				}
				break;
			case ECHARACTERTYPE.fellow:
				if(saint)
				{
					if(!mgr.isStageClear)
					{
						mgr.setSaintBuff(string.Empty);
					}
				}
				else
				{
					mgr.fellowDieCount();
				}
				break;
			case ECHARACTERTYPE.boss:
				if(!mgr.isStageClear && !mgr.isGameOver && !mgr.isDungeon && stageBossAllDie(mgr))
				{
					mgr.nextStageClear();
				}
				break;
			}

			if(followCam.instance != null && isPlayerSide())
			{
				followCam.instance.cameraTargetChange(gameObject);
			}
		}

		Destroy(gameObject);
	}

	// 스테이지 보스가 모두 나왔고 모두 쓰러졌는가
	bool stageBossAllDie(gameMgr mgr)
	{
		string path = string.Format("stageDataArray/stageDataArray/{0}/bossList", mgr.getCurrentStageStep());
		JSONNode bossList = CDTables.instance.GetData(path);
		if(bossList != null && mgr.monsterZenCount < bossList.Count)
		{
			return false;
		}

		for(int i = 0; i < mgr.monsterPool.Count; i++)
		{
			if(mgr.monsterPool[i] == null)
			{
				continue;
			}
			characterCtrl other = mgr.monsterPool[i].GetComponent<characterCtrl>();
			if(other != null && other._cType == ECHARACTERTYPE.boss && !other.isDie())
			{
				return false;
			}
		}

		return true;
	}

	/// <summary>
	/// Its speech bubbles: every speechBubbleZenTime game seconds, with speechBubbleRate per cent,
	/// a line of speechBubble (playerText on the player side, enemyText on the other) shows on
	/// its "speech" child for speechBubbleTime seconds.
	/// </summary>
	public void startSpeech()
	{
		_speech = true;
		StopCoroutine("speechLoop");
		StartCoroutine("speechLoop");
	}

	public void stopSpeech()
	{
		_speech = false;
		StopCoroutine("speechLoop");
		if(_speechObj != null)
		{
			_speechObj.SetActive(false);
		}
	}

	IEnumerator speechLoop()
	{
		while(true)
		{
			yield return new WaitForSeconds(globalGameData.speechBubbleZenTime / gameMgr.instance.gameSpeed);

			if(isDie() || Random.Range(0, 100) >= globalGameData.speechBubbleRate)
			{
				continue;
			}

			string key = isPlayerSide() ? "speechBubble/playerText" : "speechBubble/enemyText";
			JSONArray texts = CDTables.instance.GetData(key).AsArray;
			Transform speech = transform.FindChild("speech");
			if(texts.Count == 0 || speech == null)
			{
				continue;
			}

			_speechObj = speech.gameObject;
			UILabel label = speech.GetComponentInChildren<UILabel>(true);
			if(label == null)
			{
				label = speech.GetComponent<UILabel>();
			}
			if(label != null)
			{
				label.text = gameMgr.instance.getSpeechBubbleString(isPlayerSide());
			}
			_speechObj.SetActive(true);

			yield return new WaitForSeconds(globalGameData.speechBubbleTime / gameMgr.instance.gameSpeed);

			_speechObj.SetActive(false);
		}
	}

	/// <summary>
	/// A saint buff: its effect shows at effectPos and the stat it names is scaled by multiplier
	/// (1 + bonus): damage (animal, hsiYuChi), attack speed (religiousBody), skill damage
	/// (indie); drifting's hp gameMgr scales itself. endBuff takes it away.
	/// </summary>
	public void startBuff(gameMgr.ESAINTBUFF type, Vector3 effectPos, float multiplier)
	{
		_buff = type;
		_buffMultiplier = multiplier;

		GameObject uiEffect = resourceLoadMgr.instance.uiEffect;
		if(_buffEffect == null && uiEffect != null)
		{
			_buffEffect = Instantiate(uiEffect, effectPos, Quaternion.identity);
			_buffEffect.name = "buffEffect";
			_buffEffect.transform.parent = transform;
			_buffEffect.GetComponent<Spine.Unity.SkeletonAnimation>().state.SetAnimation(0, "buff", true);
		}
	}

	public void endBuff()
	{
		_buff = gameMgr.ESAINTBUFF.none;
		_buffMultiplier = 1f;
		if(_buffEffect != null)
		{
			Destroy(_buffEffect);
			_buffEffect = null;
		}
	}
}
