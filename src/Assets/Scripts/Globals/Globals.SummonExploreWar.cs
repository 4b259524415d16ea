/*
 * Coroutines that send game requests through doHttpRequest and copy the reply into shared Globals
 * fields, covering summons, rankings, achievements, exploration maps and stage progress, and map
 * battles. Each request coroutine waits for doHttpRequest and then reads requestResult and the
 * parsed reply in jsonObj1 or jsonObj2. handleRecieveCard and handleAchieveNotice also read
 * jsonObj1, so they only make sense right after a successful request whose reply carries their
 * fields. Stage progress is clamped with maxLevel, which only getStageOpenCount sets here.
 */
using UnityEngine;
using System.Collections;

public partial class Globals : MonoBehaviour {
	/// <summary>
	/// No form is sent. Each summon row is also stored in all_card_info under its SummonID, so a
	/// later row with the same id replaces an earlier one.
	/// </summary>
	public IEnumerator getSummonList () {
		yield return StartCoroutine(doHttpRequest("getSummonList", null));
		if (requestResult) {
			SummonList = jsonObj2;
			for (int i=0;i<SummonList.Count; ++i) {
				var row = SummonList [i] as Hashtable;
				all_card_info[row["SummonID"]] = row;			
			}
		}
		// Yielding a plain value waits one more frame before the caller's yield on this coroutine
		// resumes.
		yield return 1;
	}
	
	public IEnumerator doSummon (string SummonID) { //可能抽到3种结果，道具、怪或是装备
		var requestWForm = new WWWForm();
		requestWForm.AddField("userid", string.Empty+user_ID);
		requestWForm.AddField("CheckKey", string.Empty+CheckKey);
		requestWForm.AddField("SummonID", string.Empty+SummonID);
		yield return StartCoroutine(doHttpRequest("doSummon", requestWForm));
		if (requestResult) {
			// Convert.ToInt32 turns a missing field into 0, so an absent Token or SummonPoint
			// zeroes the local value.
			user_token = System.Convert.ToInt32(jsonObj1["Token"]);
			user_SummonPoint = System.Convert.ToInt32(jsonObj1["SummonPoint"]);
			handleRecieveCard();
			handleAchieveNotice();
			// summonState tells the GUI the outcome: 1 on success, 0 on a failed request.
			MainGUI.summonState = 1;
		}
		else
			MainGUI.summonState = 0;
		yield return 1;
	}
	
	// reply field "RecieveCard": the new record; its id field tells the kind: MonsterRecID -> mcards, CardRecID -> ocards
	// (CardID "O-...") or ecards, EquipmentRecID -> user_equipments[EQUIP_TYPE_NAME[Type]] (Type = slot number 0-5)
	public void handleRecieveCard () {
		// The record stays in recievedCardInfo after the call. If the field is absent or is not a
		// Hashtable, nothing is added. The id checks run in order, so a record with several id
		// fields goes only to the first match.
		recievedCardInfo = jsonObj1["RecieveCard"] as Hashtable;
		if (recievedCardInfo == null) return;
		if (recievedCardInfo["MonsterRecID"] != null)
			mcards.Add(recievedCardInfo);
		else if (recievedCardInfo["CardRecID"] != null)
			((string.Empty + recievedCardInfo["CardID"]).StartsWith("O") ? ocards : ecards).Add(recievedCardInfo);
		else if (recievedCardInfo["EquipmentRecID"] != null) {
			(user_equipments[EQUIP_TYPE_NAME[System.Convert.ToInt32(recievedCardInfo["Type"])]] as IList).Add(recievedCardInfo);
			(all_card_info[recievedCardInfo["EquipmentID"]] as Hashtable)["Owned"] = "Yes";
		}
	}
	
	// reply field "AchievementNotice": array of the achievement ids newly completed by this request
	public void handleAchieveNotice () {
		var ids = jsonObj1["AchievementNotice"] as IList;
		if (ids == null) return;
		// Each id is pushed onto noticeAry for later display.
		foreach (var id in ids) noticeAry.Push(System.Convert.ToInt32(id));
	}
	
	public IEnumerator getRank(int rankType){ //rankType 0=lv , 1=gold , 2=pk
		// Each rankType has its own cache, stamped with Time.time. For example, a stamp of 300
		// means a call at 410 returns without a request, while a call at 421 fetches again.
		if (UserRank[rankType] != null) {
			// The cast works because the stamp written below is a float.
			var updateTime = (float)UserRank[rankType]["updateTime"];
			if (Time.time - updateTime < 120)
				yield break;
		}
		var requestWForm = new WWWForm();
		requestWForm.AddField("userid", string.Empty+user_ID);
		requestWForm.AddField("CheckKey", string.Empty+CheckKey);
		requestWForm.AddField("ranktype", string.Empty+rankType);
		yield return StartCoroutine(doHttpRequest("getRank", requestWForm));
		if (requestResult) {
			UserRank[rankType] = jsonObj1["UserRank"] as Hashtable;
			Ranks[rankType] = ListX.ToArray(jsonObj1["Ranks"] as IList);
			
			// The stamp goes into the server's UserRank table itself. A failed request leaves the
			// old cache and stamp untouched, so the next call retries.
			UserRank[rankType]["updateTime"] = Time.time;
		}
		yield return 1;
	}
	
	public IEnumerator getUserAchievement (){
		// Throttled to one request per 60 seconds. The time is only updated on success, so
		// failures do not count.
		if (Time.time - userAchievementUpdatedTime < 60) yield break;
		var requestWForm = new WWWForm();
		requestWForm.AddField("userid", string.Empty+user_ID);
		requestWForm.AddField("CheckKey", string.Empty+CheckKey);
		yield return StartCoroutine(doHttpRequest("getUserAchievement", requestWForm));
		if (requestResult) {
			user_Achievement = jsonObj1["UserAchievement"] as IList;
			
			var achievementArray = ListX.ToArray(jsonObj1["UserAchievement"] as IList);
			if (achievementArray != null && achievementArray.Count > 0) {
				foreach(Hashtable rowValue in achievementArray){
					int achieveId = System.Convert.ToInt32(rowValue ["AchievementID"]);
					// AchievementID is used directly as an index into myAchievementList, and
					// Percentage is read as a fraction.
					myAchievementList[achieveId] = System.Convert.ToSingle(rowValue ["Percentage"]);
				}
				// The list is saved locally only when the reply has at least one row.
				PlayerPrefsX.SetFloatArray("myAchievementList", myAchievementList);
			}
			
			userAchievementUpdatedTime = Time.time;
		}
		yield return 1;
	}
	
	public IEnumerator addAchievementPer(int AchievementID, float addPercentage){
		// A value of 1 counts as complete, so no request is sent. For example, 0.8 plus 0.3 gives
		// 1.1, and later calls skip. The local value is only raised after a successful reply.
		if (myAchievementList[AchievementID]<1) {
			var requestWForm = new WWWForm();
			requestWForm.AddField("userid", string.Empty+user_ID);
			requestWForm.AddField("CheckKey", string.Empty+CheckKey);
			requestWForm.AddField("AchievementID", string.Empty+AchievementID);
			requestWForm.AddField("addPercentage", string.Empty+addPercentage);
			yield return StartCoroutine(doHttpRequest("addAchievementPer", requestWForm));
			if (requestResult) {
				myAchievementList[AchievementID] += addPercentage;
				handleAchieveNotice();
			}
		}
		yield return 1;
	}
	
	public IEnumerator getExploreMap(){
		yield return StartCoroutine(doHttpRequest("getExploreMap", null));
		if (requestResult) {
			exploreMapAry = jsonObj2;
			// The map list is also kept as encrypted JSON in PlayerPrefs.
			EncryptedPlayerPrefs.SetString("exploreMapAry", MiniJSON.jsonEncode(exploreMapAry));
		}
		yield return 1;
	}
	
	public IEnumerator getSpecialMap(){
		var requestWForm = new WWWForm();
		requestWForm.AddField("UserID", string.Empty+user_ID);
		requestWForm.AddField("CheckKey", string.Empty+CheckKey);
		yield return StartCoroutine(doHttpRequest("getSpecialMap", requestWForm));
		if (requestResult) {
			// Prefixing "0" makes a missing or empty field parse as 0, which means no special map.
			// "12" becomes "012", which parses as 12.
			SpecialMapID = int.Parse("0"+jsonObj1["SpecialMapID"]);
			if (SpecialMapID > 0) {
				specialMapInfo = jsonObj1["SpecialMap"] as Hashtable;
				specialMapInfo["SpecialMapID"] = jsonObj1["SpecialMapID"];
				SpecialPassStage = int.Parse(string.Empty+jsonObj1["PassStage"]);
				SpecialStartTime = string.Empty+jsonObj1["StartTime"];
				SpecialEndTime = string.Empty+jsonObj1["EndTime"];
				
				// The server time is synced only when a special map is active.
				updateServerTime(string.Empty+jsonObj1["now"]);
			}else{
				specialMapInfo = null;
			}
		}
		yield return 1;
	}
	
	public IEnumerator getStageOpenCount(){
		yield return StartCoroutine(doHttpRequest("getStageOpenCount", null));
		if (requestResult) {
			// maxLevel caps topLevelPass in getStagePass and updateStagePass.
			maxLevel = int.Parse(string.Empty+jsonObj1["Result"]);
		}
		yield return 1;
	}
	
	public IEnumerator getStagePass(){
		//地探進度
		stagePass = EncryptedPlayerPrefs.GetInt("stagePass", 0);
		// The saved value is applied before the request so the GUI has progress at once. Every
		// five stages make one small pass, and every five small passes make one top level. For
		// example, 37 gives 7 and then 1.
		stageSmallPass = stagePass / 5;
		topLevelPass = stageSmallPass / 5;
		
		var requestWForm = new WWWForm();
		requestWForm.AddField("UserID", string.Empty+user_ID);
		requestWForm.AddField("CheckKey", string.Empty+CheckKey);
		yield return StartCoroutine(doHttpRequest("getStagePass", requestWForm));
		if (requestResult) {
			stagePass = int.Parse(string.Empty+jsonObj1["Result"]);
			stageSmallPass = stagePass / 5;
			topLevelPass = stageSmallPass / 5;
			// For example, with maxLevel 3, a topLevelPass of 4 becomes 2.
			if (topLevelPass >= maxLevel)  topLevelPass = maxLevel - 1; //小卡的最大關卡
			
			MainGUI.exploreStageSmall = stageSmallPass;
			MainGUI.exploreTopLevel =  topLevelPass;
			
			EncryptedPlayerPrefs.SetInt("stagePass", stagePass);
		}
		yield return 1;
	}
	
	public void updateStagePass(string stageId){
		// Characters 3 to 5 of the id are the stage number, so "abc042" gives 42. An id shorter
		// than six characters throws.
		int s_id = int.Parse(stageId.Substring(3, 3));
		// A top level of -1 marks a special map. Only SpecialPassStage advances then, and it is
		// not saved locally. Both counters only ever increase.
		if (MainGUI.exploreTopLevel == -1) {
			if (s_id > SpecialPassStage) SpecialPassStage = s_id;
		} else if (s_id > stagePass) {
			stagePass = s_id;
			stageSmallPass = stagePass / 5;
			topLevelPass = stageSmallPass / 5;
			if (topLevelPass >= maxLevel)  topLevelPass = maxLevel - 1;
			EncryptedPlayerPrefs.SetInt("stagePass", stagePass);
		}
	}
	
	public IEnumerator getExploreWinResult(string stageId){
		// Reset first so a failed request leaves 0 instead of the previous outcome.
		win_type = 0;
		var requestWForm = new WWWForm();
		requestWForm.AddField("UserID", string.Empty+user_ID);
		requestWForm.AddField("CheckKey", string.Empty+CheckKey);
		requestWForm.AddField("StageFightID", string.Empty+stageId);
		//特別地圖要加多這個參數
		if (MainGUI.exploreTopLevel == -1)
			requestWForm.AddField("SpecialMapID", string.Empty + MainGUI.topLevelInfo["SpecialMapID"]);
		yield return StartCoroutine(doHttpRequest("getExploreWinResult", requestWForm));
		if (requestResult) {
			win_LV = System.Convert.ToInt32(jsonObj1["WinLV"]);
			win_gold = System.Convert.ToInt32(jsonObj1["WinGold"]);
			user_gold = System.Convert.ToInt32(jsonObj1["UserGold"]);
			win_exp = System.Convert.ToInt32(jsonObj1["WinExp"]);
			user_EXP = System.Convert.ToInt32(jsonObj1["UserExp"]);
			// Type selects the outcome handled below: 1 gives a received record, 2 gives monster
			// info, and 3 needs nothing extra here.
			win_type = System.Convert.ToInt32(jsonObj1["Type"]);
			if (jsonObj1["UserPoint"] != null)
				user_ActionPoint = System.Convert.ToInt32(jsonObj1["UserPoint"]);

			if (win_type == 1) {				
				handleRecieveCard();
			}
			else if (win_type == 2) {//遭遇遊魂
				// If MonsterInfo is absent, warMonsterInfo keeps its previous value.
				if (jsonObj1["MonsterInfo"] != null) {
					warMonsterInfo = jsonObj1["MonsterInfo"] as Hashtable;					
				}
			}
			else if (win_type == 3) {//遭遇妖       
			}			
			
			handleAchieveNotice();
			
			// The level is only raised, never lowered.
			if (user_LV < win_LV) user_LV = win_LV;
						
			// Progress is recorded only after a successful win reply.
			updateStagePass(stageId);
		}
		yield return 1;
	}
	
	public IEnumerator doGetExploreCardSet(){
		yield return StartCoroutine(doHttpRequest("getExploreCardSet", null));
		if (requestResult) {
			npcCardSet = ListX.ToArray(jsonObj2);
		}
		yield return 1;
	}
	
	//是否要地圖打架
	public IEnumerator getWarList(){
		// No request is sent unless user_ID is positive. The flags then keep their previous
		// values.
		if (user_ID > 0) {
			var requestWForm = new WWWForm();
			requestWForm.AddField("UserID", string.Empty + user_ID);
			requestWForm.AddField("CheckKey", string.Empty + CheckKey);
			yield return StartCoroutine(doHttpRequest("getWarList", requestWForm));
			if (requestResult) {
				updateServerTime(string.Empty + jsonObj1["now"]);
				warList = ListX.ToList(jsonObj1["BattleWarList"] as IList);
				// haveWarAward becomes 1 when the list has any entry. haveWar becomes 1 at the
				// first entry whose DoneTime is "0", and the loop stops there.
				haveWarAward = 0;
				haveWar = 0;
				for (int i=0; i<warList.Count; ++i) {
					Hashtable rowHash = warList[i] as Hashtable;
					haveWarAward = 1;
					if (string.Empty + rowHash["DoneTime"] == "0") {
						haveWar = 1;
						break;
					}
				}
			}
		}
		yield return 1;
	}
	
	public IEnumerator do_BattleWar_StartFight(string BattleID, int damage){
		var requestWForm = new WWWForm();
		requestWForm.AddField("UserID", string.Empty + user_ID);
		requestWForm.AddField("CheckKey", string.Empty + CheckKey);
		requestWForm.AddField("BattleID", string.Empty + BattleID);//代表目前怪物的ID
		requestWForm.AddField("damage", string.Empty + damage);//輸出的血量
		// The reply is not read here. requestResult and jsonObj1 are left for the caller.
		yield return StartCoroutine(doHttpRequest("startFieldWar", requestWForm));
		yield return 1;
	}
}
