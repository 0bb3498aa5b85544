using UnityEngine;

public class playerCtrl : MonoBehaviour {

	public characterCtrl _characterCtrl;

	void Awake()
	{
		_characterCtrl = GetComponent<characterCtrl>();
	}

	/// <summary>The hero's tap attack (inputMgr, the auto game): gameMgr.attackAllMonster deals the
	/// damage, the hero swings.</summary>
	public void attack()
	{
		_characterCtrl._aniMgr.playAni("attack", false);
	}

	/// <summary>
	/// The hero's damage with the fever step's bonus: step 1 to 3 add one/two/threeStepAttackPer per
	/// cent, step 4 (a full gauge, fourStepValue) the costume fever bonus instead; the tap damage is a
	/// hundredth of it, as createPlayer sets it.
	/// </summary>
	public void damageUpdate()
	{
		float attackPer = 0f;
		switch(globalGameData.feverCurrentStep)
		{
		case 1:
			attackPer = globalGameData.oneStepAttackPer;
			break;
		case 2:
			attackPer = globalGameData.twoStepAttackPer;
			break;
		case 3:
		case 4:
			attackPer = globalGameData.threeStepAttackPer;
			if(globalGameData.feverValue >= globalGameData.fourStepValue)
			{
				attackPer = gameMgr.instance.getCostumFeverAddPer();
			}
			break;
		}

		_characterCtrl._damage = characterStateDataMgr.instance.getPlayerTotalDamageState() * (1f + attackPer / 100f);
		gameMgr.instance.playerDamage = _characterCtrl._damage * 0.01f;
		gameMgr.instance.updatePlayerStat();
	}

	/// <summary>The fever look of the step (0-4): its animation, and the "fever" effect on from step 1.</summary>
	public void setFeverAni(int step)
	{
		setFeverActive(step > 0);
		if(step > 0)
		{
			_characterCtrl._aniMgr.playAni(string.Format("fever{0}", step), false);
		}
	}

	public void setFeverActive(bool active)
	{
		Transform fever = transform.FindChild("fever");
		if(fever != null)
		{
			fever.gameObject.SetActive(active);
		}
	}

	/// <summary>Wears the costume of the index (skin "character_NN"); 0 is the default look, skin 1.</summary>
	public void playerCos(int cosIndex)
	{
		MadSpineAttachmentControl attach = GetComponent<MadSpineAttachmentControl>();
		if(attach == null)
		{
			return;
		}

		int skinIndex = cosIndex > 0 ? cosIndex : 1;
		attach.ArmorSkinIndex = skinIndex;
		attach.WeaponSkinIndex = skinIndex;
	}
}
