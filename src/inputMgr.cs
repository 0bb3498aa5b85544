/*
 * Handles the Android back key and screen touches. With no popup open, the back key leaves the
 * dungeon or shows the quit popup. Otherwise it destroys the popup whose name is last in
 * popupMgr's list, with extra steps for a few popups, unless endGame or banGame is set. A touch
 * that begins or moves over "game Root", outside stone defence and the saint league, plays a
 * pooled touch effect, adds fever and attacks, with attacks throttled by the click flag. Six
 * effect objects are pooled, and each goes back to the pool when its animation ends.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class inputMgr : MonoBehaviour {

	public GameObject effectAniObj;

	RaycastHit hit;

	bool click = false;

	List<GameObject> touchEffectList;

	void Start()
	{
		touchEffectList = new List<GameObject>(6);

		for ( int i = 0; i < 6; i++ ) {
			GameObject obj = Instantiate( effectAniObj, new Vector3(0,0,0),Quaternion.identity);
			obj.SetActive(false);
			touchEffectList.Add (obj);
		}
	}

	// Update is called once per frame
	void Update () {
		if( Application.platform == RuntimePlatform.Android )
		{
			if ( Input.GetKeyDown(KeyCode.Escape)  )
			{
				if ( popupMgr.instance.popoupNameList.Count == 0 )
				{
					if(  gameMgr.instance.isDungeon)
						dungeonManager.instance.dungeonExitBtn();
					else
						gameMgr.instance.loadApplicationQuitPopupPrefab();
				}
				else if ( (globalGameData.endGame || globalGameData.banGame) == false )
				{
					// The last name in the list is taken as the topmost popup.
					GameObject popup = GameObject.Find(popupMgr.instance.popoupNameList[popupMgr.instance.popoupNameList.Count-1]);
					
					if ( popup.name.Equals("tutorialPopup") )
					{					
						gameMgr.instance.pauseUnity (false);
					}
					
					if ( popup.name.Equals("notConnectResultPopup") )
					{					
						gameMgr.instance.pauseUnity (false);						
					}
					if ( popup.name.Equals("optionPopup") )
					{						
						// Random.Range with ints excludes 3, so cfadmob runs on about one close in
						// three.
						if ( UnityEngine.Random.Range(0,3) == 1 )
							gameMgr.instance.cfadmob();
					}
					
					if ( popup.name.Equals("fellowBookPopup") )
					{					
						if ( UnityEngine.Random.Range(0,3) == 1 )
							gameMgr.instance.cfadmob();
					}
					
					if ( popup.name.Equals("relicUserListPopup") )
					{					
						gameMgr.instance.relicInit ();
					}
					
					Destroy(popup);							
					
				}		
			}
		}

		if( Input.touchCount>0 ) {
			// Moved counts as well as Began, so dragging repeats the effect and the fever gain
			// every frame, while attackStart limits the attacks themselves.
			if(Input.GetTouch(0).phase == TouchPhase.Moved || Input.GetTouch(0).phase == TouchPhase.Began) {
				Touch myTouch = Input.touches[0];				
				Camera cam = followCam.instance.GetComponent<Camera> (); 
				Ray ray = cam.ScreenPointToRay(myTouch.position);	

				if( UICamera.hoveredObject.name.Equals( "game Root" ) ) {
					// 스톤 디펜스 미니 게임 입장시 공격함수 비활성화 
					if( (gameMgr.instance.isDungeon && dungeonManager.instance.dungeonType == dungeonManager.EDUNGEONTYPE.stoneDefence) == false ) {
						if (dungeonManager.instance._isSaintLeage == false) {//리그전에서는 터치 비활성화
							touchPosEffect (ray.GetPoint (10));
							gameMgr.instance.feverValueAdd ();
							attackStart ();
						}
					}
				}
			}
		}
	}
	
	void attackStart()
	{
		// click stays true until WaitForIt ends, so touches in between give no attack.
		if ( click == false )
		{
			click = true;
			
			StartCoroutine( WaitForIt() );
			
			gameMgr.instance.attackAllMonster();
			
			if ( gameMgr.instance.playerCharacterObj != null )
			{
				gameMgr.instance.playerCharacterObj.attack();
			}

			gameMgr.instance.achievementTouchClick();
		}
	}
	
	IEnumerator WaitForIt()
	{
		// At gameSpeed 2 the throttle lasts 0.1 seconds.
		yield return new WaitForSeconds(0.2f/gameMgr.instance.gameSpeed);
		click = false;
	}
	
	public void touchPosEffect(Vector3 position )
	{
		if (dungeonManager.instance._isSaintLeage)
			return;

		//풀링 돌릴 객체가 없다면 돌아간다.
		if (touchEffectList.Count == 0)
			return;

		float xEffect = UnityEngine.Random.Range(-0.3f, 0.3f);
		float yEffect = UnityEngine.Random.Range( 0.25f, 0.5f );
		// Places the effect around the camera position with a random offset of -0.3 to 0.3 in x
		// and 0.25 to 0.5 in y.
		position = followCam.instance.transform.position + new Vector3(xEffect, yEffect, 0);
		
		GameObject parObj = touchEffectList [0];
		// The object leaves the pool here and comes back only in touchEffectStart, so at most six
		// effects play at once and extra touches show none.
		touchEffectList.Remove (parObj);

		parObj.transform.position = position;
		parObj.SetActive(true);
		parObj.transform.parent = GameObject.Find("/root/UI Root").transform;
		parObj.transform.localScale = new Vector3( 40, 40, 40 );
		parObj.transform.localRotation = new Quaternion(0, 0, UnityEngine.Random.Range(-1f, 1f), 1);

		Spine.Unity.SkeletonAnimation anim = parObj.GetComponent<Spine.Unity.SkeletonAnimation> ();
		// ran is 1 or 2, which picks animation Touch-point1 or Touch-point2 and sound touchAtk0 or
		// touchAtk1.
		int ran = UnityEngine.Random.Range (1, 3);
		string aniName = string.Format ("Touch-point{0}", ran);
		anim.state.SetAnimation(0, aniName, false );

		string soundName = string.Format ("touchAtk{0}", ran - 1);
		soundMgr.instance.PlaySound(soundName, globalGameData.soundVolume);

		Spine.TrackEntry current = anim.state.GetCurrent(0);

		// Waits for the track's EndTime before returning the object to the pool.
		StartCoroutine(touchEffectStart(parObj, current.EndTime));
	
	}
	
	IEnumerator touchEffectStart(GameObject touchEfc, float endTime)
	{
		yield return new WaitForSeconds(endTime);
		touchEffectList.Add (touchEfc);
	
	}
}
