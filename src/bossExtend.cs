using UnityEngine;

public class bossExtend : MonoBehaviour {

	public characterCtrl _characterCtrl;

	void Awake()
	{
		_characterCtrl = GetComponent<characterCtrl>();
	}

	// TODO(issue 8): a timed summon: remainSec of totalSec left, then it leaves the field.
	public void summonSet(int remainSec, int totalSec)
	{
	}
}
