/*
 * Drives a 2D follow camera. LateUpdate sets its x to a target's x plus an offset that depends on
 * character type, and its y to gameMgr's offsetY. The target comes from gameMgr's player pool, or
 * from the monster pool if no player fits. On a target change, cameraTargetChange records the
 * current x, and LateUpdate starts startCameraMoving, which pans that x toward the new target
 * while _moveCamera keeps the camera on it. startFormer runs a slower pan of the same kind. Update
 * jitters the camera while shake is positive, and LateUpdate does not follow during a shake.
 */
using UnityEngine;
using System.Collections;

public class followCam : MonoBehaviour {
	public static followCam instance = null;
	public Transform camTransform;
	public float shake;
	public float shakeAmount = 10f;
	public float decreaseFactor = 1.0f;

	private bool _targetChange = false;

	private bool _formerStart = false;

	private Vector3 originalPos;
	//시작했을때 카메라 위치
	private Vector3 startPos;
	
	private GameObject targetObj = null;
	private GameObject _dieTargetObj = null;
	private characterCtrl _targetCtrl;

	void Awake () {
		instance = this;

		if(camTransform == null) {
			camTransform = gameObject.GetComponent(typeof(Transform)) as Transform;
		}
	}

	/// <summary>
	/// Both bases are taken when the camera is enabled, so setStartPos returns to the position it
	/// had at its last enable.
	/// </summary>
	void OnEnable () {
		originalPos = camTransform.localPosition;
		startPos = camTransform.localPosition;
	}

	public void setStoneDefencePos(Vector3 pos){
		camTransform.localPosition = pos;

		if (targetObj != null) {
			targetObj.transform.localPosition = pos;
		}

		StopCoroutine("startCameraMoving");

		_moveCamera = false;
		_targetChange = false;
	}

	public void setStartPos(){
		camTransform.localPosition = startPos;

		StopCoroutine("startCameraMoving");
		
		_moveCamera = false;
		_targetChange = false;
	}

	void Start(){


	}

	void Update()
	{
		if (shake > 0)
		{
			// Only y and z are jittered, and x stays at originalPos.x. With decreaseFactor 1, a
			// shake of 0.2 lasts about 0.2 seconds.
			Vector3 position = originalPos + Random.insideUnitSphere * shakeAmount;
			camTransform.localPosition = new Vector3(originalPos.x, position.y, position.z);
			shake -= Time.deltaTime * decreaseFactor;
		}
		else
		{
			shake = 0;
		}
	}
	
	/// <summary>
	/// Predicate for List.Find. The first item that matches _dieTargetObj clears it, so only one
	/// match is skipped in each search.
	/// </summary>
	private bool camFllowTarget(GameObject item){
	
		if (item != null) {
			if (item == _dieTargetObj) {
				//list에 추가해 놓은 대상이 이미 죽었다면 null 값만 전달 한다 
				_dieTargetObj = null;
				return false;
			} else {
				//요정은 목표로 지정하지 않는다 
				if(item.name.Contains("gargoyle")){
					return false;
				}
				
				return true;
			}
		} else {
			return false;
		}		
	}

	private bool _moveCamera = false;
	public void cameraTargetChange(GameObject dieObj = null){
		_dieTargetObj = dieObj;
		
		
		GameObject obj = gameMgr.instance.playerPool.Find(camFllowTarget); //쫒을 타겟 체크 
		
		// If no target was set yet, the player-pool result is adopted here. The equality check
		// below then returns early, so the camera jumps to that target without a pan.
		if (targetObj == null) {
			targetObj = obj;
		} 		
		if (obj == null) {
			obj = gameMgr.instance.monsterPool.Find(camFllowTarget); //쫒을 타겟 체크 
		}
		if (obj != null) {
			_targetCtrl = obj.GetComponent <characterCtrl>();
		}
		
		
		if (targetObj == obj) {
			return;
		}
		targetObj = obj;
		
		xPosition = transform.localPosition.x;			
		_targetChange = true;	
		_moveCamera = false;
	}
	private float xPosition = 0;

	void LateUpdate() {
		if ( targetObj != null && !_moveCamera && _targetChange) {
			_targetChange = false;
			_moveCamera = true;
			
			StopCoroutine("startCameraMoving");
			StartCoroutine("startCameraMoving");
		}
		
		if (camTransform != null && targetObj != null && shake <= 0) {
			//fellow, player 인 경우
			//boss, enemy 인경우 등등.
			float _addX;
			// Enemy-side targets keep the camera 70 units to the left of them. Player-side types
			// place it 70 to the right, or 200 in the saint league.
			float tempOffsetX = -70;
			if(_targetCtrl){
				switch (_targetCtrl._cType) {
				case characterCtrl.ECHARACTERTYPE.player:
				case characterCtrl.ECHARACTERTYPE.fellow:
				case characterCtrl.ECHARACTERTYPE.playerPotal:
					if (dungeonManager.instance._isSaintLeage) {
						tempOffsetX = 200;
					} else {
						tempOffsetX = 70.0f;	
					}
					//play 캐릭터의 위치 기준으로 카메라 앵글을 조정해준다
					break;
				}
			}

			// During either pan the coroutine's xPosition is used in place of the target's x.
			if (!_moveCamera && !_formerStart) {
				_addX = targetObj.transform.localPosition.x + tempOffsetX;	
			}
			else {
				_addX = xPosition;
			}		
			
			//основное положение
			Vector3 targetPos = new Vector3(_addX, 0+gameMgr.instance.offsetY, originalPos.z);
			camTransform.localPosition = targetPos;
		} 

	}

	/// <summary>
	/// Every 0.01 seconds it moves xPosition 15 units toward the target and stops within 70 units
	/// of it. For example, from 0 toward 200 it stops after 9 steps at 135, since 135 ≥ 130.
	/// </summary>
	IEnumerator startCameraMoving()
	{
		float moveSpeed = 15.0f;
		while(true) {
			yield return new WaitForSeconds(.01f);
			if(targetObj) {

				float targetPositionX = targetObj.transform.localPosition.x;

				if (targetPositionX > xPosition) {
					xPosition += moveSpeed;

					if (targetPositionX-70 <= xPosition) {
						_moveCamera = false;
						break;
					}
				} else {
					xPosition -= moveSpeed;

					if (targetPositionX+70 >= xPosition) {
						_moveCamera = false;
						break;
					}
				}
			}
		}
		yield break;
	}

	//former 전용 카메라 
	public void startFormer(){
		StartCoroutine (startFormerCameraMoving());
	}

	/// <summary>
	/// Holds x at the player character for 1.2 seconds, then moves it 4 units per tick to character
	/// x + 70. Both waits are divided by gameSpeed.
	/// </summary>
	IEnumerator startFormerCameraMoving()
	{
		float charcterXPosition = gameMgr.instance.playerCharacterObj.transform.localPosition.x;
		_formerStart = true;
		float moveSpeed = 4f;

		float targetPositionX = charcterXPosition+70;
		xPosition = charcterXPosition;

		yield return new WaitForSeconds(1.2f / gameMgr.instance.gameSpeed);

		while(true) {
			yield return new WaitForSeconds(.01f / gameMgr.instance.gameSpeed);

			// xPosition only advances while targetObj is set. It ends at character x + 70.
			if(targetObj) {
					if (targetPositionX > xPosition) {
						xPosition += moveSpeed;
						if (targetPositionX <= xPosition) {
							_formerStart = false;
							break;
						}
					}
			}
		}
		yield break;
	}

	/// <summary>
	/// The current position becomes the centre of the jitter, so the shake happens around wherever
	/// the camera is now.
	/// </summary>
	public void setCameraShake(float cameraShake){
		originalPos = camTransform.localPosition;
		shake = cameraShake;
	}



	
}
