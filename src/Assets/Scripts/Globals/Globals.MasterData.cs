/*
 * Downloads the game's master data from the server and caches it locally, stepping through Unity
 * coroutines. getVersion fetches a version table, stops early when the server's app version is
 * newer than versionCode, and otherwise re-downloads each data category whose version string
 * differs from the one saved in EncryptedPlayerPrefs. Monster, card, equipment and token-store
 * records are merged into the shared all_card_info hashtable, which is saved once after any
 * category changed. Every loader reads jsonObj1, jsonObj2 and requestResult straight after
 * yielding on doHttpRequest, before another request can replace them.
 */
using UnityEngine;

public partial class Globals : MonoBehaviour
{
	private System.Collections.IEnumerator getVersion()
	{
		// Reset here and then appended to by each later step, so it holds the progress log of this
		// run only.
		loadingDescription = "取得版本資訊...\n";
		yield return StartCoroutine(doHttpRequest("getVersion",null));
		
		if (requestResult) {
			loadingDescription += "確認版本...\n";
			bool dataUpdated = false;
			// Concatenating with string.Empty turns a number or null JSON value into text before
			// parsing; "1.2" against a versionCode of "1.1" gives 1.2 > 1.1 and blocks start-up,
			// while "1.10" parses equal to "1.1".
			float appVersion = UnityScript.Lang.UnityBuiltins.parseFloat(string.Empty+jsonObj1["AppVersion"]);
			// versionName is appended so a client with a different versionName sees a different
			// string and re-downloads even when the server number is unchanged, e.g. server "7"
			// with versionName "X" is stored as "7X".
			string monsterVersion = string.Empty + jsonObj1["Monster"] + versionName;
			string cardVersion = string.Empty + jsonObj1["Card"] + versionName;
			string achievementVersion = string.Empty + jsonObj1["Achievement"] + versionName;
			string equipmentVersion = string.Empty + jsonObj1["Equipment"] + versionName;
			string levelTableVersion = string.Empty + jsonObj1["LVTable"] + versionName + "v1";
			string exploreMapVersion = string.Empty + jsonObj1["ExploreMap"] + versionName;
			
			// requestResult is set false so callers treat this as a failed request; yield break
			// leaves before all_versions is set or any data is downloaded.
			if (appVersion > UnityScript.Lang.UnityBuiltins.parseFloat(versionCode)) {
				loadingDescription += "程式有新版本\n請更新後再開啟遊戲。\n";
				needsUpdate = true;
				requestResult = false;
				requestResultDesc = "程式有新版本, 請更新後再開啟遊戲。";
				yield break;
			}
			all_versions = jsonObj1;
			
			// Unity's cache of downloaded assets is cleared before the monster data is re-fetched.
			if (monsterVersion != EncryptedPlayerPrefs.GetString("Monster")) {
				Caching.CleanCache();
				yield return StartCoroutine(getAllMonster());
				// The new version is stored only on success, so a failed download is retried next
				// launch, but dataUpdated is still set and whatever was merged gets saved.
				if (requestResult) EncryptedPlayerPrefs.SetString("Monster", monsterVersion);
				dataUpdated = true;
			}
			
			if (cardVersion != EncryptedPlayerPrefs.GetString("Card")) {
				loadingDescription += "更新卡片資料...";
				yield return StartCoroutine(getAllCard());
				if (requestResult) EncryptedPlayerPrefs.SetString("Card", cardVersion);
				dataUpdated = true;
				loadingDescription += "完成\n";
			}
			
			if (equipmentVersion != EncryptedPlayerPrefs.GetString("Equipment")) {
				yield return StartCoroutine(Sys_getAllEquipment());
				if (requestResult) EncryptedPlayerPrefs.SetString("Equipment", equipmentVersion);
				dataUpdated = true;
			}
			
			if (achievementVersion != EncryptedPlayerPrefs.GetString("Achievement")) {
				yield return StartCoroutine(getAllAchievement());
				if (requestResult) EncryptedPlayerPrefs.SetString("Achievement", achievementVersion);
				dataUpdated = true;
			}
			
			// No dataUpdated here, because the level table is saved to its own PlayerPrefsX arrays
			// rather than to all_card_info.
			if (levelTableVersion != EncryptedPlayerPrefs.GetString("LVTable")) {
				yield return StartCoroutine(getLevelTable());
				if (requestResult) EncryptedPlayerPrefs.SetString("LVTable", levelTableVersion);
			}
			
			// An empty in-memory map forces a download even when the saved version matches.
			if (exploreMapAry == null || exploreMapVersion != EncryptedPlayerPrefs.GetString("ExploreMap")) {
				yield return StartCoroutine(getExploreMap());
				if (requestResult) EncryptedPlayerPrefs.SetString("ExploreMap", exploreMapVersion);
				dataUpdated = true;
			}
			
			// These two requests run on every version check, whatever the version strings say.
			yield return StartCoroutine(getSummonList());
			yield return StartCoroutine(getStageOpenCount());
			
			if (dataUpdated) {
				// All merged categories are saved together as one JSON string.
				EncryptedPlayerPrefs.SetString("all_card_info", MiniJSON.jsonEncode(all_card_info));
				loadingDescription += "儲存資料\n";
			}
		}
	}
	
	
	/// <summary>
	/// Monster IDs become string keys, while the card and equipment loops store under the raw JSON
	/// value; a Hashtable treats 5 and "5" as different keys, so lookups must use the matching
	/// type.
	/// </summary>
	private System.Collections.IEnumerator getAllMonster()
	{
		yield return StartCoroutine(doHttpRequest("getAllMonster",null));			
		if (jsonObj1 != null) {
			System.Collections.IList monsterList = (System.Collections.IList)jsonObj1["MonsterList"];
			System.Collections.Hashtable monster;
			foreach (System.Object monsterItem in monsterList) {
				monster = (System.Collections.Hashtable)monsterItem;
				all_card_info[monster["MonsterID"] +""] = monster;
			}
		}
	}
	
	
	private System.Collections.IEnumerator getAllCard()
	{
		yield return StartCoroutine(doHttpRequest("getAllCard",null));

		if (jsonObj1 != null)
		{
			System.Collections.IList cardList = (System.Collections.IList)jsonObj1["CardList"];
			// Entries with a repeated ID overwrite the earlier one.
			for (int cardIndex=0 ; cardIndex< cardList.Count ; cardIndex++)
			{
				System.Collections.Hashtable card = (System.Collections.Hashtable)cardList[cardIndex];
				if (card != null)
					all_card_info[card["CardID"]] = card;
				else
				{
					Debug.Log("["+cardIndex+"] "+"info = null");
					// A null entry stops the loop; entries before it stay merged and entries after
					// it are skipped.
					break;
				}						
			}
		}
	}
	
	private System.Collections.IEnumerator Sys_getAllEquipment()
	{
		yield return StartCoroutine(doHttpRequest("getAllEquipment",null));
		
		if (jsonObj1 != null)
		{
			System.Collections.IList equipmentList = (System.Collections.IList)jsonObj1["EquipmentList"];
			for (int equipmentIndex=0 ; equipmentIndex< equipmentList.Count ; equipmentIndex++)
			{
				System.Collections.Hashtable equipment = (System.Collections.Hashtable)equipmentList[equipmentIndex];
				if (equipment != null)
					all_card_info[equipment["EquipmentID"]] = equipment;
				else
				{
					Debug.Log("["+equipmentIndex+"] "+"info = null");
					break;
				}						
			}
		}
	}
	
	
	
	
	private System.Collections.IEnumerator getLevelTable() {
		yield return StartCoroutine(doHttpRequest("getLevelTable",null));
		
		if (requestResult) {
			UnityScript.Lang.Array levelArray = ListX.ToArray((System.Collections.IList)jsonObj1["LVTable"]);
			// Sized one past the row count so 1-based levels fit, e.g. 50 rows give indices 0 to
			// 50; levelPoint and levelQuota are not reallocated and must already exist.
			levelExp = new int[levelArray.length + 1];
			int level;
			int experience;
			int point;
			int levelFriendQuota;
			System.Collections.Hashtable levelRow; 
			foreach (System.Object levelItem in levelArray) {
				levelRow = (System.Collections.Hashtable)levelItem;
				level = UnityScript.Lang.UnityBuiltins.parseInt(levelRow["LV"] +"");
				experience = UnityScript.Lang.UnityBuiltins.parseInt(levelRow["EXP"] +"");
				point = UnityScript.Lang.UnityBuiltins.parseInt(levelRow["Point"] +"");
				levelFriendQuota = UnityScript.Lang.UnityBuiltins.parseInt(levelRow["FriendQuota"] +"");
				// Rows at or above MAX_LEVEL are ignored.
				if (level < MAX_LEVEL)
				{
					levelExp[level]    = experience;
					levelPoint[level]  = point;
					levelQuota[level]  = levelFriendQuota;
				}
			}
			// Persisted so the tables are available without this request.
			PlayerPrefsX.SetIntArray("levelExp",levelExp);
			PlayerPrefsX.SetIntArray("levelPoint",levelPoint);
			PlayerPrefsX.SetIntArray("levelQuota",levelQuota);
		}
	}
	
	
	private System.Collections.IEnumerator getAllAchievement() {
		yield return StartCoroutine(doHttpRequest("getAllAchievement",null));
		
		if (requestResult) {
			UnityScript.Lang.Array achievementArray = ListX.ToArray((System.Collections.IList)jsonObj1["AchievementList"]);
			int achievementId;				
			System.Collections.Hashtable achievement; 
			foreach (System.Object achievementItem in achievementArray) {
				achievement = (System.Collections.Hashtable)achievementItem;
				achievementId = System.Convert.ToInt32(achievement["AchievementID"]);
				// IDs beyond the fixed-size title array are dropped, and the three arrays are
				// indexed in step.
				if (achievementId < Globals.AchievementTitle.Length) {
					Globals.AchievementTitle[achievementId] = (string)achievement["AchievementTitle"];
					Globals.AchievementInfo [achievementId] = (string)achievement["AchievementInfo"];
					Globals.AchievementGetToken[achievementId] = System.Convert.ToInt32(achievement["getToken"]);
				}
			}
			PlayerPrefsX.SetStringArray("AchievementTitle",		Globals.AchievementTitle);
			PlayerPrefsX.SetStringArray("AchievementInfo",		Globals.AchievementInfo);
			PlayerPrefsX.SetIntArray("AchievementGetToken",	Globals.AchievementGetToken);
		} 
	}
	
	
	private System.Collections.IEnumerator getNews() {
		yield return StartCoroutine(doHttpRequest("getNews",null));
		
		if (requestResult) {
			// News comes from jsonObj2, not jsonObj1.
			sys_newsArray = ListX.ToArray(jsonObj2);
			sys_newsString = string.Empty;
			System.Collections.Hashtable news; 
			foreach (System.Object newsItem in sys_newsArray) {
				news = (System.Collections.Hashtable)newsItem;
				// Top items are prepended and others appended: A normal, B top, C normal gives B,
				// A, C, and a later top item lands above an earlier one.
				if (System.Convert.ToInt32(news["isTop"]) == 1){
					sys_newsString = news["NewsTitle"] +"\n"+ news["NewsDate"] +"\n"+ news["NewsContent"] +"\n\n"+ sys_newsString;
				} else {
					sys_newsString += news["NewsTitle"]  +"\n";
					sys_newsString += news["NewsDate"]   +"\n";
					sys_newsString += news["NewsContent"]+"\n\n";
				}
			}
		}
	}
	
	
	public System.Collections.IEnumerator getStoreList() {
		WWWForm requestForm = new WWWForm();			
		requestForm.AddField("userid",  user_ID+string.Empty);
		requestForm.AddField("CheckKey",CheckKey+string.Empty);
		requestForm.AddField("SalesPlatform",getPlatformType()+string.Empty);			
		yield return StartCoroutine(doHttpRequest("getStoreList",requestForm));


		if (requestResult) 
		{
			System.Collections.Hashtable tmpHash = (System.Collections.Hashtable)jsonObj1["EquiStore"];
			EquiStore = tmpHash;
			// 載入卡片額外屬性商店
			System.Collections.IList tmpAry = (System.Collections.IList)jsonObj1["ExtraStore"];
			ExtraStore = ListX.ToArray(tmpAry);
			// 取得鑽石商店列表
			System.Collections.IList tmpAry2 = (System.Collections.IList)jsonObj1["TokenStore"];
			TokenStore = ListX.ToArray(tmpAry2);
			// 鑽石刷新週期類型 , 決定怠速鑽石增加條件
			RefilltType = UnityScript.Lang.UnityBuiltins.parseInt(string.Empty+jsonObj1["RefilltType"]);
			// VIP資料
			System.Collections.Hashtable tmpHash2 = (System.Collections.Hashtable)jsonObj1["VIPInfo"];
			VIPInfo = tmpHash2;						
			//儲存VIP等級
			VIP = System.Convert.ToInt32(VIPInfo["VIP"]);	
			//儲存鑽石自動補充時間
			int differToken = System.Convert.ToInt32(VIPInfo["differToken"]);	
			// 如果server端傳來的數值為0 , 鑽石固定不增加
			if (differToken == 0)
				RefilltType = 0;
			
			string productId = string.Empty;
			// On the first call the product ID array is built and the Google inventory queried
			// unless HAMI_STORE is set; later calls reuse that array unchanged even if TokenStore
			// has changed.
			if(productIdentifiers == null)
			{
				productIdentifiers = new string[ TokenStore.length ];
				for (int storeIndex=0 ; storeIndex< (int)TokenStore.length ; storeIndex++)
				{
					System.Collections.Hashtable tokenInfo2 = (System.Collections.Hashtable)TokenStore[storeIndex];
					productId = tokenInfo2["PlatformID"]+string.Empty;
					productIdentifiers[storeIndex] = productId;
					all_card_info[productId] = tokenInfo2;
				}
				if (HAMI_STORE == false) GoogleIAB.queryInventory( productIdentifiers );
			}else{
				for (int storeIndex=0 ; storeIndex< (int)TokenStore.length ; storeIndex++)
				{
					System.Collections.Hashtable tokenInfo2 = (System.Collections.Hashtable)TokenStore[storeIndex];
					productId = tokenInfo2["PlatformID"]+string.Empty;
					//取得 google api 的價格
					System.Collections.Hashtable existingToken = (System.Collections.Hashtable)all_card_info[productId];
					// When an entry already exists under this product ID, its Price is copied onto
					// the fresh record, so a price stored there earlier survives the refresh.
					if (existingToken == null)
					{
						all_card_info[productId] = tokenInfo2;
					} else {
						//replace price
						tokenInfo2["Price"] = string.Empty+existingToken["Price"];
						all_card_info[productId] = tokenInfo2;
					}
				}
			}
		}
	}	
}
