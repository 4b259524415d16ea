// Stands in for the game's server (軒轅神魔傳): the endpoints, computed from the request and the state.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	public partial class State
	{
		static readonly string[] slots = { "Arm", "Head", "Body", "Foot", "Accessories", "Special" };
		static readonly string[] rankFields = { "LV", "Gold", "Token", "PairWin", "SingleWin" };

		public JsonNode Handle(string name, NameValueCollection f)
		{
			if (Shutdown != null) return new JsonObject { ["Shutdown"] = Shutdown };
			notice.Clear();
			try
			{
				JsonNode r = Public(name, f) ?? Game(name, f);
				if (r is JsonObject && notice.Count > 0) r["AchievementNotice"] = new JsonArray(notice.Select(x => (JsonNode)x).ToArray());
				return r;
			}
			catch (GameError e) { return Err(e.Message); }
		}

		static string S(NameValueCollection f, string k) { return f[k] ?? ""; }
		static int N(NameValueCollection f, string k) { int v; return int.TryParse(f[k], out v) ? v : 0; }

		JsonNode Public(string name, NameValueCollection f)
		{
			switch (name)
			{
				case "getVersion": return Copy("Version");
				case "getAllMonster": case "getAllCard": case "getAllEquipment": case "getAllAchievement": case "getLevelTable":
					string k = name == "getLevelTable" ? "LVTable" : name.Substring(6) + "List";
					return new JsonObject { [k] = Copy(k) };
				case "getExploreMap": return Copy("ExploreMap");
				case "getSummonList": return Copy("SummonList");
				case "getNews": return Copy("News");
				case "getStageOpenCount": return new JsonObject { ["Result"] = L("ExploreMap").Count };
				case "getExploreCardSet":
					List<string> o = L("CardList").Select(c => (string)c["CardID"]).Where(c => c.StartsWith("O-")).ToList();
					return new JsonArray(L("ExploreMap").Select((m, i) => (JsonNode)new JsonArray(o.Skip(i * 20).Take(20).Select(c => (JsonNode)c).ToArray())).ToArray());
				case "checkUser":
					Account u = Players.FirstOrDefault(x => x.NickName == S(f, "nickname"));
					Check(u != null, "查無此玩家");
					return new JsonObject { ["LV"] = Level(u) };
				case "checkUserByDevice":
					string acc;
					if (Devices.TryGetValue(S(f, "DeviceID"), out acc) && ByName(acc) != null) return new JsonObject { ["Account"] = acc, ["PWD"] = ByName(acc).Pwd };
					int n = nextId;
					while (ByName("swd" + n) != null) n++;
					return new JsonObject { ["Error"] = "此裝置尚未註冊帳號", ["NewAccount"] = "swd" + n };
				case "RegistUser":
					string account = S(f, "account"), nick = S(f, "nickname").Trim();
					Check(account.Length >= 4 && account.Length <= 16 && account.All(char.IsAsciiLetterOrDigit), "帳號格式不符");
					Check(ByName(account) == null, "帳號已被使用");
					Check(nick != "" && !Accounts.Any(x => x.NickName == nick), "暱稱已被使用");
					Check(S(f, "pwd").Length == 32, "密碼格式不符");
					Account a = NewAccount(account, S(f, "pwd"), nick);
					Devices[S(f, "DeviceID")] = account;
					Account by = Players.FirstOrDefault(x => x.RecommendID == S(f, "referrals").Trim() && x != a);
					if (by != null)
					{
						foreach (JsonNode r in L("Referral"))
						{
							if ((int)r[0] == 0) AddGift(a, "推薦獎勵", 4, 1, (string)r[1]);
							else if ((int)r[0] == by.RecommendNum + 1) AddGift(by, "推薦獎勵", 4, 1, (string)r[1]);
						}
						by.RecommendNum++;
					}
					return new JsonObject { ["UserID"] = a.UserID, ["CheckKey"] = a.CheckKey };
				case "Login":
					Account me = ByName(S(f, "account"));
					if (me == null || !string.Equals(me.Pwd, S(f, "pwd"), StringComparison.OrdinalIgnoreCase)) return new JsonObject { ["Result"] = -1 };
					me.CheckKey = Key();
					Devices[S(f, "DeviceID")] = me.Name;
					JsonObject j = new JsonObject { ["Result"] = me.Step, ["UserID"] = me.UserID, ["CheckKey"] = me.CheckKey, ["NickName"] = me.NickName };
					return me.Step == 0 ? LoginData(me, j) : j;
				case "getFriendInfo":
					Account fr = ById(N(f, "frienduserid"));
					Check(fr != null && fr.Step == 0, "查無此玩家");
					JsonObject info = Person(fr, null);
					info["MonsterCount"] = fr.Monsters.Count; info["MonsterQuota"] = fr.MonsterQuota;
					info["MonsterInfo"] = J(fr.Monsters.FirstOrDefault(m => m.Active == 1) ?? fr.Monsters[0]);
					return new JsonObject { ["FriendInfo"] = info };
				case "addRegistrationId":
					Account pu = ById(N(f, "UserID"));
					Check(pu != null, "查無此玩家");
					if (!pu.PushIds.Contains(S(f, "RegistrationId"))) pu.PushIds.Add(S(f, "RegistrationId"));
					return Ok();
			}
			return null;
		}

		static JsonObject Ok() { return new JsonObject { ["Result"] = "Success" }; }

		JsonObject LoginData(Account a, JsonObject j)
		{
			j["Email"] = a.Email; j["isRegistEmail"] = a.Email == "" ? 0 : 1; j["LV"] = Level(a); j["EXP"] = a.EXP; j["Gold"] = a.Gold; j["Token"] = a.Token;
			j["Gender"] = a.Gender; j["RecommendID"] = a.RecommendID; j["RecommendNum"] = a.RecommendNum; j["Point50"] = a.Point50; j["PointAll"] = a.PointAll;
			j["MonsterQuota"] = a.MonsterQuota; j["SummonPoint"] = a.SummonPoint; j["PointInfo"] = Points(a); j["FirstMonster"] = a.FirstMonster; j["NewPlayerHelp"] = a.NewPlayerHelp;
			j["Cards"] = new JsonObject { ["Ocard"] = Arr(a.Cards.Where(c => c.CardID.StartsWith("O-"))), ["Ecard"] = Arr(a.Cards.Where(c => !c.CardID.StartsWith("O-"))) };
			JsonObject eq = new JsonObject();
			for (int i = 0; i < slots.Length; i++) eq[slots[i]] = Arr(a.Equips.Where(e => e.Type == i));
			j["Equipment"] = eq;
			j["Gift"] = new JsonArray();
			j["Monster"] = Arr(a.Monsters);
			j["AchievementList"] = Achievements(a);
			return j;
		}

		static JsonArray Arr<T>(IEnumerable<T> rows) { return new JsonArray(rows.Select(x => (JsonNode)J(x)).ToArray()); }

		JsonArray Achievements(Account a)
		{
			return new JsonArray(a.Achievements.Select(p => (JsonNode)new JsonObject { ["AchievementID"] = p.Key, ["Percentage"] = p.Value }).ToArray());
		}

		JsonNode Game(string name, NameValueCollection f)
		{
			string uid = f["userid"] ?? f["UserID"], key = f["CheckKey"];
			int id;
			Account a = uid != null && int.TryParse(uid, out id) ? ById(id) : key != null ? Accounts.Find(x => x.CheckKey == key) : null;
			if (a == null || a.CheckKey != key) return Err("Repeat Login");
			DateTime now = Now();
			switch (name)
			{
				case "RegistGender":
					Check(N(f, "gender") >= 1 && N(f, "gender") <= 10, "請選擇角色");
					a.Gender = N(f, "gender");
					if (a.Step == 1) a.Step = 2;
					return Ok();
				case "RegistMonster":
					Check(a.Monsters.Count == 0, "已選擇過神魔");
					Check(Star(S(f, "monster")) == 1, "查無此神魔");
					StartKit(a, S(f, "monster"));
					return Ok();
				case "RegistEmail":
					Check(S(f, "email").Contains('@') && S(f, "email").Contains('.'), "Email格式有誤");
					a.Email = S(f, "email");
					return Ok();
				case "updateNewPlayerHelp": a.NewPlayerHelp = N(f, "helpid"); return Ok();
				case "getStagePass": return new JsonObject { ["Result"] = a.StagePass };
				case "getUserPoint": { JsonObject p = Points(a); p["Token"] = a.Token; return p; }
				case "checkUserPoint":
					Regen(a);
					Check(N(f, "Points") >= 0 && a.AP >= N(f, "Points"), "體力不足");
					a.AP -= N(f, "Points");
					return new JsonObject { ["UserPoint"] = Points(a) };
				case "useExtra":
				{
					bool all = N(f, "extra") == 2, has = all ? a.PointAll > 0 : a.Point50 > 0;
					Regen(a);
					if (has) { if (all) { a.PointAll--; a.AP = MaxAP(a); } else { a.Point50--; a.AP = Math.Min(MaxAP(a), a.AP + 50); } }
					JsonObject r = has ? Ok() : Err("沒有可使用的道具");
					r["UserPoint"] = Points(a);
					r["ExtraInfo"] = new JsonObject { ["Point50"] = a.Point50, ["PointAll"] = a.PointAll };
					return r;
				}
				case "getNotice":
					return new JsonObject { ["haveFriendGift"] = a.Cheers.Count > 0 ? 1 : 0, ["haveFriendInvited"] = a.Invites.Count > 0 ? 1 : 0, ["haveGiftBoxNotice"] = a.Gifts.Count > 0 ? 1 : 0,
						["haveWar"] = Wars.Any(w => Visible(w, a) && Ongoing(w)) ? 1 : 0, ["haveWarAward"] = Wars.Any(w => Visible(w, a) && (Ongoing(w) || AwardDue(w, a))) ? 1 : 0 };
				case "getLoginAward":
				{
					if (a.LastAward.Date == now.Date) return new JsonObject { ["TodayUsed"] = 1 };
					if (a.LastAward.Year != now.Year || a.LastAward.Month != now.Month) a.LoginCount = 0;
					a.LoginCount++;
					a.LastAward = now;
					JsonArray cycle = L("LoginAward");
					JsonNode g = cycle[(a.LoginCount - 1) % cycle.Count];
					AddGift(a, "每日登入獎勵", I(g, "GiftType"), I(g, "GiftCount"), (string)g["GiftItem"]);
					JsonArray list = new JsonArray(Enumerable.Range(0, DateTime.DaysInMonth(now.Year, now.Month)).Select(i => cycle[i % cycle.Count].DeepClone()).ToArray());
					return new JsonObject { ["TodayUsed"] = 0, ["LoginCount"] = a.LoginCount, ["YearMonth"] = now.ToString("yyyy-MM", CultureInfo.InvariantCulture), ["AwardList"] = list };
				}
				case "getGiftBoxNotice": return new JsonObject { ["GiftBoxNotice"] = Arr(a.Gifts) };
				case "exchangeGift":
				{
					Gift g = a.Gifts.Find(x => x.recid == N(f, "recid"));
					Check(g != null, "禮物已領取或不存在");
					object rec = Give(a, g.GiftType, g.GiftCount, g.GiftItem);
					a.Gifts.Remove(g);
					JsonObject r = Ok();
					r["SummonPoint"] = a.SummonPoint; r["Gold"] = a.Gold; r["Token"] = a.Token; r["Point50"] = a.Point50; r["PointAll"] = a.PointAll;
					if (rec != null) r["RecieveCard"] = Received(rec);
					return r;
				}
				case "updateHandCard":
				{
					HashSet<string> ids = new HashSet<string>(S(f, "CardRecID").Split(','));
					foreach (Card c in a.Cards) c.HandCard = ids.Contains("" + c.CardRecID) ? 1 : 0;
					return Ok();
				}
				case "updateEquipment":
				{
					HashSet<string> ids = new HashSet<string>(slots.Select(s => S(f, s.ToLowerInvariant())));
					foreach (Equip e in a.Equips) e.Active = ids.Contains("" + e.EquipmentRecID) ? 1 : 0;
					return Ok();
				}
				case "updateMonster":
					Check(a.Monsters.Any(m => m.MonsterRecID == N(f, "MonsterRecID")), "查無此神魔");
					foreach (Mon m in a.Monsters) m.Active = m.MonsterRecID == N(f, "MonsterRecID") ? 1 : 0;
					return Ok();
				case "CompositeGold": case "Composite":
				{
					Mon b = a.Monsters.Find(m => m.MonsterRecID == N(f, "BaseRecID")), m2 = a.Monsters.Find(m => m.MonsterRecID == N(f, "MaterialRecID"));
					Check(b != null && m2 != null && b != m2, "查無此神魔");
					Check(m2.Active == 0, "出場神魔不可作為素材");
					int maxLv = 20 + Star(b.MonsterID) * 10, cost = 100 * b.LV + 50 * Star(m2.MonsterID);
					Check(b.LV < maxLv, "神魔已達等級上限");
					if (name == "CompositeGold") return new JsonObject { ["Gold"] = cost };
					Check(a.Gold >= cost, "金額不足");
					a.Gold -= cost;
					bool bonus = b.MonsterID == m2.MonsterID;
					int gain = (60 * Star(m2.MonsterID) + 15 * m2.LV) * (bonus ? 3 : 2) / 2, oldLv = b.LV;
					b.EXP = Math.Min(b.EXP + gain, ExpAt(maxLv));
					while (b.LV < maxLv && ExpAt(b.LV + 1) <= b.EXP) b.LV++;
					SetStats(b);
					a.Monsters.Remove(m2);
					Progress(a, "Composite");
					return new JsonObject { ["LV"] = b.LV, ["EXP"] = b.EXP, ["HP"] = b.HP, ["ATK"] = b.ATK, ["DEF"] = b.DEF, ["LevelUP"] = b.LV > oldLv ? 1 : 0, ["isBonus"] = bonus ? 1 : 0, ["Gold"] = a.Gold };
				}
				case "SaleItem":
				{
					int t = N(f, "saletype"), rid = N(f, "recid"), price = 0;
					if (t == 1)
					{
						Mon m = a.Monsters.Find(x => x.MonsterRecID == rid);
						Check(m != null, "查無此神魔");
						Check(m.Active == 0 && a.Monsters.Count > 1, "出場神魔不可出售");
						price = I(Master(m.MonsterID), "Sale") + (Star(m.MonsterID) + 2) * 15 * (m.LV - 1);
						a.Monsters.Remove(m);
					}
					else if (t == 2)
					{
						Card c = a.Cards.Find(x => x.CardRecID == rid);
						Check(c != null, "查無此卡片");
						price = 50 * Star(c.CardID);
						a.Cards.Remove(c);
					}
					else
					{
						Equip e = a.Equips.Find(x => x.EquipmentRecID == rid);
						Check(e != null && t == 3, "查無此裝備");
						JsonObject d = Master(e.EquipmentID);
						price = (I(d, "Gold") + 100 * I(d, "Token")) / 2;
						a.Equips.Remove(e);
					}
					a.Gold += price;
					return new JsonObject { ["BalanceGold"] = a.Gold, ["BalanceToken"] = a.Token };
				}
				case "BuyEqui":
				{
					JsonObject d = Row("EquipmentList", "EquipmentID", S(f, "EquipmentID"));
					Check(d != null, "查無此裝備");
					Charge(a, d);
					Equip e = NewEquip(a, S(f, "EquipmentID"));
					Progress(a, "BuyEqui");
					return new JsonObject { ["BalanceGold"] = a.Gold, ["BalanceToken"] = a.Token, ["EquipmentRecID"] = e.EquipmentRecID };
				}
				case "BuyExtra":
				{
					JsonObject d = Row("ExtraStore", "ExtraStoreID", S(f, "ExtraStoreID"));
					Check(d != null, "查無此商品");
					Check(I(d, "MonsterQuota") == 0 || a.MonsterQuota < 200, "已至擴充上限200，無法擴充。");
					Charge(a, d);
					a.Point50 += I(d, "Point50"); a.PointAll += I(d, "PointAll"); a.MonsterQuota = Math.Min(200, a.MonsterQuota + I(d, "MonsterQuota"));
					return new JsonObject { ["BalanceGold"] = a.Gold, ["BalanceToken"] = a.Token, ["ExtraInfo"] = new JsonObject { ["Point50"] = a.Point50, ["PointAll"] = a.PointAll, ["MonsterQuota"] = a.MonsterQuota } };
				}
				case "BuyToken":
				{
					JsonObject d = Row("TokenStore", "PlatformID", S(f, "PlatformID"));
					Check(d != null && ValidReceipts.Remove(S(f, "receipt")), "付款驗證失敗，未完成購買。");
					int vip = VipLevel(a.Refill), first = a.Refill == 0 ? 1 : 0;
					a.Token += I(d, "Token");
					a.Refill += I(d, "Token");
					if (first == 1) AddGift(a, "首儲獎勵", 4, 1, "M-009");
					if (VipLevel(a.Refill) > vip) AddGift(a, "累儲獎勵", 3, 10 * VipLevel(a.Refill), "");
					return new JsonObject { ["BalanceGold"] = a.Gold, ["BalanceToken"] = a.Token, ["VIPInfo"] = VipInfo(a), ["isFirstRefill"] = first,
						["isVIPLevelUP"] = VipLevel(a.Refill) > vip ? 1 : 0, ["GiftBoxNotice"] = Arr(a.Gifts) };
				}
				case "getStoreList":
				{
					JsonObject vip = VipInfo(a);
					return new JsonObject { ["EquiStore"] = Copy("EquiStore"), ["ExtraStore"] = Copy("ExtraStore"), ["TokenStore"] = Copy("TokenStore"),
						["RefilltType"] = a.Refill == 0 ? 1 : (int)vip["differToken"] > 0 ? 2 : 0, ["VIPInfo"] = vip };
				}
				case "doSummon":
				{
					JsonObject d = Row("SummonList", "SummonID", S(f, "SummonID"));
					Check(d != null, "查無此召喚");
					string pool = (string)d["Pool"];
					Check(pool != "M-" || a.Monsters.Count < a.MonsterQuota, "持有神魔已達上限");
					if (I(d, "Token") > 0) { Check(a.Token >= I(d, "Token"), "元寶不足"); a.Token -= I(d, "Token"); }
					else { Check(a.SummonPoint >= I(d, "SummonPoint"), "召喚點數不足"); a.SummonPoint -= I(d, "SummonPoint"); }
					JsonArray src = L(pool == "M-" ? "MonsterList" : "CardList");
					string idKey = pool == "M-" ? "MonsterID" : "CardID";
					List<string> ids = src.Where(x => ((string)x[idKey]).StartsWith(pool) && I(x, "Star") >= (int)d["Stars"][0] && I(x, "Star") <= (int)d["Stars"][1]).Select(x => (string)x[idKey]).ToList();
					string pick = ids[Rng.Next(ids.Count)];
					object rec = pool == "M-" ? (object)NewMon(a, pick, 0) : NewCard(a, pick, 0);
					Progress(a, "doSummon");
					return new JsonObject { ["RecieveCard"] = Received(rec), ["Token"] = a.Token, ["SummonPoint"] = a.SummonPoint };
				}
				case "getSpecialMap":
				{
					JsonNode sp = Data["SpecialMap"];
					if (now > SpecialEnd) return new JsonObject { ["SpecialMapID"] = 0 };
					return new JsonObject { ["SpecialMapID"] = I(sp, "SpecialMapID"), ["SpecialMap"] = sp["Map"].DeepClone(), ["PassStage"] = a.SpecialPass,
						["StartTime"] = T(SpecialStart), ["EndTime"] = T(SpecialEnd), ["now"] = T(now) };
				}
				case "getExploreWinResult":
				{
					string fid = S(f, "StageFightID");
					bool special = f["SpecialMapID"] != null;
					JsonNode map = special ? Data["SpecialMap"]["Map"] : null;
					JsonNode fight = (special ? new[] { map } : L("ExploreMap").ToArray()).SelectMany(m => m["StageSmall"].AsArray()).SelectMany(s => s["StageFight"].AsArray()).FirstOrDefault(x => (string)x["StageFightID"] == fid);
					Check(fight != null && (!special || (now >= SpecialStart && now <= SpecialEnd)), "查無此關卡");
					int no = int.Parse(fid.Substring(3, 3)), energy = I(fight, "UseEnergy");
					Check(no <= (special ? a.SpecialPass : a.StagePass) + 1, "關卡尚未開啟");
					if (special) a.SpecialPass = Math.Max(a.SpecialPass, no); else a.StagePass = Math.Max(a.StagePass, no);
					int gold = 20 * energy + 2 * no, exp = 10 * energy + no, type = ++a.Wins % 5 == 0 ? 2 : a.Wins % 3 == 0 ? 1 : 0;
					a.Gold += gold; a.EXP += exp;
					JsonObject r = new JsonObject { ["WinLV"] = Level(a), ["WinGold"] = gold, ["UserGold"] = a.Gold, ["WinExp"] = exp, ["UserExp"] = a.EXP, ["Type"] = type, ["UserPoint"] = Points(a)["ActionPoint"].DeepClone() };
					if (type == 1)
					{
						List<string> ids = L("CardList").Select(c => (string)c["CardID"]).Where(c => c.StartsWith("O-") && Star(c) <= 1 + no / 25).ToList();
						r["RecieveCard"] = Received(NewCard(a, ids[Rng.Next(ids.Count)], 0));
					}
					if (type == 2)
					{
						War w = new War { BattleID = "B" + nextBattle++, MonsterID = (string)fight["MonsterID"], Owner = a.UserID, LV = Level(a), Open = now };
						JsonObject d = Master(w.MonsterID);
						w.HP = w.HP_ALL = I(d, "HP") * (9 + w.LV) / 10 * 3; w.ATK = I(d, "ATK") * (9 + w.LV) / 10; w.DEF = I(d, "DEF") * (9 + w.LV) / 10;
						Wars.Add(w);
						r["MonsterInfo"] = WarMonster(w);
						r["MonsterInfo"]["BattleID"] = w.BattleID;
					}
					Progress(a, "getExploreWinResult");
					return r;
				}
				case "getWarList":
				{
					JsonArray list = new JsonArray();
					foreach (War w in Wars.Where(w => Visible(w, a) && (Ongoing(w) || AwardDue(w, a))))
						list.Add(new JsonObject { ["BattleID"] = w.BattleID, ["DoneTime"] = w.Done == null ? "0" : T(w.Done.Value), ["NickName"] = ById(w.Owner).NickName,
							["OpenTime"] = T(w.Open), ["EffectTime"] = w.EffectTime, ["UseEnergy"] = w.UseEnergy, ["MonsterInfo"] = WarMonster(w) });
					return new JsonObject { ["now"] = T(now), ["BattleWarList"] = list };
				}
				case "getWarDetail":
				{
					War w = FindWar(S(f, "BattleID"));
					JsonArray list = new JsonArray();
					foreach (var h in w.Hits)
					{
						JsonObject p = Person(ById(h.Key), null);
						p["ATK_Total"] = h.Value[0]; p["count"] = h.Value[1];
						list.Add(p);
					}
					return new JsonObject { ["BattleDetailList"] = list };
				}
				case "startFieldWar": case "getWarResult":
				{
					War w = FindWar(S(f, "BattleID"));
					Check(Ongoing(w), "討伐已結束");
					if (name == "startFieldWar") return Ok();
					int dmg = Math.Max(0, N(f, "ATK"));
					int[] hit;
					if (!w.Hits.TryGetValue(a.UserID, out hit)) w.Hits[a.UserID] = hit = new int[2];
					hit[0] += dmg; hit[1]++;
					w.HP = Math.Max(0, w.HP - dmg);
					if (w.HP == 0) w.Done = now;
					int gold = 50 + 10 * w.LV, exp = 20 + 5 * w.LV;
					a.Gold += gold; a.EXP += exp;
					Progress(a, "getWarResult");
					return new JsonObject { ["WinLV"] = Level(a), ["WinGold"] = gold, ["UserGold"] = a.Gold, ["WinExp"] = exp, ["UserExp"] = a.EXP, ["UserPoint"] = Points(a)["ActionPoint"].DeepClone() };
				}
				case "getWarAward":
				{
					War w = FindWar(S(f, "BattleID"));
					Check(AwardDue(w, a), w.Done == null ? "討伐尚未成功" : "獎勵已領取");
					Check(a.Monsters.Count < a.MonsterQuota, "持有神魔已達上限");
					w.Awarded.Add(a.UserID);
					return new JsonObject { ["Type"] = 1, ["RecieveCard"] = Received(NewMon(a, w.MonsterID, 0)) };
				}
				case "getRank":
				{
					int t = N(f, "ranktype");
					Check(t >= 1 && t <= 5, "查無此排行");
					Func<Account, int> v = x => t == 1 ? Level(x) : t == 2 ? x.Gold : t == 3 ? x.Token : t == 4 ? x.PairWin : x.SingleWin;
					List<Account> order = Players.OrderByDescending(v).ThenBy(x => x.UserID).ToList();
					Func<Account, JsonNode> row = x => new JsonObject { ["Rank"] = order.IndexOf(x) + 1, ["NickName"] = x.NickName, [rankFields[t - 1]] = v(x) };
					return new JsonObject { ["UserRank"] = row(a), ["Ranks"] = new JsonArray(order.Take(10).Select(row).ToArray()) };
				}
				case "getUserAchievement": return new JsonObject { ["UserAchievement"] = new JsonArray(L("AchievementList").Select(r => (JsonNode)new JsonObject { ["AchievementID"] = I(r, "AchievementID"), ["Percentage"] = a.Achievements.TryGetValue(I(r, "AchievementID"), out double p) ? p : 0 }).ToArray()) };
				case "addAchievementPer":
					AddAchievement(a, N(f, "AchievementID"), double.Parse("0" + S(f, "addPercentage"), CultureInfo.InvariantCulture));
					return Ok();
				case "getFriendList":
					return new JsonObject { ["FriendList"] = new JsonArray(a.Friends.Select(ById).Select(x => { JsonObject p = Person(x, null); p["isExcition"] = Cheered(a, x.UserID) ? 1 : 0; return (JsonNode)p; }).ToArray()),
						["FriendQuota"] = FriendQuota(a) };
				case "searchFriend":
				{
					int lv = N(f, "lv");
					IEnumerable<Account> found = S(f, "type") == "1"
						? Players.Where(x => x != a && S(f, "id") != "" && x.NickName.Contains(S(f, "id")))
						: Players.Where(x => x != a && Math.Abs(Level(x) - lv) <= 5 && !a.Friends.Contains(x.UserID) && !a.Invites.Contains(x.UserID) && !x.Invites.Contains(a.UserID));
					return new JsonObject { ["SearchResult"] = new JsonArray(found.Take(10).Select(x => (JsonNode)Person(x, a)).ToArray()) };
				}
				case "inviteFriend":
				{
					Account x = ById(N(f, "invitedUser"));
					string why = x == null || x == a || x.Step != 0 ? "查無此俠士" : a.Friends.Contains(x.UserID) ? "已是好友" : x.Invites.Contains(a.UserID) ? "已送邀請給對方"
						: a.Invites.Contains(x.UserID) ? "對方已邀請自己，請至好友申請確認" : a.Friends.Count >= FriendQuota(a) ? "好友人數已滿，無法新增好友。" : x.Friends.Count >= FriendQuota(x) ? "對方好友人數已滿，無法新增好友。" : null;
					if (why != null) return new JsonObject { ["Result"] = "Fail", ["Description"] = why };
					x.Invites.Add(a.UserID);
					return Ok();
				}
				case "getFriendInvitedNotice":
					return new JsonObject { ["InvitedNotice"] = new JsonArray(a.Invites.Select(ById).Select(x => (JsonNode)Person(x, null)).ToArray()), ["FriendCount"] = a.Friends.Count, ["FriendQuota"] = FriendQuota(a) };
				case "agreeInvited": case "rejectInvited":
				{
					Account x = ById(N(f, "inviteUser"));
					Check(x != null && a.Invites.Contains(x.UserID), "查無此邀請");
					if (name == "agreeInvited" && (x.Friends.Count >= FriendQuota(x) || a.Friends.Count >= FriendQuota(a))) return new JsonObject { ["Result"] = "Full" };
					a.Invites.Remove(x.UserID);
					if (name == "agreeInvited") { a.Friends.Add(x.UserID); x.Friends.Add(a.UserID); x.Invites.Remove(a.UserID); }
					return Ok();
				}
				case "deleteFriend":
				{
					Account x = ById(N(f, "friendUserid"));
					Check(x != null && a.Friends.Remove(x.UserID), "查無此好友");
					x.Friends.Remove(a.UserID);
					return Ok();
				}
				case "doExcition":
				{
					Account x = ById(N(f, "friendUserid"));
					Check(x != null && a.Friends.Contains(x.UserID), "查無此好友");
					Check(!Cheered(a, x.UserID), "今天已經激勵過這位好友了");
					a.Cheered[x.UserID] = now;
					x.Cheers.Add(new Cheer { From = a.UserID, Time = T(now) });
					a.SummonPoint += 10;
					Progress(a, "doExcition");
					JsonObject r = Ok();
					r["addSummonPoint"] = 10; r["SummonPoint"] = a.SummonPoint;
					return r;
				}
				case "getFriendGiftNotice":
					return new JsonObject { ["GiftNotice"] = new JsonArray(a.Cheers.Select(c => (JsonNode)new JsonObject { ["giveUserid"] = c.From, ["NickName"] = ById(c.From).NickName, ["giftTime"] = c.Time }).ToArray()),
						["FriendCount"] = a.Friends.Count, ["FriendQuota"] = FriendQuota(a) };
				case "getFriendGift":
				{
					List<Cheer> got = a.Cheers.Where(c => S(f, "type") == "2" || c.From == N(f, "friendUserid")).ToList();
					Check(got.Count > 0, "沒有可領取的激勵");
					a.Cheers.RemoveAll(got.Contains);
					a.SummonPoint += 10 * got.Count;
					JsonObject r = Ok();
					r["addSummonPoint"] = 10 * got.Count; r["SummonPoint"] = a.SummonPoint;
					return r;
				}
			}
			return Err("未知的請求：" + name);
		}

		bool Cheered(Account a, int friend) { DateTime d; return a.Cheered.TryGetValue(friend, out d) && d.Date == Now().Date; }

		static void Charge(Account a, JsonObject d)
		{
			Check(a.Gold >= I(d, "Gold"), "銅幣不足");
			Check(a.Token >= I(d, "Token"), "元寶不足");
			a.Gold -= I(d, "Gold"); a.Token -= I(d, "Token");
		}
	}
}
