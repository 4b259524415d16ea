// Stands in for the game's server (軒轅神魔傳): its in-memory state, master data (data.json) and the rules shared by the endpoints.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Nodes;

namespace GameServer
{
	public class Mon { public int MonsterRecID; public string MonsterID; public int Active, LV = 1, EXP, HP, ATK, DEF; }
	public class Card { public int CardRecID; public string CardID; public int HandCard; }
	public class Equip { public int EquipmentRecID; public string EquipmentID; public int Active, Type; }
	public class Gift { public int recid; public string Title, SendTime; public int GiftType, GiftCount; public string GiftItem = ""; }
	public class Cheer { public int From; public string Time; }

	public class War
	{
		public string BattleID, MonsterID;
		public int Owner, LV, HP, HP_ALL, ATK, DEF, UseEnergy = 5, EffectTime = 1440;
		public DateTime Open;
		public DateTime? Done;
		public Dictionary<int, int[]> Hits = new Dictionary<int, int[]>();
		public HashSet<int> Awarded = new HashSet<int>();
	}

	public class Account
	{
		public int UserID, Step = 1, Gender, EXP, Gold, Token, SummonPoint, Point50, PointAll, MonsterQuota = 24, AP, NewPlayerHelp;
		public int StagePass, SpecialPass, RecommendNum, Refill, Wins, LoginCount, PairWin, SingleWin;
		public string Name, Pwd, NickName, CheckKey, Email = "", RecommendID, FirstMonster = "";
		public DateTime PointTime, LastAward;
		public List<Mon> Monsters = new List<Mon>();
		public List<Card> Cards = new List<Card>();
		public List<Equip> Equips = new List<Equip>();
		public List<Gift> Gifts = new List<Gift>();
		public List<int> Friends = new List<int>(), Invites = new List<int>();
		public List<Cheer> Cheers = new List<Cheer>();
		public Dictionary<int, DateTime> Cheered = new Dictionary<int, DateTime>();
		public Dictionary<int, double> Achievements = new Dictionary<int, double>();
		public List<string> PushIds = new List<string>();
	}

	class GameError : Exception { public GameError(string m) : base(m) { } }

	public partial class State
	{
		public JsonObject Data;
		public List<Account> Accounts = new List<Account>();
		public Dictionary<string, string> Devices = new Dictionary<string, string>();
		public List<War> Wars = new List<War>();
		public HashSet<string> ValidReceipts = new HashSet<string>();
		public string Shutdown;
		public Func<DateTime> Clock = () => DateTime.Now;
		public Random Rng = new Random(1);
		public DateTime SpecialStart, SpecialEnd;
		int nextId = 1001, nextRec = 1, nextBattle = 1;
		List<int> notice = new List<int>();

		public State()
		{
			using (Stream s = typeof(State).Assembly.GetManifestResourceStream("GameServer.data.json"))
				Data = (JsonObject)JsonNode.Parse(s);
			JsonNode h = Data["SpecialMap"]["Hours"];
			SpecialStart = Now().AddHours((int)h[0]);
			SpecialEnd = Now().AddHours((int)h[1]);
			Seed();
		}

		void Seed()
		{
			Account t = SeedUser("tester", "測試俠士", 1, "M-005", 12), f1 = SeedUser("friend01", "好友甲", 6, "M-002", 10);
			Account f2 = SeedUser("friend02", "好友乙", 3, "M-003", 14);
			SeedUser("friend03", "路人丙", 8, "M-001", 8);
			t.Gold = 5000; t.Token = 100; t.SummonPoint = 300; t.Point50 = 2; t.PointAll = 1; t.StagePass = 7;
			NewMon(t, "M-006", 0); NewMon(t, "M-007", 0);
			NewEquip(t, "W_001").Active = 1; NewEquip(t, "H_001");
			t.Friends.Add(f1.UserID); f1.Friends.Add(t.UserID);
			t.Invites.Add(f2.UserID);
			t.Cheers.Add(new Cheer { From = f1.UserID, Time = T(Now()) });
			AddGift(t, "系統贈禮", 2, 1000, "");
			AddGift(t, "系統贈禮", 4, 1, "M-008");
		}

		Account SeedUser(string account, string nick, int gender, string monster, int lv)
		{
			Account a = NewAccount(account, Md5("1234"), nick);
			a.Gender = gender;
			StartKit(a, monster);
			a.EXP = (int)LvRow(lv)["EXP"];
			a.AP = MaxAP(a);
			a.NewPlayerHelp = 50;
			return a;
		}

		public static string Md5(string s) { return Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(s))).ToLowerInvariant(); }
		public DateTime Now() { return Clock(); }
		public static string T(DateTime d) { return d.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture); }
		static void Check(bool ok, string msg) { if (!ok) throw new GameError(msg); }
		static JsonObject Err(string msg) { return new JsonObject { ["Error"] = msg }; }

		public JsonArray L(string k) { return (JsonArray)Data[k]; }
		JsonNode Copy(string k) { return Data[k].DeepClone(); }
		JsonObject Row(string list, string key, string id) { return (JsonObject)L(list).FirstOrDefault(x => (string)x[key] == id); }
		static int I(JsonNode n, string k) { return n == null || n[k] == null ? 0 : (int)n[k]; }
		JsonObject Master(string id) { return Row(id.StartsWith("M-") ? "MonsterList" : id.StartsWith("O-") || id.StartsWith("E-") ? "CardList" : "EquipmentList", id.StartsWith("M-") ? "MonsterID" : id.StartsWith("O-") || id.StartsWith("E-") ? "CardID" : "EquipmentID", id); }

		public Account ById(int id) { return Accounts.Find(x => x.UserID == id); }
		public Account ByName(string account) { return Accounts.Find(x => string.Equals(x.Name, account, StringComparison.OrdinalIgnoreCase)); }
		IEnumerable<Account> Players { get { return Accounts.Where(x => x.Step == 0); } }

		Account NewAccount(string account, string pwd, string nick)
		{
			Account a = new Account { UserID = nextId++, Name = account, Pwd = pwd.ToLowerInvariant(), NickName = nick, CheckKey = Key(), PointTime = Now() };
			a.RecommendID = "" + a.UserID;
			Accounts.Add(a);
			return a;
		}

		string Key() { return Guid.NewGuid().ToString("N").Substring(0, 16); }

		void StartKit(Account a, string monster)
		{
			JsonNode s = Data["Start"];
			NewMon(a, monster, 1);
			foreach (JsonNode c in s["Deck"].AsArray()) NewCard(a, (string)c, 1);
			foreach (JsonNode c in s["Sorcery"].AsArray()) NewCard(a, (string)c, 0);
			a.Gold = I(s, "Gold"); a.Token = I(s, "Token"); a.SummonPoint = I(s, "SummonPoint"); a.MonsterQuota = I(s, "MonsterQuota");
			a.FirstMonster = monster;
			a.Step = 0;
			a.PointTime = Now();
			a.AP = MaxAP(a);
		}

		// levels: the player's from LVTable, a monster's from the client's curve 15/2·L·(L+1)
		JsonNode LvRow(int lv) { return L("LVTable").LastOrDefault(r => I(r, "LV") <= lv); }
		public int Level(Account a) { return I(L("LVTable").LastOrDefault(r => I(r, "EXP") <= a.EXP), "LV"); }
		int MaxAP(Account a) { return I(LvRow(Level(a)), "Point"); }
		int FriendQuota(Account a) { return I(LvRow(Level(a)), "FriendQuota"); }
		static int ExpAt(int lv) { return (lv - 1) * lv * 15 / 2; }
		int Star(string id) { return I(Master(id), "Star"); }

		void SetStats(Mon m)
		{
			JsonObject d = Master(m.MonsterID);
			m.HP = I(d, "HP") * (9 + m.LV) / 10; m.ATK = I(d, "ATK") * (9 + m.LV) / 10; m.DEF = I(d, "DEF") * (9 + m.LV) / 10;
		}

		Mon NewMon(Account a, string id, int active)
		{
			Check(Master(id) != null, "查無此神魔");
			Mon m = new Mon { MonsterRecID = nextRec++, MonsterID = id, Active = active };
			SetStats(m);
			a.Monsters.Add(m);
			return m;
		}

		Card NewCard(Account a, string id, int hand)
		{
			Check(Master(id) != null, "查無此卡片");
			Card c = new Card { CardRecID = nextRec++, CardID = id, HandCard = hand };
			a.Cards.Add(c);
			return c;
		}

		static int Slot(string equipmentId) { int i = "WHPSG".IndexOf(equipmentId[0]); return i < 0 ? 5 : i; }

		Equip NewEquip(Account a, string id)
		{
			Check(Master(id) != null, "查無此裝備");
			Equip e = new Equip { EquipmentRecID = nextRec++, EquipmentID = id, Type = Slot(id) };
			a.Equips.Add(e);
			return e;
		}

		void AddGift(Account a, string title, int type, int count, string item)
		{
			a.Gifts.Add(new Gift { recid = nextRec++, Title = title, SendTime = T(Now()), GiftType = type, GiftCount = count, GiftItem = item ?? "" });
		}

		// stamina: +1 per 180 s from PointTime up to the level table's Point
		void Regen(Account a)
		{
			int max = MaxAP(a);
			DateTime now = Now();
			int k = (int)((now - a.PointTime).TotalSeconds / 180);
			if (a.AP < max && k > 0) { a.AP = Math.Min(max, a.AP + k); a.PointTime = a.PointTime.AddSeconds(180.0 * k); }
			if (a.AP >= max) a.PointTime = now;
		}

		JsonObject Points(Account a)
		{
			Regen(a);
			return new JsonObject { ["ActionPoint"] = a.AP, ["AP_MAX"] = MaxAP(a), ["ChangePointTime"] = T(a.PointTime.AddSeconds(180)) };
		}

		static JsonObject J(object o)
		{
			JsonObject j = new JsonObject();
			foreach (var f in o.GetType().GetFields())
				j[f.Name] = f.GetValue(o) is int ? JsonValue.Create((int)f.GetValue(o)) : JsonValue.Create((string)f.GetValue(o));
			return j;
		}

		// the received-card record; the client tells its kind by MonsterRecID / CardRecID / EquipmentRecID (equipment Type = slot)
		static JsonObject Received(object r)
		{
			return J(r);
		}

		object Give(Account a, int type, int count, string item)
		{
			switch (type)
			{
				case 1: a.SummonPoint += count; break;
				case 2: a.Gold += count; break;
				case 3: a.Token += count; break;
				case 7: a.Point50 += count; break;
				case 8: a.PointAll += count; break;
				case 4: return NewMon(a, item, 0);
				case 5: case 9: return NewCard(a, item, 0);
				case 6: return NewEquip(a, item);
			}
			return null;
		}

		void Progress(Account a, string on)
		{
			foreach (JsonNode r in L("AchievementList"))
				if ((string)r["On"] == on) AddAchievement(a, I(r, "AchievementID"), 1.0 / I(r, "Count"));
		}

		void AddAchievement(Account a, int id, double pct)
		{
			JsonNode r = L("AchievementList").FirstOrDefault(x => I(x, "AchievementID") == id);
			Check(r != null, "查無此成就");
			double old;
			a.Achievements.TryGetValue(id, out old);
			if (old >= 1) return;
			a.Achievements[id] = Math.Min(1, old + pct);
			if (old + pct < 0.9999) return;
			notice.Add(id);
			AddGift(a, "成就獎勵：" + r["AchievementTitle"], 3, I(r, "getToken"), "");
		}

		int VipLevel(int refill) { return L("VIPTokens").Count(x => (int)x <= refill); }

		JsonObject VipInfo(Account a)
		{
			int vip = VipLevel(a.Refill);
			JsonArray t = L("VIPTokens");
			return new JsonObject { ["VIP"] = vip, ["differToken"] = vip < t.Count ? (int)t[vip] - a.Refill : 0 };
		}

		bool Visible(War w, Account a) { return w.Owner == a.UserID || a.Friends.Contains(w.Owner) || w.Hits.ContainsKey(a.UserID); }
		bool Ongoing(War w) { return w.Done == null && Now() < w.Open.AddMinutes(w.EffectTime); }
		bool AwardDue(War w, Account a) { return w.Done != null && (w.Owner == a.UserID || w.Hits.ContainsKey(a.UserID)) && !w.Awarded.Contains(a.UserID); }

		JsonObject WarMonster(War w)
		{
			return new JsonObject { ["MonsterID"] = w.MonsterID, ["LV"] = w.LV, ["HP"] = w.HP, ["HP_ALL"] = w.HP_ALL, ["ATK"] = w.ATK, ["DEF"] = w.DEF };
		}

		War FindWar(string id)
		{
			War w = Wars.Find(x => x.BattleID == id);
			Check(w != null, "查無此討伐");
			return w;
		}

		JsonObject Person(Account x, Account me)
		{
			JsonObject j = new JsonObject { ["UserID"] = x.UserID, ["Gender"] = x.Gender, ["LV"] = Level(x), ["NickName"] = x.NickName, ["FriendCount"] = x.Friends.Count, ["FriendQuota"] = FriendQuota(x) };
			if (me != null) j["status"] = me.Friends.Contains(x.UserID) ? 3 : x.Invites.Contains(me.UserID) ? 1 : me.Invites.Contains(x.UserID) ? 2 : 0;
			return j;
		}
	}
}
