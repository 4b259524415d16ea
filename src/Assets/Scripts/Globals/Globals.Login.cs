/*
 * Implements the player-account side of the shared Globals component as Unity coroutines and
 * synchronous checks. Login validates the credentials, posts them through doHttpRequest, then
 * copies the returned JSON into Globals fields: profile, currencies, cards, equipment, gifts,
 * monsters and achievements. The later card, equipment, monster, gift, synthesis, push and friend
 * methods read those fields and reuse user_ID and CheckKey from Login. Each coroutine waits for
 * doHttpRequest and then reads requestResult and jsonObj1, so callers must start them with
 * StartCoroutine and poll the status fields they set afterwards.
 */
using System;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityEngine;

public partial class Globals : MonoBehaviour
{
    /// <summary>
    /// Sets loginState to -2 while the request runs, -1 on a local format failure, and otherwise to
    /// the server's Result value. Only a Result of 0 fills in the full profile and chains the
    /// stage, store and notice requests, so callers should poll loginState until it leaves -2.
    /// </summary>
    virtual public System.Collections.IEnumerator Login(string account, string pwd, bool isMd5)
    {
        System.Collections.Hashtable monster = default(System.Collections.Hashtable);
        loginState = -2;
        // Rejects the input before any network call. requestResult and requestResultDesc are set
        // here so the UI can show the same error it shows for a failed request.
        if (!checkLegalName(account) || pwd == String.Empty)
        {
            requestResult = false;
            requestResultDesc = "格式不符";
            loginState = -1;
            yield break;
        }

        // The server always receives a hash: a plain password is passed through Md5Sum, and an
        // already-hashed value is sent unchanged.
        if (!isMd5)
            pwd = Md5Sum(pwd);

        user_account = account;
        UnityEngine.WWWForm form = new UnityEngine.WWWForm();
        form.AddField("account", String.Empty + (account));
        form.AddField("pwd", String.Empty + (pwd));
        form.AddField("DeviceType", String.Empty + (getDeviceType()));
        form.AddField("DeviceID", getDeviceID());
        form.AddField("Device", String.Empty + (UnityEngine.SystemInfo.deviceName));
        yield return StartCoroutine_Auto(doHttpRequest("Login", form));
        if (requestResult)
        {
            // UserID, CheckKey and NickName are stored whenever UserID is present, even for a
            // non-zero Result. user_ID and CheckKey authenticate every later request in this file.
            loginState = UnityScript.Lang.UnityBuiltins.parseInt(String.Empty + (jsonObj1["Result"]));
            if (!((jsonObj1["UserID"]) == (null)))
            {
                user_ID = UnityScript.Lang.UnityBuiltins.parseInt(String.Empty + (jsonObj1["UserID"]));
                CheckKey = ((jsonObj1["CheckKey"]) + (String.Empty));
                user_nickname = ((jsonObj1["NickName"]) + (String.Empty));
            }

        }

        if (loginState == 0)
        {
            user_email = (string)jsonObj1["Email"];
            isRegistEmail = UnityScript.Lang.UnityBuiltins.parseInt(String.Empty + (jsonObj1["isRegistEmail"]));
            user_LV = UnityScript.Lang.UnityBuiltins.parseInt(((jsonObj1["LV"]) + (String.Empty)));
            user_EXP = UnityScript.Lang.UnityBuiltins.parseInt(((jsonObj1["EXP"]) + (String.Empty)));
            // The LV value parsed just above is replaced by the level derived from experience, so
            // the client level follows EXP rather than the server's LV field.
            user_LV = getLevelByExp(user_EXP);
            user_gold = UnityScript.Lang.UnityBuiltins.parseInt(((jsonObj1["Gold"]) + (String.Empty)));
            user_token = UnityScript.Lang.UnityBuiltins.parseInt(((jsonObj1["Token"]) + (String.Empty)));
            user_gender = UnityScript.Lang.UnityBuiltins.parseInt(((jsonObj1["Gender"]) + (String.Empty)));
            user_recommendID = String.Empty + (jsonObj1["RecommendID"]);
            user_recommendNum = UnityScript.Lang.UnityBuiltins.parseInt(((jsonObj1["RecommendNum"]) + (String.Empty)));
            user_Point50 = UnityScript.Lang.UnityBuiltins.parseInt(((jsonObj1["Point50"]) + (String.Empty)));
            user_PointAll = UnityScript.Lang.UnityBuiltins.parseInt(((jsonObj1["PointAll"]) + (String.Empty)));
            MONSTER_NUM_MAX = UnityScript.Lang.UnityBuiltins.parseInt(((jsonObj1["MonsterQuota"]) + (String.Empty)));
            user_SummonPoint = UnityScript.Lang.UnityBuiltins.parseInt(((jsonObj1["SummonPoint"]) + (String.Empty)));
            user_point_info = ((System.Collections.Hashtable)(jsonObj1["PointInfo"]));
            // updatePointInfo runs right after user_point_info is replaced, so it works on the
            // freshly received table.
            updatePointInfo();
            FirstMonster = String.Empty + (jsonObj1["FirstMonster"]);
            helper.initModel(FirstMonster);
            helper.setHelp(UnityScript.Lang.UnityBuiltins.parseInt(String.Empty + (jsonObj1["NewPlayerHelp"])));
            if (DEBUG_LOGIN)
                UnityEngine.Debug.Log("parse [Cards]");
            System.Collections.Hashtable user_cards = ((System.Collections.Hashtable)(jsonObj1["Cards"]));
            ocards = ListX.ToList(((System.Collections.IList)(user_cards["Ocard"])));
            ecards = ListX.ToList(((System.Collections.IList)(user_cards["Ecard"])));
            if (DEBUG_LOGIN)
                UnityEngine.Debug.Log("parse [Equipment]");
            user_equipments = ((System.Collections.Hashtable)(jsonObj1["Equipment"]));

            // Walks the six equipment categories. Slot i of activeEquip comes from key
            // EQUIP_TYPE_NAME[i]. updateEquipment later sends slots 0 to 5 as arm, head, body,
            // foot, accessories and special, so these two orders must stay aligned.
            for (int i = 0; i < 6; ++i)
            {
                string key = EQUIP_TYPE_NAME[i];
                UnityScript.Lang.Array eqAry = ListX.ToArray(((System.Collections.IList)(user_equipments[key])));

                foreach (System.Collections.Hashtable eqMap in eqAry)
                {
                    string eqId = (string)(eqMap["EquipmentID"]);
                    System.Collections.Hashtable info = ((System.Collections.Hashtable)(all_card_info[eqId]));
                    // Every owned piece is flagged in the shared all_card_info catalogue. An ID
                    // missing from the catalogue is skipped. Only a piece with Active equal to 1
                    // becomes the slot's active item, and if several qualify the last one wins.
                    if (!((info) == (null)))
                        info["Owned"] = "Yes";
                    if (RuntimeServices.EqualityOperator(eqMap["Active"], 1))
                        activeEquip[i] = eqMap;
                }

            }

            if (DEBUG_LOGIN)
                UnityEngine.Debug.Log("parse [Gift]");
            user_gift = ListX.ToArray(((System.Collections.IList)(jsonObj1["Gift"])));
            // An empty gift list is turned into null, so code that uses user_gift needs only a
            // null check.
            if (!((user_gift) == (null)) && user_gift.length == 0)
                user_gift = null;
            if (DEBUG_LOGIN)
                UnityEngine.Debug.Log("parse [Monster]");
            mcards = ListX.ToList(((System.Collections.IList)(jsonObj1["Monster"])));
            // The last monster whose Active value is true becomes current. If none is active, the
            // fallback below uses monster, which still holds the last list entry. An empty list
            // leaves it at its default null.
            for (int i = 0; i < mcards.Count; ++i)
            {
                monster = ((System.Collections.Hashtable)(mcards[i]));
                if (RuntimeServices.ToBool(monster["Active"]))
                    CurrentMonsterInfo = monster;
            }

            if (((CurrentMonsterInfo) == (null)))
                CurrentMonsterInfo = monster;
            UnityScript.Lang.Array achieveAry = ListX.ToArray(((System.Collections.IList)(jsonObj1["AchievementList"])));
            if (DEBUG_LOGIN)
                UnityEngine.Debug.Log("parse [AchievementList]");
            if (!((achieveAry) == (null)))
            {
                // Each percentage is stored at the index given by its AchievementID, so the IDs
                // must fit within myAchievementList. The array is saved to PlayerPrefs only when
                // the server sends a list.
                foreach (System.Collections.Hashtable achieve in achieveAry)
                {
                    int aid = RuntimeServices.UnboxInt32(achieve["AchievementID"]);
                    myAchievementList[aid] = RuntimeServices.UnboxSingle(achieve["Percentage"]);
                }

                PlayerPrefsX.SetFloatArray("myAchievementList", myAchievementList);
            }

            // Slot 0 is overwritten with the current game time after the save. As a result, the
            // saved array keeps the previous slot 0 value.
            myAchievementList[0] = UnityEngine.Time.time;
            handleAchieveNotice();
            // The three follow-up requests run one after another, each waiting for the previous
            // one, and all share the same jsonObj1 buffer.
            yield return StartCoroutine_Auto(getStagePass());
            yield return StartCoroutine_Auto(getStoreList());
            yield return StartCoroutine_Auto(getNotice());
        }
        else
        {
            if (DEBUG_LOGIN)
                UnityEngine.Debug.Log("User loginState = " + (loginState));
        }

    }

    /// <summary>
    /// Counts every ordinary and equipment card the player holds, whether or not it is in the hand.
    /// </summary>
    virtual public int getCardNum()
    {
        return ((ocards.Count + (ecards.Count)));
    }

    /// <summary>
    /// Returns 0 at the cap, 1 above it and -1 below it, and sets HanCardErrorMessage in the first
    /// two cases. For example, with CARD_NUM_MAX 100, 60 ocards and 40 ecards, the sum is 100 and
    /// the result is 0.
    /// </summary>
    virtual public int CheckHandCardMax()
    {
        int cardSum = ((ocards.Count + (ecards.Count)));
        int result = default(int);
        if (cardSum == CARD_NUM_MAX)
        {
            HanCardErrorMessage = (((((("卡片數量已達上限") + CARD_NUM_MAX)) + "張，是否前往牌組整理?")));
            result = 0;
        }
        else
        {
            if (cardSum > CARD_NUM_MAX)
            {
                HanCardErrorMessage = (((((("卡片數量大於上限") + CARD_NUM_MAX)) + "張，是否前往牌組整理?")));
                result = 1;
            }
            else
            {
                result = -1;
            }

        }

        return result;
    }

    virtual public int CheckMonsterMax()
    {
        int mcardSum = mcards.Count;
        int result = default(int);
        if (mcardSum == MONSTER_NUM_MAX)
        {
            HanCardErrorMessage = (((((("持有神魔已達上限") + MONSTER_NUM_MAX)) + "，是否前往鬼神之塔整理?")));
            result = 0;
        }
        else
        {
            if (mcardSum > MONSTER_NUM_MAX)
            {
                HanCardErrorMessage = (((((("持有神魔已超出上限") + MONSTER_NUM_MAX)) + "，是否前往鬼神之塔整理?")));
                result = 1;
            }
            else
            {
                result = -1;
            }

        }

        return result;
    }

    /// <summary>
    /// Counts hand cards in two stages. First only ecards are compared with maxNumInDeck[1]. Then
    /// ocards are added and the total is compared with maxNumInDeck[0]. Returns 1 for too many, -1
    /// for too few and 0 for exactly the required number.
    /// </summary>
    virtual public int CheckHandCardNum()
    {
        int handcard = 0;
        foreach (System.Collections.Hashtable item in ecards)
        {
            if (RuntimeServices.EqualityOperator(item["HandCard"], 1))
                handcard++;
        }

        int result = default(int);
        // Example: with maxNumInDeck = {8, 3}, 4 equipment hand cards fail here with 1. With 2
        // equipment and 6 ordinary hand cards, the total of 8 passes both checks and the result is
        // 0.
        if (handcard > maxNumInDeck[1])
        {
            HanCardErrorMessage = ((MainGUI.deckTitle[1] + "裝備數量不可超過") + maxNumInDeck[1] + "張");
            result = 1;
        }
        else
        {
            foreach (System.Collections.Hashtable item in ocards)
            {
                if (RuntimeServices.EqualityOperator(item["HandCard"], 1))
                    handcard++;
            }

            if (handcard > maxNumInDeck[0])
            {
                HanCardErrorMessage = (((("牌組裝備數量不可超過") + maxNumInDeck[0])) + "張");
                result = 1;
            }
            else
            {
                if (handcard < maxNumInDeck[0])
                {
                    HanCardErrorMessage = (((("牌組裝備數量必須為") + maxNumInDeck[0])) + "張");
                    result = -1;
                }
                else
                    result = 0;

            }

        }

        return result;
    }

    /// <summary>
    /// Produces the same total as CheckHandCardNum but performs no limit checks and sets no
    /// message.
    /// </summary>
    virtual public int getHandCardNum()
    {
        int handcard = 0;
        foreach (System.Collections.Hashtable item in ecards)
        {
            if (RuntimeServices.EqualityOperator(item["HandCard"], 1))
                handcard++;
        }

        foreach (System.Collections.Hashtable item in ocards)
        {
            if (RuntimeServices.EqualityOperator(item["HandCard"], 1))
                handcard++;
        }

        return handcard;
    }

    /// <summary>
    /// Sends the full current hand, not a change list. The record IDs are joined by commas with
    /// ordinary cards first, for example "11,12,30". An empty hand sends an empty string.
    /// </summary>
    virtual public System.Collections.IEnumerator updateHandCard()
    {
        UnityScript.Lang.Array recIds = new UnityScript.Lang.Array();
        foreach (System.Collections.Hashtable card in ocards)
        {
            if (RuntimeServices.EqualityOperator(card["HandCard"], 1))
                recIds.Push(card["CardRecID"]);
        }

        foreach (System.Collections.Hashtable card in ecards)
        {
            if (RuntimeServices.EqualityOperator(card["HandCard"], 1))
                recIds.Push(card["CardRecID"]);
        }

        UnityEngine.WWWForm form = new UnityEngine.WWWForm();
        form.AddField("userid", String.Empty + (user_ID));
        form.AddField("CheckKey", String.Empty + (CheckKey));
        form.AddField("CardRecID", String.Empty + (recIds.Join(",")));
        yield return StartCoroutine_Auto(doHttpRequest("updateHandCard", form));
    }

    /// <summary>
    /// Equipment with no LV entry is always wearable. Otherwise user_LV must be at least LV.
    /// unable_to_dress is written only on failure, so it can hold an older message after a success.
    /// </summary>
    virtual public bool isAbleToDress(System.Collections.Hashtable info)
    {
        int result = default(int);
        if (!((info["LV"]) == (null)) && user_LV < UnityScript.Lang.UnityBuiltins.parseInt(String.Empty + (info["LV"])))
        {
            unable_to_dress = "目前等級不足，無法裝備。";
            result = 0;
        }
        else
            result = 1;

        return result != 0;
    }

    /// <summary>
    /// Gold is checked before Token, so when both are short only the gold message is set.
    /// Convert.ToInt32 turns a missing price into 0, which always passes that check.
    /// </summary>
    virtual public bool isAbleToBuy(System.Collections.Hashtable info)
    {
        int i = default(int);
        if (System.Convert.ToInt32(info["Gold"]) > user_gold)
        {
            unable_to_buy = "銅幣不足，無法購買。";
            i = 0;
        }
        else if (System.Convert.ToInt32(info["Token"]) > user_token)
        {
            unable_to_buy = "元寶不足，無法購買。";
            i = 0;
        }
        else
            i = 1;

        return i != 0;
    }

    /// <summary>
    /// Posts the record ID of each active slot. An empty slot is sent as an empty string through
    /// getEquipRecID.
    /// </summary>
    virtual public System.Collections.IEnumerator updateEquipment()
    {
        UnityEngine.WWWForm form = new UnityEngine.WWWForm();
        form.AddField("userid", String.Empty + (user_ID));
        form.AddField("CheckKey", String.Empty + (CheckKey));
        form.AddField("arm", String.Empty + (getEquipRecID(0)));
        form.AddField("head", String.Empty + (getEquipRecID(1)));
        form.AddField("body", String.Empty + (getEquipRecID(2)));
        form.AddField("foot", String.Empty + (getEquipRecID(3)));
        form.AddField("accessories", String.Empty + (getEquipRecID(4)));
        form.AddField("special", String.Empty + (getEquipRecID(5)));
        yield return StartCoroutine_Auto(doHttpRequest("updateEquipment", form));
    }

    [DuckTyped]
    virtual public object getEquipRecID(int type)
    {
        // Returns String.Empty for an empty slot and otherwise the raw EquipmentRecID object,
        // hence the object return type.
        return (activeEquip[type]) == null ? String.Empty : activeEquip[type]["EquipmentRecID"];
    }

    /// <summary>
    /// Every equipped item adds a leading comma. Slots 0 and 2 holding IDs 101 and 205 give
    /// ",101,205", and no equipment gives an empty string.
    /// </summary>
    virtual public string getEquipString()
    {
        string equipStr = String.Empty;
        System.Collections.Hashtable[] ary = activeEquip;
        System.Collections.Hashtable equip;
        int index = 0, count = ary.Length;
        for (; index < count; ++index)
        {
            equip = ary[index];
            if (!((equip) == (null)))
                equipStr = equipStr + (",") + equip["EquipmentID"];
        }

        return equipStr;
    }

    [DuckTyped]
    virtual public object getActiveEquip(int type)
    {
        System.Collections.Hashtable equip = activeEquip[type];
        return (equip) == null ? String.Empty : equip["EquipmentID"];
    }

    /// <summary>
    /// The local Active flags are switched before the request is sent and are not rolled back if it
    /// fails. obj must be a non-null monster table because Active is written to it directly.
    /// </summary>
    virtual public System.Collections.IEnumerator updateMonster(System.Collections.Hashtable obj)
    {
        if (!((CurrentMonsterInfo) == (null)))
            CurrentMonsterInfo["Active"] = 0;
        CurrentMonsterInfo = obj;
        CurrentMonsterInfo["Active"] = 1;
        UnityEngine.WWWForm form = new UnityEngine.WWWForm();
        form.AddField("userid", String.Empty + (user_ID));
        form.AddField("CheckKey", String.Empty + (CheckKey));
        form.AddField("MonsterRecID", String.Empty + (CurrentMonsterInfo["MonsterRecID"]));
        yield return StartCoroutine_Auto(doHttpRequest("updateMonster", form));
    }

    /// <summary>
    /// tokenAdded acts as a status for pollers: 0 while pending, 1 after success and 2 after
    /// failure.
    /// </summary>
    virtual public System.Collections.IEnumerator registerPush(string hexToken, int uid)
    {
        tokenAdded = 0;
        UnityEngine.WWWForm form = new UnityEngine.WWWForm();
        form.AddField("UserID", String.Empty + (uid));
        form.AddField("RegistrationId", hexToken);
        yield return StartCoroutine_Auto(doHttpRequest("addRegistrationId", form));
        if (requestResult)
            tokenAdded = 1;
        else
            tokenAdded = 2;
    }

    /// <summary>
    /// The message is sent with pushType 0. On failure desc takes the server's Description so the
    /// caller can show it next to resSucc.
    /// </summary>
    virtual public System.Collections.IEnumerator askPush(int uid, string msg)
    {
        UnityEngine.WWWForm form = new UnityEngine.WWWForm();
        form.AddField("pushType", 0);
        form.AddField("UserID", String.Empty + (uid));
        form.AddField("PushMessage", String.Empty + (msg));
        yield return StartCoroutine_Auto(doHttpRequest("askPush", form));
        if (requestResult)
            resSucc = true;
        else
        {
            resSucc = false;
            desc = (string)jsonObj1["Description"];
        }

    }
    /// <summary>
    /// Updates giftBoxNo and the haveGiftBoxNotice flag (0 or 1) only when the request succeeds. A
    /// failed request leaves both at their previous values.
    /// </summary>
    virtual public System.Collections.IEnumerator getGiftBoxList()
    {
        UnityEngine.WWWForm form = new UnityEngine.WWWForm();
        form.AddField("userid", String.Empty + (user_ID));
        form.AddField("CheckKey", String.Empty + (CheckKey));
        yield return StartCoroutine_Auto(doHttpRequest("getGiftBoxNotice", form));
        if (requestResult)
        {
            GiftBoxList = ListX.ToList(((System.Collections.IList)(jsonObj1["GiftBoxNotice"])));
            if (!((GiftBoxList) == (null)))
            {
                giftBoxNo = GiftBoxList.Count;
                if (giftBoxNo == 0)
                    haveGiftBoxNotice = 0;
                else
                    haveGiftBoxNotice = 1;
            }
            else
            {
                giftBoxNo = 0;
                haveGiftBoxNotice = 0;
            }

        }

    }

    /// <summary>
    /// On success, gType selects which single balance to replace with the server's new total: 2
    /// gold, 3 token, 1 summon point, 7 Point50 and 8 PointAll. Types 4, 5, 6 and 9 go through the
    /// received-card handling. Other types change nothing locally.
    /// </summary>
    virtual public System.Collections.IEnumerator fetchGift(int gid, int gType)
    {
        UnityEngine.WWWForm form = new UnityEngine.WWWForm();
        form.AddField("userid", String.Empty + (user_ID));
        form.AddField("CheckKey", String.Empty + (CheckKey));
        form.AddField("recid", String.Empty + (gid));
        yield return StartCoroutine_Auto(doHttpRequest("exchangeGift", form));
        if (requestResult && RuntimeServices.EqualityOperator(jsonObj1["Result"], "Success"))
        {
            int i_gType = gType;
            if (i_gType == 2)
                user_gold = RuntimeServices.UnboxInt32(jsonObj1["Gold"]);
            else if (i_gType == 3)
                user_token = RuntimeServices.UnboxInt32(jsonObj1["Token"]);
            else if (i_gType == 1)
                user_SummonPoint = RuntimeServices.UnboxInt32(jsonObj1["SummonPoint"]);
            else if (i_gType == 7)
                user_Point50 = RuntimeServices.UnboxInt32(jsonObj1["Point50"]);
            else if (i_gType == 8)
                user_PointAll = RuntimeServices.UnboxInt32(jsonObj1["PointAll"]);
            else if (i_gType == 4 || i_gType == 5 || i_gType == 6 || i_gType == 9)
            {
                handleRecieveCard();
                // recievedCardInfo is cleared only after handleRecieveCard has run, so that
                // handler sees the data from this response.
                recievedCardInfo = null;
            }

        }

    }

    /// <summary>
    /// Asks the server for the gold cost of combining two cards. synthPrice stays -1 unless a Gold
    /// value comes back, which lets callers tell "no price" apart from a real cost.
    /// </summary>
    virtual public System.Collections.IEnumerator CompositeGold(int baseID, int matID)
    {
        synthPrice = -1;
        synthOK = false;
        UnityEngine.WWWForm form = new UnityEngine.WWWForm();
        form.AddField("userid", String.Empty + (user_ID));
        form.AddField("CheckKey", String.Empty + (CheckKey));
        form.AddField("BaseRecID", String.Empty + (baseID));
        form.AddField("MaterialRecID", String.Empty + (matID));
        yield return StartCoroutine_Auto(doHttpRequest("CompositeGold", form));
        if (requestResult)
            if (!((jsonObj1["Gold"]) == (null)))
                synthPrice = UnityScript.Lang.UnityBuiltins.parseInt(String.Empty + (jsonObj1["Gold"]));

    }

    /// <summary>
    /// On success the response is kept in synthOBJ, and the gold deducted locally is whatever
    /// CompositeGold last stored in synthPrice. CompositeGold therefore has to finish for the same
    /// pair before this runs.
    /// </summary>
    virtual public System.Collections.IEnumerator Composite(int baseID, int matID)
    {
        synthOK = false;
        UnityEngine.WWWForm form = new UnityEngine.WWWForm();
        form.AddField("userid", String.Empty + (user_ID));
        form.AddField("CheckKey", String.Empty + (CheckKey));
        form.AddField("BaseRecID", String.Empty + (baseID));
        form.AddField("MaterialRecID", String.Empty + (matID));
        yield return StartCoroutine_Auto(doHttpRequest("Composite", form));
        if (requestResult)
        {
            synthOK = true;
            synthOBJ = jsonObj1;
            user_gold -= synthPrice;
            handleAchieveNotice();
        }

    }

    /// <summary>
    /// friendQuota is updated only on success. friendList is nulled on failure, so friendNo always
    /// matches the list: 0 when it is null.
    /// </summary>
    virtual public System.Collections.IEnumerator getFriendList()
    {
        UnityEngine.WWWForm form = new UnityEngine.WWWForm();
        form.AddField("userid", String.Empty + (user_ID));
        form.AddField("CheckKey", String.Empty + (CheckKey));
        yield return StartCoroutine_Auto(doHttpRequest("getFriendList", form));
        if (requestResult)
        {
            friendList = ListX.ToList(((System.Collections.IList)(jsonObj1["FriendList"])));
            friendQuota = RuntimeServices.UnboxInt32(jsonObj1["FriendQuota"]);
        }
        else
            friendList = null;
        if (!((friendList) == (null)))
            friendNo = friendList.Count;
        else
            friendNo = 0;
    }

    /// <summary>
    /// Sends only the friend's user ID, without the caller's userid or CheckKey. friendInfo is
    /// nulled on failure.
    /// </summary>
    virtual public System.Collections.IEnumerator getFriendInfo(int fuid)
    {
        UnityEngine.WWWForm form = new UnityEngine.WWWForm();
        form.AddField("frienduserid", String.Empty + (fuid));
        yield return StartCoroutine_Auto(doHttpRequest("getFriendInfo", form));
        if (requestResult)
            friendInfo = ((System.Collections.Hashtable)(jsonObj1["FriendInfo"]));
        else
            friendInfo = null;
    }

    /// <summary>
    /// resSucc and desc are set only when the request itself succeeds. If it fails, they keep their
    /// values from an earlier call.
    /// </summary>
    virtual public System.Collections.IEnumerator inviteFriend(int fuid)
    {
        UnityEngine.WWWForm form = new UnityEngine.WWWForm();
        form.AddField("userid", String.Empty + (user_ID));
        form.AddField("CheckKey", String.Empty + (CheckKey));
        form.AddField("invitedUser", String.Empty + (fuid));
        yield return StartCoroutine_Auto(doHttpRequest("inviteFriend", form));
        if (requestResult)
        {
            if (RuntimeServices.EqualityOperator(jsonObj1["Result"], "Success"))
                resSucc = true;
            else
            {
                resSucc = false;
                desc = (string)jsonObj1["Description"];
            }

        }

    }

    /// <summary>
    /// The outcome is not inspected here. Callers can read requestResult after the coroutine
    /// finishes.
    /// </summary>
    virtual public System.Collections.IEnumerator removeFriend(int fuid)
    {
        UnityEngine.WWWForm form = new UnityEngine.WWWForm();
        form.AddField("userid", String.Empty + (user_ID));
        form.AddField("CheckKey", String.Empty + (CheckKey));
        form.AddField("friendUserid", String.Empty + (fuid));
        yield return StartCoroutine_Auto(doHttpRequest("deleteFriend", form));
    }



}
