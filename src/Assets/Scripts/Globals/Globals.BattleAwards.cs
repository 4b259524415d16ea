/*
 * Runs the server calls for battle results, battle details, war awards, new-player help progress,
 * login awards and notices, each as a coroutine that the Globals instance can start. Each
 * generator's enumerator works in two steps. The first MoveNext builds a WWWForm carrying
 * CheckKey, starts doHttpRequest with an endpoint name and yields that coroutine. The next
 * MoveNext reads the static requestResult flag and jsonObj1 table and copies response fields into
 * static Globals members. Callers get results only through those statics, not through return
 * values.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;
using Hashtable = System.Collections.Hashtable;

public partial class Globals : MonoBehaviour {
	/// <summary>
	/// Sends the caller's damage figure for the battle under the ATK field; the win level, gold and
	/// experience read back land in statics such as win_gold and user_EXP.
	/// </summary>
	public IEnumerator getWarResult(string BattleID, int damage) { return new BattleDamageCoroutine(BattleID, damage, this).GetEnumerator(); }
	/// <summary>
	/// Fetches the battle's detail list and writes it, sorted, back into the same BattleInfo table
	/// the caller passed. The caller therefore reads the result from its own Hashtable.
	/// </summary>
	public IEnumerator getWarDetail(Hashtable BattleInfo) { return new BattleDetailGenerator(BattleInfo, this).GetEnumerator(); }
	public IEnumerator getWarAward(string BattleID) { return new WarAwardGenerator(BattleID, this).GetEnumerator(); }
	public IEnumerator getLoginAward() { return new LoginAwardGenerator(this).GetEnumerator(); }
	public IEnumerator getNotice() { return new NoticeGenerator(this).GetEnumerator(); }
	/// <summary>
	/// Key selector for the detail sort: returns the entry's ATK_Total as an int. Convert.ToInt32
	/// turns a missing (null) value into 0, so such entries sort last.
	/// </summary>
	public object CompareDamage(object x) { return Convert.ToInt32(((Hashtable)x)["ATK_Total"]); }

	internal sealed partial class BattleDamageCoroutine : Boo.Lang.GenericGenerator<Coroutine> {
		internal string BattleId;
		internal int Attack;
		internal Globals Owner;

		public BattleDamageCoroutine(string BattleID, int damage, Globals self_) {
			BattleId = BattleID;
			Attack = damage;
			Owner = self_;
		}

		public override IEnumerator<Coroutine> GetEnumerator() {
			return new BattleDamageCoroutine.BattleDamageEnumerator(BattleId, Attack, Owner);
		}

		internal sealed partial class BattleDamageEnumerator : Boo.Lang.GenericGeneratorEnumerator<Coroutine>, IEnumerator {
			/// <summary>
			/// Kept as a field rather than a local because the form must survive between the two
			/// MoveNext calls.
			/// </summary>
			internal WWWForm Form;
			internal string BattleId;
			internal int Attack;
			internal Globals Owner;
			public BattleDamageEnumerator(string BattleID, int damage, Globals self_) {
				BattleId = BattleID;
				Attack = damage;
				Owner = self_;
			}

			/// <summary>
			/// Driven by _state. State 0 reaches the default branch and sends the request. State 2
			/// runs after the request coroutine has been waited on. State 1 means finished, so any
			/// later call returns false.
			/// </summary>
			public override bool MoveNext() {
				switch (_state) {
					case 1:
						return false;
					case 2:
						// Statics are touched only when requestResult is set; on failure every
						// previous value stays as it was.
						if (Globals.requestResult) {
							Globals.win_LV = RuntimeServices.UnboxInt32(Globals.jsonObj1["WinLV"]);
							Globals.win_gold = RuntimeServices.UnboxInt32(Globals.jsonObj1["WinGold"]);
							Globals.user_gold = RuntimeServices.UnboxInt32(Globals.jsonObj1["UserGold"]);
							Globals.win_exp = RuntimeServices.UnboxInt32(Globals.jsonObj1["WinExp"]);
							Globals.user_EXP = RuntimeServices.UnboxInt32(Globals.jsonObj1["UserExp"]);
							// Action points are optional in the response, so user_ActionPoint
							// keeps its old value when the key is absent.
							if (Globals.jsonObj1["UserPoint"] != null) {
								Globals.user_ActionPoint = RuntimeServices.UnboxInt32(Globals.jsonObj1["UserPoint"]);
							}
							// handleAchieveNotice runs after the new gold and experience are
							// stored, so it sees the updated values.
							Owner.handleAchieveNotice();
							// Level only ever rises here. A stored level of 12 and a WinLV of 11
							// leave it at 12; a WinLV of 13 raises it to 13.
							if (Globals.user_LV < Globals.win_LV) {
								Globals.user_LV = Globals.win_LV;
							}
						}
						// Marks the enumerator finished. Returning false ends the coroutine
						// without yielding a further value.
						YieldDefault(1);
						return false;
					default:
						Form = new WWWForm();
						Form.AddField("UserID", (string.Empty + Globals.user_ID));
						Form.AddField("CheckKey", (string.Empty + Globals.CheckKey));
						Form.AddField("BattleID", (string.Empty + BattleId));
						Form.AddField("ATK", (string.Empty + Attack));
						// Yield records state 2 and hands the started request coroutine out as the
						// current value. Unity then waits for it before calling MoveNext again.
						return Yield(2, Owner.StartCoroutine_Auto(Owner.doHttpRequest("getWarResult", Form)));
				}
			}
		}
	}

	[System.Serializable]
	internal sealed class BattleDetailGenerator : Boo.Lang.GenericGenerator<Coroutine> {
		internal Hashtable BattleInfo;
		internal Globals Owner;

		public BattleDetailGenerator(Hashtable BattleInfo, Globals self_) {
			this.BattleInfo = BattleInfo;
			Owner = self_;
		}

		public override IEnumerator<Coroutine> GetEnumerator() {
			return new BattleDetailGenerator.BattleDetailIterator(BattleInfo, Owner);
		}

		[System.Serializable]
		internal sealed class BattleDetailIterator : Boo.Lang.GenericGeneratorEnumerator<Coroutine>, IEnumerator {
			internal WWWForm Form;
			internal List<object> DetailList;
			internal Hashtable BattleInfo;
			internal Globals Owner;
			public BattleDetailIterator(Hashtable BattleInfo, Globals self_) {
				this.BattleInfo = BattleInfo;
				Owner = self_;
			}

			public override bool MoveNext() {
				switch (_state) {
					case 1:
						return false;
					case 2:
						if (Globals.requestResult) {
							// The list may arrive as another runtime type, so it is coerced to
							// IList before being copied with ListX.ToList.
							var jsonValue = Globals.jsonObj1["BattleDetailList"];
							if (!(jsonValue is IList))
								jsonValue = RuntimeServices.Coerce(jsonValue, typeof(IList));
							DetailList = ListX.ToList(jsonValue as IList);

							// Orders the entries by highest damage first. ATK_Total values 500,
							// 1200 and 800 come out as 1200, 800, 500. Sorting reads ATK_Total
							// from each entry through CompareDamage.
							BattleInfo["BattleDetailList"] = DetailList.OrderByDescending<object, object>(Owner.CompareDamage).ToList();
						}

						YieldDefault(1);
						return false;
					default:
						Form = new WWWForm();
						// The BattleID is taken from the caller's table, so BattleInfo must hold
						// that key before this runs.
						Form.AddField("BattleID", (string.Empty + BattleInfo["BattleID"]));
						Form.AddField("CheckKey", (string.Empty + Globals.CheckKey));
						return Yield(2, Owner.StartCoroutine_Auto(Owner.doHttpRequest("getWarDetail", Form)));
				}
			}
		}
	}

	[System.Serializable]
	internal sealed class WarAwardGenerator : Boo.Lang.GenericGenerator<Coroutine> {
		internal string BattleId;
		internal Globals Owner;

		public WarAwardGenerator(string BattleID, Globals self_) {
			BattleId = BattleID;
			Owner = self_;
		}

		public override IEnumerator<Coroutine> GetEnumerator() {
			return new WarAwardGenerator.WarAwardIterator(BattleId, Owner);
		}

		[System.Serializable]
		internal sealed class WarAwardIterator : Boo.Lang.GenericGeneratorEnumerator<Coroutine>, IEnumerator {
			internal WWWForm Form;
			internal string BattleId;
			internal Globals Owner;
			public WarAwardIterator(string BattleID, Globals self_) {
				BattleId = BattleID;
				Owner = self_;
			}

			public override bool MoveNext() {
				switch (_state) {
					case 1:
						return false;
					case 2:
						if (Globals.requestResult) {
							// A fixed text label is stored in buyResult before handleRecieveCard
							// runs, which may read both it and war_result_type.
							Globals.buyResult = "領取討伐獎勵";
							Globals.war_result_type = RuntimeServices.UnboxInt32(Globals.jsonObj1["Type"]);
							Owner.handleRecieveCard();
						}

						YieldDefault(1);
						return false;
					default:
						Form = new WWWForm();
						Form.AddField("UserID", (string.Empty + Globals.user_ID));
						Form.AddField("BattleID", (string.Empty + BattleId));
						Form.AddField("CheckKey", (string.Empty + Globals.CheckKey));
						return Yield(2, Owner.StartCoroutine_Auto(Owner.doHttpRequest("getWarAward", Form)));
				}
			}
		}
	}

	[System.Serializable]
	internal sealed class NewPlayerHelpGenerator : Boo.Lang.GenericGenerator<Coroutine> {
		internal int HelpId;
		internal Globals Owner;

		public NewPlayerHelpGenerator(int helpid, Globals self_) {
			HelpId = helpid;
			Owner = self_;
		}

		public override IEnumerator<Coroutine> GetEnumerator() {
			return new NewPlayerHelpGenerator.NewPlayerHelpIterator(HelpId, Owner);
		}

		[System.Serializable]
		internal sealed class NewPlayerHelpIterator : Boo.Lang.GenericGeneratorEnumerator<Coroutine>, IEnumerator {
			internal WWWForm Form;
			internal int HelpId;
			internal Globals Owner;
			public NewPlayerHelpIterator(int helpid, Globals self_) {
				HelpId = helpid;
				Owner = self_;
			}

			public override bool MoveNext() {
				switch (_state) {
					case 1:
						return false;
					case 2:
						// The response is not read; only the request's side effect on the server
						// matters here.
						YieldDefault(1);
						return false;
					default:
						Form = new WWWForm();
						Form.AddField("userid", (string.Empty + Globals.user_ID));
						Form.AddField("CheckKey", (string.Empty + Globals.CheckKey));
						Form.AddField("helpid", (string.Empty + HelpId));
						return Yield(2, Owner.StartCoroutine_Auto(Owner.doHttpRequest("updateNewPlayerHelp", Form)));
				}
			}
		}
	}

	[System.Serializable]
	internal sealed class LoginAwardGenerator : Boo.Lang.GenericGenerator<Coroutine> {
		internal Globals Owner;

		public LoginAwardGenerator(Globals self_) {
			Owner = self_;
		}

		public override IEnumerator<Coroutine> GetEnumerator() {
			return new LoginAwardGenerator.LoginAwardIterator(Owner);
		}

		[System.Serializable]
		internal sealed class LoginAwardIterator : Boo.Lang.GenericGeneratorEnumerator<Coroutine>, IEnumerator {
			internal WWWForm Form;
			internal int TodayUsed;
			internal int AwardIndex;
			internal Hashtable Award;
			internal Globals Owner;
			public LoginAwardIterator(Globals self_) {
				Owner = self_;
			}

			public override bool MoveNext() {
				switch (_state) {
					case 1:
						return false;
					case 2:
						if (Globals.requestResult) {
							// A TodayUsed of 0 means the award data is present and must be parsed.
							// Any other value clears dailyGiftList to null, which readers must be
							// ready for.
							TodayUsed = RuntimeServices.UnboxInt32(Globals.jsonObj1["TodayUsed"]);
							if (TodayUsed == 0) {
								Globals.LoginCount = RuntimeServices.UnboxInt32(Globals.jsonObj1["LoginCount"]);
								var jsonValue = Globals.jsonObj1["YearMonth"];
								if (!(jsonValue is String))
									jsonValue = RuntimeServices.Coerce(jsonValue, typeof(String));
								Globals.YearMonth = jsonValue as String;
								jsonValue = Globals.jsonObj1["AwardList"];
								if (!(jsonValue is IList))
									jsonValue = RuntimeServices.Coerce(jsonValue, typeof(IList));
								Globals.AwardList = jsonValue as IList;
								// Takes the two characters at index 5 and 6 of YearMonth and
								// parses them as the month. A value shaped like four digits, a
								// separator and a two-digit month yields that month. A string
								// shorter than seven characters makes Substring throw.
								Globals.LoginMonth = UnityBuiltins.parseInt(Globals.YearMonth.Substring(5, 2));
								// Rebuilt fresh each time so entries from an earlier response
								// never mix in.
								Globals.dailyGiftList = new List<int>();
								// One gift type per award entry, in the server's order. An empty
								// AwardList leaves an empty list rather than null.
								for (AwardIndex = 0; AwardIndex < Globals.AwardList.Count; AwardIndex++) {
									jsonValue = Globals.AwardList[AwardIndex];
									if (!(jsonValue is Hashtable))
										jsonValue = RuntimeServices.Coerce(jsonValue, typeof(Hashtable));
									Award = jsonValue as Hashtable;
									// GiftType is turned into text before parseInt, so numeric and
									// string JSON values are handled the same way.
									Globals.dailyGiftList.Add(UnityBuiltins.parseInt(string.Empty + Award["GiftType"]));
								}
							} else {
								Globals.dailyGiftList = null;
							}
						}

						YieldDefault(1);
						return false;
					default:
						Form = new WWWForm();
						Form.AddField("UserID", (string.Empty + Globals.user_ID));
						Form.AddField("CheckKey", (string.Empty + Globals.CheckKey));
						return Yield(2, Owner.StartCoroutine_Auto(Owner.doHttpRequest("getLoginAward", Form)));
				}
			}
		}
	}

	[System.Serializable]
	internal sealed class NoticeGenerator : Boo.Lang.GenericGenerator<Coroutine> {
		internal Globals Owner;

		public NoticeGenerator(Globals self_) {
			Owner = self_;
		}

		public override IEnumerator<Coroutine> GetEnumerator() {
			return new NoticeGenerator.NoticeIterator(Owner);
		}

		[System.Serializable]
		internal sealed class NoticeIterator : Boo.Lang.GenericGeneratorEnumerator<Coroutine>, IEnumerator {
			internal WWWForm Form;
			internal Globals Owner;
			public NoticeIterator(Globals self_) {
				Owner = self_;
			}

			public override bool MoveNext() {
				switch (_state) {
					case 1:
						return false;
					case 2:
						if (Globals.requestResult) {
							// Each flag is read as an int, and all five keys are expected in a
							// successful response, since none is checked for absence.
							Globals.haveFriendGift = RuntimeServices.UnboxInt32(Globals.jsonObj1["haveFriendGift"]);
							Globals.haveFriendInvited = RuntimeServices.UnboxInt32(Globals.jsonObj1["haveFriendInvited"]);
							Globals.haveGiftBoxNotice = RuntimeServices.UnboxInt32(Globals.jsonObj1["haveGiftBoxNotice"]);
							Globals.haveWar = RuntimeServices.UnboxInt32(Globals.jsonObj1["haveWar"]);
							Globals.haveWarAward = RuntimeServices.UnboxInt32(Globals.jsonObj1["haveWarAward"]);
						}

						YieldDefault(1);
						return false;
					default:
						Form = new WWWForm();
						Form.AddField("userid", (string.Empty + Globals.user_ID));
						Form.AddField("CheckKey", (string.Empty + Globals.CheckKey));
						// Uses the lowercase userid field name, as updateNewPlayerHelp does,
						// unlike the UserID used by the other requests.
						return Yield(2, Owner.StartCoroutine_Auto(Owner.doHttpRequest("getNotice", Form)));
				}
			}
		}
	}
}
