/*
 * Drives the game through its screens with the GameTest helpers and checks both the Globals state
 * the UI reads and the tester's stored records, covering monster sort, selection, fusion and sale,
 * deck editing, equipment, and the limit and price checks on globals. Screen tests assert on the
 * text each Click returns. The theory tests write Globals.ocards, ecards, mcards or all_card_info
 * directly and call the check methods with no screen open.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// Tower (sort, active monster, fusion, sale), deck, equipment; the limits and prices they rest on
public class TowerDeckTests : GameTest
{
	/// <summary>
	/// Builds inHand + outOfHand card tables, the first inHand with HandCard 1 and the rest 0, so
	/// Cards(2, 1) gives HandCard values 1, 1, 0; the out-of-hand entries let tests check that only
	/// HandCard 1 counts toward the deck.
	/// </summary>
	static List<object> Cards(int inHand, int outOfHand) => Enumerable.Range(0, inHand + outOfHand).Select(i => (object)new Hashtable { ["HandCard"] = i < inHand ? 1 : 0 }).ToList();

	// fusion tab (UI_monster_b0/b1), base slot, pick, material slot, pick
	string Fuse(string baseId, string materialId)
	{
		Click(2);
		Click(4);
		Click(baseId);
		Click("btn_ok");
		Click(5);
		Click(materialId);
		// Returns the screen after the final confirm, which holds the fee or an error.
		return Click("btn_ok");
	}

	[Fact]
	public void SortMonsters()
	{
		Open("UI_mainmenu_monster");
		Click("UI_sort_btn1");
		Assert.Contains("高攻擊力優先", Click(4));
		// After the sort the list must be M-007, M-006, M-005.
		Assert.Equal(new[] { "M-007", "M-006", "M-005" }, Globals.mcards.Select(m => (string)((Hashtable)m)["MonsterID"]));
	}

	[Fact]
	public void ChooseActiveMonster()
	{
		Open("UI_mainmenu_monster");
		Click("M-006");
		// The chosen monster must become the only record with Active 1 and also the
		// CurrentMonsterInfo the UI reads.
		Assert.Contains("出場神魔設定為[青龍]!", Click("btn_equip"));
		Assert.Equal("M-006", tester.Monsters.Single(m => m.Active == 1).MonsterID);
		Assert.Equal("M-006", Globals.CurrentMonsterInfo["MonsterID"]);
	}

	[Fact]
	public void FuseMonsters()
	{
		Open("UI_mainmenu_monster");
		Assert.Contains("費用    200", Fuse("M-006", "M-007"));
		Click("btn_ok2");
		// Waits out the fusion result before the level text is read.
		Wait(8);
		Assert.Contains("LV4", Engine.Screen());
		Click("btn_ok2");
		Assert.Equal(4800, Globals.user_gold);
		Assert.Equal(4800, tester.Gold);
		// The material monster is consumed by the fusion.
		Assert.DoesNotContain(tester.Monsters, m => m.MonsterID == "M-007");
		int lv = tester.Monsters.Single(m => m.MonsterID == "M-006").LV, exp = tester.Monsters.Single(m => m.MonsterID == "M-006").EXP;
		// The base's EXP must lie within the band for its new level, from getExpByLevel(lv - 1) up
		// to one below getExpByLevel(lv).
		Assert.InRange(exp, globals.getExpByLevel(lv - 1), globals.getExpByLevel(lv) - 1);
	}

	[Fact]
	public void FusionNeedsAMaterialAndGold()
	{
		// 150 gold is below the 200 fee seen in FuseMonsters, and removing M-007 first leaves no
		// material for M-006.
		tester.Gold = 150;
		tester.Monsters.RemoveAll(m => m.MonsterID == "M-007");
		Open("UI_mainmenu_monster");
		Click("UI_monster_b0");
		Click(4);
		Click("M-006");
		Click("btn_ok");
		Assert.Contains("已無可作爲素材的神魔。", Click(5));
		Click("UI_info_ok");
		string screen = Fuse("M-005", "M-006");
		Assert.Contains("金額不足", screen);
		// With too little gold the screen must not offer the btn_ok2 confirm.
		Assert.DoesNotContain("] btn_ok2", screen);
	}

	[Fact]
	public void SellMonster()
	{
		tester.Monsters.Single(m => m.MonsterID == "M-006").LV = 5;
		Open("UI_mainmenu_monster");
		Click("M-006");
		Assert.Contains("確定要出售[青龍]?", Click("btn_sell2"));
		Assert.Contains("出售成功", Click("UI_info_ok"));
		// The sale price is added to gold, and the sold M-006 drops out of the records while the
		// order of the others is kept.
		Assert.Equal(5440, Globals.user_gold);
		Assert.Equal(5440, tester.Gold);
		Assert.Equal(new[] { "M-005", "M-007" }, tester.Monsters.Select(m => m.MonsterID));
	}

	[Fact]
	public void EditDeck()
	{
		Open("UI_mainmenu_cards");
		Click("btn_unequip");
		// Unequipping O-001 leaves 19 cards in hand, so leaving is refused until E-001 brings the
		// deck back to 20.
		Assert.Contains("牌組裝備數量必須為20張，請裝備至20張再離開。", Click("btn_back"));
		Click("UI_info_ok");
		Click("UI_cardmenu_b0");
		Click("E-001");
		Click("btn_equip");
		Assert.Contains("UI_mainmenu_explore", Click("btn_back"));
		Assert.Equal(0, tester.Cards.Single(c => c.CardID == "O-001").HandCard);
		Assert.Equal(1, tester.Cards.Single(c => c.CardID == "E-001").HandCard);
		Assert.Equal(20, tester.Cards.Count(c => c.HandCard == 1));
	}

	[Fact]
	public void EmptySorceryTab()
	{
		// With no E- cards the sorcery tab must show 0/0 and still let the player leave.
		tester.Cards.RemoveAll(c => c.CardID.StartsWith("E-"));
		Open("UI_mainmenu_cards");
		string screen = Click("UI_cardmenu_b0");
		Assert.Contains("奇術卡 0/0", screen);
		Assert.Contains("UI_mainmenu_explore", Click("btn_back"));
	}

	[Fact]
	public void EquipItems()
	{
		LaunchAtMenu();
		Click("UI_mainmenu_btn_menu");
		Click("menu_btn_1");
		Click("H_000");
		Click("H_001");
		Assert.Contains("btn_unequip", Click("btn_equip"));
		Assert.Equal(6, Globals.user_equipmentDEF);
		Click("btn_back");
		Assert.Equal(new[] { "W_001", "H_001" }, tester.Equips.Where(e => e.Active == 1).Select(e => e.EquipmentID));
	}

	[Theory]
	[InlineData(20, 0, 0, null)]
	[InlineData(15, 5, 0, null)]
	[InlineData(19, 0, -1, "牌組裝備數量必須為20張")]
	[InlineData(21, 0, 1, "牌組裝備數量不可超過20張")]
	[InlineData(14, 6, 1, "奇術卡裝備數量不可超過5張")]
	public void HandCardNum(int living, int sorcery, int result, string message)
	{
		Globals.ocards = Cards(living, 3);
		Globals.ecards = Cards(sorcery, 1);
		Globals.HanCardErrorMessage = null;
		// 0 means valid; 19 living cards give -1, while 21 living cards or 6 sorcery cards give 1,
		// even when living plus sorcery is exactly 20.
		Assert.Equal(result, globals.CheckHandCardNum());
		Assert.Equal(message, Globals.HanCardErrorMessage);
	}

	[Theory]
	[InlineData(-1, -1)]
	[InlineData(0, 0)]
	[InlineData(1, 1)]
	public void CardAndMonsterLimits(int over, int result)
	{
		// Living plus the two sorcery cards totals CARD_NUM_MAX + over, so the result is -1 below
		// the limit, 0 at it and 1 above it.
		Globals.ocards = Cards(0, Globals.CARD_NUM_MAX - 2 + over);
		Globals.ecards = Cards(0, 2);
		Globals.mcards = Cards(0, Globals.MONSTER_NUM_MAX + over);
		Assert.Equal(result, globals.CheckHandCardMax());
		Assert.Equal(result, globals.CheckMonsterMax());
	}

	[Fact]
	public void FullTowerAndDeckLeadToTheirScreens()
	{
		// Fills the tower to MONSTER_NUM_MAX by copying an existing monster, then the deck to
		// CARD_NUM_MAX; each time Idle must show the prompt and its confirm must open the matching
		// screen.
		LaunchAtMenu();
		while (Globals.mcards.Count < Globals.MONSTER_NUM_MAX) Globals.mcards.Add(new Hashtable((Hashtable)Globals.mcards[1]));
		Assert.False(main.checkMonsterMax());
		Assert.Contains("持有神魔已達上限24，是否前往鬼神之塔整理?", Idle());
		Assert.Contains("神魔數 24/24", Click("UI_info_ok"));
		while (Globals.ocards.Count < Globals.CARD_NUM_MAX) Globals.ocards.Add(new Hashtable { ["CardID"] = "O-021", ["HandCard"] = 0 });
		Assert.False(main.checkCardMax());
		Assert.Contains("卡片數量大於上限48張，是否前往牌組整理?", Idle());
		Assert.Contains("全部卡片 20/50", Click("UI_info_ok"));
	}

	[Fact]
	public void DressNeedsTheLevel()
	{
		Globals.user_LV = 12;
		// An equal level passes, and an item without LV passes as well.
		Assert.True(globals.isAbleToDress(new Hashtable { ["LV"] = 12 }));
		Assert.True(globals.isAbleToDress(new Hashtable()));
		Assert.False(globals.isAbleToDress(new Hashtable { ["LV"] = 20 }));
		// A failed check leaves its message in unable_to_dress.
		Assert.Equal("目前等級不足，無法裝備。", Globals.unable_to_dress);
	}

	[Theory]
	[InlineData(100, 1, 1, 100)]
	[InlineData(200, 2, 5, 440)]
	[InlineData(300, 3, 10, 975)]
	public void SalePrize(int sale, int star, int lv, int price)
	{
		Globals.all_card_info = new Hashtable { ["M-X"] = new Hashtable { ["Sale"] = sale, ["Star"] = star } };
		// The rows expect 100, 440 and 975 for the listed Sale, Star and LV values.
		Assert.Equal(price, globals.getSalePrize(new Hashtable { ["MonsterID"] = "M-X", ["LV"] = lv }));
	}
}
