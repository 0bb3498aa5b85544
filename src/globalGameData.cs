/// <summary>
/// Static configuration and shared game state: version and store settings, timing constants in
/// seconds, fever thresholds, option key strings, and enums for currencies, product prices, events
/// and languages. Apart from the two consts, every field is a mutable static, so values such as
/// feverValue, endGame and banGame act as global state that other classes read and write. inputMgr,
/// for one, stops closing popups on the back key while endGame or banGame is set. getLanguage turns
/// gameLanguageType into a short code string and falls back to "kr".
/// </summary>
public class globalGameData {

	//어플리케이션 버전
	public static string clientVer = "1.0.86";
	public static int clientVerNum = 249;
	public static string email = "support@mail.example";

	//게임 게임 다운수 카운트
	public static string jsonCheckURL = "https://notice.example/serviceNotice/ralvaren.json";

	//언어관련
	public static languageType gameLanguageType = globalGameData.languageType.kr;

	public static eventType gameEventType;

	//백인 버전 설정
	public static bool googlePlus = true;
	public static MadIAP.StoreType madIapStoreType = MadIAP.StoreType.GOOGLE;
	public static string clientType = "gpgplus.";
	public static string reviewUrl = "market://details?id=com.synorio.cartoon.plus";
	public static string payStr = string.Empty;
    public static string storeType = "plus";
    public static bool oneStoreTestVer = true;

	//게임 속도 
	public static int gameOriginSpeed = 1;
	public static int gameSpeed = 2;

	//시간 관련
	public static int eventTimeDay = 86400; //24시간
	public static int dataLoadCoolTime = 3600; //1시간
	/// <summary>
	/// Seconds per day; iapFixedCharge multiplies it by the configured day count to set the
	/// fixed-charge end time.
	/// </summary>
	public static int dayTime24Hour = 86400; //24시간
	public static int cfBufOriginValue = 1; //1
	/// <summary>
	/// iapCfBuf writes this into gameCfBuf on purchase.
	/// </summary>
	public static int cfBufValue = 2; //2
	public static int summonCoolTime = 300; //5분
	public static int summonTime = 30; //30초
	public static int gargoyleEndCoolTime = 300; //5분
	/// <summary>
	/// iapCfBuf passes this count to cfBoostCountUp.
	/// </summary>
	public static int cfBoostCount = 100; //구매 비용당 충전 시키는 양

	//경고 관련
	public static int warningTime = 35;
	public static int warningUpgradeTime = 14;
	public static float warningAttackDelay = 3f;
	public static float warningUpgradeDamageValue = 10f;
	public static float costumSkillAddDamage = 1.1f;

	//온라인 차이나 관련
	public const int ivSize = 32; //ios 포맷은 16으로 맞출것,16바이트는 충분함
	public const string ralvarenKey = "KEY_PLACEHOLDER";
	
	public static int prevStageCount = 10;

	//사운드 볼륨
	public static float soundVolume = 0.7f;

	public static int speechBubbleRate = 25;
	public static float speechBubbleTime = 3f;
	public static float speechBubbleZenTime = 10f;

	public static int maxStageCount = 100;

	//기질 특성 돌입 수치
	public static float feverMax = 1000f;
	public static float oneTouchValue = 50f;
	public static float timeDropValue = 8f;
	/// <summary>
	/// The step thresholds rise 200, 500, 800 and 980 toward feverMax 1000. They pair by name with
	/// the attack values 10, 15, 20 and 30 below.
	/// </summary>
	public static float oneStepValue = 200f;
	public static float twoStepValue = 500f;
	public static float threeStepValue = 800f;
	public static float fourStepValue = 980f;

	public static float oneStepAttackPer = 10f;
	public static float twoStepAttackPer = 15f;
	public static float threeStepAttackPer = 20f;
	public static float fourStepAttackPer = 30f;

	/// <summary>
	/// Runtime fever state rather than settings: the current gauge value and the current and
	/// previous step.
	/// </summary>
	public static float feverValue;
	public static int feverCurrentStep;
	public static int feverPrevStep;
	
	//기질 관련
	public static float feverCostumAddPer = 5f;

	//유물의 제단 업그레이드 관련
	public static int equipMaxLevel = 5;

	/// <summary>
	/// While either flag is true, inputMgr's back key leaves the top popup open.
	/// </summary>
	public static bool endGame;
	public static bool banGame;

	public static float debuffTime = 5f; //디버프 지속시간
	public static float bossDebuffTime = 1f; //보스 공격디버프는 반만 존재
	public static bool oneCheck;

	public static bool cheVer;
	public static bool DHVer;

	public static bool iphonX;

	//용병등급 상승 수치
	public static float fellowGradeUpValue = 10f;

	public static float fellowReZenTime = 5f; //강제 재소환 시간 추가
	public static int fellowMaxCombat = 4; //강제 스킬 시전을 위해 사용

	public static float autoGameClickSpeed = 0.62f;
	public static int saintRewardJungsu = 10; //보상 정수
	public static int saintRewardCash = 50; //보상 캐쉬 추가

	#region 옵션 키 값 
	public static bool mainTitleScene = true;

	public static bool optionSpeechOn = true;
	public static bool optionDamageEffectOn = true;

	public static bool loadGusetID; //게스트 로그인 체크용도
	#endregion

	/// <summary>
	/// Key names under which options and sort choices are stored, not the values themselves.
	/// </summary>
	public static string musicOption = "musicOpt";
	public static string soundOption = "soundOpt";
	public static string cameraSizeOption = "cameraSize";

	public static string fellowSort = "fellowSort";
	public static string relicSort = "relicSort";

    public static string fbLogin = "fbLogin";
    public static string gcLogin = "gcLogin";
	public static string gpgLogin = "gpgLogin";

	public static string speechOnOff = "speechOnOff";
	public static string damageOnOff = "damageOnOff";
	public static string language = "language";
	public static string autoSkillOnOff = "autoSkillOnOff";
	
	public static string accept = "acceptOk";

	/// <summary>
	/// Values run from gold 0 to highMapae 9; hiddenBtnClick casts a random 1 to 6 into this enum.
	/// </summary>
	public enum payType
	{
		gold = 0,
		cash,
		mapae,
		mileage,
        soulStone,
        jungsu,
        exp,
        cfBoost,
		eventType,
        highMapae
	}

	/// <summary>
	/// Each value is the amount iapTotalPrice adds to the saved spend total. Several members share
	/// 5000 or 20000, so a value alone does not identify the product.
	/// </summary>
	public enum iapKrPrice
	{
		gameSpeedUp = 5000,
		cfRewardUp = 5000,
		characterPackage1 = 5000,
		characterPackage2 = 20000,
		characterPackage3 = 60000,
		characterPackage3_1 = 80000,
		cash1 = 5000,
		cash2 = 10000,
		cash3 = 30000,
		cash4 = 100000,
		indieBook = 20000,
		driftingBook = 20000,
		fixedCharge = 1000,
		gameSpeedUpExtend = 9000,
		mileagePackage = 10000
	}

	/// <summary>
	/// Per-character stats; hp, damage and skillDamage use numUnitAlphabet, while the rest are
	/// plain numbers.
	/// </summary>
	public struct characterState {
		public numUnitAlphabet hp;
		public numUnitAlphabet damage;
		public numUnitAlphabet skillDamage;
		public float attackSpeed;
		public float skillChance;
		public float skillCoolTime;
		public float critical;
		public float deadly;
		public float evasion;
		public float moveSpeed;
		public float attackRange;
		public int skillType;
		public int grade;
		public int upgradeValue;
		public float attackOnDelay;
		public float skillAttackOnDelay;
	};

	public enum eventType
	{
		none = 0,
		halloween2017,
		christmas2017,
		firstSnow2017,
		event2018
	}

	
	/// <summary>
	/// Starts at 1, so the default value 0 of a languageType is not a member, and getLanguage maps
	/// it to "kr".
	/// </summary>
	public enum languageType
	{
		kr = 1,
		en = 2,
		jp = 3,
		cn = 4,
		tw = 5,
		es = 6,
		de = 7,
		id = 8,
		fr = 9
	}
	
	
	/// <summary>
	/// Every member maps to a code spelled like its name; any other value falls back to "kr".
	/// </summary>
	public static string getLanguage()
	{
		switch (gameLanguageType) {
		case globalGameData.languageType.kr:
			return "kr";
		case globalGameData.languageType.en:
			return "en";
		case globalGameData.languageType.jp:
			return "jp";
		case globalGameData.languageType.tw:
			return "tw";
		case globalGameData.languageType.cn:
			return "cn";
		case globalGameData.languageType.es:
			return "es";
		case globalGameData.languageType.de:
			return "de";
		case globalGameData.languageType.id:
			return "id";
		case globalGameData.languageType.fr:
			return "fr";
		default:
			return "kr";
		}
	}

	/// <summary>
	/// The rebirth kinds formerLife and getFormerMapage take as an int. Below hell the quests
	/// restart; hutBattle pays twice noHell's mapae, and hell starts again at mission 9.
	/// </summary>
	public enum eFORMER_LIFE_TYPE
	{
		noHell = 0,
		hutBattle,
		hell
	}

	/// <summary>
	/// The skill names (the skill buttons and tables/user/stateInfo) and their cooldown keys in
	/// tables/user/player.
	/// </summary>
	public class globalSkillData
	{
		public static string skillFire = "skillFire";
		public static string skillIce = "skillIce";
		public static string skillPoison = "skillPoison";
		public static string skillStun = "skillStun";
		public static string skillSummon = "skillSummon";
		public static string skillGargoyle = "skillGargoyle";

		public static string skillFireEndCollTime = "skillFireEndCollTime";
		public static string skillIceEndCollTime = "skillIceEndCollTime";
		public static string skillPoisonEndCollTime = "skillPoisonEndCollTime";
		public static string skillStunEndCollTime = "skillStunEndCollTime";
		public static string skillSummonEndCollTime = "skillSummonEndCollTime";
		public static string skillGargoyleEndCollTime = "skillGargoyleEndCollTime";
	}

}
