/*
 * Spawns the characters of a battle from JSON tables and prefabs, applies the saint buff to the
 * player side, and controls game speed and auto play. Spawned objects go into two shared lists:
 * playerPool for the player side and monsterPool for enemies. The buff and speed code later walks
 * these lists and skips destroyed entries. Timed spawning runs in coroutines whose waits are
 * divided by gameSpeed, so a higher speed shortens the real intervals. The speed and auto methods
 * write remaining times into CDTables.rootJson before restarting their coroutines by name, and
 * setSaintBuff reads and changes instances already in playerPool.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DMSimpleJSON;

public partial class gameMgr : MonoBehaviour
{
	/// <summary>
	/// Reads the equipped saint name from the user player table, finds its prefab row in
	/// cartoonSaintDungeon, spawns it as a fellow and sizes its HP from the player's total HP. On a
	/// resummon it keeps the saved HP instead. A missing table, row or prefab ends the method
	/// without spawning anything.
	/// </summary>
	public void createFellowSaint(Vector3 position, bool firstSummon, int remainTime = 0)
	{
		string dataFileName = "/DB/tables/user/player";
		// Substring(4) drops the leading "/DB/", so GetData receives a key starting at "tables/".
		JSONNode saintUserState = CDTables.instance.GetData(dataFileName.Substring(4));
		DMSimpleJSON.JSONNode saintEquip = saintUserState["saintEquip"];
		string name = saintEquip.Value;
		DMSimpleJSON.JSONNode nowSaintHp = saintUserState["saintHp"];
		if (!firstSummon)
		{
			// On a resummon, a saved HP of "0" or a single space stops the spawn and clears the
			// buff. The empty name falls into the none case of setSaintBuff.
			if (nowSaintHp.Value.Equals("0") || nowSaintHp.Value.Equals(" "))
			{
				setSaintBuff(string.Empty);
				return;
			}
		}
		dataFileName = "/DB/tables/user/cartoonSaintDungeon";
		JSONNode cardData = CDTables.instance.GetData(dataFileName.Substring(4));

		if( cardData == null )
		{
			return ;
		}

		JSONNode singnedSaintData = cardData[name];
		if( singnedSaintData == null )
		{
			return ;
		} 
		string prefabName = singnedSaintData["prefab"].Value;

		GameObject prefab = resourceLoadMgr.instance.getPrefab(prefabName);
		if (prefab == null)
		{
			return;
		}

		// Only the height comes from player point 1; x and z keep the caller's values.
		position.y = playerPoints[1].position.y;
		// The instance is created at the origin, then parented, scaled and named, and only then
		// moved to the adjusted position.
		GameObject newInstance = Instantiate(prefab, Vector3.zero, Quaternion.identity);
		newInstance.transform.parent = GameObject.Find("game Root").transform;
		newInstance.transform.localScale = getCharacterSize(prefabName);
		newInstance.name = prefabName;

		newInstance.transform.position = position;

		// Adding the saint to playerPool before setSaintBuff runs lets the saint itself receive
		// the buff set below.
		playerPool.Add(newInstance);

		characterCtrl ctrl = newInstance.GetComponent<characterCtrl>();
		ctrl.characterType(characterCtrl.ECHARACTERTYPE.fellow, 0);
		ctrl.oderSort(0);
		ctrl._aniMgr._skeletonAni.timeScale = gameSpeed;
		//설치된 성물코드 가져옴
		string fellowDataFile = "/DB/baseStateFellowList/arrayFellow";
		JSONNode fellowData = CDTables.instance.GetData(fellowDataFile.Substring(4));
		JSONNode fellowInfoData = fellowData[prefabName];
		long saintHpLevelValue = singnedSaintData["statHp"].AsLong;//체력레벨적용되는수치


		numUnitAlphabet tatalHp = new numUnitAlphabet();

		// The HP multiplier is one plus (base + growth × stat level) / 10000, with the sum done in
		// long before the float division. For example, base 500, growth 100 and level 5 give (500
		// + 500) / 10000 + 1 = 1.1, so the saint gets 110% of the player's total HP.
		float hpPer = 0;
		//몬스터 기본체력
		long fellowBaseHp = fellowInfoData["hp"].AsLong;
		//몬스터성장치력
		long fellowLevelHp = fellowInfoData["hpValue"].AsLong;
		//몬스터성장체력

		hpPer = (fellowBaseHp + (fellowLevelHp * saintHpLevelValue)) / 10000f + 1;

		// The player's total HP passes through its string form into a new numUnitAlphabet before
		// it is multiplied.
		numUnitAlphabet saintHp = new numUnitAlphabet(playerCharacterTotalHp.getNumToString()) * hpPer;

		// _hp and _totalHp each get their own numUnitAlphabet, built from the same string.
		ctrl._hp = new numUnitAlphabet(saintHp.getNumToString());
		ctrl._totalHp = new numUnitAlphabet(saintHp.getNumToString());

		if (!firstSummon)
		{
			// A resummon replaces the current HP with the saved value, while the maximum stays at
			// the freshly computed total.
			ctrl._hp = new numUnitAlphabet(nowSaintHp.Value);
		}

		soundMgr.instance.PlaySound("suhosin_in", globalGameData.soundVolume);
		saintHpSave();

		setSaintBuff(name);

		// A positive remainTime gives the saint a summon timer through its bossExtend component.
		// The total is the global summon time plus relicManager's summonSecAdd.
		if (remainTime > 0)
		{
			bossExtend boss = newInstance.GetComponent<bossExtend>();
			boss.summonSet(remainTime, globalGameData.summonTime + relicManager.instance.summonSecAdd);
		}
	}

	/// <summary>
	/// Maps the enum to its dungeon name and hands it to the string overload. Any value outside the
	/// five listed cases gives an empty name, which clears the buff.
	/// </summary>
	public void setSaintBuff(ESAINTBUFF type)
	{
		string name = string.Empty;
		switch (type)
		{
			case ESAINTBUFF.animal:
				name = "animalDungeon";
				break;
			case ESAINTBUFF.religiousBody:
				name = "religiousBodyDungeon";
				break;
			case ESAINTBUFF.indie:
				name = "indieDungeon";
				break;
			case ESAINTBUFF.drifting:
				name = "driftingDungeon";
				break;
			case ESAINTBUFF.hsiYuChi:
				name = "hsiYuChiDungeon";
				break;
		}
		setSaintBuff(name);
	}

	/// <summary>
	/// Sets _saintBuff from a dungeon name and reads the buff's base value from the fellow buff
	/// table. It adds a team bonus for fellows with a matching attribute, then starts or ends the
	/// buff on each eligible character in playerPool and updates the buff label.
	/// </summary>
	public void setSaintBuff(string name)
	{
		string fellowDataFile = "/DB/baseStateFellowList";
		JSONNode fellowList = CDTables.instance.GetData(fellowDataFile.Substring(4));
		
		string saintPrefix = string.Empty;
		characterCtrl.EATTRIBUTETYPE buffType = characterCtrl.EATTRIBUTETYPE.none;
		// Each counted fellow whose attribute matches the buff adds this amount to the multiplier.
		float sameFellowBonusValue = 0.1f;
		float teamBonusValue = 0;
		// Starts at 1 and is replaced by the relic percentage of the chosen buff; the default case
		// resets it to 1.
		float relicAdd = 1;

		string charItemName = string.Empty;

		switch (name)
		{
			case "animalDungeon":
				_saintBuff = ESAINTBUFF.animal;
				saintPrefix = "saintAnimal";
				buffType = characterCtrl.EATTRIBUTETYPE.stun;
				relicAdd = relicManager.instance.saintStunBuffAddPer;
				charItemName = "damageUp";
				break;
			case "religiousBodyDungeon":
				_saintBuff = ESAINTBUFF.religiousBody;
				saintPrefix = "saintReligiousBody";
				buffType = characterCtrl.EATTRIBUTETYPE.poison;
				relicAdd = relicManager.instance.saintPoisonBuffAddPer;
				charItemName = "speedUp";
				break;
			case "indieDungeon":
				_saintBuff = ESAINTBUFF.indie;
				saintPrefix = "saintIndie";
				buffType = characterCtrl.EATTRIBUTETYPE.fire;
				relicAdd = relicManager.instance.saintFireBuffAddPer;
				charItemName = "skillDamageUp";
				break;
			case "driftingDungeon":
				_saintBuff = ESAINTBUFF.drifting;
				saintPrefix = "saintDrifting";
				buffType = characterCtrl.EATTRIBUTETYPE.ice;
				relicAdd = relicManager.instance.saintIceBuffAddPer;
				charItemName = "hpUp";
				break;
			case "hsiYuChiDungeon":
				_saintBuff = ESAINTBUFF.hsiYuChi;
				// The hsiYuChi buff reads its value from the saintAnimal row and counts fire
				// fellows for the team bonus.
				saintPrefix = "saintAnimal";
				buffType = characterCtrl.EATTRIBUTETYPE.fire;
				relicAdd = relicManager.instance.saintFireBuffAddPer;
				charItemName = "damageUp";
				break;
			default:
				_saintBuff = ESAINTBUFF.none;
				relicAdd = 1;
				break;
		}

		float saintValueTemp = 0;
		// Only the named buffs set a prefix, so for none the value stays 0 and the table is not
		// read.
		if (saintPrefix.Length > 1)
		{
			JSONNode saintValueData = fellowList["fellowBufEffect"][saintPrefix];
			// The table value is divided by 100, so a stored 20 becomes 0.2.
			saintValueTemp = saintValueData["value"].AsFloat / 100;
		}

		// First pass counts the team bonus. It skips null entries and objects with bossExtend, and
		// counts only objects that carry bossCtrl. For the none case the value is 0, so whatever
		// is counted has no effect on the result.
		for (int i = 0; i < playerPool.Count; i++)
		{
			if (playerPool[i] == null)
			{
				continue;
			}

			bossExtend be = playerPool[i].GetComponent<bossExtend>();

			if (be)//리자렉션 부활 우선
			{
				continue;
			}

			bossCtrl bc = playerPool[i].GetComponent<bossCtrl>();

			if (bc)
			{
				characterCtrl pc = playerPool[i].GetComponent<characterCtrl>();

				if (buffType == pc._attribute)
				{
					teamBonusValue += sameFellowBonusValue;
				}
			}
		}

		//버프중립 비활성화
		buffLabel.gameObject.SetActive(!(_saintBuff == ESAINTBUFF.none));

		//버프가 있을경우 버프값 계산
		float _finalStatValue = saintValueTemp * (relicAdd + teamBonusValue);
		//캐릭터 성물 버프 적용
		for (int i = 0; i < playerPool.Count; i++)
		{
			if (playerPool[i] == null)
			{
				continue;
			}
			// Second pass applies the buff, skipping null entries, objects with bossExtend and
			// objects with potalCtrl.
			bossExtend be = playerPool[i].GetComponent<bossExtend>();

			if (be)//리자렉션 부활 우선
			{
				continue;
			}

			potalCtrl ptc = playerPool[i].GetComponent<potalCtrl>();

			if (ptc)
			{
				continue;
			}

			characterCtrl pc = playerPool[i].GetComponent<characterCtrl>();

			if (_saintBuff == ESAINTBUFF.none)
			{
				// With no buff, each remaining character's buff is ended and the HP change below
				// is skipped.
				pc.endBuff();
				continue;
			}

			// A character already raised by the drifting buff is not raised again.
			bool drifting = pc._buff == ESAINTBUFF.drifting;
			// startBuff receives 1 + final value as a factor. Example: value 0.2, relicAdd 1 and
			// two matching fellows (team bonus 0.2) give 0.2 × 1.2 = 0.24, which is a factor of
			// 1.24.
			pc.startBuff(_saintBuff, pc._shadowEffectTransform.position, _finalStatValue + 1);
			
			// The label text is the same on every iteration, for example "24%" after the item
			// name. It is only rewritten when at least one character is buffed.
			buffLabel.text = string.Format("{0} {1:0.##}%", stringMgr.instance.getJsonToStringData(charItemName), _finalStatValue * 100);

			// Both current and maximum HP are scaled by the same factor, so 1000/1000 at 1.24
			// becomes 1240/1240.
			if (_saintBuff == ESAINTBUFF.drifting && !drifting)
			{
				pc._hp = pc._hp * (_finalStatValue + 1);
				pc._totalHp = pc._totalHp * (_finalStatValue + 1);
			}
		}
	}

	/// <summary>
	/// Spawns the equipped saint at player point 2 as a fellow with zero deadly and evasion, adds
	/// it to playerPool, and passes null to the follow camera's cameraTargetChange.
	/// </summary>
	public void createMySaintLeage()
	{
		string charaPrefab = getSaintEquipToPrefab();

		//UI용 보유성물추가 캐릭터는 계산 안함...
		int viewPoint = 2;

		GameObject prefab = resourceLoadMgr.instance.getPrefab(charaPrefab);

		if (prefab == null)
		{
			return;
		}

		GameObject newInstance = Instantiate(prefab, playerPoints[viewPoint].position, Quaternion.identity);
		newInstance.transform.parent = GameObject.Find("game Root").transform;
		newInstance.transform.localScale = getCharacterSize(prefab.name);
		newInstance.name = prefab.name;

		characterCtrl ctrl = newInstance.GetComponent<characterCtrl>();

		ctrl.oderSort(viewPoint);
		ctrl.characterType(characterCtrl.ECHARACTERTYPE.fellow, viewPoint);
		ctrl._aniMgr._skeletonAni.timeScale = this.gameSpeed;

		ctrl._deadly = 0;
		ctrl._evasion = 0;

		playerPool.Add(newInstance);

		followCam.instance.cameraTargetChange(null);
	}

	/// <summary>
	/// Spawns the enemy saint boss at enemy point 2 and adds it to monsterPool. Its prefab is
	/// chosen by the "saint" field, and unknown names fall back to boss1000 with animalDungeon, so
	/// the stat lookup uses a matching row.
	/// </summary>
	public void createEnemySaintLeage(JSONNode saintTagetStatNode)
	{
		string prefabName = string.Empty;

		string saintDungeonName = saintTagetStatNode["saint"].Value;

		switch (saintTagetStatNode["saint"].Value)
		{
			case "animalDungeon":
				prefabName = "boss1000";
				break;
			case "religiousBodyDungeon":
				prefabName = "boss1001";
				break;
			case "indieDungeon":
				prefabName = "boss1002";
				break;
			case "driftingDungeon":
				prefabName = "boss1003";
				break;
			case "hsiYuChiDungeon":
				prefabName = "boss1004";
				break;
			default:
				prefabName = "boss1000";
				saintDungeonName = "animalDungeon";
				break;
		}

		//UI용 보유성물추가 캐릭터는 계산 안함...
		int viewPoint = 2;

		GameObject prefab = resourceLoadMgr.instance.getPrefab(prefabName);

		if (prefab == null)
		{
			return;
		}

		GameObject newInstance = Instantiate(prefab, enemyPoints[viewPoint].position, Quaternion.identity);
		newInstance.transform.parent = GameObject.Find("game Root").transform;
		newInstance.transform.localScale = getCharacterSize(prefab.name);
		newInstance.name = prefab.name;

		characterCtrl ctrl = newInstance.GetComponent<characterCtrl>();

		ctrl.oderSort(viewPoint);

		ctrl._aniMgr._skeletonAni.timeScale = gameSpeed;

		JSONNode damageNode = saintTagetStatNode["cartoonSaintDungeon"][saintDungeonName];

		if (damageNode != null)
		{
			// This key has no leading "/DB/", the same form the other methods get through
			// Substring.
			string fellowDataFile = "baseStateFellowList/arrayFellow";
			JSONNode dataNode = CDTables.instance.GetData(fellowDataFile);

			ctrl._attackSpeed = dataNode[prefabName]["attackSpeed"].AsFloat;
			ctrl._skillChance = dataNode[prefabName]["skillChance"].AsFloat;
			ctrl._skillCoolTime = dataNode[prefabName]["skillCoolTime"].AsFloat;
			ctrl._moveSpeed = dataNode[prefabName]["moveSpeed"].AsFloat;
			ctrl._attackRange = dataNode[prefabName]["attackRange"].AsFloat;
			ctrl._grade = dataNode[prefabName]["grade"].AsInt;

			string dBHpString;
			string dBDamageString;
			float dBCritical;
			float dBSkillChance;
			// The HP, damage, critical and skill values are applied only when getSaintStat returns
			// true. Otherwise the boss keeps the fellow-table values and the prefab's own HP and
			// damage.
			if (characterStateDataMgr.instance.getSaintStat(prefabName, false, damageNode, out dBHpString, out dBDamageString, out dBCritical, out dBSkillChance))
			{
				numUnitAlphabet attackInfo = new numUnitAlphabet();

				attackInfo.setStringToNum(dBHpString);
				ctrl._hp = attackInfo;
				ctrl._totalHp = attackInfo;

				attackInfo = new numUnitAlphabet();
				attackInfo.setStringToNum(dBDamageString);
				ctrl._damage = attackInfo;
				ctrl._critical = dBCritical;
				ctrl._skillChance = dBSkillChance;
				ctrl._deadly = 0;
				ctrl._evasion = 0;
			}
		}

		monsterPool.Add(newInstance);
	}

	/// <summary>
	/// Spawns a saint boss at enemy point 5, but only when the dungeon's saved currentHp is
	/// non-zero. When saintState is null, the boss keeps its prefab stats and the saved HP is not
	/// applied.
	/// </summary>
	public void createSaintBoss(string prefabName, string dungeonName, JSONNode saintState)
	{
		// The dungeon name is appended to the path, so GetData receives that dungeon's row
		// directly.
		string dataFileName = "/DB/tables/user/cartoonSaintDungeon/" + dungeonName;
		JSONNode cardData = CDTables.instance.GetData(dataFileName.Substring(4));

		if (cardData != null)
		{
			numUnitAlphabet remainHpBonus = new numUnitAlphabet(cardData["currentHp"].Value);

			if (remainHpBonus.IsZero())
				return;

			int pos = 5;

			GameObject prefab = resourceLoadMgr.instance.getPrefab(prefabName);

			if (prefab == null)
			{
				return;
			}

			GameObject newInstance = Instantiate(prefab, enemyPoints[pos].position, Quaternion.identity);
			newInstance.transform.parent = GameObject.Find("game Root").transform;

			//원래 사이즈 사용시 실행
			newInstance.transform.localScale = getCharacterSize_Saint(prefab.name);
			newInstance.name = prefab.name;

			characterCtrl ctrl = newInstance.GetComponent<characterCtrl>();
			ctrl.oderSort(pos);
			ctrl._aniMgr._skeletonAni.timeScale = gameSpeed;

			if (saintState != null)
			{
				ctrl.setCharState(saintState);
				// Set after setCharState so the saved remaining HP overrides whatever HP the state
				// node gives.
				ctrl._hp = remainHpBonus;
			}
            
            monsterPool.Add(newInstance);
		}
	}

	/// <summary>
	/// Spawns one stage's saint in a package dungeon from the per-stage state array. A stage index
	/// past the end of the array, or a stage whose hp is "0", spawns nothing.
	/// </summary>
	public void createPackageDungeonSaint(int currentStage, string saintName, string dungeonName, JSONArray saintStateArray)
	{
		if (saintStateArray.Count <= currentStage)
			return;

		if (saintStateArray[currentStage]["hp"].Value.Equals("0"))//체력 0부활 없음.
			return;

		// With int arguments Random.Range excludes the maximum, so positions run from 1 to
		// Length-1 and point 0 is never chosen.
		int pos = UnityEngine.Random.Range(1,enemyPoints.Length);

		GameObject prefab = resourceLoadMgr.instance.getPrefab(saintName);

		if (prefab == null)
		{
			return;
		}

		string dataFileName = "/DB/tables/user/cartoonSaintDungeon";
		DMSimpleJSON.JSONNode cardData = CDTables.instance.GetData(dataFileName.Substring(4));

		if (cardData == null)
			return;

		// The dungeon row is only checked for presence; its values are not read here.
		JSONNode stateData = cardData[dungeonName];
		if(stateData == null)
			return;

		GameObject newInstance = Instantiate(prefab, enemyPoints[pos].position, Quaternion.identity);
		newInstance.transform.parent = GameObject.Find("game Root").transform;
		newInstance.transform.localScale = getCharacterSize(prefab.name);
		newInstance.name = prefab.name;

		characterCtrl ctrl = newInstance.GetComponent<characterCtrl>();

		ctrl.oderSort(pos);

		ctrl._aniMgr._skeletonAni.timeScale = gameSpeed;

		if (saintStateArray != null)
		{
			ctrl.setCharState(saintStateArray[currentStage]);
		}

		// A positive summonTimeSec starts a summon timer that uses this value as both the
		// remaining and the total time.
		int summonTime = saintStateArray[currentStage]["summonTimeSec"].AsInt;

		if(summonTime>0)
		{
			bossExtend be = newInstance.GetComponent<bossExtend>();
			be.summonSet(summonTime,summonTime);
		}

		monsterPool.Add(newInstance);
	}

	/// <summary>
	/// Restarts the boss and enemy spawn coroutines for a stage. Stopping the stored handles first
	/// keeps only one of each running. Each state node is taken from index dungeonStage of its
	/// array, and a null array leaves that state null.
	/// </summary>
	public void createBossEnemy(JSONNode stageInfo, JSONArray monstList, JSONArray enemyList, JSONArray bossStateArray = null, JSONArray enemyStateArray = null, int dungeonStage = 0)
	{
		float bossZenTime = stageInfo["bossZenTime"].AsFloat;
		float enemyZenTime = stageInfo["enemyZenTime"].AsFloat;
		int enemyZenTimeAmount = stageInfo["enemyZenAmount"].AsInt;
		// monsterZenCount is the next monstList index that CreateBossMonster reads, so it must be
		// reset before the coroutine starts.
		monsterZenCount = 0;

		if (_createBossMonsterCoroutine != null)
		{
			StopCoroutine(_createBossMonsterCoroutine);
		}
		JSONNode bossState = null;
		if (bossStateArray != null)
		{
			bossState = bossStateArray[dungeonStage];
		}
		_createBossMonsterCoroutine = StartCoroutine(CreateBossMonster(bossZenTime, monstList, bossState));

		if (_createEnemyMonsterCoroutine != null)
		{
			StopCoroutine(_createEnemyMonsterCoroutine);
		}
		// The same variable is reused to carry the enemy state.
		bossState = null;
		if (enemyStateArray != null)
		{
			bossState = enemyStateArray[dungeonStage];
		}
		_createEnemyMonsterCoroutine = StartCoroutine(CreateEnemyMonster(enemyList, enemyZenTime, enemyZenTimeAmount, bossState));
	}

	/// <summary>
	/// Spawns the bosses in monstList order, one per interval, waiting before each spawn including
	/// the first. It ends after the last entry or on game over or stage clear, and clears its own
	/// handle.
	/// </summary>
	IEnumerator CreateBossMonster(float zenTime, JSONArray monstList, JSONNode bossState = null)
	{
		while (true)
		{
			// The real wait shrinks with speed: a zenTime of 10 at speed 2 waits 5 seconds.
			// gameSpeed is read on each loop, so a speed change affects the next wait.
			yield return new WaitForSeconds(zenTime / gameSpeed);

			if (isGameOver || isStageClear)
			{
				_createBossMonsterCoroutine = null;
				yield break;
			}

			// While paused, it waits another half second and retries without consuming an entry.
			if (isGamePause)
			{
				yield return new WaitForSeconds(0.5f);
				continue;
			}

			int pos = UnityEngine.Random.Range(1,enemyPoints.Length);

			GameObject prefab = resourceLoadMgr.instance.getPrefab(monstList[monsterZenCount].Value);

			// A missing prefab is retried after half a second with the same index, because the
			// count only advances after a successful spawn.
			if (prefab == null)
			{
				yield return new WaitForSeconds(0.5f);
				continue;
			}

			GameObject newInstance = Instantiate(prefab, enemyPoints[pos].position, Quaternion.identity);
			newInstance.transform.parent = GameObject.Find("game Root").transform;
			newInstance.transform.localScale = getCharacterSize(prefab.name);
			newInstance.name = prefab.name;

			characterCtrl ctrl = newInstance.GetComponent<characterCtrl>();
			ctrl.characterType(characterCtrl.ECHARACTERTYPE.boss, pos);

			ctrl.oderSort(pos);

			ctrl._aniMgr._skeletonAni.timeScale = gameSpeed;

			if (bossState != null)
			{
				ctrl.setCharState(bossState);
			}

			monsterZenCount++;
			monsterPool.Add(newInstance);

			if (monsterZenCount >= monstList.Count)
			{
				_createBossMonsterCoroutine = null;
				yield break;
			}
		}
	}

	/// <summary>
	/// Spawns random enemies from enemyList until game over or stage clear. The first pass spawns a
	/// batch of enemyZenTimeAmount at once, and each later pass spawns one, with one interval
	/// waited after each pass.
	/// </summary>
	IEnumerator CreateEnemyMonster(JSONArray enemyList, float enemyZenTime, int enemyZenTimeAmount ,JSONNode enemyState = null)
	{
		bool fiastZen = true;

		// A configured amount of zero is raised to one for the first batch.
		if (enemyZenTimeAmount == 0)
			enemyZenTimeAmount = 1;
		
		while (true)
		{
			if (isGameOver || isStageClear)
			{
				yield break;
			}

			if (isGamePause)
			{
				yield return new WaitForSeconds(0.5f);
				continue;
			}
			
			// fiastZen is true only until the first batch has run.
			if (fiastZen)
			{
				for (int i = 0; i < enemyZenTimeAmount; i++)
				{
					int randomCharacter = UnityEngine.Random.Range(0, enemyList.Count);
					string prefabName = enemyList[randomCharacter].Value;
					int pos = UnityEngine.Random.Range(1,enemyPoints.Length);
					GameObject prefab = resourceLoadMgr.instance.getPrefab(prefabName);
					if (prefab == null)
					{
						yield return new WaitForSeconds(0.5f);
						continue;
					}
					GameObject newInstance = Instantiate(prefab, enemyPoints[pos].position, Quaternion.identity);
					newInstance.transform.parent = GameObject.Find("game Root").transform;
					newInstance.transform.localScale = getCharacterSize(prefab.name);
					newInstance.name = prefab.name;

					characterCtrl ctrl = newInstance.GetComponent<characterCtrl>();
					ctrl.oderSort(pos);

					ctrl._aniMgr._skeletonAni.timeScale = gameSpeed;

					if (enemyState != null)
					{
						ctrl.setCharState(enemyState);
					}
					monsterPool.Add(newInstance);
				}
				fiastZen = false;

				yield return new WaitForSeconds(enemyZenTime / gameSpeed);
			}
			else
			{
				int randomCharacter = UnityEngine.Random.Range(0, enemyList.Count);
				int pos = UnityEngine.Random.Range(1,enemyPoints.Length);

				string prefabName = enemyList[randomCharacter].Value;

				GameObject prefab = resourceLoadMgr.instance.getPrefab(prefabName);

				// A missing prefab is retried after half a second with a new random choice.
				if (prefab == null)
				{
					yield return new WaitForSeconds(0.5f);
					continue;
				}

				GameObject newInstance = Instantiate(prefab, enemyPoints[pos].position, Quaternion.identity);
				newInstance.transform.parent = GameObject.Find("game Root").transform;
				newInstance.transform.localScale = getCharacterSize(prefab.name);
				newInstance.name = prefab.name;

				characterCtrl ctrl = newInstance.GetComponent<characterCtrl>();
				ctrl.oderSort(pos);

				ctrl._aniMgr._skeletonAni.timeScale = gameSpeed;

				if (enemyState != null)
				{
					ctrl.setCharState(enemyState);
				}
				monsterPool.Add(newInstance);

				yield return new WaitForSeconds(enemyZenTime / gameSpeed);
			}		
		}
	}

	/// <summary>
	/// Resets fellowZenCount, then spawns each fellowList entry with combat above 0 at a random
	/// player point from 1 to Length-1, counting each spawn.
	/// </summary>
	public void createFellow()
	{
		//보스전 몹리젠
		fellowZenCount = 0;

		for (int i = 0; i < fellowList.Count; i++)
		{
			JSONNode fellow = fellowList[i];

			if (fellow["combat"].AsInt > 0)
			{
				string zenName = fellow["prefab"].Value;

				int pos = UnityEngine.Random.Range(1,playerPoints.Length);

				GameObject prefab = resourceLoadMgr.instance.getPrefab(zenName);
				if (prefab == null)
				{
					continue;
				}
				GameObject newInstance = Instantiate(prefab, playerPoints[pos].position, Quaternion.identity);
				newInstance.transform.parent = GameObject.Find("game Root").transform;
				newInstance.transform.localScale = getCharacterSize(zenName);
				newInstance.name = zenName;

				characterCtrl ctrl = newInstance.GetComponent<characterCtrl>();

				ctrl.characterType(characterCtrl.ECHARACTERTYPE.fellow, pos);
				ctrl.oderSort(pos);

				ctrl._aniMgr._skeletonAni.timeScale = gameSpeed;

				playerPool.Add(newInstance);

				fellowZenCount++;
			}
		}
	}

	/// <summary>
	/// Spawns the fellowList entries with grade 3 or higher, ignoring combat. It adds to
	/// fellowZenCount without resetting it first.
	/// </summary>
	public void createFellow_Saint()
	{
		for (int i = 0; i < fellowList.Count; i++)
		{
			JSONNode fellow = fellowList[i];
			//전설이하 제거 한정판1이 필요한 상황 1~3번들 appendanceCount 1~5
			string zenName = fellow["prefab"].Value;
			//전설이 아래 전투불가
			if (fellow["grade"].AsInt < 3)
				continue;

			int pos = UnityEngine.Random.Range(1, playerPoints.Length);

			GameObject prefab = resourceLoadMgr.instance.getPrefab(zenName);
			if (prefab == null)
			{
				continue;
			}
			GameObject newInstance = Instantiate(prefab, playerPoints[pos].position, Quaternion.identity);
			newInstance.transform.parent = GameObject.Find("game Root").transform;
			newInstance.transform.localScale = getCharacterSize(zenName);
			newInstance.name = zenName;

			characterCtrl ctrl = newInstance.GetComponent<characterCtrl>();

			ctrl.characterType(characterCtrl.ECHARACTERTYPE.fellow, pos);
			ctrl.oderSort(pos);

			ctrl._aniMgr._skeletonAni.timeScale = gameSpeed;

			playerPool.Add(newInstance);

			fellowZenCount++;
		}
	}

	
	/// <summary>
	/// Refills fellows on a timer. After each interval, while fellowZenCount is below
	/// fellowMaxCombat, it finds the first combat fellow whose prefab name matches no instance in
	/// playerPool and spawns it. The exit checks run only at the top of each loop, before the wait.
	/// </summary>
	IEnumerator CreateReZenFellow()
	{
		bool find = false;

		while (true)
		{
			if (isGameOver || isStageClear)
			{
				yield break;
			}

			if (!dungeonManager.instance._isPackageDungeon && isDungeon)
			{
                yield break;
			}

			yield return new WaitForSeconds(fellowZenTime / gameSpeed);

			if (isGamePause)
				continue;

			if (fellowZenCount < globalGameData.fellowMaxCombat)
			{
				//빨간 색상 폰트는 전투불가능
				for (int j = 0; j < fellowList.Count; j++)
				{
					find = false;
					JSONNode fellow = fellowList[j];

					if (fellow["combat"].AsInt > 0)
					{
						string zenName = fellow["prefab"].Value;

						for (int i = 0; i < playerPool.Count; i++)
						{
							if (playerPool[i] == null)
							{
								continue;
							}
							// Matching works because the spawn methods name each instance after
							// its prefab.
							if (playerPool[i].name.Equals(zenName))
							{
								find = true;
								break;
							}
						}

						if (!find)
						{
							int pos = UnityEngine.Random.Range(1,playerPoints.Length);

							GameObject prefab = resourceLoadMgr.instance.getPrefab(zenName);
							if (prefab == null)
							{
								continue;
							}
							GameObject newInstance = Instantiate(prefab, playerPoints[pos].position, Quaternion.identity);
							newInstance.transform.parent = GameObject.Find("game Root").transform;
							newInstance.transform.localScale = getCharacterSize(zenName);
							newInstance.name = zenName;

							characterCtrl ctrl = newInstance.GetComponent<characterCtrl>();
							ctrl.characterType(characterCtrl.ECHARACTERTYPE.fellow, pos);
							ctrl.oderSort(pos);

							playerPool.Add(newInstance);
							fellowZenCount++;

							// Re-running setSaintBuff over the whole pool gives the new fellow the
							// current buff and recounts the team bonus.
							if (_saintBuff != ESAINTBUFF.none)
							{
								setSaintBuff(_saintBuff);
							}

							// The break ends the scan, so at most one fellow is spawned per
							// interval.
							break;
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Clears the speed delay and extends the stored speed time by sec, or by a fixed amount when
	/// sec is not positive. It then sets the boosted speed, pushes it to all characters and
	/// restarts speedGame.
	/// </summary>
	public void iapSpeedGameStart(int sec = 0)
	{
		CDTables.rootJson["tables"]["user"]["speedTimeDelay"].AsInt = 0;//지연시간 없애주기.

		int userTime = CDTables.rootJson["tables"]["user"]["speedTime"].AsInt;

		if(sec > 0)
		{
			userTime += sec;
		}
		else
		{
			userTime += 172800;
		}

		CDTables.rootJson["tables"]["user"]["speedTime"].AsInt = userTime;

		gameSpeed = globalGameData.gameSpeed;

		// StopCoroutine with a string stops coroutines that were started with the same string,
		// which matches how they are started in this file.
		this.StopCoroutine("speedGame");
		this.StopCoroutine("speedGameDelay");
		speedGameApply();
		this.StartCoroutine("speedGame");
	}

    /// <summary>
    /// Ends the speed-up: it zeroes the remaining time and delay, restores the original speed,
    /// shows zero time in white, stops both speed coroutines and pushes the speed to all
    /// characters.
    /// </summary>
    public void speedGameResetStart()
    {
        CDTables.rootJson["tables"]["user"]["speedTimeDelay"].AsInt = 0;//지연시간 없애주기.
        CDTables.rootJson["tables"]["user"]["speedTime"].AsInt = 0;
        gameSpeed = globalGameData.gameOriginSpeed;
        gameSpeedLabel.text = getStringTime2(0);
		gameSpeedLabel.color = Color.white;

        this.StopCoroutine("speedGame");
        this.StopCoroutine("speedGameDelay");
        speedGameApply();
    }

	/// <summary>
	/// With start, the speed time is refilled from playData only when the user's time is 0 or less.
	/// For example, 0 remaining with a playData value of 600 becomes 600, while 120 remaining is
	/// kept. Without start, the original speed is applied and speedGameDelay is started.
	/// </summary>
	public void speedGameStart(bool start = true, bool checkSpeedGame = false,bool beginUser = false)
	{
		if (start)
		{
			int rootTime = CDTables.rootJson["playData"]["time"]["speedTime"].AsInt;
			int userTime = CDTables.rootJson["tables"]["user"]["speedTime"].AsInt;

            if (userTime <= 0)
            {
                userTime += rootTime;
            }

			CDTables.rootJson["tables"]["user"]["speedTime"].AsInt = userTime;
			gameSpeed = globalGameData.gameSpeed;
			speedGameApply();

			this.StopCoroutine("speedGame");
			this.StartCoroutine("speedGame");
		}
		else
		{
			gameSpeed = globalGameData.gameOriginSpeed;
			speedGameApply();

			this.StartCoroutine("speedGameDelay");
		}
	}

	/// <summary>
	/// Copies gameSpeed into the skeleton timeScale of each non-null character in both pools.
	/// Spawned instances take the speed only when created, so this call is needed after every speed
	/// change.
	/// </summary>
	void speedGameApply()
	{
		for (int i = 0; i < playerPool.Count; i++)
		{
			if (playerPool[i] == null)
			{
				continue;
			}

			characterCtrl ctrl = playerPool[i].GetComponent<characterCtrl>();

			ctrl._aniMgr._skeletonAni.timeScale = gameSpeed;
		}

		for (int i = 0; i < monsterPool.Count; i++)
		{
			if (monsterPool[i] == null)
			{
				continue;
			}

			characterCtrl ctrl = monsterPool[i].GetComponent<characterCtrl>();

			ctrl._aniMgr._skeletonAni.timeScale = gameSpeed;
		}
	}

	/// <summary>
	/// Shows or hides both pairs of auto-skill label and sprite together.
	/// </summary>
	public void autoSkillView(bool on)
	{
		autoSkillLabel.gameObject.SetActive(on);
		autoSkillSprite.gameObject.SetActive(on);

		widthAutoSkillLabel.gameObject.SetActive(on);
		widthAutoSkillSprite.gameObject.SetActive(on);
	}

	/// <summary>
	/// Stores the flag and tints both pairs white when on and gray when off.
	/// </summary>
	public void autoSkillStart(bool on)
	{
		_autoSkillOn = on;

		if (on)
		{
			autoSkillLabel.color = Color.white;
			autoSkillSprite.color = Color.white;
			widthAutoSkillLabel.color = Color.white;
			widthAutoSkillSprite.color = Color.white;
		}
		else
		{
			autoSkillLabel.color = Color.gray;
			autoSkillSprite.color = Color.gray;
			widthAutoSkillLabel.color = Color.gray;
			widthAutoSkillSprite.color = Color.gray;
		}
	}

    /// <summary>
    /// With start, a positive sec sets the auto time directly. Otherwise the time is refilled only
    /// when it is 0 or less, from base + level × per-level value, so 300 + 10 × 6 = 360. Both
    /// coroutines are then restarted; without start they are stopped and autoGameDelay runs.
    /// </summary>
    public void autoGameStart(bool start, int sec = 0)
    {
        if (start)//빼기 지연시간 없다고 판단.
        {
            if(sec > 0)// Set 따로 처리 
            {
                CDTables.rootJson["tables"]["user"]["autoTime"].AsInt = sec;
            }
            else if(CDTables.rootJson["tables"]["user"]["autoTime"].AsInt <= 0)
            {                
                int totalAutoTime = CDTables.rootJson["playData"]["time"]["autoTime"].AsInt + CDTables.rootJson["tables"]["user"]["player"]["autoTimeLv"].AsInt * CDTables.rootJson["playData"]["time"]["autoTimeToTimeSec"].AsInt;        //오프라인 시간 계산 10 *  (5분 + (50 * 6초))
                CDTables.rootJson["tables"]["user"]["autoTime"].AsInt = totalAutoTime;
            }

            isAutoGame = true;
            this.StopCoroutine("clickSpeedStart");
            this.StartCoroutine("clickSpeedStart");

            this.StopCoroutine("autoGame");
            this.StartCoroutine("autoGame");
        }

		else
		{
			isAutoGame = false;
            this.StopCoroutine("clickSpeedStart");
            this.StopCoroutine("autoGame");
			this.StartCoroutine(autoGameDelay());
		}

		// This runs whenever sec is positive, in both the start and stop branches.
		if (sec > 0)
		{
			autoGameDelayInit();
		}
	}

	/// <summary>
	/// Simulates taps until stopped: each interval the player character attacks and fever is added.
	/// The click speed is read once when the coroutine starts, while gameSpeed is read on every
	/// wait.
	/// </summary>
	IEnumerator clickSpeedStart()
	{
		float clickSpeed = globalGameData.autoGameClickSpeed;

		while (true)
		{
			yield return new WaitForSeconds(clickSpeed / gameSpeed);

			if (playerCharacterObj != null)
			{
				playerCharacterObj.attack();
				feverValueAdd();
			}
		}
	}
}
