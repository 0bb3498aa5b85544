using UnityEngine;

public class playerCtrl : MonoBehaviour {

	public characterCtrl _characterCtrl;

	void Awake()
	{
		_characterCtrl = GetComponent<characterCtrl>();
	}

	// TODO(issue 8): the hero's tap attack (inputMgr, auto game).
	public void attack()
	{
	}

	// TODO(issue 8): recompute the hero's damage with the fever step's bonus.
	public void damageUpdate()
	{
	}

	// TODO(issue 8): show the fever animation of the step (0-3) and turn the fever look on/off.
	public void setFeverAni(int step)
	{
	}

	public void setFeverActive(bool active)
	{
	}

	// TODO(issue 8): wear the costume of the index (0 = the default look).
	public void playerCos(int cosIndex)
	{
	}
}
