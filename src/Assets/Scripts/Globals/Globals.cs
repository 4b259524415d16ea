/*
 * Holds the client's process-wide game state in static fields, fills cached tables from local
 * prefs at startup, and talks to the game server through one shared HTTP coroutine. Start sets the
 * encryption keys, reads card info, level tables, achievements and opponent records, yields on
 * getVersion, and only when needsUpdate stays false goes on to device login. Every request
 * coroutine yields on doHttpRequest, which leaves its outcome in the shared statics jsonObj1,
 * jsonObj2, requestResult and requestResultDesc, so a caller must read them right after its yield,
 * before another request overwrites them. The battle helpers at the end build the player, opponent
 * and NPC card sets from all_card_info.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Text;
using System.Net.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

[Serializable]
public partial class Globals : MonoBehaviour {
	// Global variables
	public static bool isDebug = false;
	/// <summary>
	/// Each debug flag is ANDed with isDebug, so setting isDebug to false turns all of them off
	/// whatever their own literal says; static initializers run in textual order, so isDebug
	/// already holds its value here.
	/// </summary>
	public static bool testForStunt = isDebug && false; // for MainGUI
	public static bool DEBUG_LOGIN = isDebug && false; // for Globals
	public static bool DEBUG_HTTP = isDebug && true; // for Client
	public static bool DEBUG_CARD = isDebug && false; // for Card
	public static bool DEBUG_IAP = isDebug && false;
	/// <summary>
	/// Read once in Start, before any request, to swap urlBase for the test host.
	/// </summary>
	public static bool TEST_SERVER = isDebug && false;
	
	public const String versionCode = "1.1";
	public const String versionName = "OB";
	
	public static bool HAMI_STORE = false;
	
	public static String urlBase = "https://cardgame.example/SWDCard/";
	/// <summary>
	/// These two are built when the class initializes, so they keep the first urlBase even if Start
	/// later replaces it for TEST_SERVER.
	/// </summary>
	public static String NEWS_URL = urlBase + "news.jsp";
	public static String HELP_URL = urlBase + "help.jsp";
	
	/// <summary>
	/// getHandCards walks ocards and ecards, so both must be non-null before it runs; mcards is
	/// only counted against MONSTER_NUM_MAX in getInformation.
	/// </summary>
	public static List<object> mcards = null;
	public static List<object> ocards = null;
	public static List<object> ecards = null;
	/// <summary>
	/// Keyed by card, monster or equipment ID; starts as an empty table when no cached copy exists,
	/// because Start decodes the default "{}".
	/// </summary>
	public static Hashtable all_card_info = null;
	/// <summary>
	/// Filled by checkUser: nickname to that player's LV, stored as a string.
	/// </summary>
	public static Hashtable oppInfo = new Hashtable();
	
    public static bool isShowAd = true;
    
    // Player's variables
    
    public static String user_account = null;
	public static String user_nickname = null;
    public static String user_password = null;
    public static int MONSTER_NUM_MAX = 24;
    public const int CARD_NUM_MAX = 48;
	/// <summary>
	/// Used as the requested length for every array Start reads from PlayerPrefsX, the achievement
	/// arrays included.
	/// </summary>
	private const int MAX_LEVEL = 150;
    /// <summary>
    /// levelExp[i] is the experience at which level i begins; getLevelByExp, getExpPercentage and
    /// getInformation all index into it.
    /// </summary>
    public static int[] levelExp;
    public static int[] levelPoint;
    public static int[] levelQuota;
    public static int isRegistEmail=0;
    public static String user_email = String.Empty;
    /// <summary>
    /// Stays -1 until RegistUser succeeds; RegistUser also resets it to -1 before sending.
    /// </summary>
    public static int user_ID = -1;
    public static int user_LV = 1;
    public static int user_EXP = 0;
    public static int user_gold = 0;
    public int user_token = 0;
    public static int user_gender = 0;
    public static string user_recommendID = null;
    public static int user_recommendNum=-1;
    /// <summary>
    /// Hold -1 until updateEquipEffect first runs, which resets both to 0 and then adds up the worn
    /// equipment.
    /// </summary>
    public static int user_equipmentATK=-1;
    public static int user_equipmentDEF=-1;
    public static String FirstMonster = null;
	public static Hashtable CurrentMonsterInfo = null;
    
    /// <summary>
    /// Six equipment slots; the array index is the slot number that myMonInfo passes to
    /// oneEquipment, and null slots are skipped everywhere.
    /// </summary>
    public static Hashtable[] activeEquip = new Hashtable[6];
    
    public static Hashtable user_equipments = null;
	public static int user_ActionPoint=0;
	public static int user_AP_MAX=0;
	public static int user_Point50 = 0;
	public static int user_PointAll = 0;
	public static int user_SummonPoint = 0;
    public static UnityScript.Lang.Array user_gift = null;
    public static Hashtable opponentsBefore;
    public static Hashtable monstersBefore;
    public static Hashtable opponentsUsedToBeat;
    public static Hashtable monstersUsedToBeat;
    private MainGUI main;
    private HelperView helper;
    private Client client;
    /// <summary>
    /// Returned by a successful RegistUser and sent back in the RegistGender, RegistMonster and
    /// RegistEmail forms.
    /// </summary>
    public static string CheckKey = null;
    /// <summary>
    /// Start resets this to -2 before the device check; checkUserByDevice sets -1 when the device
    /// has no account.
    /// </summary>
    public static int loginState = -2;
    
    public static string HanCardErrorMessage = null;
    
    public static int[] maxNumInDeck = {20, 5, 0};
    
    public static string unable_to_dress = null;
    
    public static int tokenAdded = 0;
    
    public static List<object> GiftBoxList = null;
    
    public static int giftBoxNo = 0;
    
    public static int synthPrice = -2;
    
    public static bool synthOK = false;
    
    public static Hashtable synthOBJ = null;
    
    public static List<object> friendList = null;
    
    public static int friendQuota = 0;
    
    public static Hashtable friendInfo = null;
    
    public static int friendNo = 0;
    
	public static bool resSucc = true;
	
	public static String desc = String.Empty;
	
    public static int addSummonPt = 0;
	
    public static int SummonPt = 0;
    
    public static int giftNo = 0;
    
    public static int applyNo = 0;
    
    public static List<object> applyList = null;
    
    public static List<object> giftList = null;
    
    public static bool applyResult = false;
    
    public static List<object> searchList = null;
    
    public static string buyResult = null;
    
    public static Hashtable equipItem = null;
    
    /// <summary>
    /// EQUIP_TYPE_TITLE and EQUIP_TYPE_NAME are parallel arrays of eight entries, so the same index
    /// gives the shown title and the internal name of one type.
    /// </summary>
    public static String[] EQUIP_TYPE_TITLE = { "武器", "頭具", "防具", "足具", "飾品", "特殊", "卡包", "元寶"};
    public static String[] EQUIP_TYPE_NAME = { "Arm", "Head", "Body", "Foot", "Accessories", "Special", "Cardpack", "Token" };
    /// <summary>
    /// Maps both the full type names and the one-letter codes to slot numbers, so "Arm" and "W"
    /// both give 0; Cardpack and Token have no entry, and looking them up gives null.
    /// </summary>
    public static Hashtable EQUIP_TYPE_NO = new Hashtable() 
    {
        { "Arm", 0 },
        { "Head", 1 },
        { "Body", 2 },
        { "Foot", 3 },
        { "Accessories", 4 },
        { "Special", 5 },
        { "W", 0 },
        { "H", 1 },
        { "P", 2 },
        { "S", 3 },
        { "G", 4 }
    };
    
    public static string unable_to_buy = null;
    
    public static Hashtable tokenInfo = null;
    
    /// <summary>
    /// Source for updatePointInfo; while it is null that method changes nothing.
    /// </summary>
    private Hashtable user_point_info = null;
    
    private string ChangePointTime = null;
    
    public static Hashtable all_versions = null;
    
    public static bool needsUpdate = false;
    
    public static string loadingDescription = String.Empty;

    
    #region ENERGY RECOVER RELATED
    public static readonly int ENERGY_RECOVER_PERIOD = 180;
    #endregion

    #region ACHIEVEMENT RELATED
    public const int ACHI_NUM = 150;
    public static float[] myAchievementList = null;
    public static String[] AchievementTitle = null;
    public static String[] AchievementInfo = null;
    public static int[] AchievementGetToken = null;
	private float userAchievementUpdatedTime = -600;
    #endregion

    #region INFORMATION RELATED
    public static UnityScript.Lang.Array sys_newsArray;
	public static String sys_newsString = null;
    #endregion

    #region STORE RELATED
    public static Hashtable EquiStore=null;
    public static UnityScript.Lang.Array ExtraStore=null;
    public static UnityScript.Lang.Array TokenStore=null;
    #endregion
    #region VIP
    public static Hashtable VIPInfo;
    public static int VIP=0;
    public static string[] productIdentifiers = null;
    #endregion
 
    #region RefillToken realted
    public static int RefilltType=0;
    #endregion

    #region Summon related
    public static IList SummonList;
    #endregion

    public static Hashtable recievedCardInfo;
    public static UnityScript.Lang.Array recievedCardAry;
    #region rank realted
    public static Hashtable[] UserRank = new Hashtable[6];
    public static UnityScript.Lang.Array[] Ranks = new UnityScript.Lang.Array[6];
    #endregion

    #region Achievement realted
    public static IList user_Achievement;
    #endregion

    #region notice realted
    public static UnityScript.Lang.Array noticeAry = new UnityScript.Lang.Array();
    #endregion
    
    #region explore map
    public IList exploreMapAry=null;
    #endregion
    
    #region special map
    public static int SpecialPassStage;
    public static string SpecialStartTime;
    public static string SpecialEndTime;
    public static Hashtable specialMapInfo=null;
    public static int SpecialMapID;
    #endregion
    
    #region Pass related
    public int topLevelPass;
    public int stageSmallPass;
    public int stagePass;
	public int maxLevel = 5;
	public static string stageOpenMessage;
    #endregion
    
    #region battle relate
    public static int win_LV;
    public static int win_gold;
    public static int win_exp;
    public static int win_type;
    public static Hashtable warMonsterInfo;
    public static UnityScript.Lang.Array npcCardSet;
    /// <summary>
    /// Overwritten on every getAIHandCards call with one of the two lists below, chosen by level.
    /// </summary>
    static string[] npcDefaultCards = null;
    static string[] npcDefaultCards1 = {"O-001","O-002","O-003","O-004","O-005","O-006","O-007","O-008","O-009","O-010",
"O-011","O-012","O-013","O-014","O-015","O-016","O-017","O-018","O-019","O-020",
"O-021","O-022","O-023","O-024","O-025","O-026","O-027","O-028","O-029","O-030",
"O-031","O-032","O-033","O-034","O-035","O-036","O-037","O-038","O-039","O-040",
"O-041","O-043","O-044","O-045","O-052","O-053","O-054","O-056","O-058","O-060",
"O-062","O-063","O-066","O-068","O-071","O-073","O-074","O-077","O-088","O-089",
"O-092","O-095","O-096","O-097","O-098","O-099","O-100","O-105","O-106","O-107",
"O-110","O-112","O-113","O-119","O-124"};
    static string[] npcDefaultCards2 = {"O-008","O-011","O-012","O-014","O-017","O-018","O-020","O-021","O-022","O-024",
"O-025","O-026","O-027","O-028","O-030","O-031","O-032","O-033","O-034","O-035",
"O-036","O-037","O-039","O-040","O-041","O-042","O-043","O-044","O-045","O-046",
"O-049","O-050","O-052","O-053","O-054","O-056","O-057","O-058","O-060","O-061",
"O-064","O-066","O-067","O-069","O-070","O-073","O-074","O-075","O-080","O-081",
"O-082","O-083","O-084","O-087","O-088","O-089","O-090","O-092","O-094","O-095",
"O-096","O-097","O-098","O-099","O-100","O-101","O-102","O-104","O-105","O-106",
"O-107","O-108","O-112","O-113","O-119","O-120","O-121","O-122","O-124","O-125"};
    public static List<object> warList = null;
    public static DateTime server_time;
    /// <summary>
    /// Server clock minus device clock, set by updateServerTime; timeLeft subtracts it to compare
    /// against server time.
    /// </summary>
    public static TimeSpan server_time_d;
    public static List<object> warDetailList = null;
    public static int war_result_type = 0;
    #endregion

    #region login realted
    public static int LoginCount = 0;
    public static string YearMonth = null;
    public static int LoginMonth = 0;
    public static IList AwardList;
    #endregion

    #region Request Related
    public static List<int> dailyGiftList=null;
    public static int haveFriendGift=0;
    public static int haveFriendInvited=0;
    public static int haveGiftBoxNotice=0;
    public static int haveWar=0;
    public static int haveWarAward=0;
    #endregion

    #region http request
    public static Hashtable jsonObj1;
    public static IList jsonObj2;
    /// <summary>
    /// Shared result of the last request, written by doHttpRequest, by the early exits of the
    /// Regist methods and by purchaseFailed.
    /// </summary>
    public static bool requestResult = false;
    public static string requestResultDesc = null;
    #endregion

    #region Proccessing
    /// <summary>
    /// True only while doHttpRequest waits for its reply.
    /// </summary>
    public static bool isDoing=false;
    #endregion

    #region Shutdown related
    /// <summary>
    /// Set by doHttpRequest when a reply carries a "Shutdown" string; nothing here clears it again.
    /// </summary>
    public static bool isShutdown=false;
    public static string ShutdownText=null;
    #endregion

    #region IAP realted
    bool isIABSupported;
    #endregion

    #region IAB key
        
    /// <summary>
    /// Passed to GoogleIAB.init in storeKitSetting.
    /// </summary>
    private const string frontKey = "YOUR_STORE_PUBLIC_KEY_PART";
    #endregion

    #region unity system
    
	/// <summary>
	/// Draws only in debug builds: a version label and, while the tutorial has not reached step 50,
	/// a button that jumps it straight to that step.
	/// </summary>
	public void OnGUI() {
		if (!isDebug)
			return;
	
        GUI.depth = 0;
        GUI.Label(new Rect(10, Screen.height - 20, 100, 20), "Debug: " + versionName);

        // The && short-circuits, so the button is neither drawn nor tested once helpStep is 50 or
        // more.
        if (helper.helpStep < 50 && GUI.Button(new Rect(100, Screen.height - 40, 100, 40), "skip help"))
        {
            helper.updateHelp(50);
            helper.helpStep = 50;
            MainGUI.lockMenuSelect = -1;
        }
		
	}
    
	/// <summary>
	/// Order matters: the keys must be set before the first encrypted read, the IAB handlers before
	/// any purchase event, and login runs only after the version check has finished.
	/// </summary>
	public IEnumerator Start () {
        if (TEST_SERVER) urlBase = "http://203.0.113.10/SWDCard/";
		// Assigned before any EncryptedPlayerPrefs read below, since those reads depend on these
		// keys.
		EncryptedPlayerPrefs.keys = new string[]{"KEY_PLACEHOLDER_1","KEY_PLACEHOLDER_2","KEY_PLACEHOLDER_3","KEY_PLACEHOLDER_4","KEY_PLACEHOLDER_5"};
		
		main = (MainGUI) gameObject.GetComponent(typeof(MainGUI));
		helper = (HelperView) gameObject.GetComponent(typeof(HelperView));
		client = (Client) gameObject.GetComponent(typeof(Client));
	
		storeKitSetting();
		
		// Set all_card_info
        string encodedString = EncryptedPlayerPrefs.GetString("all_card_info", "{}" );
        // With nothing cached, the default "{}" decodes to an empty Hashtable, so the cast and
        // later lookups still work.
        all_card_info = (Hashtable) MiniJSON.jsonDecode(encodedString);
		
		// Each table is read at MAX_LEVEL length with default 0; getLevelByExp stops at a drop in
		// the table, so a zero tail ends the levels.
		levelExp = PlayerPrefsX.GetIntArray("levelExp", 0, MAX_LEVEL);
		levelPoint = PlayerPrefsX.GetIntArray("levelPoint", 0, MAX_LEVEL);
		levelQuota = PlayerPrefsX.GetIntArray("levelQuota", 0, MAX_LEVEL);
		// Set achievements
		AchievementTitle = PlayerPrefsX.GetStringArray("AchievementTitle", string.Empty, MAX_LEVEL);
		AchievementInfo = PlayerPrefsX.GetStringArray("AchievementInfo", string.Empty, MAX_LEVEL);
		AchievementGetToken = PlayerPrefsX.GetIntArray("AchievementGetToken", 0, MAX_LEVEL);
		myAchievementList = PlayerPrefsX.GetFloatArray("myAchievementList", 0, MAX_LEVEL);
		
		opponentsBefore = PlayerPrefsX.GetHashtable("opponentsBefore");
		monstersBefore = PlayerPrefsX.GetHashtable("monstersBefore");
		opponentsUsedToBeat = PlayerPrefsX.GetHashtable("opponentsUsedToBeat");
		monstersUsedToBeat = PlayerPrefsX.GetHashtable("monstersUsedToBeat");
		
		isShowAd = PlayerPrefsX.GetBool("isShowAd", true);
		
        // The default "[]" decodes to an empty list when nothing has been stored.
        exploreMapAry=(IList) MiniJSON.jsonDecode(EncryptedPlayerPrefs.GetString("exploreMapAry", "[]"));
		
		// Waits for the version coroutine; if needsUpdate is set once it finishes, Start stops
		// here and never logs in.
		yield return StartCoroutine(getVersion());
		
		if (needsUpdate)
			yield break;
		
        loginState = -2;
        yield return StartCoroutine(checkUserByDevice());
	}
	
	public virtual void storeKitSetting()
	{
		// Subscribes the purchase handlers; OnDestroy removes the same two, so events stop
		// reaching this component once it is gone.
		GoogleIAB.init(frontKey);
		GoogleIAB.purchaseSucceededEvent += purchaseSucceeded;
		GoogleIAB.purchaseFailedEvent += purchaseFailed;
	}
	/// <summary>
	/// Each successful purchase starts its own BuyToken coroutine, passing the SKU, the receipt and
	/// this component.
	/// </summary>
	void purchaseSucceeded(string sku, string receipt) { StartCoroutine(new BuyToken(sku, receipt, this).GetEnumerator()); }
	/// <summary>
	/// Writes the shared outcome, so UI that polls requestResult sees the failure the same way it
	/// would see a failed request.
	/// </summary>
	void purchaseFailed(string error) { requestResult = false; requestResultDesc = "購買失敗"; }
	void OnDestroy() { GoogleIAB.purchaseSucceededEvent -= purchaseSucceeded; GoogleIAB.purchaseFailedEvent -= purchaseFailed; }
	
	#endregion
	#region implemented
	
	/// <summary>
	/// Recomputes the totals from scratch each call: for instance, two worn items with ATK 12 and
	/// "8" give user_equipmentATK 20, because values are parsed from their string form and so may
	/// be numbers or strings.
	/// </summary>
	public virtual void updateEquipEffect()
	{
		user_equipmentATK = 0;
        user_equipmentDEF = 0;
        foreach (Hashtable equip in activeEquip)
        {
            if (equip == null)
            {
                continue;
            }
            String equipID = (String) equip["EquipmentID"];
            // Every worn EquipmentID needs an entry in all_card_info, since equipInfo is indexed
            // below without a null check.
            Hashtable equipInfo = (Hashtable)all_card_info[equipID];
            if (equipInfo["ATK"] != null) user_equipmentATK += UnityScript.Lang.UnityBuiltins.parseInt(string.Empty+equipInfo["ATK"]);
            if (equipInfo["DEF"] != null) user_equipmentDEF += UnityScript.Lang.UnityBuiltins.parseInt(string.Empty+equipInfo["DEF"]);
        }
	}
	/// <summary>
	/// Calls updateEquipEffect first, so the ATK and DEF lines always show current totals.
	/// </summary>
	public virtual String getInformation()
	{
		updateEquipEffect();
		
		String infoText = string.Empty;
        // Shows the experience still needed: at LV 3 with levelExp[4] = 450 and EXP 400 it prints
        // 50; when the table has no entry for the next level it prints the max-level line instead.
        if (levelExp != null && levelExp.Length > user_LV + 1)
            infoText += "升級所需經驗值：" + (levelExp[user_LV + 1] - user_EXP) + "\n";
        else
            infoText += "已達目前最高等級\n";
        if (mcards != null)
        {
            infoText += "神魔卡數：" + mcards.Count + "/" + MONSTER_NUM_MAX + "\n";
        }
        infoText += "一般牌數：" + getCardNum() + "/" + CARD_NUM_MAX + "\n";
        infoText += "裝備提升攻擊：" + user_equipmentATK + "\n";
        infoText += "裝備提升防禦：" + user_equipmentDEF + "\n";
        infoText += "帳號：" + user_account + "\n";
        infoText += "推薦ID：" + user_recommendID + "\n";
        infoText += "推薦次數：" + user_recommendNum + "\n";
        
        return infoText;
	}
	/// <summary>
	/// Accepts 4 to 16 ASCII letters or digits; the loop breaks at the first other character, so i
	/// reaches the length only when every character passed, e.g. "abc!" stops at 3 and is rejected.
	/// </summary>
	public virtual bool checkLegalName(String text)
	{
		if (text == null)
            return false;
        if (text.Length < 4)
            return false;
        if (text.Length > 16)
            return false;
        int i = 0;
        for (; i < text.Length; i++)
        {
            char c = text[i];
            if ('a' <= c && c <= 'z') continue;
            if ('A' <= c && c <= 'Z') continue;
            if ('0' <= c && c <= '9') continue;
            break;
        }
        return i == text.Length;
	}
	/// <summary>
	/// Same rule as checkLegalName, applied to passwords before hashing.
	/// </summary>
	public virtual bool checkLegalPass(String text)
	{
		if (text == null)
            return false;
        if (text.Length < 4)
            return false;
        if (text.Length > 16)
            return false;
        int i = 0;
        for (; i < text.Length; i++)
        {
            char c = text[i];
            if ('a' <= c && c <= 'z') continue;
            if ('A' <= c && c <= 'Z') continue;
            if ('0' <= c && c <= '9') continue;
            break;
        }
        return i == text.Length;
	}
	
	#endregion
	#region http request
	// Reply convention (the server stand-in follows it): HTTP 200 with a JSON body. An array (jsonObj2) is a success. An object
	// (jsonObj1, kept on failure too) is a success unless it has a string "Error" (-> requestResultDesc, e.g. "Repeat Login")
	// or a string "Shutdown" (maintenance: isShutdown, ShutdownText).
	public virtual IEnumerator doHttpRequest(String name, WWWForm form)
	{
		isDoing = true;
		// A null form sends a GET; otherwise the fields go out as a POST.
		WWW www = (form == null) ? new WWW(urlBase + name) : new WWW(urlBase + name, form);
		yield return www;
		isDoing = false;
		// On a transport error reply stays null, which leaves both jsonObj fields null and yields
		// the network-failure message below.
		object reply = (www.error == null) ? MiniJSON.jsonDecode(www.text) : null;
		www.Dispose();
		// An object reply fills only jsonObj1 and an array only jsonObj2; any other decoded value
		// leaves both null and counts as a failure.
		jsonObj1 = reply as Hashtable;
		jsonObj2 = reply as IList;
		// && binds tighter than ||, so any array succeeds, while an object succeeds only without a
		// string "Error" or "Shutdown".
		requestResult = jsonObj2 != null || jsonObj1 != null && !(jsonObj1["Error"] is string) && !(jsonObj1["Shutdown"] is string);
		// Shutdown is checked first and leaves requestResultDesc as it was; in the else branch a
		// non-null jsonObj1 must carry a string "Error", so the cast finds one.
		if (jsonObj1 != null && jsonObj1["Shutdown"] is string)
		{
			isShutdown = true;
			ShutdownText = (string) jsonObj1["Shutdown"];
		}
		else if (!requestResult)
			requestResultDesc = (jsonObj1 != null) ? (string) jsonObj1["Error"] : "網路連線失敗，請稍後再試。";
	}
	/// <summary>
	/// Checks format locally before any network call and reports a failure through the shared
	/// fields without sending anything.
	/// </summary>
	public virtual IEnumerator RegistUser(String account, String nickname, String pwd, String referrals)
	{
		if (!checkLegalName(account) || !checkLegalPass(pwd))
		{
			requestResult = false;
			requestResultDesc = "格式不符"; 
			yield break;
		}
		// From here on the password only travels and is stored as its lowercase MD5 hex digest.
		pwd = Md5Sum(pwd);
		
        // Account and hashed password are stored before the request, so they stay set even when
        // registration fails.
        user_account = account;
        user_password = pwd;
        user_ID = -1;
        WWWForm form = new WWWForm();
        form.AddField("account", account);
        form.AddField("nickname", nickname);
        form.AddField("pwd", pwd);
        form.AddField("referrals", referrals);
		form.AddField("DeviceType", string.Empty + getDeviceType());
		form.AddField("DeviceID", getDeviceID());
		form.AddField("Device", string.Empty + SystemInfo.deviceName);
		
		yield return StartCoroutine(doHttpRequest("RegistUser", form));
		if (requestResult)
		{
            // UserID and CheckKey are read through their string form, so numeric and string JSON
            // values both work.
            user_ID = UnityScript.Lang.UnityBuiltins.parseInt(jsonObj1["UserID"]+string.Empty);
            CheckKey = jsonObj1["CheckKey"] + string.Empty;
		}
	}
	/// <summary>
	/// Sends user_ID and CheckKey, so it relies on a prior successful RegistUser or login having
	/// set them.
	/// </summary>
	public virtual IEnumerator RegistGender(int gender)
	{
		WWWForm form = new WWWForm();
        form.AddField("userid", string.Empty+user_ID);
        form.AddField("gender", string.Empty + gender);
        form.AddField("CheckKey", string.Empty + CheckKey);
		
		yield return StartCoroutine(doHttpRequest("RegistGender", form));
	}
	public virtual IEnumerator RegistMonster(String monster)
	{
		WWWForm form = new WWWForm();
        form.AddField("userid", string.Empty+user_ID);
        form.AddField("monster", string.Empty + monster);
        form.AddField("CheckKey", string.Empty + CheckKey);
		
		yield return StartCoroutine(doHttpRequest("RegistMonster", form));
	}
	public virtual IEnumerator RegistEmail(String email)
	{
		// Only checks that "@" and "." appear somewhere, so "a.b@c" passes; the server does any
		// stricter check.
		if (email.IndexOf("@") == -1 || email.IndexOf(".") == -1)
		{
			requestResult = false;
			requestResultDesc = "Email格式有誤";
			yield break;
		}
		
		WWWForm form = new WWWForm();
		form.AddField("userid", string.Empty+user_ID);
        form.AddField("email", string.Empty + email);
        form.AddField("CheckKey", string.Empty + CheckKey);
		
		yield return StartCoroutine(doHttpRequest("RegistEmail", form));
		
		if (requestResult)
		{
            // Local email state changes only after the server accepts the address.
            isRegistEmail = 1;
            user_email = email;
		}
	}
	
	
	#endregion
	
	#region my functions
	
	/// <summary>
	/// Returns the level whose threshold exp has reached; e.g. with levelExp {0,10,30,60,0,...},
	/// exp 35 stops at i=3 and gives level 2.
	/// </summary>
	public virtual int getLevelByExp(int exp)
	{
		for (int i = 1; i < levelExp.Length; i++) {
			if (exp < levelExp[i])
				return i - 1;
			// Treats a drop in the table as its end: exp 100 with the table above passes 60, then
			// sees 0 < 60 at i=4 and returns 3.
			if (levelExp[i] < levelExp[i-1])
				return i - 1;
		}
		
		// Reached only when exp is at or above every threshold of a non-decreasing table.
		return levelExp.Length - 1;
	}
	/// <summary>
	/// Fraction of the way through the current level: with thresholds 30 and 60, exp 45 gives
	/// (45-30)/30 = 0.5.
	/// </summary>
	public virtual float getExpPercentage(int exp)
	{
		int my_lv = getLevelByExp(exp);
		if (levelExp.Length > my_lv + 1)
        {
			float levelExpSpan = levelExp[my_lv + 1] - levelExp[my_lv];
			// The span is a float, so the division is not integer division; a zero or negative
			// span, as at a zero-filled tail, returns 0.
			return ( levelExpSpan > 0 ) ? ((exp - levelExp[my_lv]) / levelExpSpan) : 0;
        }
        else return 0;
	}
	
	
	
	
	/// <summary>
	/// Closed form 15·n(n+1)/2, unrelated to the levelExp table: level 3 gives 3·4·15/2 = 90;
	/// n(n+1) is always even, so the integer division is exact.
	/// </summary>
	public virtual int getExpByLevel(int myLV){ return myLV * (myLV+1) * 15 / 2;}
	
	/// <summary>
	/// Price is the base Sale value plus (Star+2)·15 per level above 1: Sale 100, Star 3, LV 4
	/// gives 100 + 5·15·3 = 325, and a level-1 monster sells for Sale alone.
	/// </summary>
	public virtual int getSalePrize(Hashtable monster)
    {
        String monsterID = (String)monster["MonsterID"];
        Hashtable monsterInfo = (Hashtable)all_card_info[monsterID];
		int rawValue = Convert.ToInt32(monsterInfo["Sale"]);
		int starValue = Convert.ToInt32(monsterInfo["Star"]) + 2;
		int lv = Convert.ToInt32(monster["LV"]);
		return rawValue + (starValue * 15 * (lv - 1));
    }
    
    /// <summary>
    /// Copies the cached point data into the statics; ChangePointTime becomes null when that entry
    /// is not a string.
    /// </summary>
    public virtual void updatePointInfo()
    {
        if (user_point_info == null) return;
        user_ActionPoint = Convert.ToInt32(user_point_info["ActionPoint"]);
        user_AP_MAX = Convert.ToInt32(user_point_info["AP_MAX"]);
        ChangePointTime = user_point_info["ChangePointTime"] as string;
    }
    
    public virtual TimeSpan timeLeft(String time) { return timeLeft(time, 0); }
    /// <summary>
    /// Remaining time until time plus minutes, measured on the server clock: if the server is 5
    /// minutes ahead, a 12:10 target read at device time 12:00 gives 12:10 - 12:00 - 5 min = 5
    /// minutes; an unparsable time gives zero.
    /// </summary>
    public virtual TimeSpan timeLeft(String time, int minutes)
    {
        DateTime t;
        if (!DateTime.TryParse(time, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out t)) return TimeSpan.Zero;
        return t.AddMinutes(minutes) - DateTime.Now - server_time_d;
    }
    
    /// <summary>
    /// Unlike timeLeft this uses Parse, so a malformed time string throws instead of returning a
    /// default.
    /// </summary>
    public virtual void updateServerTime(String now)
    {
        server_time = DateTime.Parse(now, System.Globalization.CultureInfo.InvariantCulture);
        server_time_d = server_time - DateTime.Now;
    }
    
    /// <summary>
    /// The nickname is escaped into the query string; on success its LV is cached in oppInfo under
    /// that nickname.
    /// </summary>
    public virtual IEnumerator checkUser(String nickName)
    {
        yield return StartCoroutine(doHttpRequest("checkUser?nickname=" + Uri.EscapeDataString(nickName), null));
        if (requestResult) oppInfo[nickName] = string.Empty + jsonObj1["LV"];
    }
	
	public virtual string getDeviceID()
	{
		return SystemInfo.deviceUniqueIdentifier + string.Empty;
	}
	public virtual string getDeviceType() { return "android"; }
	public virtual string getPlatformType() { return "Google"; }
	/// <summary>
	/// BitConverter gives uppercase pairs separated by dashes; removing the dashes and lowercasing
	/// yields a 32-character lowercase hex string.
	/// </summary>
	public virtual string Md5Sum(string strToEncrypt)
	{
		byte[] hashBytes = MD5.Create().ComputeHash(new UTF8Encoding().GetBytes(strToEncrypt));
		return BitConverter.ToString(hashBytes).Replace("-", string.Empty).ToLower();
	}
	/// <summary>
	/// Asks the server whether this device already has an account; either way the outcome ends in
	/// loginState or the Login coroutine.
	/// </summary>
	public virtual IEnumerator checkUserByDevice()
	{
		WWWForm form = new WWWForm();
		form.AddField("DeviceType", string.Empty + getDeviceType());
		form.AddField("DeviceID", getDeviceID());
		
		if (isDebug) Debug.Log("checkUserByDevice: DeviceID = " + getDeviceID());
		
		yield return StartCoroutine(doHttpRequest("checkUserByDevice", form));
		if (requestResult)
		{
			user_account = (string) jsonObj1["Account"];
			user_password = (string) jsonObj1["PWD"];
			// Login is started but not yielded on, so this coroutine and Start finish before login
			// completes.
			StartCoroutine(Login(user_account, user_password, true));
		}
		else
		{
			// has not registered
			if (jsonObj1 != null)
	            user_account = string.Empty + jsonObj1["NewAccount"];
	        // A network failure also ends here, since requestResult is false then too; NewAccount
	        // is read only when the server answered with an object.
	        user_password = "0000";
	        loginState = -1;
		}
	}
	
	#endregion
	#region battle statics
	// 出戰的神魔 (CurrentMonsterInfo) 與穿著的裝備
	public static oneMonster myMonInfo
	{
		// Builds a new oneMonster on every read from CurrentMonsterInfo, which must be non-null,
		// and adds one oneEquipment per non-null slot with its slot index.
		get
		{
			oneMonster mon = new oneMonster(string.Empty + CurrentMonsterInfo["MonsterID"], CurrentMonsterInfo);
			for (int i = 0; i < activeEquip.Length; i++)
				if (activeEquip[i] != null)
					mon.equipment.Push(new oneEquipment(string.Empty + activeEquip[i]["EquipmentID"], i));
			return mon;
		}
	}

	// 對手的神魔："<屬性>,<對手資料>"，資料內含 MonsterID；HP 等以目前關卡 (變異神魔) 為準
	public static oneMonster detailProperty(string id)
	{
		// Keeps the text from the first "M-" onward, e.g. "x,M-012" gives "M-012"; the id must
		// contain "M-", and stage data falls back to an empty table when none is set.
		return new oneMonster(id.Substring(id.IndexOf("M-")), MainGUI.currentStageInfo ?? new Hashtable());
	}

	// 牌組 (HandCard == 1 的活物卡、奇術卡) 洗牌後的 CardID
	public static UnityScript.Lang.Array getHandCards()
	{
		// Builds the deck from cards whose HandCard equals 1, compared through the Boo runtime
		// equality operator.
		UnityScript.Lang.Array cards = new UnityScript.Lang.Array();
		// Each card is inserted at a random index from 0 to the current length inclusive, because
		// Random.Range's int upper bound is exclusive; this yields a uniformly random order.
		foreach (List<object> list in new List<object>[] { ocards, ecards })
			foreach (Hashtable card in list)
				if (Boo.Lang.Runtime.RuntimeServices.EqualityOperator(card["HandCard"], 1))
					((IList)cards).Insert(UnityEngine.Random.Range(0, cards.length + 1), card["CardID"]);
		return cards;
	}

	// NPC 的牌：npcCardSet[關卡]，沒有時用預設牌組 (第一張地圖 1，其餘 2)
	public static UnityScript.Lang.Array getAIHandCards(int level)
	{
		// Level 0 or any negative level uses the first default list; every positive level uses the
		// second.
		npcDefaultCards = (level > 0) ? npcDefaultCards2 : npcDefaultCards1;
		// npcCardSet[level] is used only when the set exists and level is a valid index; otherwise
		// the default list applies.
		IEnumerable ids = (npcCardSet != null && level >= 0 && level < npcCardSet.length) ? (IEnumerable)npcCardSet[level] : npcDefaultCards;
		UnityScript.Lang.Array cards = new UnityScript.Lang.Array();
		// IDs absent from all_card_info are dropped, so with empty card info the NPC hand is
		// empty.
		foreach (object id in ids)
			if (all_card_info[id] != null)
				cards.Push(id);
		return cards;
	}
	#endregion
}
