/*
 * Drives the client through the explore, special-map and crusade screens and checks both the text
 * each screen shows and the account and war records on the server; one test calls the battle
 * classes directly. Account fields such as the active monster's power or Wins are set before
 * LaunchAtMenu, and each Click or Wait returns the screen's text for the asserts. Fight keeps
 * waiting until a reward or exit button appears. AddWar puts a war straight into server.Wars, so
 * the crusade screens have data without anyone fighting for it.
 */
using System.Collections;
using System.Linq;
using GameServer;
using UnityEngine;
using Xunit;

// explore and war fights, the war list, detail and award; the fight arithmetic and its end
public class ExploreWarTests : GameTest
{
	// the active monster made strong (wins in one hit, takes no damage) or weak (dies in one hit)
	void Monster(int p) { Mon m = tester.Monsters.First(x => x.Active == 1); m.HP = m.ATK = m.DEF = p; }

	// the fight plays itself (Client.isAuto) until the reward or the lose screen
	string Fight(string s)
	{
		// At most 40 rounds of Wait(15); the loop ends early on btn_ok2 or btn_exit, and a fight
		// still running after the last round is returned as it stands, leaving the caller's
		// asserts to fail.
		for (int i = 0; i < 40 && !s.Contains("btn_ok2") && !s.Contains("btn_exit"); i++) s = Wait(15);
		return s;
	}

	War AddWar(int hp, bool done)
	{
		// Owner 1001 is the tester, the first account State seeds, since its ids start at 1001;
		// HP_ALL 800 gives the 500/800 that WarDetail expects.
		War w = new War { BattleID = "B77", MonsterID = "M-001", Owner = 1001, LV = 3, HP = hp, HP_ALL = 800, ATK = 50, DEF = 30, Open = server.Now() };
		// Done marks the war over, so the tester as owner can claim its award; the Hits row stands
		// for 800 damage over 3 fights.
		if (done) { w.Done = server.Now(); w.Hits[1001] = new[] { 800, 3 }; }
		server.Wars.Add(w);
		return w;
	}

	string WarList()
	{
		LaunchAtMenu();
		Click("UI_mainmenu_btn_menu");
		string s = Click("menu_btn_3");
		// When the beginner guide (新手引導) opens instead of the list, Click(1) gets past it.
		return s.Contains("新手引導") ? Click(1) : s;
	}

	[Fact]
	public void ExploreFightAndReward()
	{
		Monster(5000);
		LaunchAtMenu();
		Click("UI_mainmenu_explore");
		Click(5);
		Assert.Contains("竹林", Click(5));
		string s = Fight(Click(6));
		Assert.Contains("勝利", s);
		Assert.Contains("竹林 第3戰", s);
		// StagePass goes from the seeded 7 to 8, and Gold from 5000 to 5056, a reward of 56.
		Assert.Equal(8, tester.StagePass);
		Assert.Equal(5056, tester.Gold);
		Assert.Contains("新開啟", Click("btn_ok2"));
	}

	[Fact]
	public void WarListShowsTheMutantMonster()
	{
		Monster(5000);
		// Wins is preset to 4 before the fight that is expected to bring on the mutant monster
		// (變異神魔出現).
		tester.Wins = 4;
		LaunchAtMenu();
		Click("UI_mainmenu_explore");
		Click(5);
		Click(4);
		Fight(Click(4));
		Click("btn_ok2");
		Assert.Contains("變異神魔出現", Wait(5));
		string s = Click("btn_ok2");
		Assert.Contains("LV12 變異雷鳥", s);
		Assert.Contains("號召者：測試俠士", s);
		Assert.Contains("戰  況：討伐中", s);
		Assert.Contains("所需體力：5", s);
	}

	[Fact]
	public void WarDetail()
	{
		War w = AddWar(500, false);
		// The friend (1002, 120 damage) goes into Hits before the tester (1001, 180), yet the
		// assert below wants the tester listed first, so the list does not follow insertion order.
		w.Hits[1002] = new[] { 120, 2 };
		w.Hits[1001] = new[] { 180, 1 };
		WarList();
		string s = Click("UI_crusade_record");
		Assert.Contains("記  錄", s);
		Assert.Contains("500/800", s);
		Assert.True(s.IndexOf("LV.12 測試俠士") < s.IndexOf("LV.10 好友甲"), s);
		Assert.Contains("120", s);
		Assert.Contains("詳細資訊", Click("Char_s_6"));
	}

	[Fact]
	public void FightMutantMonster()
	{
		Monster(5000);
		War w = AddWar(500, false);
		WarList();
		string s = Fight(Click("UI_crusade_fight"));
		Assert.Contains("參戰獎勵", s);
		// One strong fight ends the war: its HP drops from 500 to 0, and the tester's record is
		// {500, 1}, the HP the war had left, dealt in one fight.
		Assert.Equal(0, w.HP);
		Assert.Equal(new[] { 500, 1 }, w.Hits[1001]);
		Assert.Contains("討伐成功", Click("btn_ok2"));
	}

	[Fact]
	public void ClaimCrusadeAward()
	{
		// The war is already won and at HP 0; the prize is the war's own monster, M-001 (雷鳥).
		War w = AddWar(0, true);
		int n = tester.Monsters.Count;
		Assert.Contains("戰  況：討伐成功", WarList());
		Assert.Contains("恭喜獲得[雷鳥]!", Click("UI_crusade_prize"));
		// A second look shows no prize, because claiming it put 1001 into Awarded.
		Assert.DoesNotContain("恭喜獲得", Click("btn_ok2"));
		Assert.Contains(1001, w.Awarded);
		Assert.Equal(n + 1, tester.Monsters.Count);
		Assert.Equal("M-001", tester.Monsters.Last().MonsterID);
	}

	/// <summary>
	/// Builds a Hashtable from alternating keys and values, so Row("HP", 300) gives {HP: 300}; an
	/// odd number of arguments throws when kv[i + 1] runs past the end.
	/// </summary>
	static Hashtable Row(params object[] kv)
	{
		Hashtable h = new Hashtable();
		for (int i = 0; i < kv.Length; i += 2) h[kv[i]] = kv[i + 1];
		return h;
	}

	[Fact]
	public void Battle_DamageCardsEquipmentStunt()
	{
		// Card rows by ID: the monster M-1, the weapon W_1 (+8 ATK, +3 DEF), the card O-1 with My
		// values, the card E-1 with Opp values, and E-9, which carries a MagicID.
		Globals.all_card_info = Row("M-1", Row("Name", "甲", "Attribute", 1), "W_1", Row("Name", "劍", "ATK", 8, "DEF", 3),
			"O-1", Row("MyATKVal", 10, "MyDEFVal", 5), "E-1", Row("OppATKVal", 4, "OppDEFVal", 6), "E-9", Row("MagicID", "fire", "MyATKVal", 1));
		oneMonster me = new oneMonster("M-1", Row("HP", 300, "ATK", 50, "DEF", 20));
		oneMonster foe = new oneMonster("M-1", Row("HP", 300, "ATK", 40, "DEF", 30));
		me.equipment.Push(new oneEquipment("W_1", 0));
		me.setAddtionInfo();
		// Equipment adds to the base stats: ATK 50 + 8 = 58 and DEF 20 + 3 = 23, and ATK2/DEF2
		// start out equal to them.
		Assert.Equal(new[] { 58, 23, 58, 23 }, new[] { me.ATK, me.DEF, me.ATK2, me.DEF2 });
		me.plusAry(new UnityScript.Lang.Array(new[] { "O-1", "E-1" }));
		foe.minusAry(new UnityScript.Lang.Array(new[] { "O-1", "E-1" }));
		// plusAry adds the My values to me (58 + 10 = 68, 23 + 5 = 28); minusAry takes the Opp
		// values off foe (40 − 4 = 36, 30 − 6 = 24).
		Assert.Equal(new[] { 68, 28, 36, 24 }, new[] { me.ATK2, me.DEF2, foe.ATK2, foe.DEF2 });
		// Damage is the attacker's ATK2 minus the defender's DEF2: 68 − 24 = 44, taken off foe's
		// HP (300 − 44 = 256); the other way round it is 36 − 28 = 8.
		Assert.Equal(44, foe.attackBy(me));
		Assert.Equal(256, foe.HP);
		Assert.Equal(8, me.attackBy(foe));
		me.reset(); foe.reset();
		// reset drops the card changes but keeps the equipment bonus.
		Assert.Equal(new[] { 58, 23, 40, 30 }, new[] { me.ATK2, me.DEF2, foe.ATK2, foe.DEF2 });
		me.HP = 100;
		// At HP 100 the stunt fires, and 42 is 1.5 times the plain 58 − 30 = 28.
		Assert.Equal(42, foe.attackBy(me));
		Assert.True(me.useStunt);
		me.HP = 101;
		foe.plusAry(new UnityScript.Lang.Array(new[] { "O-1" }));
		me.plusAry(new UnityScript.Lang.Array(new[] { "E-9" }));
		// At HP 101 the stunt stays off; foe now has 50 ATK and 35 DEF and me has 59 ATK, so the
		// plain hit would be 59 − 35 = 24, and E-9's magic lifts it to 29.
		Assert.Equal(29, foe.attackBy(me));
		Assert.True(me.useMagic && !me.useStunt);
		foe.ATK2 = 10;
		// An attack below the defence (10 against DEF2 23) gives 0, not a negative number.
		Assert.Equal(0, me.attackBy(foe));
	}

	[Theory]
	[InlineData(5000, 1, "勝利")]
	[InlineData(1, -1, "UI_fight_fail")]
	public void FightEnd_SpecialMapWinOrLoss(int power, int win, string shown)
	{
		Monster(power);
		LaunchAtMenu();
		Assert.Contains("限時秘境", Click("UI_mainmenu_explore"));
		Click(4);
		string s = Fight(Click("UI_level_btn3a"));
		// Power 5000 wins and power 1 loses, with Client.win set to 1 or −1 to match.
		Assert.Equal(win, Client.win);
		Assert.Contains(shown, s);
		// Only a win counts a special-map pass and records the achievements from 30 up, here 30,
		// 31, 32, 34 and 36.
		Assert.Equal(win == 1 ? 1 : 0, tester.SpecialPass);
		int[] got = tester.Achievements.Where(a => a.Key >= 30).Select(a => a.Key).OrderBy(k => k).ToArray();
		Assert.Equal(win == 1 ? new[] { 30, 31, 32, 34, 36 } : new int[0], got);
	}
}
