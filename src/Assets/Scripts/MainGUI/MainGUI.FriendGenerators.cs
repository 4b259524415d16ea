/*
 * Runs MainGUI's friend, gift, search, store, sale, push-registration and achievement-notice flows
 * as hand-written coroutine state machines. Each generator captures its arguments and the owning
 * MainGUI, and hands out an enumerator whose MoveNext does its first step when _state matches no
 * case. Later calls resume at the case stored by the last Yield, and state 1 always means
 * finished. Most first steps start a request on owner.globals through StartCoroutine_Auto and
 * yield the returned Coroutine, so Unity resumes them only after that request ends; they then read
 * the Globals fields it set. Owner flags such as showWait and fetching stop a second run from
 * starting while one is pending, and showResult or showDialog show the outcome.
 */
using UnityEngine;
using System.Collections;

public partial class MainGUI : BasicView
{
    internal sealed partial class PushSetupGenerator : Boo.Lang.GenericGenerator<UnityEngine.Coroutine>
    {
        [System.Serializable]
        internal sealed class PushSetupEnumerator : Boo.Lang.GenericGeneratorEnumerator<UnityEngine.Coroutine>, System.Collections.IEnumerator
        {
            /// <summary>
            /// The view whose globals, push registration and Invoke schedule this enumerator works
            /// on.
            /// </summary>
            internal MainGUI owner;
            public PushSetupEnumerator(MainGUI view){owner=view;}
            /// <summary>
            /// The first call sends the stored push registration for the logged-in user and waits
            /// for it; the resumed call (state 2) logs success. With user_ID 0 or below nothing is
            /// sent and the enumerator ends at once.
            /// </summary>
            public override bool MoveNext()
            {
                switch (_state)
                {
                    case 1:
                        return false;
                    case 2:
                        global::UnityEngine.Debug.Log("Send push reg OK");
                        // Only when tokenAdded equals 1 is the pending Invoke of pushSetup on the
                        // owner cancelled; any other value leaves it scheduled.
                        if (Globals.tokenAdded == 1)
                        {
                            owner.CancelInvoke("pushSetup");
                        }
                        // YieldDefault(1) parks the enumerator in state 1, so any further MoveNext
                        // returns false.
                        YieldDefault(1);
                        return false;
                }
                if (Globals.user_ID > 0)
                {
                    // Without a registration object there is nothing to send, so the error is only
                    // logged and the enumerator finishes.
                    if (owner.myReg != null)
                    {
                        // Yielding the Coroutine makes Unity resume this enumerator in state 2
                        // only after registerPush has finished.
                        return Yield(2, owner.StartCoroutine_Auto(owner.globals.registerPush(owner.myReg, Globals.user_ID)));
                    }
                    global::UnityEngine.Debug.Log("NotificationServices error");
                }
                YieldDefault(1);
                return false;
            }
        }
    }


    [System.Serializable]
    internal sealed class GiftFetchGenerator : Boo.Lang.GenericGenerator<UnityEngine.YieldInstruction>
    {
        /// <summary>
        /// Gift identifiers passed unchanged to fetchGift; the generator copies them into each
        /// enumerator it creates.
        /// </summary>
        internal int giftId;
        internal int giftType;
        internal MainGUI owner;
        public GiftFetchGenerator(int gid, int gType, MainGUI view){giftId=gid;giftType=gType;owner=view;}
        /// <summary>
        /// Each call builds a fresh enumerator from the captured values, so the same generator can
        /// be started more than once.
        /// </summary>
        public override System.Collections.Generic.IEnumerator<UnityEngine.YieldInstruction> GetEnumerator()
        {
            return new MainGUI.GiftFetchGenerator.GiftFetchEnumerator(giftId, giftType, owner);
        }
        [System.Serializable]
        internal sealed class GiftFetchEnumerator : Boo.Lang.GenericGeneratorEnumerator<UnityEngine.YieldInstruction>, System.Collections.IEnumerator
        {
            internal int giftId;
            internal int giftType;
            internal MainGUI owner;
            public GiftFetchEnumerator(int gid, int gType, MainGUI view){giftId=gid;giftType=gType;owner=view;}
            /// <summary>
            /// Fetches one gift, reloads the gift box list, then shows the result overlay for one
            /// second. owner.fetching is set on entry and cleared only after both requests, so a
            /// call made while another fetch is pending returns false without sending anything.
            /// </summary>
            public override bool MoveNext()
            {
                switch (_state)
                {
                    case 1:
                        return false;
                    case 2:
                        // The gift box list is requested only after fetchGift has completed, so
                        // the two requests never overlap.
                        return Yield(3, owner.StartCoroutine_Auto(owner.globals.getGiftBoxList()));
                    case 3:
                        // fetching is cleared before the one-second wait, so a new fetch may start
                        // while the result is still on screen.
                        owner.fetching = false;
                        owner.showResult = true;
                        return Yield(4, new WaitForSeconds(1f));
                    case 4:
                        // The overlay is hidden after the wait, and state 1 ends the enumerator.
                        owner.showResult = false;
                        YieldDefault(1);
                        return false;
                }
                if (owner.fetching)
                {
                    return false;
                }
                owner.fetching = true;
                // fetching is set before the request starts, so a second fetch launched before the
                // reply returns false at the guard above.
                return Yield(2, owner.StartCoroutine_Auto(owner.globals.fetchGift(giftId, giftType)));
            }
        }
    }


    [System.Serializable]
    internal sealed class SearchByUidGenerator : Boo.Lang.GenericGenerator<UnityEngine.Coroutine>
    {
        /// <summary>
        /// User id text to search for; an empty string clears the current result count without
        /// sending a request.
        /// </summary>
        internal string userId;
        internal MainGUI owner;
        public SearchByUidGenerator(string uid, MainGUI view){userId=uid;owner=view;}
        public override System.Collections.Generic.IEnumerator<UnityEngine.Coroutine> GetEnumerator()
        {
            return new MainGUI.SearchByUidGenerator.SearchByUidEnumerator(userId, owner);
        }
        [System.Serializable]
        internal sealed class SearchByUidEnumerator : Boo.Lang.GenericGeneratorEnumerator<UnityEngine.Coroutine>, System.Collections.IEnumerator
        {
            internal string userId;
            internal MainGUI owner;
            public SearchByUidEnumerator(string uid, MainGUI view){userId=uid;owner=view;}
            /// <summary>
            /// Searches by user id. It resets the result count, marks the search as not level-based
            /// and sends getSearchList with the text. On resume it turns Globals.searchList into
            /// owner.searchNo. showWait blocks overlapping searches and is cleared when the reply
            /// is handled.
            /// </summary>
            public override bool MoveNext()
            {
                switch (_state)
                {
                    case 1:
                        return false;
                    case 2:
                        owner.showWait = false;
                        // A null list leaves searchNo at the 0 written on entry, which then falls
                        // into the not-found branch.
                        if (Globals.searchList != null)
                        {
                            owner.searchNo = Globals.searchList.Count;
                        }
                        // Zero hits, from either an empty or a null list, store the not-found text
                        // in errStr and show it as a dialog.
                        if (owner.searchNo == 0)
                        {
                            owner.errStr = "查無此俠士。";
                            owner.showDialog(owner.errStr);
                        }
                        YieldDefault(1);
                        return false;
                }
                if (owner.showWait)
                {
                    return false;
                }
                // These resets happen before the empty-id check, so an empty id still clears the
                // previous count and the level flag.
                owner.searchNo = 0;
                owner.searchTypeLV = false;
                // True only when userId equals string.Empty; the enumerator then stops without
                // setting showWait.
                if (!(userId != string.Empty))
                {
                    return false;
                }
                owner.showWait = true;
                // showWait stays set until the reply is handled in state 2.
                return Yield(2, owner.StartCoroutine_Auto(owner.globals.getSearchList(userId)));
            }
        }
    }


    [System.Serializable]
    internal sealed class SearchByLevelGenerator : Boo.Lang.GenericGenerator<UnityEngine.Coroutine>
    {
        /// <summary>
        /// Level sent to getSearchList in place of the id text.
        /// </summary>
        internal int userLevel;
        internal MainGUI owner;
        public SearchByLevelGenerator(int ulv, MainGUI view){userLevel=ulv;owner=view;}
        public override System.Collections.Generic.IEnumerator<UnityEngine.Coroutine> GetEnumerator()
        {
            return new MainGUI.SearchByLevelGenerator.SearchByLevelEnumerator(userLevel, owner);
        }
        [System.Serializable]
        internal sealed class SearchByLevelEnumerator : Boo.Lang.GenericGeneratorEnumerator<UnityEngine.Coroutine>, System.Collections.IEnumerator
        {
            internal int userLevel;
            internal MainGUI owner;
            public SearchByLevelEnumerator(int ulv, MainGUI view){userLevel=ulv;owner=view;}
            /// <summary>
            /// Runs a level-based search. It sets searchTypeLV, which InviteFriendEnumerator reads
            /// to decide how to refresh after an invitation, then sends the request and stores the
            /// hit count on resume.
            /// </summary>
            public override bool MoveNext()
            {
                switch (_state)
                {
                    case 1:
                        return false;
                    case 2:
                        owner.showWait = false;
                        if (Globals.searchList != null)
                        {
                            owner.searchNo = Globals.searchList.Count;
                        }
                        // An empty level search is recorded as -1 rather than 0, so after it
                        // completes searchNo never holds the 0 written on entry. The id search
                        // shows a dialog in this case instead.
                        if (owner.searchNo == 0)
                        {
                            owner.searchNo = -1;
                        }
                        YieldDefault(1);
                        return false;
                }
                if (owner.showWait)
                {
                    return false;
                }
                owner.searchNo = 0;
                owner.showWait = true;
                owner.searchTypeLV = true;
                return Yield(2, owner.StartCoroutine_Auto(owner.globals.getSearchList(userLevel)));
            }
        }
    }


    [System.Serializable]
    internal sealed class ShowFriendInfoGenerator : Boo.Lang.GenericGenerator<UnityEngine.Coroutine>
    {
        /// <summary>
        /// Friend row whose UserID is used to request details. It is also stored as
        /// owner.showFriend, from which the detail screen reads the level and the excite flag.
        /// </summary>
        internal System.Collections.Hashtable friendInfo;
        internal MainGUI owner;
        public ShowFriendInfoGenerator(System.Collections.Hashtable friendInfo, MainGUI view){this.friendInfo=friendInfo;owner=view;}
        public override System.Collections.Generic.IEnumerator<UnityEngine.Coroutine> GetEnumerator()
        {
            return new MainGUI.ShowFriendInfoGenerator.ShowFriendInfoEnumerator(friendInfo, owner);
        }
        [System.Serializable]
        internal sealed class ShowFriendInfoEnumerator : Boo.Lang.GenericGeneratorEnumerator<UnityEngine.Coroutine>, System.Collections.IEnumerator
        {
            internal System.Collections.Hashtable friendInfo;
            internal MainGUI owner;
            public ShowFriendInfoEnumerator(System.Collections.Hashtable friendInfo, MainGUI view){this.friendInfo=friendInfo;owner=view;}
            /// <summary>
            /// Stores the chosen row on the owner, requests full details for its UserID and, once
            /// they arrive, sets showInfo so the detail screen opens. No guard flag is used, so
            /// each call sends a request.
            /// </summary>
            public override bool MoveNext()
            {
                switch (_state)
                {
                    case 1:
                        return false;
                    case 2:
                        owner.showInfo = true;
                        YieldDefault(1);
                        return false;
                }
                owner.showFriend = friendInfo;
                // UserID is added onto an empty string and parsed as an integer; for example a
                // boxed 1234 becomes "1234" and then 1234.
                return Yield(2, owner.StartCoroutine_Auto(owner.globals.getFriendInfo(UnityScript.Lang.UnityBuiltins.parseInt(Boo.Lang.Runtime.RuntimeServices.op_Addition(string.Empty, owner.showFriend["UserID"])))));
            }
        }
    }


    [System.Serializable]
    internal sealed class ExciteFriendGenerator : Boo.Lang.GenericGenerator<UnityEngine.YieldInstruction>
    {
        /// <summary>
        /// Id of the friend to excite; passed to exciteFriend unchanged.
        /// </summary>
        internal int friendId;
        internal MainGUI owner;
        public ExciteFriendGenerator(int fuid, MainGUI view){friendId=fuid;owner=view;}
        public override System.Collections.Generic.IEnumerator<UnityEngine.YieldInstruction> GetEnumerator()
        {
            return new MainGUI.ExciteFriendGenerator.ExciteFriendEnumerator(friendId, owner);
        }
        [System.Serializable]
        internal sealed class ExciteFriendEnumerator : Boo.Lang.GenericGeneratorEnumerator<UnityEngine.YieldInstruction>, System.Collections.IEnumerator
        {
            internal int friendId;
            internal MainGUI owner;
            public ExciteFriendEnumerator(int fuid, MainGUI view){friendId=fuid;owner=view;}
            /// <summary>
            /// Three chained steps: exciteFriend, then a friend list reload, then a one-second
            /// overlay with the summon point gain. showWait is held from the first request until
            /// the list reload returns, and a call made meanwhile returns false at once.
            /// </summary>
            public override bool MoveNext()
            {
                switch (_state)
                {
                    case 1:
                        return false;
                    case 2:
                        return Yield(3, owner.StartCoroutine_Auto(owner.globals.getFriendList()));
                    case 3:
                        owner.showWait = false;
                        // The overlay text is a prefix, Globals.addSummonPt and a suffix joined
                        // through Boo string addition; with addSummonPt 5 the middle part is "5".
                        owner.errStr = Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition("召喚點數增加", Globals.addSummonPt), "點");
                        owner.showResult = true;
                        return Yield(4, new WaitForSeconds(1f));
                    case 4:
                        owner.showResult = false;
                        YieldDefault(1);
                        return false;
                }
                if (owner.showWait)
                {
                    return false;
                }
                owner.showWait = true;
                // showWait is set before the request starts, so the guard above rejects any run
                // started before state 3 clears it.
                return Yield(2, owner.StartCoroutine_Auto(owner.globals.exciteFriend(friendId)));
            }
        }
    }


    [System.Serializable]
    internal sealed class GetGiftGenerator : Boo.Lang.GenericGenerator<UnityEngine.YieldInstruction>
    {
        /// <summary>
        /// Friend whose gift is collected; passed to getGift.
        /// </summary>
        internal int friendId;
        internal MainGUI owner;
        public GetGiftGenerator(int fuid, MainGUI view){friendId=fuid;owner=view;}
        public override System.Collections.Generic.IEnumerator<UnityEngine.YieldInstruction> GetEnumerator()
        {
            return new MainGUI.GetGiftGenerator.GetGiftEnumerator(friendId, owner);
        }
        [System.Serializable]
        internal sealed class GetGiftEnumerator : Boo.Lang.GenericGeneratorEnumerator<UnityEngine.YieldInstruction>, System.Collections.IEnumerator
        {
            internal int friendId;
            internal MainGUI owner;
            public GetGiftEnumerator(int fuid, MainGUI view){friendId=fuid;owner=view;}
            /// <summary>
            /// Follows the excite flow step for step, but collects the gift through getGift and
            /// reloads the gift notices instead of the friend list.
            /// </summary>
            public override bool MoveNext()
            {
                switch (_state)
                {
                    case 1:
                        return false;
                    case 2:
                        // Gift notices are requested only after getGift has completed, so the two
                        // requests do not run at once.
                        return Yield(3, owner.StartCoroutine_Auto(owner.globals.getFriendGiftNotice()));
                    case 3:
                        owner.showWait = false;
                        owner.errStr = Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition("召喚點數增加", Globals.addSummonPt), "點");
                        owner.showResult = true;
                        return Yield(4, new WaitForSeconds(1f));
                    case 4:
                        owner.showResult = false;
                        YieldDefault(1);
                        return false;
                }
                if (owner.showWait)
                {
                    return false;
                }
                owner.showWait = true;
                return Yield(2, owner.StartCoroutine_Auto(owner.globals.getGift(friendId)));
            }
        }
    }


    [System.Serializable]
    internal sealed class GetFriendGiftGenerator : Boo.Lang.GenericGenerator<UnityEngine.YieldInstruction>
    {
        /// <summary>
        /// The view that receives the wait flag and the result overlay.
        /// </summary>
        internal MainGUI owner;
        public GetFriendGiftGenerator(MainGUI view){owner=view;}
        public override System.Collections.Generic.IEnumerator<UnityEngine.YieldInstruction> GetEnumerator()
        {
            return new MainGUI.GetFriendGiftGenerator.GetFriendGiftEnumerator(owner);
        }
        [System.Serializable]
        internal sealed class GetFriendGiftEnumerator : Boo.Lang.GenericGeneratorEnumerator<UnityEngine.YieldInstruction>, System.Collections.IEnumerator
        {
            internal MainGUI owner;
            public GetFriendGiftEnumerator(MainGUI view){owner=view;}
            /// <summary>
            /// Collects gifts through getGift with -1 in place of a friend id, then reloads the
            /// gift notices and shows the summon point gain for one second. Otherwise it matches
            /// GetGiftEnumerator step for step.
            /// </summary>
            public override bool MoveNext()
            {
                switch (_state)
                {
                    case 1:
                        return false;
                    case 2:
                        return Yield(3, owner.StartCoroutine_Auto(owner.globals.getFriendGiftNotice()));
                    case 3:
                        owner.showWait = false;
                        owner.errStr = Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition("召喚點數增加", Globals.addSummonPt), "點");
                        owner.showResult = true;
                        return Yield(4, new WaitForSeconds(1f));
                    case 4:
                        owner.showResult = false;
                        YieldDefault(1);
                        return false;
                }
                if (owner.showWait)
                {
                    return false;
                }
                owner.showWait = true;
                // The -1 argument is the only difference from GetGiftEnumerator's first step.
                return Yield(2, owner.StartCoroutine_Auto(owner.globals.getGift(-1)));
            }
        }
    }


    [System.Serializable]
    internal sealed class AcceptApplyGenerator : Boo.Lang.GenericGenerator<UnityEngine.Coroutine>
    {
        internal int friendId;
        /// <summary>
        /// True accepts the application and false declines it; only acceptance is checked against
        /// the friend quotas.
        /// </summary>
        internal bool accept;
        internal MainGUI owner;
        public AcceptApplyGenerator(int fuid, bool yn, MainGUI view){friendId=fuid;accept=yn;owner=view;}
        public override System.Collections.Generic.IEnumerator<UnityEngine.Coroutine> GetEnumerator()
        {
            return new MainGUI.AcceptApplyGenerator.AcceptApplyEnumerator(friendId, accept, owner);
        }
        [System.Serializable]
        internal sealed class AcceptApplyEnumerator : Boo.Lang.GenericGeneratorEnumerator<UnityEngine.Coroutine>, System.Collections.IEnumerator
        {
            internal int friendId;
            internal bool accept;
            internal MainGUI owner;
            public AcceptApplyEnumerator(int fuid, bool yn, MainGUI view){friendId=fuid;accept=yn;owner=view;}
            /// <summary>
            /// Answers one friend application and reloads the invitation notices, with showWait
            /// held across both requests. Accepting is stopped locally when Globals.friendNo has
            /// reached Globals.friendQuota. After the reply, a false Globals.applyResult on an
            /// accept is reported as the other side being full.
            /// </summary>
            public override bool MoveNext()
            {
                switch (_state)
                {
                    case 1:
                        return false;
                    case 2:
                        return Yield(3, owner.StartCoroutine_Auto(owner.globals.getFriendInvitedNotice()));
                    case 3:
                        owner.showWait = false;
                        // Refusals skip this check, so applyResult is never read for them.
                        if (accept && !Globals.applyResult)
                        {
                            owner.errStr = "對方好友人數已滿，無法新增好友。";
                            owner.showDialog(owner.errStr);
                        }
                        YieldDefault(1);
                        return false;
                }
                if (owner.showWait)
                {
                    return false;
                }
                // This runs before showWait is set, so a full list shows the dialog, sends nothing
                // and leaves the flag clear. Example: friendNo 50 with friendQuota 50 stops here.
                if (accept && Globals.friendNo >= Globals.friendQuota)
                {
                    owner.errStr = "好友人數已滿，無法新增好友。";
                    owner.showDialog(owner.errStr);
                    YieldDefault(1);
                    return false;
                }
                owner.showWait = true;
                return Yield(2, owner.StartCoroutine_Auto(owner.globals.acceptApply(friendId, accept)));
            }
        }
    }


    [System.Serializable]
    internal sealed class InviteFriendGenerator : Boo.Lang.GenericGenerator<UnityEngine.YieldInstruction>
    {
        /// <summary>
        /// User to invite; passed to inviteFriend.
        /// </summary>
        internal int userId;
        internal MainGUI owner;
        public InviteFriendGenerator(int fuid, MainGUI view){userId=fuid;owner=view;}
        public override System.Collections.Generic.IEnumerator<UnityEngine.YieldInstruction> GetEnumerator()
        {
            return new MainGUI.InviteFriendGenerator.InviteFriendEnumerator(userId, owner);
        }
        [System.Serializable]
        internal sealed class InviteFriendEnumerator : Boo.Lang.GenericGeneratorEnumerator<UnityEngine.YieldInstruction>, System.Collections.IEnumerator
        {
            internal int userId;
            internal MainGUI owner;
            public InviteFriendEnumerator(int fuid, MainGUI view){userId=fuid;owner=view;}
            /// <summary>
            /// Sends one invitation after checking the local friend limit, then refreshes the
            /// search view and reports the outcome. Success in Globals.resSucc gives a one-second
            /// overlay; failure gives a dialog with the text in Globals.desc.
            /// </summary>
            public override bool MoveNext()
            {
                switch (_state)
                {
                    case 1:
                        return false;
                    case 2:
                        owner.showWait = false;
                        // A level search is rerun with the player's own level, and refreshSearch
                        // is started without waiting for it. An id search is cleared by zeroing
                        // searchNo.
                        if (owner.searchTypeLV)
                        {
                            owner.StartCoroutine_Auto(owner.refreshSearch(Globals.user_LV));
                        }
                        else
                        {
                            owner.searchNo = 0;
                        }
                        if (Globals.resSucc)
                        {
                            owner.errStr = "已經送出邀請";
                            owner.showResult = true;
                            return Yield(3, new WaitForSeconds(1f));
                        }
                        // Failure uses Globals.desc as the message and ends without a timed
                        // overlay.
                        owner.errStr = Globals.desc;
                        owner.showDialog(owner.errStr);
                        YieldDefault(1);
                        return false;
                    case 3:
                        owner.showResult = false;
                        YieldDefault(1);
                        return false;
                }
                if (owner.showWait)
                {
                    return false;
                }
                // Same quota test as accepting an application: at or over the limit nothing is
                // sent.
                if (Globals.friendNo >= Globals.friendQuota)
                {
                    owner.errStr = "好友人數已滿，無法新增好友。";
                    owner.showDialog(owner.errStr);
                    YieldDefault(1);
                    return false;
                }
                owner.showWait = true;
                return Yield(2, owner.StartCoroutine_Auto(owner.globals.inviteFriend(userId)));
            }
        }
    }


    [System.Serializable]
    internal sealed class FriendDetailGenerator : Boo.Lang.GenericGenerator<UnityEngine.Coroutine>
    {
        internal MainGUI owner;
        public FriendDetailGenerator(MainGUI view){owner=view;}
        public override System.Collections.Generic.IEnumerator<UnityEngine.Coroutine> GetEnumerator()
        {
            return new MainGUI.FriendDetailGenerator.FriendDetailEnumerator(owner);
        }
        [System.Serializable]
        internal sealed class FriendDetailEnumerator : Boo.Lang.GenericGeneratorEnumerator<UnityEngine.Coroutine>, System.Collections.IEnumerator
        {
            /// <summary>
            /// Copy of Globals.friendInfo taken on each fresh run; the resumed states and
            /// RefuseOrFinish read UserID from it.
            /// </summary>
            internal System.Collections.Hashtable friendInfo;
            internal MainGUI owner;
            public FriendDetailEnumerator(MainGUI view){owner=view;}
            /// <summary>
            /// Draws one pass of the friend detail screen from Globals.friendInfo and acts on
            /// whichever button was pressed. The buttons depend on owner.friendsMode: 0 offers
            /// excite and delete, 2 offers agree and refuse, and 3 offers invite. A request that
            /// must finish first is yielded; the resumed state then starts a list or notice reload
            /// without waiting and closes the screen by clearing showInfo.
            /// </summary>
            public override bool MoveNext()
            {
                switch (_state)
                {
                    case 1:
                        return false;
                    case 2:
                        // The friend list reload after removeFriend is started but not awaited,
                        // and this enumerator ends right away.
                        owner.StartCoroutine_Auto(owner.globals.getFriendList());
                        owner.showInfo = false;
                        YieldDefault(1);
                        return false;
                    case 3:
                        // After an accepted application the notices are reloaded and the screen
                        // closed, then the run ends through RefuseOrFinish.
                        owner.StartCoroutine_Auto(owner.globals.getFriendInvitedNotice());
                        owner.showInfo = false;
                        return RefuseOrFinish();
                    case 4:
                        // A declined application reloads the notices the same way, then finishes.
                        owner.StartCoroutine_Auto(owner.globals.getFriendInvitedNotice());
                        owner.showInfo = false;
                        YieldDefault(1);
                        return false;
                }
                friendInfo = Globals.friendInfo;
                // Title label across the 960-wide layout, with its colour given as RGB fractions.
                owner.Label(new UnityEngine.Rect(0f, 32f, 960f, 40f), "詳細資訊", new UnityEngine.Color(0.8627451f, 0.20784314f, 0.019607844f), 35f, UnityEngine.TextAnchor.MiddleCenter);
                // The back button closes the screen and ends the run before the rest of the screen
                // is drawn.
                if (owner.Button(960f, 0f, owner.uiTex("btn_back2"), UnityEngine.TextAnchor.UpperRight))
                {
                    owner.showInfo = false;
                    return false;
                }
                owner.drawCard(150, 150, friendInfo["MonsterInfo"], true);
                owner.drawImage(new UnityEngine.Vector2(401f, 136f), owner.uiTex("UI_friend_infobg"));
                // The portrait texture name is "Char_m_" followed by the friend's Gender value, so
                // Gender 1 selects Char_m_1.
                owner.drawImage(new UnityEngine.Vector2(448f, 153f), owner.uiTex(Boo.Lang.Runtime.RuntimeServices.op_Addition("Char_m_", friendInfo["Gender"])));
                // The level comes from owner.showFriend, the row chosen in the list, while the
                // nickname comes from the fetched details.
                owner.Label(new UnityEngine.Rect(549f, 206f, 350f, 40f), Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition("LV", owner.showFriend["LV"]), "    "), friendInfo["NickName"]), new UnityEngine.Color(0.98039216f, 0.98039216f, 0.98039216f), 32f, UnityEngine.TextAnchor.MiddleLeft);
                // Count and quota print as "count/quota"; for example 12 and 50 give "12/50".
                owner.Label(new UnityEngine.Rect(671f, 274f, 200f, 40f), Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition(friendInfo["FriendCount"], "/"), friendInfo["FriendQuota"]), new UnityEngine.Color(1f, 0.5803922f, 0.015686275f), 32f, UnityEngine.TextAnchor.MiddleLeft);
                owner.Label(new UnityEngine.Rect(671f, 328f, 200f, 40f), Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition(friendInfo["MonsterCount"], "/"), friendInfo["MonsterQuota"]), new UnityEngine.Color(1f, 0.5803922f, 0.015686275f), 32f, UnityEngine.TextAnchor.MiddleLeft);
                if (owner.friendsMode == 0)
                {
                    // The excite button is drawn only while the row's isExcition equals 0.
                    // Pressing it starts the excite flow as its own coroutine and closes the
                    // screen.
                    if (Boo.Lang.Runtime.RuntimeServices.EqualityOperator(owner.showFriend["isExcition"], 0) && owner.Button(698f, 469f, owner.uiTex("UI_friend_Excitation")))
                    {
                        owner.StartCoroutine_Auto(owner.exciteFriend(UnityScript.Lang.UnityBuiltins.parseInt(Boo.Lang.Runtime.RuntimeServices.op_Addition(string.Empty, friendInfo["UserID"]))));
                        owner.showInfo = false;
                    }
                    if (owner.Button(467f, 469f, owner.uiTex("UI_friend_del")))
                    {
                        // Removal is yielded, so the friend list is reloaded in state 2 only after
                        // it completes.
                        return Yield(2, owner.StartCoroutine_Auto(owner.globals.removeFriend(UnityScript.Lang.UnityBuiltins.parseInt(Boo.Lang.Runtime.RuntimeServices.op_Addition(string.Empty, friendInfo["UserID"])))));
                    }
                }
                else if (owner.friendsMode == 2)
                {
                    if (owner.Button(467f, 469f, owner.uiTex("UI_friend_agree")))
                    {
                        // Here UserID is unboxed directly to an int, rather than parsed from text
                        // as in the other buttons.
                        return Yield(3, owner.StartCoroutine_Auto(owner.globals.acceptApply(Boo.Lang.Runtime.RuntimeServices.UnboxInt32(friendInfo["UserID"]), true)));
                    }
                    // The refuse button is drawn in the same pass as the agree button through the
                    // shared helper.
                    return RefuseOrFinish();
                }
                else if (owner.friendsMode == 3 && owner.Button(698f, 469f, owner.uiTex("UI_friend_invite")))
                {
                    // The invite flow runs as its own coroutine with its own quota check, and the
                    // screen closes at once.
                    owner.StartCoroutine_Auto(owner.inviteFriend(UnityScript.Lang.UnityBuiltins.parseInt(Boo.Lang.Runtime.RuntimeServices.op_Addition(string.Empty, friendInfo["UserID"]))));
                    owner.showInfo = false;
                }
                YieldDefault(1);
                return false;
            }

            /// <summary>
            /// Draws the refuse button. When pressed, it declines the application and resumes in
            /// state 4; otherwise it finishes the enumerator.
            /// </summary>
            private bool RefuseOrFinish()
            {
                if (owner.Button(698f, 469f, owner.uiTex("UI_friend_Refuse")))
                {
                    return Yield(4, owner.StartCoroutine_Auto(owner.globals.acceptApply(Boo.Lang.Runtime.RuntimeServices.UnboxInt32(friendInfo["UserID"]), false)));
                }
                YieldDefault(1);
                return false;
            }
        }
    }


    [System.Serializable]
    internal sealed class OpenStoreGenerator : Boo.Lang.GenericGenerator<UnityEngine.Coroutine>
    {
        internal MainGUI owner;
        public OpenStoreGenerator(MainGUI view){owner=view;}
        public override System.Collections.Generic.IEnumerator<UnityEngine.Coroutine> GetEnumerator()
        {
            return new MainGUI.OpenStoreGenerator.OpenStoreEnumerator(owner);
        }
        [System.Serializable]
        internal sealed class OpenStoreEnumerator : Boo.Lang.GenericGeneratorEnumerator<UnityEngine.Coroutine>, System.Collections.IEnumerator
        {
            internal MainGUI owner;
            public OpenStoreEnumerator(MainGUI view){owner=view;}
            /// <summary>
            /// Opens the paid store. When MainGUI.PAID_AVAILIBLE is false it only shows a not-open
            /// dialog. Otherwise it selects store 2 with equip type 7, waits for the store list,
            /// fills the store from Globals.TokenStore and may open the sale view.
            /// </summary>
            public override bool MoveNext()
            {
                switch (_state)
                {
                    case 1:
                        return false;
                    case 2:
                        owner.storeSetting(Globals.TokenStore);
                        // RefilltType 1 or 2 opens SaleInfoView. saleShowed is static, so once set
                        // it suppresses the sale view for later openings by any MainGUI instance
                        // until something clears it.
                        if (Globals.RefilltType > 0 && Globals.RefilltType <= 2 && !MainGUI.saleShowed)
                        {
                            MainGUI.saleShowed = true;
                            owner.openView("SaleInfoView");
                        }
                        YieldDefault(1);
                        return false;
                }
                if (!MainGUI.PAID_AVAILIBLE)
                {
                    owner.showDialog("目前未開放");
                    YieldDefault(1);
                    return false;
                }
                // Store index and equip type are set before the request, so they already hold
                // these values while the list is loading.
                owner.currentStore = 2;
                owner.equipType = 7;
                return Yield(2, owner.StartCoroutine_Auto(owner.globals.getStoreList()));
            }
        }
    }


    [System.Serializable]
    internal sealed class SellItemGenerator : Boo.Lang.GenericGenerator<UnityEngine.Coroutine>
    {
        internal MainGUI owner;
        public SellItemGenerator(MainGUI view){owner=view;}
        public override System.Collections.Generic.IEnumerator<UnityEngine.Coroutine> GetEnumerator()
        {
            return new MainGUI.SellItemGenerator.SellItemEnumerator(owner);
        }
        [System.Serializable]
        internal sealed class SellItemEnumerator : Boo.Lang.GenericGeneratorEnumerator<UnityEngine.Coroutine>, System.Collections.IEnumerator
        {
            /// <summary>
            /// Card table of the item being sold; only its Name is read, for the wait dialog.
            /// </summary>
            internal System.Collections.Hashtable sellItemInfo;
            internal MainGUI owner;
            public SellItemEnumerator(MainGUI view){owner=view;}
            /// <summary>
            /// Sells the item the owner has selected. It looks up the card entry by sellID for the
            /// name, shows a wait dialog, sets isLoading and calls SaleItem with sellType,
            /// sellResID and the owner's sellItem table. After the sale, type 3 refreshes the
            /// equipment listing with the current equipType; other types end without further work.
            /// </summary>
            public override bool MoveNext()
            {
                switch (_state)
                {
                    case 1:
                        return false;
                    case 2:
                        if (owner.sellType == 3)
                        {
                            owner.equipSetting(owner.equipType);
                        }
                        YieldDefault(1);
                        return false;
                }
                object cardInfo = Globals.all_card_info[owner.sellID];
                // The entry is used directly when it is already a Hashtable; otherwise Boo's
                // Coerce converts it. The sellItem argument below follows the same pattern.
                sellItemInfo = (System.Collections.Hashtable)((cardInfo as System.Collections.Hashtable)??Boo.Lang.Runtime.RuntimeServices.Coerce(cardInfo, typeof(System.Collections.Hashtable)));
                owner.showDialog(Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition("出售[", sellItemInfo["Name"]), "]中...\n請稍候"));
                owner.isLoading = true;
                object sellItem = owner.sellItem;
                return Yield(2, owner.StartCoroutine_Auto(owner.globals.SaleItem(owner.sellType, owner.sellResID, (System.Collections.Hashtable)((sellItem as System.Collections.Hashtable)??Boo.Lang.Runtime.RuntimeServices.Coerce(sellItem, typeof(System.Collections.Hashtable))))));
            }
        }
    }


    [System.Serializable]
    internal sealed class AchievementNoticeGenerator : Boo.Lang.GenericGenerator<UnityEngine.WaitForSeconds>
    {
        /// <summary>
        /// Index into Globals.AchievementTitle; ids outside the array, or pointing at a null or
        /// empty title, show nothing.
        /// </summary>
        internal int achievementId;
        internal MainGUI owner;
        public AchievementNoticeGenerator(int aid, MainGUI view){achievementId=aid;owner=view;}
        public override System.Collections.Generic.IEnumerator<UnityEngine.WaitForSeconds> GetEnumerator()
        {
            return new MainGUI.AchievementNoticeGenerator.AchievementNoticeEnumerator(achievementId, owner);
        }
        [System.Serializable]
        internal sealed class AchievementNoticeEnumerator : Boo.Lang.GenericGeneratorEnumerator<UnityEngine.WaitForSeconds>, System.Collections.IEnumerator
        {
            internal int achievementId;
            internal MainGUI owner;
            public AchievementNoticeEnumerator(int aid, MainGUI view){achievementId=aid;owner=view;}
            /// <summary>
            /// Animates an achievement banner that starts at the bottom edge, with noticePos.y
            /// equal to screenHeight. It rises 5 units per step, about 30 steps a second, until it
            /// is 100 above the edge, then stays 3.5 seconds. It sinks back at the same rate, and
            /// after a further 0.5 seconds noticeId is cleared. Example with screenHeight 640: y
            /// goes 640, 635 … 540 over 20 rises, then 545 … 640 over 20 falls.
            /// </summary>
            public override bool MoveNext()
            {
                switch (_state)
                {
                    case 1:
                        return false;
                    case 2:
                        owner.noticePos.y = owner.noticePos.y - 5;
                        return SlideIn();
                    case 3:
                        return SlideOut();
                    case 4:
                        owner.noticePos.y = owner.noticePos.y + 5;
                        return SlideOut();
                    case 5:
                        owner.noticeId = 0;
                        YieldDefault(1);
                        return false;
                }
                // Bounds are checked before indexing, so a negative or too-large id ends the
                // enumerator without touching the notice fields.
                if (achievementId < 0 || achievementId >= Globals.AchievementTitle.Length || Globals.AchievementTitle[achievementId] == null || Globals.AchievementTitle[achievementId] == string.Empty)
                {
                    return false;
                }
                // noticeId is set before the first wait, so the banner is active from the first
                // step.
                owner.noticePos.y = owner.screenHeight;
                owner.noticeId = achievementId;
                return SlideIn();
            }

            /// <summary>
            /// Decides the next rise. Above the stop line it waits a thirtieth of a second, and
            /// state 2 lowers y by 5; at or below the line it holds for 3.5 seconds in state 3.
            /// </summary>
            private bool SlideIn()
            {
                if (owner.noticePos.y > owner.screenHeight - 100)
                {
                    return Yield(2, new WaitForSeconds(0.033333335f));
                }
                return Yield(3, new WaitForSeconds(3.5f));
            }

            /// <summary>
            /// Mirror of SlideIn. While y is below screenHeight it waits a thirtieth of a second,
            /// and state 4 raises y by 5; once y reaches screenHeight it waits 0.5 seconds, and
            /// state 5 resets the notice.
            /// </summary>
            private bool SlideOut()
            {
                if (owner.noticePos.y < owner.screenHeight)
                {
                    return Yield(4, new WaitForSeconds(0.033333335f));
                }
                return Yield(5, new WaitForSeconds(0.5f));
            }
        }
    }


    [System.Serializable]
    internal sealed partial class RankBoardGenerator : Boo.Lang.GenericGenerator<UnityEngine.Coroutine>
    {
        /// <summary>
        /// The view this generator works on.
        /// </summary>
        internal MainGUI MainView;
        public RankBoardGenerator(MainGUI view){MainView=view;}
    }
}
