/*
 * Runs the opening tap mini-game. When exp is 0, Start closes the opening panel and goes straight
 * into startBtn's countdown. After startDelay, startTouch enables input for five seconds and
 * spawns one stone effect each second. Each tap on the bare UI root adds exp, mapae and gauge,
 * raises the bar and advances the background animation. The timer running out or a full gauge
 * leads to startAni, which adds the totals to the user data, saves through fileMgr and loads the
 * "loading" scene.
 */
using UnityEngine;
using System.Collections;
using Spine;
using Spine.Unity;
using UnityEngine.SceneManagement;
using DMSimpleJSON;

public class startTouchBar : MonoBehaviour {

	public GameObject btnObj;
	public GameObject startObj;
	public GameObject cheBtn;
	public GameObject delayTimeObj;

	public GameObject effect;

	public Camera mainCamera;
	public UIPanel touchBar;
	public GameObject thumb;

	public UILabel timeLabel;
	public UILabel touchLabel;
	public UILabel mapaeLabel;

	public GameObject openingPanelObj;
	public UILabel startDelayTimeLabel;

	public SkeletonAnimation backgroundAni;
	public SkeletonAnimation thumbAni;

	private long totalExp = 0;
	private long totalMapae = 0;
	private int gauge = 0;
	private int step = 0;
	private JSONNode userExpJs;
	private JSONNode userMapaeJs;

	private int touchForExp = 10;
	private int touchForMapae = 15;
	private int maxGauge = 1000;
	private int step1 = 300;
	private int step2 = 600;
	private int step3 = 800;

	/// <summary>
	/// At 18 per tap, the thresholds 300, 600 and 800 are crossed on taps 17, 34 and 45, and
	/// maxGauge 1000 is reached on tap 56, since 56 × 18 = 1008.
	/// </summary>
	private int gaugeTick = 18;
	private int delayTimeSec = 2;
	private int startTimeSec = 5;
	private int offsetY = 3; //touchPanel.localPosition.y 보다 조금 낮게 

	private bool stopInput = true;


	// Use this for initialization
	void Start () {
		bool debugScene = true;
		Screen.orientation = ScreenOrientation.Portrait;

		bool startFlag = false;
		string path = "/DB/tables/user/player/exp";
		userExpJs = CDTables.instance.GetData(path.Substring(4));
		
		path = "/DB/tables/user/mapae";
		userMapaeJs = CDTables.instance.GetData(path.Substring(4));

		// Zero exp means no points have been stored yet. In that case the start button stays
		// hidden, and openingSkipBtn below closes the panel and starts the countdown at once.
		if (userExpJs.AsLong == 0) {
			startFlag = true;
		}
		startObj.SetActive (false);
		delayTimeObj.SetActive (false);
		startDelayTimeLabel.gameObject.SetActive(false);
		btnObj.SetActive (!startFlag);
		openingPanelObj.SetActive (startFlag);
		// Because debugScene is true, cheBtn is shown only when globalGameData.cheVer is true.
		cheBtn.SetActive (globalGameData.cheVer == debugScene);

		//오프닝 1회만 보여주도록 막는다 
		if (userExpJs.AsLong == 0) {
			openingSkipBtn ();
		}
	}

	void Update(){
		// If no popup name is listed, the back key opens the quit popup. Otherwise it destroys the
		// object found under the last listed name.
		if (Application.platform == RuntimePlatform.Android) {
			if (Input.GetKeyDown (KeyCode.Escape)) {
				if (popupMgr.instance.popoupNameList.Count == 0) {
					loadApplicationQuitPopupPrefab ();
				} else {
					GameObject addPopup = GameObject.Find (popupMgr.instance.popoupNameList [popupMgr.instance.popoupNameList.Count-1]);
					Destroy (addPopup);
				}

			}
		}
		if (!stopInput) {
			if (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began) {     // if single touch

				Touch touch = Input.touches[0];
				// A tap counts only when the hovered object is the one named "UI Root", not a
				// widget on top of it.
				if (UICamera.hoveredObject.name.Equals ("UI Root")) {
					touchGame();
				}
			}
		}
	}

	private void touchGame() {
		
		gauge += gaugeTick;
		//바 이동 
		Vector3 pos = thumbAni.gameObject.transform.localPosition;
		thumbAni.gameObject.transform.localPosition = new Vector3(pos.x, pos.y+4.5f, pos.z);

		//click 영역 이동 
		Vector4 clip = touchBar.baseClipRegion;
		touchBar.baseClipRegion = new Vector4(clip.x, clip.y+offsetY, clip.z, clip.w);

		//터치시 획득 경험치 증가 
		totalExp += touchForExp;
		touchLabel.text = totalExp.ToString();
		
		totalMapae += touchForMapae;
		mapaeLabel.text = totalMapae.ToString();

		shakeCam.instance.setCameraShake (0.2f);

		// The checks run from the highest threshold down and are guarded by step, so one tap
		// advances at most one stage, from destroy_01 to destroy_03 in order.
		if (gauge > step3 && step == 2) {
			step ++;
			setBackgroundAni ();
		}else if (gauge > step2 && step == 1) {
			step ++;
			setBackgroundAni ();
		} else if (gauge > step1 && step == 0) {
			step ++;
			setBackgroundAni ();
		}
		// A full gauge ends input early and stops the timer by name, which works because
		// startTouch was started by name. It then plays efc_02 before startAni.
		if (gauge >= maxGauge) {
			stopInput = true;
			StopCoroutine ("startTouch");
			thumbAni.gameObject.transform.localPosition = new Vector3 (pos.x, -467, pos.z);
			StartCoroutine (completeAni());
		}
		
		soundMgr.instance.PlaySound ("touch", globalGameData.soundVolume);
	}

	private void setBackgroundAni(){
		string sampleAniName = string.Format("destroy_0{0}", step);
		backgroundAni.state.SetAnimation(0, sampleAniName, false);
	}


	public void startBtn() {
		btnObj.SetActive (false);
		delayTimeObj.SetActive (true);
		startDelayTimeLabel.gameObject.SetActive(true);

		StartCoroutine (startDelay());


	}

	public void skipBtn() {
		btnObj.SetActive (false);
		StartCoroutine (startAni());
		
	}

	public void cheSkipBtn() {
		SceneManager.LoadScene ("loading");
	}

	public void openingSkipBtn() {
		openingPanelObj.SetActive (false);
		//클릭시 타이머 초기화 
		StopCoroutine ("completeAniEnd");
		startBtn ();
	}

	private IEnumerator completeAniEnd() {//시작화면 켜진 후 30초가 지나면 팝업을 종료한다.
		
		yield return new WaitForSeconds (30f);
		
		openingSkipBtn ();
	}

	private IEnumerator completeAni() {
		TrackEntry entry = thumbAni.state.SetAnimation(0, "efc_02", false);

		yield return new WaitForSeconds(entry.endTime);

		
		StartCoroutine (startAni());
	}

	/// <summary>
	/// The label shows 2, then 1, then 0, one second apart. One more second later, startTouch
	/// starts by name.
	/// </summary>
	private IEnumerator startDelay() {
		while (true) {
			startDelayTimeLabel.text = delayTimeSec.ToString();
			
			delayTimeSec -= 1;
			yield return new WaitForSeconds(1f);
			
			if (delayTimeSec <= 0) {
				startDelayTimeLabel.text = delayTimeSec.ToString();
				yield return new WaitForSeconds(1f);
				StartCoroutine ("startTouch");
				break;
			}
		}
	}
	

	/// <summary>
	/// The label counts 5 down to 1, and a stone is spawned on each tick, five in all. After the
	/// fifth wait startTimeSec is 0: input stops, 0 is shown and startAni runs.
	/// </summary>
	private IEnumerator startTouch() {

		stopInput = false;
		btnObj.SetActive (false);
		delayTimeObj.SetActive (false);
		startObj.SetActive (true);
		
		while (true) {
			createStone();

			timeLabel.text = startTimeSec.ToString();
			startTimeSec -= 1;

			yield return new WaitForSeconds(1f);
			if (startTimeSec <= 0) {
				stopInput = true;

				timeLabel.text = startTimeSec.ToString();
				StartCoroutine (startAni());
				break;
			}
		}
	}
	
	/// <summary>
	/// On the skipBtn path the totals are still 0, so the stored exp and mapae stay the same. The
	/// save happens before the wait, and the scene loads after the finish animation's endTime plus
	/// 1.5 seconds.
	/// </summary>
	private IEnumerator startAni() {
		CDTables.rootJson["tables"]["user"]["startGame"].AsBool = true;

		userExpJs.AsLong = totalExp + userExpJs.AsLong;
		userMapaeJs.AsLong = totalMapae + userMapaeJs.AsLong;

		StartCoroutine (soundStart ());
		TrackEntry entry = backgroundAni.state.SetAnimation(0, "destroy_finish", false);

		shakeCam.instance.setCameraShake(entry.endTime);

		//데이터를 세이브한 후 다음 씬으로 넘긴다.
		fileMgr.instance.fileSave ();

		yield return new WaitForSeconds(entry.endTime);
		
		//하얗게 만들 탭 처리 
		effect.SetActive (true);
		yield return new WaitForSeconds(1.5f);
		SceneManager.LoadScene ("loading");
	}

	private IEnumerator soundStart() {
		//효과음 1 
		soundMgr.instance.PlaySound ("boss29_skill", globalGameData.soundVolume);
		yield return new WaitForSeconds(1f);
		//효과음 2 
		soundMgr.instance.PlaySound ("boss29_skill", globalGameData.soundVolume);
	}

	private void createStone() {		
		// Random.Range with int arguments excludes its maximum, so x is 900 to 1399 and y is -170
		// to 429. The value is applied again as localPosition after parenting.
		Vector3 pos = new Vector3 (Random.Range(900,1400), Random.Range(-170,430), 0);

		loadPrefab (pos);
	}
	
	private GameObject loadPrefab( Vector3 pos ){
		
		GameObject resource = (Resources.Load( "prefab/start_quest") as GameObject );
		
		if (resource == null) { 
			return null;
		} 
		
		GameObject item = Instantiate(resource, pos, Quaternion.identity);
		item.transform.parent = GameObject.Find( "/root/UI Root" ).transform;
		item.transform.localScale = new Vector3 (100, 100, 100);
		item.transform.localPosition = pos;

		SkeletonAnimation skeletonAni = item.GetComponent<SkeletonAnimation> ();
		// Range(1,4) picks efc-1, efc-2 or efc-3, and the stone is destroyed when that animation's
		// endTime has passed.
		string sampleAniName = string.Format("efc-{0}", Random.Range(1,4));
		TrackEntry entry = skeletonAni.state.SetAnimation(0, sampleAniName, false);
		Destroy (item, entry.endTime);

		resource = null;
		
		return item;
	}

	/// <summary>
	/// The instance is named after the prefab, the name that a GameObject.Find like the one in
	/// Update's back-key branch would use.
	/// </summary>
	public void loadApplicationQuitPopupPrefab() {
		GameObject popupPoision = GameObject.Find( "/root/UI Root/popupPoision");
		GameObject resource = (Resources.Load( "prefab/popup/applicationQuitPopup") as GameObject );
		if (resource == null) { return; }
		
		GameObject _item = Instantiate(resource, popupPoision.transform.position, Quaternion.identity);
		_item.transform.name = resource.name;
	}
}
