/*
 * Wraps friend, gift-notice, gift-exchange and card-combining server calls as coroutines on
 * Globals. Each call is a pair of nested classes. A generator captures the call's arguments and
 * the owning Globals. An enumerator, whose MoveNext is a small state machine, does the work: on
 * its first step it builds a WWWForm, starts doHttpRequest under the owner and yields that
 * coroutine; on its next step it reads the static requestResult flag and jsonObj1 reply table and
 * copies fields into static Globals state such as friend lists, counts, notice flags and point
 * totals. Because the reply is read from statics, each enumerator sees whatever those statics hold
 * when it resumes.
 */
using System.Collections;

public partial class Globals : UnityEngine.MonoBehaviour
{
    /// <summary>
    /// Returns a fresh enumerator that posts doExcition for friend fuid. Nothing is sent until the
    /// caller starts or steps it as a coroutine; on a Success reply it refreshes the summon point
    /// statics.
    /// </summary>
    public IEnumerator exciteFriend(int fuid) { return new Globals.FriendExcitionCoroutine(fuid, this).GetEnumerator(); }

    /// <summary>
    /// Returns an enumerator for getFriendGift. A fuid of zero or more asks for one friend's gift,
    /// and a negative fuid sends the other request type without a friend id (see
    /// FriendGiftEnumerator).
    /// </summary>
    public IEnumerator getGift(int fuid) { return new Globals.FriendGiftCoroutine(fuid, this).GetEnumerator(); }

    /// <summary>
    /// Returns an enumerator that refreshes giftList, giftNo, haveFriendGift and the friend count
    /// and quota from getFriendGiftNotice.
    /// </summary>
    public IEnumerator getFriendGiftNotice() { return new Globals.FriendGiftNoticeCoroutine(this).GetEnumerator(); }

    /// <summary>
    /// Returns an enumerator that refreshes applyList, applyNo, haveFriendInvited and the friend
    /// count and quota from getFriendInvitedNotice.
    /// </summary>
    public IEnumerator getFriendInvitedNotice() { return new Globals.FriendInvitedNoticeCoroutine(this).GetEnumerator(); }

    /// <summary>
    /// Returns an enumerator that answers fuid's friend invitation: yn true posts agreeInvited,
    /// false posts rejectInvited, and applyResult records whether the reply was Success.
    /// </summary>
    public IEnumerator acceptApply(int fuid, bool yn) { return new Globals.ApplyFriendCoroutine(fuid, yn, this).GetEnumerator(); }

    internal sealed partial class GiftBoxNoticeCoroutine : Boo.Lang.GenericGenerator<UnityEngine.Coroutine>
    {
        /// <summary>
        /// Gift-box notice generator; it holds only the Globals whose StartCoroutine_Auto and
        /// doHttpRequest run the request.
        /// </summary>
        internal Globals Owner;

        public GiftBoxNoticeCoroutine(Globals self_)
        {
            this.Owner = self_;
        }

        public override System.Collections.Generic.IEnumerator<UnityEngine.Coroutine> GetEnumerator()
        {
            // A new enumerator is built on every call, so enumerating this generator twice sends
            // two separate requests.
            return new Globals.GiftBoxNoticeCoroutine.GiftBoxNoticeEnumerator(this.Owner);
        }

        internal sealed partial class GiftBoxNoticeEnumerator : Boo.Lang.GenericGeneratorEnumerator<UnityEngine.Coroutine>, System.Collections.IEnumerator
        {
            /// <summary>
            /// Built on the first step and handed to doHttpRequest; it carries only the user id and
            /// CheckKey.
            /// </summary>
            internal UnityEngine.WWWForm Form;

            internal Globals Owner;

            public GiftBoxNoticeEnumerator(Globals self_)
            {
                this.Owner = self_;
            }

            public override bool MoveNext()
            {
                // State 2 means the request coroutine has been yielded and its reply can be read,
                // and state 1 means finished. Any other state falls through to the form-building
                // code below, which is where the first MoveNext starts the request.
                switch (this._state)
                {
                case 1:
                    // Once finished, any further MoveNext reports the end of the sequence.
                    return false;
                case 2:
                    // A failed request leaves GiftBoxList, giftBoxNo and haveGiftBoxNotice as they
                    // were, unlike the friend list calls, which clear their list on failure.
                    if (Globals.requestResult)
                    {
                        object obj = Globals.jsonObj1["GiftBoxNotice"];
                        if (!(obj is IList))
                        {
                            // Boo's runtime coercion converts the GiftBoxNotice entry when it is
                            // not already an IList, so the cast below can be applied.
                            obj = Boo.Lang.Runtime.RuntimeServices.Coerce(obj, typeof(IList));
                        }
                        Globals.GiftBoxList = ListX.ToList((IList)obj);
                        // Covers a null result from ListX.ToList by counting zero boxes.
                        if (Globals.GiftBoxList != null)
                        {
                            Globals.giftBoxNo = Globals.GiftBoxList.Count;
                            // Example: a reply with three entries gives giftBoxNo 3 and
                            // haveGiftBoxNotice 1. An empty list gives 0 and 0.
                            if (Globals.giftBoxNo == 0)
                            {
                                Globals.haveGiftBoxNotice = 0;
                            }
                            else
                            {
                                Globals.haveGiftBoxNotice = 1;
                            }
                        }
                        else
                        {
                            Globals.giftBoxNo = 0;
                            Globals.haveGiftBoxNotice = 0;
                        }
                    }
                    // Moves to state 1 with a default current value; returning false ends this
                    // coroutine for its caller.
                    this.YieldDefault(1);
                    return false;
                }
                // First step: the form is created fresh, so each run sends only this call's
                // fields.
                this.Form = new UnityEngine.WWWForm();
                // Adding the value to string.Empty through Boo's op_Addition yields its string
                // form, which AddField requires.
                this.Form.AddField("userid", Boo.Lang.Runtime.RuntimeServices.op_Addition(string.Empty, Globals.user_ID));
                this.Form.AddField("CheckKey", Boo.Lang.Runtime.RuntimeServices.op_Addition(string.Empty, Globals.CheckKey));
                // Records state 2 and yields the started request coroutine. When the enumerator
                // runs as a Unity coroutine, the next MoveNext comes only after that request
                // coroutine has finished.
                return this.Yield(2, this.Owner.StartCoroutine_Auto(this.Owner.doHttpRequest("getGiftBoxNotice", this.Form)));
            }
        }
    }

    /// <summary>
    /// Exchanges one received gift record on the server and then applies the returned total that
    /// matches the caller-supplied gift type.
    /// </summary>
    [System.Serializable]
    internal sealed class ExchangeGiftCoroutine : Boo.Lang.GenericGenerator<UnityEngine.Coroutine>
    {
        /// <summary>
        /// Record id, sent to exchangeGift as recid.
        /// </summary>
        internal int GiftId;

        /// <summary>
        /// Chooses which reply field is applied. It comes from the caller, not from the reply.
        /// </summary>
        internal int GiftType;

        internal Globals Owner;

        public ExchangeGiftCoroutine(int gid, int gType, Globals self_)
        {
            this.GiftId = gid;
            this.GiftType = gType;
            this.Owner = self_;
        }

        public override System.Collections.Generic.IEnumerator<UnityEngine.Coroutine> GetEnumerator()
        {
            return new Globals.ExchangeGiftCoroutine.ExchangeGiftEnumerator(this.GiftId, this.GiftType, this.Owner);
        }

        /// <summary>
        /// Enumerator that sends recid and, on a Success reply, updates the user total that matches
        /// GiftType.
        /// </summary>
        [System.Serializable]
        internal sealed class ExchangeGiftEnumerator : Boo.Lang.GenericGeneratorEnumerator<UnityEngine.Coroutine>, System.Collections.IEnumerator
        {
            internal UnityEngine.WWWForm Form;

            /// <summary>
            /// Copy of GiftType taken on success; each branch below tests this copy.
            /// </summary>
            internal int ResolvedGiftType;

            internal int GiftId;

            internal int GiftType;

            internal Globals Owner;

            public ExchangeGiftEnumerator(int gid, int gType, Globals self_)
            {
                this.GiftId = gid;
                this.GiftType = gType;
                this.Owner = self_;
            }

            public override bool MoveNext()
            {
                switch (this._state)
                {
                case 1:
                    return false;
                case 2:
                    if (Globals.requestResult)
                    {
                        // Only a Result equal to "Success" changes anything. A failed request or
                        // any other Result leaves all totals untouched.
                        if (Boo.Lang.Runtime.RuntimeServices.EqualityOperator(Globals.jsonObj1["Result"], "Success"))
                        {
                            this.ResolvedGiftType = this.GiftType;
                            // Each type reads its own reply key and replaces the stored total
                            // rather than adding to it. For example, type 2 with a Gold of 1500
                            // sets user_gold to 1500 whatever it held before.
                            if (this.ResolvedGiftType == 2)
                            {
                                Globals.user_gold = Boo.Lang.Runtime.RuntimeServices.UnboxInt32(Globals.jsonObj1["Gold"]);
                            }
                            else if (this.ResolvedGiftType == 3)
                            {
                                // The token total lives on the owning instance, while the other
                                // totals set here are static.
                                this.Owner.user_token = Boo.Lang.Runtime.RuntimeServices.UnboxInt32(Globals.jsonObj1["Token"]);
                            }
                            else if (this.ResolvedGiftType == 1)
                            {
                                Globals.user_SummonPoint = Boo.Lang.Runtime.RuntimeServices.UnboxInt32(Globals.jsonObj1["SummonPoint"]);
                            }
                            else if (this.ResolvedGiftType == 7)
                            {
                                Globals.user_Point50 = Boo.Lang.Runtime.RuntimeServices.UnboxInt32(Globals.jsonObj1["Point50"]);
                            }
                            else if (this.ResolvedGiftType == 8)
                            {
                                Globals.user_PointAll = Boo.Lang.Runtime.RuntimeServices.UnboxInt32(Globals.jsonObj1["PointAll"]);
                            }
                            else if (this.ResolvedGiftType == 4 || this.ResolvedGiftType == 5 || this.ResolvedGiftType == 6 || this.ResolvedGiftType == 9)
                            {
                                this.Owner.handleRecieveCard();
                                Globals.recievedCardInfo = null;
                            }
                        }
                    }
                    this.YieldDefault(1);
                    return false;
                }
                this.Form = new UnityEngine.WWWForm();
                this.Form.AddField("userid", Boo.Lang.Runtime.RuntimeServices.op_Addition(string.Empty, Globals.user_ID));
                this.Form.AddField("CheckKey", Boo.Lang.Runtime.RuntimeServices.op_Addition(string.Empty, Globals.CheckKey));
                // The record id goes out as recid alongside the usual user id and CheckKey.
                this.Form.AddField("recid", Boo.Lang.Runtime.RuntimeServices.op_Addition(string.Empty, this.GiftId));
                return this.Yield(2, this.Owner.StartCoroutine_Auto(this.Owner.doHttpRequest("exchangeGift", this.Form)));
            }
        }
    }

    /// <summary>
    /// Asks the server for the gold price of combining a base record with a material record and
    /// stores it in synthPrice.
    /// </summary>
    [System.Serializable]
    internal sealed class CompositeGoldCoroutine : Boo.Lang.GenericGenerator<UnityEngine.Coroutine>
    {
        /// <summary>
        /// Base record id, sent as BaseRecID.
        /// </summary>
        internal int BaseId;

        /// <summary>
        /// Material record id, sent as MaterialRecID.
        /// </summary>
        internal int MaterialId;

        internal Globals Owner;

        public CompositeGoldCoroutine(int baseID, int matID, Globals self_)
        {
            this.BaseId = baseID;
            this.MaterialId = matID;
            this.Owner = self_;
        }

        public override System.Collections.Generic.IEnumerator<UnityEngine.Coroutine> GetEnumerator()
        {
            return new Globals.CompositeGoldCoroutine.CompositeGoldEnumerator(this.BaseId, this.MaterialId, this.Owner);
        }

        /// <summary>
        /// Enumerator for the price quote; it resets synthPrice and synthOK before sending.
        /// </summary>
        [System.Serializable]
        internal sealed class CompositeGoldEnumerator : Boo.Lang.GenericGeneratorEnumerator<UnityEngine.Coroutine>, System.Collections.IEnumerator
        {
            internal UnityEngine.WWWForm Form;

            internal int BaseId;

            internal int MaterialId;

            internal Globals Owner;

            public CompositeGoldEnumerator(int baseID, int matID, Globals self_)
            {
                this.BaseId = baseID;
                this.MaterialId = matID;
                this.Owner = self_;
            }

            public override bool MoveNext()
            {
                switch (this._state)
                {
                case 1:
                    return false;
                case 2:
                    if (Globals.requestResult)
                    {
                        // Gold may be absent or null in the reply, and then synthPrice keeps the
                        // -1 set before the request.
                        if (!Boo.Lang.Runtime.RuntimeServices.EqualityOperator(Globals.jsonObj1["Gold"], null))
                        {
                            // The value is turned into its string form and then parsed, so a boxed
                            // number 1500 and a string "1500" both give 1500.
                            Globals.synthPrice = UnityScript.Lang.UnityBuiltins.parseInt(Boo.Lang.Runtime.RuntimeServices.op_Addition(string.Empty, Globals.jsonObj1["Gold"]));
                        }
                    }
                    this.YieldDefault(1);
                    return false;
                }
                // Reset before sending, so a failed request or a missing Gold leaves -1 rather
                // than an earlier quote.
                Globals.synthPrice = -1;
                // Clears any earlier combine success before a new quote is requested.
                Globals.synthOK = false;
                this.Form = new UnityEngine.WWWForm();
                this.Form.AddField("userid", Boo.Lang.Runtime.RuntimeServices.op_Addition(string.Empty, Globals.user_ID));
                this.Form.AddField("CheckKey", Boo.Lang.Runtime.RuntimeServices.op_Addition(string.Empty, Globals.CheckKey));
                this.Form.AddField("BaseRecID", Boo.Lang.Runtime.RuntimeServices.op_Addition(string.Empty, this.BaseId));
                this.Form.AddField("MaterialRecID", Boo.Lang.Runtime.RuntimeServices.op_Addition(string.Empty, this.MaterialId));
                return this.Yield(2, this.Owner.StartCoroutine_Auto(this.Owner.doHttpRequest("CompositeGold", this.Form)));
            }
        }
    }

    /// <summary>
    /// Performs the combine of a base record with a material record, keeps the reply and charges
    /// the previously quoted gold price.
    /// </summary>
    [System.Serializable]
    internal sealed class CompositeCoroutine : Boo.Lang.GenericGenerator<UnityEngine.Coroutine>
    {
        internal int BaseId;

        internal int MaterialId;

        internal Globals Owner;

        public CompositeCoroutine(int baseID, int matID, Globals self_)
        {
            this.BaseId = baseID;
            this.MaterialId = matID;
            this.Owner = self_;
        }

        public override System.Collections.Generic.IEnumerator<UnityEngine.Coroutine> GetEnumerator()
        {
            return new Globals.CompositeCoroutine.CompositeEnumerator(this.BaseId, this.MaterialId, this.Owner);
        }

        /// <summary>
        /// Enumerator for the combine request; its success path reads synthPrice as set by the
        /// CompositeGold call.
        /// </summary>
        [System.Serializable]
        internal sealed class CompositeEnumerator : Boo.Lang.GenericGeneratorEnumerator<UnityEngine.Coroutine>, System.Collections.IEnumerator
        {
            internal UnityEngine.WWWForm Form;

            internal int BaseId;

            internal int MaterialId;

            internal Globals Owner;

            public CompositeEnumerator(int baseID, int matID, Globals self_)
            {
                this.BaseId = baseID;
                this.MaterialId = matID;
                this.Owner = self_;
            }

            public override bool MoveNext()
            {
                switch (this._state)
                {
                case 1:
                    return false;
                case 2:
                    if (Globals.requestResult)
                    {
                        // Marks success and keeps a reference to the whole reply table in synthOBJ
                        // for later reading.
                        Globals.synthOK = true;
                        Globals.synthOBJ = Globals.jsonObj1;
                        // Charges whatever synthPrice currently holds. For example, user_gold 500
                        // and synthPrice 120 leave 380.
                        Globals.user_gold -= Globals.synthPrice;
                        // Runs after the gold change, so the achievement handling sees the updated
                        // total.
                        this.Owner.handleAchieveNotice();
                    }
                    this.YieldDefault(1);
                    return false;
                }
                // Cleared before sending, so a failed request leaves synthOK false and synthOBJ
                // unchanged.
                Globals.synthOK = false;
                this.Form = new UnityEngine.WWWForm();
                this.Form.AddField("userid", Boo.Lang.Runtime.RuntimeServices.op_Addition(string.Empty, Globals.user_ID));
                this.Form.AddField("CheckKey", Boo.Lang.Runtime.RuntimeServices.op_Addition(string.Empty, Globals.CheckKey));
                this.Form.AddField("BaseRecID", Boo.Lang.Runtime.RuntimeServices.op_Addition(string.Empty, this.BaseId));
                this.Form.AddField("MaterialRecID", Boo.Lang.Runtime.RuntimeServices.op_Addition(string.Empty, this.MaterialId));
                return this.Yield(2, this.Owner.StartCoroutine_Auto(this.Owner.doHttpRequest("Composite", this.Form)));
            }
        }
    }

    /// <summary>
    /// Fetches the user's friend list and quota into friendList, friendQuota and friendNo.
    /// </summary>
    [System.Serializable]
    internal sealed class FriendListCoroutine : Boo.Lang.GenericGenerator<UnityEngine.Coroutine>
    {
        internal Globals Owner;

        public FriendListCoroutine(Globals self_)
        {
            this.Owner = self_;
        }

        public override System.Collections.Generic.IEnumerator<UnityEngine.Coroutine> GetEnumerator()
        {
            return new Globals.FriendListCoroutine.FriendListEnumerator(this.Owner);
        }

        /// <summary>
        /// Enumerator that replaces friendList from the FriendList entry of the reply.
        /// </summary>
        [System.Serializable]
        internal sealed class FriendListEnumerator : Boo.Lang.GenericGeneratorEnumerator<UnityEngine.Coroutine>, System.Collections.IEnumerator
        {
            internal UnityEngine.WWWForm Form;

            internal Globals Owner;

            public FriendListEnumerator(Globals self_)
            {
                this.Owner = self_;
            }

            public override bool MoveNext()
            {
                switch (this._state)
                {
                case 1:
                    return false;
                case 2:
                    if (Globals.requestResult)
                    {
                        // Coerced to IList when needed before ListX.ToList builds the stored list.
                        object obj = Globals.jsonObj1["FriendList"];
                        if (!(obj is IList))
                        {
                            obj = Boo.Lang.Runtime.RuntimeServices.Coerce(obj, typeof(IList));
                        }
                        Globals.friendList = ListX.ToList((IList)obj);
                        // The quota is updated only on success; a failed request keeps the old
                        // friendQuota.
                        Globals.friendQuota = Boo.Lang.Runtime.RuntimeServices.UnboxInt32(Globals.jsonObj1["FriendQuota"]);
                    }
                    else
                    {
                        // A failed request drops the list entirely, which the count below turns
                        // into friendNo 0.
                        Globals.friendList = null;
                    }
                    // Example: five entries give friendNo 5. A null list, from failure or from
                    // ToList, gives 0.
                    if (Globals.friendList != null)
                    {
                        Globals.friendNo = Globals.friendList.Count;
                    }
                    else
                    {
                        Globals.friendNo = 0;
                    }
                    this.YieldDefault(1);
                    return false;
                }
                this.Form = new UnityEngine.WWWForm();
                this.Form.AddField("userid", Boo.Lang.Runtime.RuntimeServices.op_Addition(string.Empty, Globals.user_ID));
                this.Form.AddField("CheckKey", Boo.Lang.Runtime.RuntimeServices.op_Addition(string.Empty, Globals.CheckKey));
                return this.Yield(2, this.Owner.StartCoroutine_Auto(this.Owner.doHttpRequest("getFriendList", this.Form)));
            }
        }
    }

    /// <summary>
    /// Fetches one user's info table into friendInfo.
    /// </summary>
    [System.Serializable]
    internal sealed class FriendInfoCoroutine : Boo.Lang.GenericGenerator<UnityEngine.Coroutine>
    {
        internal int UserId;

        internal Globals Owner;

        public FriendInfoCoroutine(int fuid, Globals self_)
        {
            this.UserId = fuid;
            this.Owner = self_;
        }

        public override System.Collections.Generic.IEnumerator<UnityEngine.Coroutine> GetEnumerator()
        {
            return new Globals.FriendInfoCoroutine.FriendInfoEnumerator(this.UserId, this.Owner);
        }

        /// <summary>
        /// Enumerator that stores the FriendInfo entry as a Hashtable.
        /// </summary>
        [System.Serializable]
        internal sealed class FriendInfoEnumerator : Boo.Lang.GenericGeneratorEnumerator<UnityEngine.Coroutine>, System.Collections.IEnumerator
        {
            internal UnityEngine.WWWForm Form;

            internal int UserId;

            internal Globals Owner;

            public FriendInfoEnumerator(int fuid, Globals self_)
            {
                this.UserId = fuid;
                this.Owner = self_;
            }

            public override bool MoveNext()
            {
                switch (this._state)
                {
                case 1:
                    return false;
                case 2:
                    if (Globals.requestResult)
                    {
                        // The FriendInfo entry is coerced to Hashtable when it is not one already.
                        object obj = Globals.jsonObj1["FriendInfo"];
                        if (!(obj is Hashtable))
                        {
                            obj = Boo.Lang.Runtime.RuntimeServices.Coerce(obj, typeof(Hashtable));
                        }
                        Globals.friendInfo = (Hashtable)obj;
                    }
                    else
                    {
                        // Cleared on failure, so an earlier user's info does not remain in
                        // friendInfo.
                        Globals.friendInfo = null;
                    }
                    this.YieldDefault(1);
                    return false;
                }
                // Unlike the other calls here, this form carries only frienduserid, with no user
                // id or CheckKey.
                this.Form = new UnityEngine.WWWForm();
                this.Form.AddField("frienduserid", Boo.Lang.Runtime.RuntimeServices.op_Addition(string.Empty, this.UserId));
                return this.Yield(2, this.Owner.StartCoroutine_Auto(this.Owner.doHttpRequest("getFriendInfo", this.Form)));
            }
        }
    }

    /// <summary>
    /// Sends a friend invitation and reports the outcome through resSucc and desc.
    /// </summary>
    [System.Serializable]
    internal sealed class InviteFriendCoroutine : Boo.Lang.GenericGenerator<UnityEngine.Coroutine>
    {
        internal int UserId;

        internal Globals Owner;

        public InviteFriendCoroutine(int fuid, Globals self_)
        {
            this.UserId = fuid;
            this.Owner = self_;
        }

        public override System.Collections.Generic.IEnumerator<UnityEngine.Coroutine> GetEnumerator()
        {
            return new Globals.InviteFriendCoroutine.InviteFriendEnumerator(this.UserId, this.Owner);
        }

        /// <summary>
        /// Enumerator that posts inviteFriend and reads Result and Description from the reply.
        /// </summary>
        [System.Serializable]
        internal sealed class InviteFriendEnumerator : Boo.Lang.GenericGeneratorEnumerator<UnityEngine.Coroutine>, System.Collections.IEnumerator
        {
            internal UnityEngine.WWWForm Form;

            internal int UserId;

            internal Globals Owner;

            public InviteFriendEnumerator(int fuid, Globals self_)
            {
                this.UserId = fuid;
                this.Owner = self_;
            }

            public override bool MoveNext()
            {
                switch (this._state)
                {
                case 1:
                    return false;
                case 2:
                    // When the request itself fails, neither resSucc nor desc is written, so both
                    // keep their previous values.
                    if (Globals.requestResult)
                    {
                        // Result "Success" sets resSucc true. Any other Result sets it false and
                        // copies Description, coerced to string, into desc.
                        if (Boo.Lang.Runtime.RuntimeServices.EqualityOperator(Globals.jsonObj1["Result"], "Success"))
                        {
                            Globals.resSucc = true;
                        }
                        else
                        {
                            Globals.resSucc = false;
                            object obj = Globals.jsonObj1["Description"];
                            if (!(obj is string))
                            {
                                obj = Boo.Lang.Runtime.RuntimeServices.Coerce(obj, typeof(string));
                            }
                            Globals.desc = (string)obj;
                        }
                    }
                    this.YieldDefault(1);
                    return false;
                }
                this.Form = new UnityEngine.WWWForm();
                this.Form.AddField("userid", Boo.Lang.Runtime.RuntimeServices.op_Addition(string.Empty, Globals.user_ID));
                this.Form.AddField("CheckKey", Boo.Lang.Runtime.RuntimeServices.op_Addition(string.Empty, Globals.CheckKey));
                // The invited user's id goes out as invitedUser.
                this.Form.AddField("invitedUser", Boo.Lang.Runtime.RuntimeServices.op_Addition(string.Empty, this.UserId));
                return this.Yield(2, this.Owner.StartCoroutine_Auto(this.Owner.doHttpRequest("inviteFriend", this.Form)));
            }
        }
    }

    /// <summary>
    /// Removes a friend on the server; nothing is read back from the reply.
    /// </summary>
    [System.Serializable]
    internal sealed class DeleteFriendCoroutine : Boo.Lang.GenericGenerator<UnityEngine.Coroutine>
    {
        internal int UserId;

        internal Globals Owner;

        public DeleteFriendCoroutine(int fuid, Globals self_)
        {
            this.UserId = fuid;
            this.Owner = self_;
        }

        public override System.Collections.Generic.IEnumerator<UnityEngine.Coroutine> GetEnumerator()
        {
            return new Globals.DeleteFriendCoroutine.DeleteFriendEnumerator(this.UserId, this.Owner);
        }

        /// <summary>
        /// Enumerator that posts deleteFriend with the friend's id and finishes without touching
        /// any static.
        /// </summary>
        [System.Serializable]
        internal sealed class DeleteFriendEnumerator : Boo.Lang.GenericGeneratorEnumerator<UnityEngine.Coroutine>, System.Collections.IEnumerator
        {
            internal UnityEngine.WWWForm Form;

            internal int UserId;

            internal Globals Owner;

            public DeleteFriendEnumerator(int fuid, Globals self_)
            {
                this.UserId = fuid;
                this.Owner = self_;
            }

            public override bool MoveNext()
            {
                switch (this._state)
                {
                case 1:
                    return false;
                case 2:
                    // The reply is not inspected; this state only moves the enumerator to its
                    // finished state.
                    this.YieldDefault(1);
                    return false;
                }
                this.Form = new UnityEngine.WWWForm();
                this.Form.AddField("userid", Boo.Lang.Runtime.RuntimeServices.op_Addition(string.Empty, Globals.user_ID));
                this.Form.AddField("CheckKey", Boo.Lang.Runtime.RuntimeServices.op_Addition(string.Empty, Globals.CheckKey));
                // The friend's id goes out as friendUserid.
                this.Form.AddField("friendUserid", Boo.Lang.Runtime.RuntimeServices.op_Addition(string.Empty, this.UserId));
                return this.Yield(2, this.Owner.StartCoroutine_Auto(this.Owner.doHttpRequest("deleteFriend", this.Form)));
            }
        }
    }

    /// <summary>
    /// Posts doExcition for one friend and refreshes summon point totals from the reply.
    /// </summary>
    [System.Serializable]
    internal sealed class FriendExcitionCoroutine : Boo.Lang.GenericGenerator<UnityEngine.Coroutine>
    {
        internal int UserId;

        internal Globals Owner;

        public FriendExcitionCoroutine(int fuid, Globals self_)
        {
            this.UserId = fuid;
            this.Owner = self_;
        }

        public override System.Collections.Generic.IEnumerator<UnityEngine.Coroutine> GetEnumerator()
        {
            return new Globals.FriendExcitionCoroutine.FriendExcitionEnumerator(this.UserId, this.Owner);
        }

        /// <summary>
        /// Enumerator for doExcition; its success handling matches FriendGiftEnumerator's.
        /// </summary>
        [System.Serializable]
        internal sealed class FriendExcitionEnumerator : Boo.Lang.GenericGeneratorEnumerator<UnityEngine.Coroutine>, System.Collections.IEnumerator
        {
            internal UnityEngine.WWWForm Form;

            internal int UserId;

            internal Globals Owner;

            public FriendExcitionEnumerator(int fuid, Globals self_)
            {
                this.UserId = fuid;
                this.Owner = self_;
            }

            public override bool MoveNext()
            {
                switch (this._state)
                {
                case 1:
                    return false;
                case 2:
                    // The request must succeed and Result must equal "Success"; otherwise the
                    // three summon point statics keep their values.
                    if (Globals.requestResult && Boo.Lang.Runtime.RuntimeServices.EqualityOperator(Globals.jsonObj1["Result"], "Success"))
                    {
                        // addSummonPoint goes to addSummonPt and SummonPoint to SummonPt, each
                        // parsed from its string form. user_SummonPoint is then set to the same
                        // total so both fields agree.
                        Globals.addSummonPt = UnityScript.Lang.UnityBuiltins.parseInt(Boo.Lang.Runtime.RuntimeServices.op_Addition(string.Empty, Globals.jsonObj1["addSummonPoint"]));
                        Globals.SummonPt = UnityScript.Lang.UnityBuiltins.parseInt(Boo.Lang.Runtime.RuntimeServices.op_Addition(string.Empty, Globals.jsonObj1["SummonPoint"]));
                        Globals.user_SummonPoint = Globals.SummonPt;
                    }
                    this.YieldDefault(1);
                    return false;
                }
                this.Form = new UnityEngine.WWWForm();
                this.Form.AddField("userid", Boo.Lang.Runtime.RuntimeServices.op_Addition(string.Empty, Globals.user_ID));
                this.Form.AddField("CheckKey", Boo.Lang.Runtime.RuntimeServices.op_Addition(string.Empty, Globals.CheckKey));
                this.Form.AddField("friendUserid", Boo.Lang.Runtime.RuntimeServices.op_Addition(string.Empty, this.UserId));
                return this.Yield(2, this.Owner.StartCoroutine_Auto(this.Owner.doHttpRequest("doExcition", this.Form)));
            }
        }
    }

    /// <summary>
    /// Fetches pending friend invitations together with the current friend count and quota.
    /// </summary>
    [System.Serializable]
    internal sealed class FriendInvitedNoticeCoroutine : Boo.Lang.GenericGenerator<UnityEngine.Coroutine>
    {
        internal Globals Owner;

        public FriendInvitedNoticeCoroutine(Globals self_)
        {
            this.Owner = self_;
        }

        public override System.Collections.Generic.IEnumerator<UnityEngine.Coroutine> GetEnumerator()
        {
            return new Globals.FriendInvitedNoticeCoroutine.FriendInvitedNoticeEnumerator(this.Owner);
        }

        /// <summary>
        /// Enumerator that fills applyList, applyNo and haveFriendInvited, and on success also
        /// friendNo and friendQuota.
        /// </summary>
        [System.Serializable]
        internal sealed class FriendInvitedNoticeEnumerator : Boo.Lang.GenericGeneratorEnumerator<UnityEngine.Coroutine>, System.Collections.IEnumerator
        {
            internal UnityEngine.WWWForm Form;

            internal Globals Owner;

            public FriendInvitedNoticeEnumerator(Globals self_)
            {
                this.Owner = self_;
            }

            public override bool MoveNext()
            {
                switch (this._state)
                {
                case 1:
                    return false;
                case 2:
                    if (Globals.requestResult)
                    {
                        // The InvitedNotice entry is coerced to IList when needed before
                        // conversion.
                        object obj = Globals.jsonObj1["InvitedNotice"];
                        if (!(obj is IList))
                        {
                            obj = Boo.Lang.Runtime.RuntimeServices.Coerce(obj, typeof(IList));
                        }
                        Globals.applyList = ListX.ToList((IList)obj);
                        // friendNo and friendQuota are parsed from FriendCount and FriendQuota; a
                        // failed request leaves both as they were.
                        Globals.friendNo = UnityScript.Lang.UnityBuiltins.parseInt(Boo.Lang.Runtime.RuntimeServices.op_Addition(string.Empty, Globals.jsonObj1["FriendCount"]));
                        Globals.friendQuota = UnityScript.Lang.UnityBuiltins.parseInt(Boo.Lang.Runtime.RuntimeServices.op_Addition(string.Empty, Globals.jsonObj1["FriendQuota"]));
                    }
                    else
                    {
                        Globals.applyList = null;
                    }
                    // Example: two invitations give applyNo 2 and haveFriendInvited 1. An empty or
                    // null list gives 0 and 0.
                    if (Globals.applyList != null)
                    {
                        Globals.applyNo = Globals.applyList.Count;
                        if (Globals.applyNo == 0)
                        {
                            Globals.haveFriendInvited = 0;
                        }
                        else
                        {
                            Globals.haveFriendInvited = 1;
                        }
                    }
                    else
                    {
                        Globals.applyNo = 0;
                        Globals.haveFriendInvited = 0;
                    }
                    this.YieldDefault(1);
                    return false;
                }
                this.Form = new UnityEngine.WWWForm();
                this.Form.AddField("userid", Boo.Lang.Runtime.RuntimeServices.op_Addition(string.Empty, Globals.user_ID));
                this.Form.AddField("CheckKey", Boo.Lang.Runtime.RuntimeServices.op_Addition(string.Empty, Globals.CheckKey));
                return this.Yield(2, this.Owner.StartCoroutine_Auto(this.Owner.doHttpRequest("getFriendInvitedNotice", this.Form)));
            }
        }
    }

    /// <summary>
    /// Fetches pending friend gifts together with the current friend count and quota.
    /// </summary>
    [System.Serializable]
    internal sealed class FriendGiftNoticeCoroutine : Boo.Lang.GenericGenerator<UnityEngine.Coroutine>
    {
        internal Globals Owner;

        public FriendGiftNoticeCoroutine(Globals self_)
        {
            this.Owner = self_;
        }

        public override System.Collections.Generic.IEnumerator<UnityEngine.Coroutine> GetEnumerator()
        {
            return new Globals.FriendGiftNoticeCoroutine.FriendGiftNoticeEnumerator(this.Owner);
        }

        /// <summary>
        /// Enumerator that fills giftList, giftNo and haveFriendGift, and on success also friendNo
        /// and friendQuota.
        /// </summary>
        [System.Serializable]
        internal sealed class FriendGiftNoticeEnumerator : Boo.Lang.GenericGeneratorEnumerator<UnityEngine.Coroutine>, System.Collections.IEnumerator
        {
            internal UnityEngine.WWWForm Form;

            internal Globals Owner;

            public FriendGiftNoticeEnumerator(Globals self_)
            {
                this.Owner = self_;
            }

            public override bool MoveNext()
            {
                switch (this._state)
                {
                case 1:
                    return false;
                case 2:
                    if (Globals.requestResult)
                    {
                        // The GiftNotice entry is coerced to IList when needed before conversion.
                        object obj = Globals.jsonObj1["GiftNotice"];
                        if (!(obj is IList))
                        {
                            obj = Boo.Lang.Runtime.RuntimeServices.Coerce(obj, typeof(IList));
                        }
                        Globals.giftList = ListX.ToList((IList)obj);
                        // FriendCount and FriendQuota are parsed from their string form; a failed
                        // request leaves friendNo and friendQuota untouched.
                        Globals.friendNo = UnityScript.Lang.UnityBuiltins.parseInt(Boo.Lang.Runtime.RuntimeServices.op_Addition(string.Empty, Globals.jsonObj1["FriendCount"]));
                        Globals.friendQuota = UnityScript.Lang.UnityBuiltins.parseInt(Boo.Lang.Runtime.RuntimeServices.op_Addition(string.Empty, Globals.jsonObj1["FriendQuota"]));
                    }
                    else
                    {
                        Globals.giftList = null;
                    }
                    // Example: four gifts give giftNo 4 and haveFriendGift 1. An empty or null
                    // list gives 0 and 0.
                    if (Globals.giftList != null)
                    {
                        Globals.giftNo = Globals.giftList.Count;
                        if (Globals.giftNo == 0)
                        {
                            Globals.haveFriendGift = 0;
                        }
                        else
                        {
                            Globals.haveFriendGift = 1;
                        }
                    }
                    else
                    {
                        Globals.giftNo = 0;
                        Globals.haveFriendGift = 0;
                    }
                    this.YieldDefault(1);
                    return false;
                }
                this.Form = new UnityEngine.WWWForm();
                this.Form.AddField("userid", Boo.Lang.Runtime.RuntimeServices.op_Addition(string.Empty, Globals.user_ID));
                this.Form.AddField("CheckKey", Boo.Lang.Runtime.RuntimeServices.op_Addition(string.Empty, Globals.CheckKey));
                return this.Yield(2, this.Owner.StartCoroutine_Auto(this.Owner.doHttpRequest("getFriendGiftNotice", this.Form)));
            }
        }
    }

    /// <summary>
    /// Accepts or rejects a friend invitation and stores whether the server replied Success in
    /// applyResult.
    /// </summary>
    [System.Serializable]
    internal sealed class ApplyFriendCoroutine : Boo.Lang.GenericGenerator<UnityEngine.Coroutine>
    {
        internal int UserId;

        /// <summary>
        /// True chooses agreeInvited and false chooses rejectInvited.
        /// </summary>
        internal bool Agree;

        internal Globals Owner;

        public ApplyFriendCoroutine(int fuid, bool yn, Globals self_)
        {
            this.UserId = fuid;
            this.Agree = yn;
            this.Owner = self_;
        }

        public override System.Collections.Generic.IEnumerator<UnityEngine.Coroutine> GetEnumerator()
        {
            return new Globals.ApplyFriendCoroutine.ApplyFriendEnumerator(this.UserId, this.Agree, this.Owner);
        }

        /// <summary>
        /// Enumerator that posts one of the two invitation replies and yields state 2 or 3 to
        /// match.
        /// </summary>
        [System.Serializable]
        internal sealed class ApplyFriendEnumerator : Boo.Lang.GenericGeneratorEnumerator<UnityEngine.Coroutine>, System.Collections.IEnumerator
        {
            internal UnityEngine.WWWForm Form;

            internal int UserId;

            internal bool Agree;

            internal Globals Owner;

            public ApplyFriendEnumerator(int fuid, bool yn, Globals self_)
            {
                this.UserId = fuid;
                this.Agree = yn;
                this.Owner = self_;
            }

            public override bool MoveNext()
            {
                switch (this._state)
                {
                case 1:
                    return false;
                // The agree path resumes in state 2 and the reject path in state 3, and both share
                // this same reply handling.
                case 2:
                case 3:
                    // Reset first, so a failed request or a non-Success Result leaves applyResult
                    // false.
                    Globals.applyResult = false;
                    if (Globals.requestResult && Boo.Lang.Runtime.RuntimeServices.EqualityOperator(Globals.jsonObj1["Result"], "Success"))
                    {
                        Globals.applyResult = true;
                    }
                    this.YieldDefault(1);
                    return false;
                }
                this.Form = new UnityEngine.WWWForm();
                this.Form.AddField("userid", Boo.Lang.Runtime.RuntimeServices.op_Addition(string.Empty, Globals.user_ID));
                this.Form.AddField("CheckKey", Boo.Lang.Runtime.RuntimeServices.op_Addition(string.Empty, Globals.CheckKey));
                // The inviting user's id goes out as inviteUser for either endpoint.
                this.Form.AddField("inviteUser", Boo.Lang.Runtime.RuntimeServices.op_Addition(string.Empty, this.UserId));
                // Example: Agree true yields state 2 after starting agreeInvited, and Agree false
                // yields state 3 after starting rejectInvited.
                if (this.Agree)
                {
                    return this.Yield(2, this.Owner.StartCoroutine_Auto(this.Owner.doHttpRequest("agreeInvited", this.Form)));
                }
                return this.Yield(3, this.Owner.StartCoroutine_Auto(this.Owner.doHttpRequest("rejectInvited", this.Form)));
            }
        }
    }

    /// <summary>
    /// Requests a gift through getFriendGift and refreshes summon point totals from the reply.
    /// </summary>
    [System.Serializable]
    internal sealed class FriendGiftCoroutine : Boo.Lang.GenericGenerator<UnityEngine.Coroutine>
    {
        /// <summary>
        /// Zero or more names one friend; a negative value selects the request type that sends no
        /// friend id.
        /// </summary>
        internal int FriendId;

        internal Globals Owner;

        public FriendGiftCoroutine(int fuid, Globals self_)
        {
            this.FriendId = fuid;
            this.Owner = self_;
        }

        public override System.Collections.Generic.IEnumerator<UnityEngine.Coroutine> GetEnumerator()
        {
            return new Globals.FriendGiftCoroutine.FriendGiftEnumerator(this.FriendId, this.Owner);
        }

        /// <summary>
        /// Enumerator that chooses the form's type field from FriendId before posting
        /// getFriendGift.
        /// </summary>
        [System.Serializable]
        internal sealed class FriendGiftEnumerator : Boo.Lang.GenericGeneratorEnumerator<UnityEngine.Coroutine>, System.Collections.IEnumerator
        {
            internal UnityEngine.WWWForm Form;

            internal int FriendId;

            internal Globals Owner;

            public FriendGiftEnumerator(int fuid, Globals self_)
            {
                this.FriendId = fuid;
                this.Owner = self_;
            }

            public override bool MoveNext()
            {
                switch (this._state)
                {
                case 1:
                    return false;
                case 2:
                    // Both a successful request and a Result of "Success" are needed; otherwise
                    // addSummonPt, SummonPt and user_SummonPoint keep their values.
                    if (Globals.requestResult && Boo.Lang.Runtime.RuntimeServices.EqualityOperator(Globals.jsonObj1["Result"], "Success"))
                    {
                        // The same parsing as the excite call: the added amount goes to
                        // addSummonPt, and the new total goes to SummonPt and user_SummonPoint.
                        Globals.addSummonPt = UnityScript.Lang.UnityBuiltins.parseInt(Boo.Lang.Runtime.RuntimeServices.op_Addition(string.Empty, Globals.jsonObj1["addSummonPoint"]));
                        Globals.SummonPt = UnityScript.Lang.UnityBuiltins.parseInt(Boo.Lang.Runtime.RuntimeServices.op_Addition(string.Empty, Globals.jsonObj1["SummonPoint"]));
                        Globals.user_SummonPoint = Globals.SummonPt;
                    }
                    this.YieldDefault(1);
                    return false;
                }
                this.Form = new UnityEngine.WWWForm();
                this.Form.AddField("userid", Boo.Lang.Runtime.RuntimeServices.op_Addition(string.Empty, Globals.user_ID));
                this.Form.AddField("CheckKey", Boo.Lang.Runtime.RuntimeServices.op_Addition(string.Empty, Globals.CheckKey));
                // Example: FriendId 12 sends type "1" with friendUserid 12, FriendId 0 also sends
                // type "1", and FriendId -1 sends only type "2".
                if (this.FriendId >= 0)
                {
                    this.Form.AddField("type", "1");
                    this.Form.AddField("friendUserid", Boo.Lang.Runtime.RuntimeServices.op_Addition(string.Empty, this.FriendId));
                }
                else
                {
                    this.Form.AddField("type", "2");
                }
                return this.Yield(2, this.Owner.StartCoroutine_Auto(this.Owner.doHttpRequest("getFriendGift", this.Form)));
            }
        }
    }

    [System.Serializable]
    internal sealed partial class FriendSearchById : Boo.Lang.GenericGenerator<UnityEngine.Coroutine>
    {
        /// <summary>
        /// Search key, held as a string rather than the int ids the other calls take.
        /// </summary>
        internal string Id;

        /// <summary>
        /// Globals instance passed on to the enumerator.
        /// </summary>
        internal Globals Owner;

        public FriendSearchById(string id, Globals self_)
        {
            this.Id = id;
            this.Owner = self_;
        }

        public override System.Collections.Generic.IEnumerator<UnityEngine.Coroutine> GetEnumerator()
        {
            // Each call builds a new enumerator carrying the same Id and owner.
            return new Globals.FriendSearchById.FriendSearchByIdEnumerator(this.Id, this.Owner);
        }

        [System.Serializable]
        internal sealed partial class FriendSearchByIdEnumerator : Boo.Lang.GenericGeneratorEnumerator<UnityEngine.Coroutine>, System.Collections.IEnumerator
        {
            /// <summary>
            /// Form field for this search enumerator, in the same shape as the other enumerators'
            /// request forms.
            /// </summary>
            internal UnityEngine.WWWForm Form;

            /// <summary>
            /// Copy of the generator's search key.
            /// </summary>
            internal string Id;

            /// <summary>
            /// Owning Globals, copied from the generator.
            /// </summary>
            internal Globals Owner;

            public FriendSearchByIdEnumerator(string id, Globals self_)
            {
                this.Id = id;
                this.Owner = self_;
            }
        }
    }
}
