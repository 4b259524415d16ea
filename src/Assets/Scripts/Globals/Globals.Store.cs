/*
 * Store, action-point and friend-search requests for the Globals component, each written as a
 * generator class with a nested enumerator that Unity can run as a coroutine. The public wrapper
 * methods build a generator from their arguments and the owning Globals and return its enumerator.
 * Most enumerators take two steps: the first MoveNext fills a WWWForm with userid, CheckKey and
 * its own fields, starts doHttpRequest on the owner and yields that coroutine in state 2. The next
 * MoveNext reads the shared static requestResult and jsonObj1 and copies balances, lists and
 * result messages into Globals. State 1 marks a finished run, and BuyToken adds a third state that
 * waits on the token store screen.
 */
using System.Collections;
using Boo.Lang;
using UnityEngine;
using UnityScript.Lang;

public partial class Globals : MonoBehaviour
{
    /// <summary>
    /// Each wrapper returns a fresh enumerator from a new generator, so every call makes its own
    /// independent request run. The caller must drive it, for example with StartCoroutine, or no
    /// request is sent.
    /// </summary>
    public IEnumerator getSearchList(string id) { return new FriendSearchById(id, this).GetEnumerator(); }

    /// <summary>
    /// Same flow as the id search, but it sends type "2" and a level, and it fills searchList the
    /// same way.
    /// </summary>
    public IEnumerator getSearchList(int level) { return new FriendSearchByLevel(level, this).GetEnumerator(); }

    /// <summary>
    /// recId is turned into text with string concatenation, so any object type works as long as its
    /// ToString gives the server's record id.
    /// </summary>
    public IEnumerator SaleItem(int saleType, object recId, Hashtable item) { return new SellItem(saleType, recId, item, this).GetEnumerator(); }

    /// <summary>
    /// May finish without any request if the point timer has not run out or no user is logged in;
    /// see PointRefreshEnumerator.
    /// </summary>
    public IEnumerator getUserPoint() { return new PointRefresh(this).GetEnumerator(); }

    public IEnumerator useExtra(int extraType) { return new UseExtra(extraType, this).GetEnumerator(); }

    /// <summary>
    /// Ends without a request when the user's action points are below cost; otherwise the server
    /// check decides whether client.Pick(pickId) runs.
    /// </summary>
    public IEnumerator checkUserPoint(int cost, string pickId) { return new CheckUserPoint(cost, pickId, this).GetEnumerator(); }

    internal sealed partial class FriendSearchById
    {
        internal sealed partial class FriendSearchByIdEnumerator
        {
            public override bool MoveNext()
            {
                // State 1 means the run is over and any later MoveNext calls just return false.
                // State 2 resumes after the HTTP coroutine has finished, and any other state,
                // including the starting one, sends the request.
                switch (_state)
                {
                    case 1:
                        return false;
                    case 2:
                        // Relies on requestResult and jsonObj1 holding the outcome of the request
                        // this enumerator just waited on, because the values are shared statics
                        // rather than a return value.
                        if (Globals.requestResult)
                        {
                            Globals.searchList = ListX.ToList((IList)Globals.jsonObj1["SearchResult"]);
                        }
                        else
                        {
                            // A failed search leaves searchList null rather than empty, so readers
                            // must tell "no search done or failed" apart from "no matches".
                            Globals.searchList = null;
                        }
                        // YieldDefault(1) moves to the finished state, and returning false tells
                        // the coroutine runner to stop.
                        YieldDefault(1);
                        return false;
                }
                Form = new WWWForm();
                Form.AddField("userid", string.Empty + Globals.user_ID);
                Form.AddField("CheckKey", string.Empty + Globals.CheckKey);
                // Type "1" tells searchFriend to match by id; the level search sends "2" with an
                // "lv" field instead.
                Form.AddField("type", "1");
                Form.AddField("id", Id);
                // Yield stores state 2 and hands out the started request coroutine, so Unity waits
                // for it before calling MoveNext again.
                return Yield(2, Owner.StartCoroutine_Auto(Owner.doHttpRequest("searchFriend", Form)));
            }
        }
    }

    [System.Serializable]
    internal sealed class FriendSearchByLevel : GenericGenerator<Coroutine>
    {
        internal int Level;
        /// <summary>
        /// Owner is the Globals instance that runs the nested HTTP coroutine; most of the data
        /// written back lives in static Globals fields.
        /// </summary>
        internal Globals Owner;

        public FriendSearchByLevel(int level, Globals owner)
        {
            Level = level;
            Owner = owner;
        }

        public override System.Collections.Generic.IEnumerator<Coroutine> GetEnumerator()
        {
            return new FriendSearchByLevelEnumerator(Level, Owner);
        }

        [System.Serializable]
        internal sealed class FriendSearchByLevelEnumerator : GenericGeneratorEnumerator<Coroutine>, IEnumerator
        {
            internal WWWForm RequestForm;
            internal int Level;
            internal Globals Owner;

            public FriendSearchByLevelEnumerator(int level, Globals owner)
            {
                Level = level;
                Owner = owner;
            }

            public override bool MoveNext()
            {
                switch (_state)
                {
                    case 1:
                        return false;
                    case 2:
                        if (Globals.requestResult)
                        {
                            Globals.searchList = ListX.ToList((IList)Globals.jsonObj1["SearchResult"]);
                        }
                        else
                        {
                            Globals.searchList = null;
                        }
                        YieldDefault(1);
                        return false;
                }
                RequestForm = new WWWForm();
                RequestForm.AddField("userid", string.Empty + Globals.user_ID);
                RequestForm.AddField("CheckKey", string.Empty + Globals.CheckKey);
                RequestForm.AddField("type", "2");
                // Level is sent as an int through WWWForm's int overload, unlike the other fields,
                // which are built into strings.
                RequestForm.AddField("lv", Level);
                return Yield(2, Owner.StartCoroutine_Auto(Owner.doHttpRequest("searchFriend", RequestForm)));
            }
        }
    }

    [System.Serializable]
    internal sealed class SellItem : GenericGenerator<Coroutine>
    {
        /// <summary>
        /// Chooses which local collection the sold item is taken out of: 1, 2 or 3, as handled in
        /// MoveNext.
        /// </summary>
        internal int SaleType;
        internal object RecId;
        /// <summary>
        /// Item must be the same Hashtable instance held in the local card or equipment list,
        /// because List Remove finds it by reference equality for Hashtable.
        /// </summary>
        internal Hashtable Item;
        internal Globals Owner;

        public SellItem(int saleType, object recId, Hashtable item, Globals owner)
        {
            SaleType = saleType;
            RecId = recId;
            Item = item;
            Owner = owner;
        }

        public override System.Collections.Generic.IEnumerator<Coroutine> GetEnumerator()
        {
            return new SellItemEnumerator(SaleType, RecId, Item, Owner);
        }

        [System.Serializable]
        internal sealed class SellItemEnumerator : GenericGeneratorEnumerator<Coroutine>, IEnumerator
        {
            internal WWWForm RequestForm;
            internal int ResolvedSaleType;
            internal IList EquipmentList;
            internal Hashtable EquipmentInfo;
            internal int SaleType;
            internal object RecId;
            internal Hashtable Item;
            internal Globals Owner;

            public SellItemEnumerator(int saleType, object recId, Hashtable item, Globals owner)
            {
                SaleType = saleType;
                RecId = recId;
                Item = item;
                Owner = owner;
            }

            public override bool MoveNext()
            {
                switch (_state)
                {
                    case 1:
                        return false;
                    case 2:
                        // On failure nothing local changes and buyResult is left as it was, so
                        // callers should not read it as this sale's outcome.
                        if (Globals.requestResult)
                        {
                            Globals.buyResult = "出售成功";
                            // Gold and token balances are only overwritten when the server sends
                            // them, so a response without one keeps the old value.
                            if (Globals.jsonObj1["BalanceGold"] != null)
                            {
                                Globals.user_gold = System.Convert.ToInt32(Globals.jsonObj1["BalanceGold"]);
                            }
                            if (Globals.jsonObj1["BalanceToken"] != null)
                            {
                                // user_token is an instance field on Owner, while user_gold is
                                // static, which is why this line goes through Owner.
                                Owner.user_token = System.Convert.ToInt32(Globals.jsonObj1["BalanceToken"]);
                            }
                            // Any sale type other than 1, 2 or 3 still updates balances and the
                            // message but removes nothing locally.
                            ResolvedSaleType = SaleType;
                            if (ResolvedSaleType == 1)
                            {
                                Globals.mcards.Remove(Item);
                            }
                            else if (ResolvedSaleType == 2)
                            {
                                // Type 2 removes the item from both ocards and ecards, since it
                                // may be listed in either or both.
                                Globals.ocards.Remove(Item);
                                Globals.ecards.Remove(Item);
                            }
                            else if (ResolvedSaleType == 3)
                            {
                                // The equipment list is picked by the item's own Type mapped
                                // through EQUIP_TYPE_NAME; for example Type 2 selects
                                // user_equipments[EQUIP_TYPE_NAME[2]]. A Type with no list makes
                                // the cast give null and Remove throw.
                                EquipmentList = (IList)Globals.user_equipments[Globals.EQUIP_TYPE_NAME[System.Convert.ToInt32(Item["Type"])]];
                                EquipmentList.Remove(Item);
                                EquipmentInfo = (Hashtable)Globals.all_card_info[Item["EquipmentID"]];
                                // Clearing Owned in the shared card catalogue marks this equipment
                                // as not held, mirroring the "Yes" set when it is bought.
                                EquipmentInfo["Owned"] = null;
                            }
                        }
                        YieldDefault(1);
                        return false;
                }
                RequestForm = new WWWForm();
                RequestForm.AddField("userid", string.Empty + Globals.user_ID);
                RequestForm.AddField("CheckKey", string.Empty + Globals.CheckKey);
                RequestForm.AddField("saletype", string.Empty + SaleType);
                // Only the record id and sale type go to the server; Item is used just for the
                // local clean-up after success.
                RequestForm.AddField("recid", string.Empty + RecId);
                return Yield(2, Owner.StartCoroutine_Auto(Owner.doHttpRequest("SaleItem", RequestForm)));
            }
        }
    }

    [System.Serializable]
    internal sealed class BuyEquipment : GenericGenerator<Coroutine>
    {
        internal string EquipmentId;
        /// <summary>
        /// Index into EQUIP_TYPE_NAME for the list the new equipment joins, and stored as the new
        /// entry's Type.
        /// </summary>
        internal int EquipType;
        internal Globals Owner;

        public BuyEquipment(string equipmentId, int equipType, Globals owner)
        {
            EquipmentId = equipmentId;
            EquipType = equipType;
            Owner = owner;
        }

        public override System.Collections.Generic.IEnumerator<Coroutine> GetEnumerator()
        {
            return new BuyEquipmentEnumerator(EquipmentId, EquipType, Owner);
        }

        [System.Serializable]
        internal sealed class BuyEquipmentEnumerator : GenericGeneratorEnumerator<Coroutine>, IEnumerator
        {
            internal WWWForm RequestForm;
            internal Hashtable EquipmentInfo;
            internal Hashtable NewEquipment;
            internal IList EquipmentList;
            internal string EquipmentId;
            internal int EquipType;
            internal Globals Owner;

            public BuyEquipmentEnumerator(string equipmentId, int equipType, Globals owner)
            {
                EquipmentId = equipmentId;
                EquipType = equipType;
                Owner = owner;
            }

            public override bool MoveNext()
            {
                switch (_state)
                {
                    case 1:
                        return false;
                    case 2:
                        if (Globals.requestResult)
                        {
                            // The catalogue entry for EquipmentId must already exist in
                            // all_card_info, or the indexer assignment on a null entry throws.
                            EquipmentInfo = (Hashtable)Globals.all_card_info[EquipmentId];
                            EquipmentInfo["Owned"] = "Yes";
                            if (Globals.jsonObj1["BalanceGold"] != null)
                            {
                                Globals.user_gold = System.Convert.ToInt32(Globals.jsonObj1["BalanceGold"]);
                            }
                            if (Globals.jsonObj1["BalanceToken"] != null)
                            {
                                Owner.user_token = System.Convert.ToInt32(Globals.jsonObj1["BalanceToken"]);
                            }
                            // The new equipment entry has the same keys that SellItem reads back
                            // later (EquipmentID, Type), plus Active 0 and the server-issued
                            // EquipmentRecID used as the record id when selling.
                            NewEquipment = new Hashtable();
                            NewEquipment["EquipmentID"] = EquipmentId;
                            NewEquipment["Active"] = 0;
                            NewEquipment["EquipmentRecID"] = Globals.jsonObj1["EquipmentRecID"];
                            NewEquipment["Type"] = EquipType;
                            // equipItem points at the same Hashtable that is added to the list
                            // below, so changes through one are seen through the other.
                            Globals.equipItem = NewEquipment;
                            Globals.buyResult = "購買成功";
                            EquipmentList = (IList)Globals.user_equipments[Globals.EQUIP_TYPE_NAME[EquipType]];
                            EquipmentList.Add(NewEquipment);
                            // Called after the local state is updated so any achievement check
                            // sees the new equipment.
                            Owner.handleAchieveNotice();
                        }
                        YieldDefault(1);
                        return false;
                }
                RequestForm = new WWWForm();
                RequestForm.AddField("userid", string.Empty + Globals.user_ID);
                RequestForm.AddField("CheckKey", string.Empty + Globals.CheckKey);
                RequestForm.AddField("EquipmentID", string.Empty + EquipmentId);
                return Yield(2, Owner.StartCoroutine_Auto(Owner.doHttpRequest("BuyEqui", RequestForm)));
            }
        }
    }

    [System.Serializable]
    internal sealed class BuyToken : GenericGenerator<Coroutine>
    {
        /// <summary>
        /// Product id from the platform store; it is sent to the server and later passed to
        /// GoogleIAB.consumeProduct.
        /// </summary>
        internal string PlatformId;
        internal string Receipt;
        internal Globals Owner;

        public BuyToken(string platformId, string receipt, Globals owner)
        {
            PlatformId = platformId;
            Receipt = receipt;
            Owner = owner;
        }

        public override System.Collections.Generic.IEnumerator<Coroutine> GetEnumerator()
        {
            return new BuyTokenEnumerator(PlatformId, Receipt, Owner);
        }

        [System.Serializable]
        internal sealed class BuyTokenEnumerator : GenericGeneratorEnumerator<Coroutine>, IEnumerator
        {
            internal WWWForm RequestForm;
            internal int DifferToken;
            /// <summary>
            /// IsFirstRefill and IsVipLevelUp hold the server flags as ints, where 1 means true;
            /// they pick the result message.
            /// </summary>
            internal int IsFirstRefill;
            internal int IsVipLevelUp;
            internal string PlatformId;
            internal string Receipt;
            internal Globals Owner;

            public BuyTokenEnumerator(string platformId, string receipt, Globals owner)
            {
                PlatformId = platformId;
                Receipt = receipt;
                Owner = owner;
            }

            public override bool MoveNext()
            {
                switch (_state)
                {
                    case 1:
                        return false;
                    case 2:
                        // A failed purchase ends right away, so the product is neither consumed
                        // nor is the token store screen reopened.
                        if (!Globals.requestResult)
                        {
                            YieldDefault(1);
                            return false;
                        }
                        if (Globals.jsonObj1["BalanceGold"] != null)
                        {
                            Globals.user_gold = System.Convert.ToInt32(Globals.jsonObj1["BalanceGold"]);
                        }
                        if (Globals.jsonObj1["BalanceToken"] != null)
                        {
                            Owner.user_token = System.Convert.ToInt32(Globals.jsonObj1["BalanceToken"]);
                        }
                        // VIPInfo is assumed present in a successful response; if it were missing,
                        // reading VIP from it would throw.
                        Globals.VIPInfo = (Hashtable)Globals.jsonObj1["VIPInfo"];
                        Globals.VIP = System.Convert.ToInt32(Globals.VIPInfo["VIP"]);
                        DifferToken = System.Convert.ToInt32(Globals.VIPInfo["differToken"]);
                        // differToken 0 resets RefilltType to 0; other values leave RefilltType
                        // unchanged.
                        if (DifferToken == 0)
                        {
                            Globals.RefilltType = 0;
                        }
                        IsFirstRefill = System.Convert.ToInt32(Globals.jsonObj1["isFirstRefill"]);
                        IsVipLevelUp = System.Convert.ToInt32(Globals.jsonObj1["isVIPLevelUP"]);
                        // GiftBoxList is replaced only when GiftBoxNotice is sent, otherwise the
                        // old list stays.
                        if (Globals.jsonObj1["GiftBoxNotice"] != null)
                        {
                            Globals.GiftBoxList = ListX.ToList((IList)Globals.jsonObj1["GiftBoxNotice"]);
                        }
                        Owner.handleAchieveNotice();
                        // Picks one of four messages by the two flags, checked with both first.
                        // For example isFirstRefill 1 and isVIPLevelUP 0 gives the first-refill
                        // message, and both 0 gives the plain success message.
                        if (IsVipLevelUp == 1 && IsFirstRefill == 1)
                        {
                            Globals.buyResult = "購買成功，請至禮物寶匣領取首儲及累儲獎勵！";
                        }
                        else if (IsFirstRefill == 1)
                        {
                            Globals.buyResult = "購買成功，請至禮物寶匣領取首儲獎勵！";
                        }
                        else if (IsVipLevelUp == 1)
                        {
                            Globals.buyResult = "購買成功，請至禮物寶匣領取累儲獎勵！";
                        }
                        else
                        {
                            Globals.buyResult = "購買成功";
                        }
                        // State 3 waits for the token store screen coroutine before going on, so
                        // consuming the product happens only after that screen has been run.
                        return Yield(3, Owner.StartCoroutine_Auto(Owner.main.gotoTokenStoreThread()));
                    case 3:
                        // The product is consumed through GoogleIAB only when HAMI_STORE is false,
                        // and only after a successful server response, so it stays unconsumed if
                        // the server rejected the receipt.
                        if (!Globals.HAMI_STORE)
                        {
                            GoogleIAB.consumeProduct(PlatformId);
                        }
                        YieldDefault(1);
                        return false;
                }
                RequestForm = new WWWForm();
                RequestForm.AddField("userid", string.Empty + Globals.user_ID);
                RequestForm.AddField("CheckKey", string.Empty + Globals.CheckKey);
                RequestForm.AddField("SalesPlatform", string.Empty + Owner.getPlatformType());
                RequestForm.AddField("PlatformID", string.Empty + PlatformId);
                RequestForm.AddField("receipt", string.Empty + Receipt);
                // tokenInfo must already hold the selected store entry, since its TokenStoreID and
                // TokenStoreKeyID are sent with the receipt.
                RequestForm.AddField("TokenStoreID", string.Empty + Globals.tokenInfo["TokenStoreID"]);
                RequestForm.AddField("TokenStoreKeyID", string.Empty + Globals.tokenInfo["TokenStoreKeyID"]);
                return Yield(2, Owner.StartCoroutine_Auto(Owner.doHttpRequest("BuyToken", RequestForm)));
            }
        }
    }

    [System.Serializable]
    internal sealed class BuyExtra : GenericGenerator<Coroutine>
    {
        internal string ExtraStoreId;
        internal Globals Owner;

        public BuyExtra(string extraStoreId, Globals owner)
        {
            ExtraStoreId = extraStoreId;
            Owner = owner;
        }

        public override System.Collections.Generic.IEnumerator<Coroutine> GetEnumerator()
        {
            return new BuyExtraEnumerator(ExtraStoreId, Owner);
        }

        [System.Serializable]
        internal sealed class BuyExtraEnumerator : GenericGeneratorEnumerator<Coroutine>, IEnumerator
        {
            internal WWWForm RequestForm;
            internal Hashtable ExtraInfo;
            /// <summary>
            /// New monster capacity from the response, compared with the current MONSTER_NUM_MAX
            /// before it is replaced.
            /// </summary>
            internal int MonsterQuota;
            internal string ExtraStoreId;
            internal Globals Owner;

            public BuyExtraEnumerator(string extraStoreId, Globals owner)
            {
                ExtraStoreId = extraStoreId;
                Owner = owner;
            }

            public override bool MoveNext()
            {
                switch (_state)
                {
                    case 1:
                        return false;
                    case 2:
                        if (Globals.requestResult)
                        {
                            Globals.buyResult = "購買成功";
                            if (Globals.jsonObj1["BalanceGold"] != null)
                            {
                                Globals.user_gold = System.Convert.ToInt32(Globals.jsonObj1["BalanceGold"]);
                            }
                            if (Globals.jsonObj1["BalanceToken"] != null)
                            {
                                Owner.user_token = System.Convert.ToInt32(Globals.jsonObj1["BalanceToken"]);
                            }
                            if (Globals.jsonObj1["ExtraInfo"] != null)
                            {
                                ExtraInfo = (Hashtable)Globals.jsonObj1["ExtraInfo"];
                                // Concatenating with an empty string turns a missing value into
                                // text before parseInt, so a null value is parsed as an empty
                                // string rather than throwing on the cast.
                                Globals.user_Point50 = UnityBuiltins.parseInt(ExtraInfo["Point50"] + string.Empty);
                                Globals.user_PointAll = UnityBuiltins.parseInt(ExtraInfo["PointAll"] + string.Empty);
                                MonsterQuota = UnityBuiltins.parseInt(ExtraInfo["MonsterQuota"] + string.Empty);
                                // A larger quota replaces the plain success message with one that
                                // states the new capacity. For example max 50 and quota 60 gives a
                                // message with 60 and then sets max to 60.
                                if (MonsterQuota > Globals.MONSTER_NUM_MAX)
                                {
                                    Globals.buyResult = "鬼神之塔空間增加為" + MonsterQuota + "格";
                                }
                                // MONSTER_NUM_MAX always takes the server value when ExtraInfo is
                                // present, even when it is not larger.
                                Globals.MONSTER_NUM_MAX = MonsterQuota;
                            }
                            Owner.handleAchieveNotice();
                        }
                        YieldDefault(1);
                        return false;
                }
                RequestForm = new WWWForm();
                RequestForm.AddField("userid", string.Empty + Globals.user_ID);
                RequestForm.AddField("CheckKey", string.Empty + Globals.CheckKey);
                RequestForm.AddField("ExtraStoreID", string.Empty + ExtraStoreId);
                return Yield(2, Owner.StartCoroutine_Auto(Owner.doHttpRequest("BuyExtra", RequestForm)));
            }
        }
    }

    [System.Serializable]
    internal sealed class PointRefresh : GenericGenerator<Coroutine>
    {
        internal Globals Owner;

        public PointRefresh(Globals owner)
        {
            Owner = owner;
        }

        public override System.Collections.Generic.IEnumerator<Coroutine> GetEnumerator()
        {
            return new PointRefreshEnumerator(Owner);
        }

        [System.Serializable]
        internal sealed class PointRefreshEnumerator : GenericGeneratorEnumerator<Coroutine>, IEnumerator
        {
            /// <summary>
            /// Time left until ChangePointTime; the refresh only goes ahead once it is zero or
            /// less.
            /// </summary>
            internal System.TimeSpan TimeLeft;
            internal WWWForm RequestForm;
            internal Globals Owner;

            public PointRefreshEnumerator(Globals owner)
            {
                Owner = owner;
            }

            public override bool MoveNext()
            {
                switch (_state)
                {
                    case 1:
                        return false;
                    case 2:
                        if (Globals.requestResult)
                        {
                            if (Globals.jsonObj1["Token"] != null)
                            {
                                Owner.user_token = UnityBuiltins.parseInt(Globals.jsonObj1["Token"] + string.Empty);
                            }
                            // The whole response Hashtable becomes user_point_info, and
                            // updatePointInfo then derives the displayed point values from it.
                            Owner.user_point_info = Globals.jsonObj1;
                            Owner.updatePointInfo();
                        }
                        YieldDefault(1);
                        return false;
                }
                TimeLeft = Owner.timeLeft(Owner.ChangePointTime);
                // While time remains the run ends at once without a request; the debug log shows
                // this only when isDebug is set.
                if (!(TimeLeft.TotalSeconds <= 0))
                {
                    if (Globals.isDebug)
                    {
                        Debug.Log("getUserPoint: not yet");
                    }
                    // This early exit returns false without moving to the finished state.
                    return false;
                }
                // A user_ID of zero or below means no logged-in user, so the run ends without
                // calling the server.
                if (Globals.user_ID <= 0)
                {
                    YieldDefault(1);
                    return false;
                }
                RequestForm = new WWWForm();
                RequestForm.AddField("userid", string.Empty + Globals.user_ID);
                RequestForm.AddField("CheckKey", string.Empty + Globals.CheckKey);
                return Yield(2, Owner.StartCoroutine_Auto(Owner.doHttpRequest("getUserPoint", RequestForm)));
            }
        }
    }

    [System.Serializable]
    internal sealed class UseExtra : GenericGenerator<Coroutine>
    {
        internal int ExtraType;
        internal Globals Owner;

        public UseExtra(int extraType, Globals owner)
        {
            ExtraType = extraType;
            Owner = owner;
        }

        public override System.Collections.Generic.IEnumerator<Coroutine> GetEnumerator()
        {
            return new UseExtraEnumerator(ExtraType, Owner);
        }

        [System.Serializable]
        internal sealed class UseExtraEnumerator : GenericGeneratorEnumerator<Coroutine>, IEnumerator
        {
            internal WWWForm RequestForm;
            internal Hashtable ExtraInfo;
            internal int ExtraType;
            internal Globals Owner;

            public UseExtraEnumerator(int extraType, Globals owner)
            {
                ExtraType = extraType;
                Owner = owner;
            }

            public override bool MoveNext()
            {
                switch (_state)
                {
                    case 1:
                        return false;
                    case 2:
                        // Only the message depends on success; UserPoint and ExtraInfo below are
                        // applied whenever the response holds them, whatever requestResult is.
                        if (Globals.requestResult)
                        {
                            Globals.buyResult = "恢復體力成功";
                        }
                        if (Globals.jsonObj1["UserPoint"] != null)
                        {
                            // Here the point data comes from the nested UserPoint object, unlike
                            // PointRefresh, which stores the whole response.
                            Owner.user_point_info = (Hashtable)Globals.jsonObj1["UserPoint"];
                            Owner.updatePointInfo();
                        }
                        if (Globals.jsonObj1["ExtraInfo"] != null)
                        {
                            ExtraInfo = (Hashtable)Globals.jsonObj1["ExtraInfo"];
                            Globals.user_Point50 = UnityBuiltins.parseInt(ExtraInfo["Point50"] + string.Empty);
                            Globals.user_PointAll = UnityBuiltins.parseInt(ExtraInfo["PointAll"] + string.Empty);
                        }
                        YieldDefault(1);
                        return false;
                }
                RequestForm = new WWWForm();
                RequestForm.AddField("userid", string.Empty + Globals.user_ID);
                RequestForm.AddField("CheckKey", string.Empty + Globals.CheckKey);
                // ExtraType is sent as "extra" and selects which extra item the server uses.
                RequestForm.AddField("extra", string.Empty + ExtraType);
                return Yield(2, Owner.StartCoroutine_Auto(Owner.doHttpRequest("useExtra", RequestForm)));
            }
        }
    }

    [System.Serializable]
    internal sealed class CheckUserPoint : GenericGenerator<Coroutine>
    {
        /// <summary>
        /// Number of action points the action needs; it is checked locally and also sent to the
        /// server as Points.
        /// </summary>
        internal int Cost;
        /// <summary>
        /// Passed to client.Pick once the server confirms the points.
        /// </summary>
        internal string PickId;
        internal Globals Owner;

        public CheckUserPoint(int cost, string pickId, Globals owner)
        {
            Cost = cost;
            PickId = pickId;
            Owner = owner;
        }

        public override System.Collections.Generic.IEnumerator<Coroutine> GetEnumerator()
        {
            return new CheckUserPointEnumerator(Cost, PickId, Owner);
        }

        [System.Serializable]
        internal sealed class CheckUserPointEnumerator : GenericGeneratorEnumerator<Coroutine>, IEnumerator
        {
            internal WWWForm RequestForm;
            internal int Cost;
            internal string PickId;
            internal Globals Owner;

            public CheckUserPointEnumerator(int cost, string pickId, Globals owner)
            {
                Cost = cost;
                PickId = pickId;
                Owner = owner;
            }

            public override bool MoveNext()
            {
                switch (_state)
                {
                    case 1:
                        return false;
                    case 2:
                        if (Globals.requestResult)
                        {
                            if (Globals.jsonObj1["UserPoint"] != null)
                            {
                                Owner.user_point_info = (Hashtable)Globals.jsonObj1["UserPoint"];
                                Owner.updatePointInfo();
                            }
                            // Pick runs only after a successful check, and even when the response
                            // has no UserPoint update.
                            Owner.client.Pick(PickId);
                        }
                        else
                        {
                            // On failure loadingComplete closes the loading state opened by
                            // nowLoading before the request.
                            Owner.main.loadingComplete();
                        }
                        YieldDefault(1);
                        return false;
                }
                // The local check ends the run before nowLoading, so no loading state is opened
                // when points are short; for example 3 points and a cost of 5 stops here.
                if (Globals.user_ActionPoint < Cost)
                {
                    return false;
                }
                // nowLoading is called before the request starts.
                Owner.main.nowLoading();
                RequestForm = new WWWForm();
                RequestForm.AddField("userid", string.Empty + Globals.user_ID);
                RequestForm.AddField("CheckKey", string.Empty + Globals.CheckKey);
                RequestForm.AddField("Points", string.Empty + Cost);
                return Yield(2, Owner.StartCoroutine_Auto(Owner.doHttpRequest("checkUserPoint", RequestForm)));
            }
        }
    }

    [System.Serializable]
    internal sealed partial class VersionCheck : GenericGenerator<Coroutine>
    {
        internal Globals Owner;

        public VersionCheck(Globals owner)
        {
            Owner = owner;
        }

        public override System.Collections.Generic.IEnumerator<Coroutine> GetEnumerator()
        {
            return new VersionCheckEnumerator(Owner);
        }

        [System.Serializable]
        internal sealed partial class VersionCheckEnumerator : GenericGeneratorEnumerator<Coroutine>, IEnumerator
        {
            internal bool DataUpdated;
            internal float AppVersion;
            internal string MonsterVersion;
            internal string CardVersion;
            internal string AchievementVersion;
            internal string EquipmentVersion;
            internal string LevelTableVersion;
            internal string ExploreMapVersion;
            internal string CardInfoJson;
            internal Globals Owner;

            public VersionCheckEnumerator(Globals owner)
            {
                Owner = owner;
            }

            public override bool MoveNext()
            {
                switch (_state)
                {
                    case 1:
                        return false;
                    case 2:
                        YieldDefault(1);
                        return false;
                }
                // Runs Owner.getVersion as a nested coroutine, and in state 2 simply finishes once
                // it is done; no data is read here.
                return Yield(2, Owner.StartCoroutine_Auto(Owner.getVersion()));
            }
        }
    }
}
