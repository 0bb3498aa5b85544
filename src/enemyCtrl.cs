/*
 * Assigns its character to the player side or the enemy side from characterCtrl's type. On each 2D
 * trigger entry it adds colliders tagged as the opposite side as targets on that characterCtrl. On
 * the enemy side it also adds its own object to gameMgr's playerSkillColliderPool when an object
 * tagged SKILLCOLLIDER touches it.
 */
using UnityEngine;

public class enemyCtrl : MonoBehaviour {

	public characterCtrl _characterCtrl = null;

	////플레이어 캐릭터 타입 이냐?
	private bool bPlayerType = false;

	void OnDestroy(){
		_characterCtrl = null;
	}
	//초기 함수 호출
	void Awake () {
		_characterCtrl = GetComponent<characterCtrl>();
		characterType();
	}

	/// <summary>
	/// A type that is not listed here leaves bPlayerType as it was.
	/// </summary>
	public void characterType(){
		switch (_characterCtrl._cType) {
		case characterCtrl.ECHARACTERTYPE.player:
		case characterCtrl.ECHARACTERTYPE.fellow:
		case characterCtrl.ECHARACTERTYPE.playerPotal:
			bPlayerType = true;
			break;

		case characterCtrl.ECHARACTERTYPE.boss:
		case characterCtrl.ECHARACTERTYPE.enemy:
		case characterCtrl.ECHARACTERTYPE.enemyPotal:
			bPlayerType = false;
			break;
		}
	}

	private bool tagType(string tagName){
		if (bPlayerType) {
			//들어온것이 enemy 인지 enemyPotal 인지 체크
			if ( tagName.Equals("ENEMY") || tagName.Equals("ENEMYPOTAL") ) {
				return true;
			}
		} else {
			//들어온것이 player 인지 playerPotal 인지 체크
			if(tagName.Equals("PLAYER") || tagName.Equals("PLAYERPOTAL") ){
				return true;
			}
		}

		return false;
	}

	//적 레이어가 충돌 했다
	private void OnTriggerEnter2D(Collider2D coll)
	{
		// The side is worked out again on every contact, so a change to _cType after Awake still
		// takes effect.
		characterType();
		if (tagType(coll.tag)) {
			_characterCtrl.addTarget (coll.gameObject);
		}

		if (!bPlayerType) {

			if (coll.gameObject.CompareTag("SKILLCOLLIDER")){

				gameMgr.instance.playerSkillColliderPool.Add (gameObject);
			}
		}
	}
}
