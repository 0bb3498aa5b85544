using UnityEngine;
using System.Collections;

public class bossExtend : MonoBehaviour {

	public characterCtrl _characterCtrl;

	private Coroutine _summonCoroutine;

	void Awake()
	{
		_characterCtrl = GetComponent<characterCtrl>();
	}

	/// <summary>
	/// A timed summon: remainSec of totalSec game seconds are left (shown on its "summonTime"
	/// bar); then it leaves the field and its buff goes with it.
	/// </summary>
	public void summonSet(int remainSec, int totalSec)
	{
		if(_summonCoroutine != null)
		{
			StopCoroutine(_summonCoroutine);
		}
		_summonCoroutine = StartCoroutine(summonTime(remainSec, totalSec));
	}

	IEnumerator summonTime(int remainSec, int totalSec)
	{
		UISlider bar = null;
		Transform barTr = transform.FindChild("summonTime");
		if(barTr != null)
		{
			bar = barTr.GetComponent<UISlider>();
		}

		while(remainSec > 0)
		{
			if(bar != null && totalSec > 0)
			{
				bar.value = (float)remainSec / totalSec;
			}
			yield return new WaitForSeconds(1f / gameMgr.instance.gameSpeed);
			remainSec--;
		}

		gameMgr mgr = gameMgr.instance;
		mgr.playerPool.Remove(gameObject);
		mgr.monsterPool.Remove(gameObject);
		if(_characterCtrl._cType == characterCtrl.ECHARACTERTYPE.fellow)
		{
			mgr.setSaintBuff(string.Empty);
		}
		Destroy(gameObject);
	}
}
