/*
 * Holds the shared state of the main menu screen, and the startup and timed-refresh logic for that
 * state; the other partial parts of MainGUI draw with these fields. Awake sets the frame rate, and
 * Start then wires up sibling components, text styles and render targets. Start also picks the
 * full or simple menu and derives the wheel geometry from the number of menu icons. Every 60
 * seconds a repeating invoke calls updateUserPointThread. That call starts the throttled
 * updateUserPoint coroutine and counts loadingSec down, while nowLoading and loadingComplete set
 * loadingSec directly.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public partial class MainGUI : BasicView {
	/// <summary>
	/// The screen starts in the Splash state; updateUserPoint compares this value to decide which
	/// server data to refresh.
	/// </summary>
	public MenuState currentState = MenuState.Splash;
	/// <summary>
	/// Start reads this flag once; setting it later does not swap the menu arrays that were already
	/// chosen.
	/// </summary>
	public static bool SIMPLE_VER = false;
	public static bool PAID_AVAILIBLE = true;
	public static bool DAILY_GIFT = true;
	/// <summary>
	/// Start may replace this five-entry array with the four-entry simple array, and its length
	/// then sets anglePerItem and angleAdjust.
	/// </summary>
	public string[] menuIconName = new string[]{"UI_mainmenu_explore","UI_mainmenu_monster","UI_mainmenu_cards","UI_mainmenu_shop","UI_mainmenu_summon"};
	private string[] menuIconNameSimple = new string[]{"UI_mainmenu_explore","UI_mainmenu_monster","UI_mainmenu_cards","UI_mainmenu_summon"};
	static public string[] deckTitle = new string[]{"活物卡","奇術卡"};
	/// <summary>
	/// Has one more entry than menuIconName, and the last entry repeats the first;
	/// menuDescriptionSimple follows the same pattern with five entries.
	/// </summary>
	private string [] menuDescription = new string[]{"進行探索對戰，提昇經驗值並賺取金錢與卡片。",
		"檢視持有的神魔資訊及合成神魔。",
		"檢視與更換對戰時所使用之手牌。",
		"購買卡片、裝備的商店與錢莊。",
		"召喚神魔、活物、奇術等各種卡片。",
		"進行探索對戰，提昇經驗值並賺取金錢與卡片。"};
	private string [] menuDescriptionSimple = new string[]{"進行探索對戰，提昇經驗值並賺取金錢與卡片。",
		"檢視持有的神魔資訊及合成神魔。",
		"檢視與更換對戰時所使用之手牌。",
		"召喚神魔、活物、奇術等各種卡片。",
		"進行探索對戰，提昇經驗值並賺取金錢與卡片。"};
	/// <summary>
	/// Indexed by the number of menu icons: with five icons Start reads -61, which equals the
	/// default angleAdjust, and with four it reads -137. Icon counts from 0 to 3 map to 0, and
	/// counts above 11 would fall outside the array.
	/// </summary>
	private int[] angleAdjustAll = new int[]{0, 0, 0, 0, -137, -61, -13, 21, 47, 67, 83, 94};
	public float angleAdjust = -61;
	/// <summary>
	/// Four labels; deckSortType starts at 0 and so selects the first label.
	/// </summary>
	private string[] DECK_SORT_TYPE_STR = new string[]{"裝備中","高稀有度優先","高攻擊力優先","高防禦力優先"};
	/// <summary>
	/// Six labels, the first four matching DECK_SORT_TYPE_STR; towerSortType starts at 0.
	/// </summary>
	private string[] TOWER_SORT_TYPE_STR = new string[]{"裝備中","高稀有度優先","高攻擊力優先","高防禦力優先","高血量優先","高等級優先"};
	/// <summary>
	/// Eleven characters at indices 0 to 10.
	/// </summary>
	private string chineseNum = "零一二三四五六七八九十";
	private readonly Vector3 handcardPos = new Vector3(27,195,150);
	private readonly Vector3 displayCardPos = new Vector3(250,209,160);
	private readonly Vector2 roundDisplayPos = new Vector2(480,50);
	
	private readonly Vector2 normalCardSize = new Vector2(233,330);
	private readonly Vector2 smallCardSize = new Vector2(137,195);
	private readonly Vector2 smallCardSpace = new Vector2(154,210);
	
	Vector3 store_tab_pos = new Vector3(296,573, 128);
	Vector3 equip_tab_pos = new Vector3(280,0, 100);
	
	/// <summary>
	/// Six positions, the same count as the equipBase entries.
	/// </summary>
	Vector2[] eqTypePos = new Vector2[]{
		new Vector2(322,350),
		new Vector2(15,90),
		new Vector2(322,90),
		new Vector2(15,350),
		new Vector2(322,350),
		new Vector2(322,90)
	};
	
	/// <summary>
	/// Thirteen entries, and the last two are zero vectors.
	/// </summary>
	Vector3[] arrow_pos_ary = new Vector3[]{
		new Vector3(809,55,45),
		new Vector3(-140,-106,135),
		new Vector3(57,-58,-135),
		new Vector3(147,-33,225),
		new Vector3(88,22,-45),
		new Vector3(70,55,-45),
		new Vector3(141,-76,225),
		new Vector3(695,189, 135),
		new Vector3(116,50,225),
		new Vector3(60,-90, 225),
		new Vector3(-70,-78, 135),
	    new Vector3(0, 0, 0),
		new Vector3(0, 0, 0)
	};
	
	Rect renderRect = new Rect(-150,-50,1260,740);
	private GUIStyle textStyle = new GUIStyle();
	private GUIStyle middleCenterStyle = new GUIStyle();
	GUIStyle jStyle_Title = new GUIStyle();
	GUIStyle jStyle_Description = new GUIStyle();
	public static float timeStamp;
	
	private Client client;
	private HelperView helper;
	
	
	private Vector3 originPos;
	private Vector3 originRot;
	private GameObject DirectionalLightA;
	
	public float lastUpdateTime;
	public float loadingSec =0;
	private float fscale = 7;
	private Vector3 lookAtPos;
	private Vector3 slowlyPos;
	private Vector3 movingPos;
	private Vector3 cameraPos;
	private float rotateTower;
	
	private GameObject sceneObject;
	
	private Rect menuMonsterRect = new Rect(300,250,120,230);
	private float blinkAlpha;
	public static int help_arrow_index;
	/// <summary>
	/// A fixed capacity of 100 slots, allocated once.
	/// </summary>
	private GameObject[] monsterObjects = new GameObject[100];
	private GameObject myMonObj;
	private GameObject yourMonObj;
	
	public Transform menuMonsterPos;
	public int selectItem = 0;
	private bool isMenuShown;
	/// <summary>
	/// 360 divided by the five default icons; Start recomputes it after choosing the menu.
	/// </summary>
	private float anglePerItem = 72;
	private float rotAngle=0f;
	private float targetAngle=0f;
	private float radius = 200;
	private bool menuRotateGesture=false;
	private GameObject menuMonster;
	
	private Vector2 menuCircleCenter = new Vector2(556,270);
	private Vector2 ltPoint;
	private Vector2 pivotPoint;

	public static int summonState = 0;
	public static int summonType;
	
	private Rect summonScrollRect = new Rect(0,115,960,520);
	private Rect summonRect1 = new Rect(30,0,920,430);
	private Rect summonRect2 = new Rect(30,450,920,430);
	private Rect summonRect3 = new Rect(30,900,920,430);
	private Rect summonRect4 = new Rect(30,1350,920,508);
	private Vector3 summonParticalPos = new Vector3(0,0.15f,0);
	
	private Color summonTitleColor = new Color(1.1333333f,0.62666667f,0);
	private Color summonCostColor = new Color(0.95555556f,0.82222223f,0.47111112f);
	
	private string selectSummon;
	private Vector2 summonCardPos;
	private Rect summonCardRect = new Rect(0,0,960,469);
	
	private float fadeInAlpha ;
	private float summonBlinkFrequency = 10;
	private float summonQuakeFrequency = 3;
	
	private Vector2 expPos = new Vector2(178,348);
	
	/// <summary>
	/// Starts at 2, not 0.
	/// </summary>
	private int exploreState = 2;
	public static int exploreTopLevel,exploreStageSmall;
	
	public static Hashtable topLevelInfo;
	private Hashtable stageSmallInfo;
	private Hashtable fightInfo;
	public static Hashtable currentStageInfo;

	private Color openColor = new Color(0.98039216f,0.60784316f,0.023529412f);
	private Color stageColor = new Color(0.99607843f,0.8f,0.015686275f);
	private Rect exploreRect = new Rect(112,220,760,368);
	/// <summary>
	/// Five stage positions.
	/// </summary>
	private Vector2[] stagePosAry = new Vector2[]{
		new Vector2(80,184),
		new Vector2(300,388),
		new Vector2(360,184),
		new Vector2(580,388),
		new Vector2(640,184)
	};
	private Vector2 explore_monster_pos = new Vector2(-9, -50);
	
	private int warState = 0;
	private Color warTextColor1 = new Color(1,0.654902f,0);
	private Color warTextColor2 = new Color(0.9098039f,0.8862745f,0.69803923f);
	private Rect warBoxRect = new Rect(17,120,925,510);
	private Rect warTitleRect = new Rect(17,140,925,40);
	private Rect warScrollRect = new Rect(37,192,920,430);
	private Rect warDetailRect = new Rect(45,334,920,290);
	private UnityScript.Lang.Array handCards;
	private int enemyHead = 1;
	private string SceneFbxName;
	
	/// <summary>
	/// hp2 starts below its 450 maximum of hp2max (500), while both displayed values start at 500.
	/// </summary>
	private int hp1 = 500;
	private int hp2 = 450;
	private float hp1max = 500;
	private float hp2max = 500;
	
	private int hp1Displayed = 500;
	private int hp2Displayed = 500;
	
	private bool toggleInfo1 = false;
	private bool toggleInfo2 = false;
	
	/// <summary>
	/// These three arrays each hold ten entries; selectedCard at -1 lies outside their indices.
	/// </summary>
	private Vector2[] cardPos = new Vector2[10];
	private Vector2[] targetPos = new Vector2[10];
	private int[] deside = new int[10];
	private int selectedCard = -1;
	private bool isAutoCardDesided = false;
	
	private int hp1alpha = 255;
	private int hp2alpha = 255;
	
	private Color tintColor = Color.white;
	
	private bool isAnimate = false;
	private int animeState = 0;

	/// <summary>
	/// Seventeen names: seven starting with Status_, then seven starting with Make, then
	/// RemoveStatus, Stunt and Magic.
	/// </summary>
	private static string[] particalNames = 
		new string[]{
		"Status_Confusion",
		"Status_Dark",
		"Status_Debilitating",
		"Status_Lethargy",
		"Status_Poisoning",
		"Status_Paralysis",
		"Status_Seal",
		"MakeConfusion",
		"MakeDark",
		"MakeDebilitating",
		"MakeLethargy",
		"MakePoisoning",
		"MakeSeal",
		"MakeParalysis",
		"RemoveStatus",
		"Stunt",
		"Magic",
	};
	private int[] availibleMagics = new int[]{9,11,13,14,16,18,34,35,41,60,61};
	/// <summary>
	/// A fixed capacity of 100 textures.
	/// </summary>
	private Texture[] effPhoto = new Texture[100];
	private int frameSpeed = 12;
	public GameObject effPlane;
	public GUIStyle stuntFont;
	private string stuntName = "";
	private Rect stuntNameFrame = new Rect(0,0,960,640);
	private float stuntNameScale = 1;
	private Color stuntNameColor;
	private Color stuntNameBorder = Color.white;
	
	[System.NonSerialized]
	private static bool tokenSent = false;
	public static int lockMenuSelect = -1;

	/// <summary>
	/// Six colors wrapped in a UnityScript Array, shared across instances because the field is
	/// static.
	/// </summary>
	public static UnityScript.Lang.Array stuntColors = new UnityScript.Lang.Array (new Color[] {
	new Color(0.6f,0.1f,1),
	new Color(0.8627451f,0.7647059f,0.047058824f),
	new Color(0.1882353f,0.56078434f,0.039215688f),
	new Color(0.047058824f,0.41960785f,0.9764706f),
	new Color(0.8980392f,0.15294118f,0),
	new Color(0.30980393f,0.24313726f,0.21176471f)}
);
	
	//====login data===
	public static string account="";
	public static string password= "";
	public static string nickname = "";
	public static string redeemId = "";
	
	//activity
	private AndroidJavaClass clazz;
	
	private string myReg = string.Empty;
	private bool fetching = false;
	
	/// <summary>
	/// Nine labels.
	/// </summary>
	private string[] gString = new string[]{
		"點召喚點","銅幣","元寶","神魔卡","活物卡","裝備","還元丹","仙靈藥","奇術卡"
	};
	
	private Rect giftBoxRect = new Rect(23,102,915,518);
	private Rect giftBoxScrollRect = new Rect(25,160,910,447);
	
	private int friendsMode =0;
	private bool showInfo = false;
	private Hashtable showFriend;
	
	private string searchID = string.Empty;
	private int searchNo =0;
	private bool showResult = false;
	
	private Rect friendScrollRect = new Rect(0,0,0,0);
	private Rect friendScrollSize = new Rect(0,0,0,0);
	
	private bool searchTypeLV;
	private string errStr = string.Empty;
	
	private bool showWait;
	
	private UnityScript.Lang.Array colliders = new UnityScript.Lang.Array();
	private float towerRadius ;
	public Transform towerPos;
	public Transform monsterPos1;
	public Transform monsterPos2;

	private int towerSelect = 0;
	private int towerType=0;

	private int synthMode = 0;
	
	private int synthVisualStep = 0;
	private int synthVisualStepAux = 1;
	private int extraWait = 200;
	/// <summary>
	/// The two start with different negative values, so they never compare equal before being
	/// assigned.
	/// </summary>
	private int leftCard =-1,rightCard=-2;
	
	private int lastLvlExp;
	private int nextLvlExp;
	private int maxLvlExp;
	
	private Hashtable tempSynthObj;
	private GameObject synthParticleEffect;

	
	private int towerSortType = 0;
	
	private Rect deckBoxRect = new Rect(280,96,670,530);
	private Rect deckScrollViewRect = new Rect(300,116,630,490);
	
	
	private Texture2D synthTex;
	private int synthPhase;
	private bool isMaxLV = false;
	private bool maxLVSelected = false;
	
	public RenderTexture synthRT;
	
	private int deckSortType = 0;
	private int currentDeck = 0;
	private System.Collections.Generic.List<object> cardList;
	[System.NonSerialized]
	public static bool saleShowed;
	private int box_target_y = 1000;
	private float box_current_y = 1000;
	
	private int currentStore;
	
	private string sellID;
	private int sellType;
	private object sellResID;
	private object sellItem;
	
	private int equipType = 0;
	private string [] equipBase = new string[]{
		"W_000",
		"H_000",
		"P_000",
		"S_000",
		"A_000",
		"A_000"
	};
	
	private Rect equipBoxRect = new Rect(20,84,412,440);
	private Rect equipEffectRect = new Rect(20,543,412,68);
	private Vector4 equipEffectPos = new Vector4(148,14,269,19);
	
	private Rect equipScrollRect = new Rect(472,104,460,490);
	
	private readonly int board_x = 264;
	private float xScroll = 0;
	private float targetXScroll = 0;
	
	private bool cardScrollGesture = false;
	private bool isCardScroll = false;
	private string currentCardID;
	private oneMonster onemonster = new oneMonster();
	
	private int cardPage = 0;
	
	private Hashtable leftSynthObj, rightSynthObj;
	
	private bool isShowCard=false;
	
	private bool isWarTicket = false;
	
	private Rect warHintTextRect = new Rect(450,200,340,200);
	
	private bool isShowUse;	//for use AECard
	
	private Vector3 useExtraPos = new Vector3(90,97,175);
	
	private Vector2 useBtnPos = new Vector2(185,-14);
	private Rect useTextRect = new Rect(70,24,355,50);
	private Rect useTextRect2 = new Rect(66,241,355,50);
	private Vector2 useCancelPos = new Vector2(476,8);
	
	
	private int userLevel;
	private int  userExp;
	private int userExpTarget;
	
	private Rect informationRect = new Rect(0,110,576,520);
	private string information="";
	
	private Rect settingRect = new Rect(189,70,589,500);
	
	private int pickedPlayer = 0;
	private string oppoName = string.Empty;
	private Vector2 inputPos = new Vector2(60,150);
	/// <summary>
	/// Starts at -2, below zero.
	/// </summary>
	private int registerStep = -2;
	private int gender = 1;
	private int charactor = 0;
	private int pickedMonster = 0; 
	public RenderTexture renderTex;
	public Transform demoMonsterPos;
	private GameObject demoMonster;
	private string [] InitMonsters = new string[]{"M-005","M-002","M-003","M-001","M-004"};
	private Vector3 mchBtnPos = new Vector3(231,391,393);
	private Rect mchCardPos = new Rect(393, 30, 320, 250);
	
	private Color nameColor = new Color(0.25882354f,0.07450981f,0.06666667f);
	
	/***********register***********/
	private Rect registerRect = new Rect(55, 98, 850, 456);
	private Rect headRect = new Rect(0, 36, 850, 40);
	private Rect titleRect = new Rect(0,125, 850,40);
	private Rect bodyRect = new Rect(0, 225, 850, 80);
	private float splashTime = 8;
	/******************************/
	
	/***********promotion***********/
	private string[] promotionStrings = new string[]{
		"輸入推薦獲得",
		"推薦1人獲得",
		"推薦5人獲得",
		"推薦10人獲得",
		"推薦15人獲得",
		"推薦20人獲得"
	};
	private string[] promotionCards = new string[]{
		"M-006",
		"M-007",
		"M-008",
		"M-009",
		"M-010",
		"M-011"
	};
	private Rect promotionPos = new Rect(27,249, 280, 416);
	private Rect promotionRect = new Rect(50, 110, 860, 510);
	/******************************/
	
	/***********notice*************/
	private int noticeId = 0;
	private Rect noticePos = new Rect(130, 0, 900, 90);

	/******************************/
	
	
	/************achievement********/
	private Rect achiBoardFrame = new Rect(140, 81, 748, 510);
	private Rect achiScrollFrame = new Rect(156, 110,730,450);
	private Rect achiTitleRect = new Rect(114, 25, 500, 40);
	private Rect achiInfoRect = new Rect(114, 65, 500, 60);
	
	private Color fontColor1 = new Color(0.9529412f,0.8352941f,0.7176471f);
	private Color borderColor1 = new Color(0.22352941f,0.101960786f,0.05490196f);
	private Color infoColor1 = new Color(0.22352941f,0.101960786f,0.05490196f);
	
	private Color fontColor2 = new Color(0.70980394f,0.70980394f,0.70980394f);
	private Color borderColor2 = new Color(0.22745098f,0.22745098f,0.22745098f);
	private Color infoColor2 = new Color(0.22745098f,0.22745098f,0.22745098f);
	/*********************************/

	/**********rank*******************/
	private Color myRankColor = new Color(0.99607843f,0.9372549f,0.011764706f);
	private Color rankColor = new Color(0.98039216f,0.6117647f,0.36862746f);
	
	private Rect myRankRect = new Rect(170, 120, 120,40);
	private Rect myNameRect = new Rect(308, 120, 260, 40);
	private Rect myInfoRect = new Rect(590, 120, 300, 40);
	
	private int rankType = 0;
	
	private Rect rankBoardFrame = new Rect(150, 102, 760, 510);
	private Rect rankScrollFrame = new Rect(150, 214, 760,384);
	
	private GUIStyle rankBoardStyle = new GUIStyle ();	
	/// <summary>
	/// Six entries; index 0 is "none".
	/// </summary>
	private string[] rankTypeStr = new string[]{
		"none","LV","Gold","Token","PairWin","SingleWin"
	};
	/*********************************/
	
	/***********top*******************/
	private Vector4 daily_gift_pos = new Vector4(121,98,128,78);
	private Vector2 daily_check_pos = new Vector2(172,138);
	/*********************************/
	
	/************email*****************/
	private Rect emailRect = new Rect(33, 120, 915, 468);
	private Color emailColor = new Color(0.9019608f,0.89411765f,0.8745098f);
	private string email = string.Empty;
	/**********************************/
	
	/***********loading****************/
	private int[] talking_pos_x = new int[]{0,168,348,520,674};
	private int[] pet_pos_x = new int[]{0,171,352,532,722};
	
	private int currentTalkingPet = -1;
	private int currentTalkingWord = 0;
	private int currentTalkingWordTmp = 0;
	
	private Color loadingColor = new Color(0.75686276f, 0.75686276f ,0.75686276f);
	private Color talkingColor = new Color(0.08627451f,0.023529412f,0.015686275f);
	/// <summary>
	/// Fifteen lines.
	/// </summary>
	private string[] talkingText = new string[]{
		"別心急嘛~",
		"請再等等喔",
		"啊~好像快好了",
		"喝杯茶先",
		"zZzZzZ",
		"咦，還沒好?",
		"全力下載",
		"耐心等待吧",
		"等一下嘛~",
		"請稍候片刻",
		"等待是值得的",
		"別急，快好囉",
		"我也想玩",
		"唉呀，真熱鬧",
		"冥想中…"
	};
	/*********************************/
	
	public virtual void Awake() {
		// Runs before Start, so the frame-rate cap is already set when the first frame runs.
		Application.targetFrameRate = FPS;
	}
	
	// Use this for initialization
	public virtual void Start () {
		// The order matters in the lines below: the menu arrays are swapped before angleAdjust and
		// anglePerItem read menuIconName.Length.
		soundSetting();
		
		WebMediator.Install();
		
		// The seed is the current wall-clock second, so it is a value from 0 to 59.
		UnityEngine.Random.seed = System.DateTime.Now.Second;
		
		// Both components are looked up on this same GameObject.
		client = (Client)gameObject.GetComponent(typeof(Client));
		helper = (HelperView)gameObject.GetComponent(typeof(HelperView));


		// Captures the camera's pose as it was at startup, before any other code moves the camera.
		originPos = this.camera.transform.position;
		originRot = this.camera.transform.rotation.eulerAngles;
		
		jStyle_Title.normal.textColor = Color.white;
		jStyle_Title.alignment = TextAnchor.UpperCenter;
		jStyle_Title.wordWrap = true;
		jStyle_Title.richText = true;
		
		jStyle_Description.normal.textColor = Color.white;
		jStyle_Description.alignment = TextAnchor.UpperLeft;
		jStyle_Description.wordWrap = true;
		jStyle_Description.richText = true;
		
		this.synthParticleEffect = GameObject.Find("/JParticleEffects");
		
		synthRT=(RenderTexture)Resources.Load("SynthRender");

		// A 256 by 256 texture, created once here.
		synthTex = new Texture2D(256,256);
		
		textStyle.normal.textColor = Color.white;
		middleCenterStyle.normal.textColor = Color.white;
		middleCenterStyle.alignment = TextAnchor.MiddleCenter;
		middleCenterStyle.wordWrap = true;
		
		Bootstrapper.init();

		// A missing effPlane logs an error instead of throwing, and startup continues.
		if(effPlane)
			effPlane.renderer.enabled = false;
		else
			Debug.LogError("effPlane not set.");
		
		// First runs 2 seconds after Start and then repeats every 60 seconds; updateUserPoint has
		// its own 10-second throttle on top of this.
		InvokeRepeating("updateUserPointThread",2,60);
		
		DirectionalLightA = GameObject.Find("DirectionalLightA");
		
		// Swaps both the description and the icon arrays, so the two keep their one-entry offset
		// in simple mode.
		if(SIMPLE_VER)
		{
			menuDescription = menuDescriptionSimple;
			menuIconName = menuIconNameSimple;
		}
		
		// With five icons this is angleAdjustAll[5] = -61 and anglePerItem = 72; in simple mode,
		// four icons give -137 and 90.
		angleAdjust = angleAdjustAll[menuIconName.Length];
			
		anglePerItem = 360f/menuIconName.Length;
	}
	
    public virtual void turnWheel() {
  		// Plays a sound only while the wheel is still moving toward targetAngle. While the pointer
  		// is held down (isDown), it plays only if the Mouse X and Mouse Y axes sum to more than
  		// 0.1 in magnitude. The two axes are added before the absolute value is taken, so X = 0.3
  		// with Y = -0.3 sums to 0 and stays silent.
  		if(rotAngle!=targetAngle)
		{
			if(isDown)
            {
                if (Mathf.Abs(Input.GetAxis("Mouse X") + Input.GetAxis("Mouse Y")) > .1f)
            	    PlaySound("turnwheel");
            } else
			    PlaySound("turnwheel");
		}
    }
	
	public virtual void updateUserPointThread() {
		// The coroutine is started on every tick and may return at once because of its own
		// throttle.
		StartCoroutine(updateUserPoint());
		
		// Each 60-second tick lowers loadingSec by one, and it stops at zero; a value of 2 set by
		// nowLoading therefore reaches 0 after two ticks, unless loadingComplete clears it first.
		if(loadingSec >0)
			loadingSec -=1;
	}
	
	public virtual IEnumerator updateUserPoint(){
		// lastUpdateTime starts at 0 and is set only after a logged-in pass. So a call within 10
		// seconds of game start, or within 10 seconds of the last real update, exits without doing
		// anything.
		if(Time.time - this.lastUpdateTime < 10)
			yield break;
		
		// Nothing is fetched, and the throttle timestamp is not moved, while Globals.user_ID is 0
		// or below.
		if(Globals.user_ID >0)
		{
			// The timestamp is set before the fetches start, so a second call during a slow fetch
			// is still throttled.
			lastUpdateTime = Time.time;
			
			//jobs for main menu
			if(currentState == MenuState.MainMenu ||currentState == MenuState.SubMenu )		
				yield return StartCoroutine(globals.getNotice());
			
			if(currentState == MenuState.MainMenu ||currentState == MenuState.Explore ||currentState == MenuState.War )
				yield return StartCoroutine(globals.getUserPoint());
		}
	}
	
	public virtual void nowLoading() {

		// Set to 2 so that the countdown in updateUserPointThread takes two ticks to clear it.
		loadingSec = 2;
		// Only fills a background when none is set; an existing backgroundSrc is kept.
		if(this.backgroundSrc==null)
			backgroundSrc = "00_loading";
	}
	
	public virtual void loadingComplete() {

		// Clears the countdown at once instead of waiting for updateUserPointThread to lower it.
		loadingSec = 0;

	}
}
