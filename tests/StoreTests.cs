/*
 * Drives the item, equipment, ingot and summon stores, the gift box, achievements and the rank
 * board through the screen. It then checks money and items on tester's server record and in
 * Globals. The later tests pin the rules these rest on. isAbleToBuy reports gold and token
 * shortages with their own texts through Globals.unable_to_buy, and the store shows that text
 * instead of buying. Tower expansion stops at 200. Summon checks tokens and points. Open() turns
 * the main-menu wheel to a store and opens it.
 */
using System;
using System.Collections;
using System.Linq;
using UnityEngine;
using Xunit;

// stores and summon, gift box, achievements, rank board; the price, point and cap checks they rest on
public class StoreTests : GameTest
{
	[Fact]
	public void ItemStore()
	{
		Open("UI_mainmenu_shop");
		// Item 4, the potion, costs 1500 gold: 5000 → 3500, and Point50 becomes 3. Item 8 needs
		// one click to select and one to buy. It adds 4 slots, up to 28, for 10 tokens (100 → 90).
		Assert.Contains("確定要購買[還元丹]?", Click(4));
		Assert.Contains("購買成功", Click("UI_info_ok"));
		Assert.Equal(3500, tester.Gold);
		Assert.Equal(3, tester.Point50);
		Click("UI_info_ok");
		Click(8);
		Assert.Contains("確定要購買[鬼神之塔擴充]?", Click(8));
		Assert.Contains("鬼神之塔空間增加為28格", Click("UI_info_ok"));
		Assert.Equal(28, Globals.MONSTER_NUM_MAX);
		Assert.Equal(90, tester.Token);
	}

	[Fact]
	public void EquipmentStore()
	{
		Open("UI_mainmenu_shop");
		// Setting user_LV directly changes only the client's check. At 9 the equipment tab is
		// refused, and at 12 it opens.
		Globals.user_LV = 9;
		Assert.Contains("人物等級需達10級才能購買裝備", Click("UI_shopmenu_c2"));
		Click("UI_info_ok");
		Globals.user_LV = 12;
		Assert.Contains("btn_buy2", Click("UI_shopmenu_c2"));
		Click(9);
		Assert.Contains("確定要購買[鐵劍]?", Click(9));
		// Accepting the prompt goes to the equip screen with the new sword, and tester's gold is
		// 3000.
		Assert.Contains("購買成功，立即前往裝備？", Click("UI_info_ok"));
		Assert.Contains("W_002", Click("UI_info_ok"));
		Assert.Equal(MenuState.Equip, main.currentState);
		Assert.Contains(tester.Equips, e => e.EquipmentID == "W_002");
		Assert.Equal(3000, tester.Gold);
	}

	[Fact]
	public void BuyIngots()
	{
		// The server credits only receipts in ValidReceipts. This handler adds each receipt the
		// IAB stub reports, and finally removes it from the static event. Before a completed
		// purchase the buy fails and tokens stay 100. Completing the 60-token item gives 160 and
		// the first-purchase gift.
		Action<string, string> vouch = (sku, receipt) => server.ValidReceipts.Add(receipt);
		GoogleIAB.purchaseSucceededEvent += vouch;
		try
		{
			LaunchAtMenu();
			Assert.Contains("UI_shop_Prepaid_bg1", Click("btn_buygold"));
			Click("btn_back");
			Assert.Contains("購買失敗", Click("btn_buy_L"));
			Assert.Equal(100, tester.Token);
			Click("UI_info_ok");
			GoogleIAB.TestCompletePurchase("swd_token_60");
			Assert.Contains("購買成功，請至禮物寶匣領取首儲獎勵！", Idle());
			Assert.Equal(160, tester.Token);
			Assert.Equal(160, globals.user_token);
			Assert.Contains(tester.Gifts, g => g.Title == "首儲獎勵");
			Click("UI_info_ok");
			string s = Click("UI_shop_Prepaid_label_2");
			Assert.Contains("UI_shop_Prepaid_bg2", s);
			Assert.Contains("40", s);
			Assert.Contains("VIP1", s);
		}
		finally { GoogleIAB.purchaseSucceededEvent -= vouch; }
	}

	[Fact]
	public void SummonCards()
	{
		Open("UI_mainmenu_summon");
		// After the 10 s animation, the shown card is recievedCardInfo's card and is in mcards,
		// which now has 4 cards. 100 − 25 leaves the 75 shown next.
		Assert.Contains("確定以25元寶召喚稀有神魔?", Click(1));
		Click("UI_info_ok");
		string s = Wait(10);
		Hashtable got = Globals.recievedCardInfo, info = (Hashtable)Globals.all_card_info[got["MonsterID"]];
		Assert.Contains("" + info["Name"], s);
		Assert.Contains("" + info["Description"], s);
		Assert.Contains("card_btn_3_l", s);
		Assert.Equal(4, Globals.mcards.Count);
		Assert.Contains(Globals.mcards.Cast<Hashtable>(), m => m["MonsterRecID"].Equals(got["MonsterRecID"]));
		Assert.Contains("75", Click("btn_ok2"));
		s = Click(5);
		// This polls up to six 5 s waits until the result's OK shows.
		for (int i = 0; i < 6 && !s.Contains("btn_ok2"); i++) s = Wait(5);
		Assert.Equal(200, Globals.user_SummonPoint);
		Assert.Equal(21, Globals.ocards.Count);
		Assert.Equal(200, tester.SummonPoint);
		Click("btn_ok2");
	}

	[Fact]
	public void GiftBox()
	{
		LaunchAtMenu();
		Click("UI_mainmenu_btn_menu");
		string s = Click("menu_btn_9");
		Assert.Contains("件數：2", s);
		Assert.Contains("1000 銅幣", s);
		Assert.Contains("神魔卡 朱雀", s);
		// Engine.Click with Seen catches the short banner. The first gift is 1000 gold (5000 →
		// 6000) and the second is card M-008.
		Engine.Click("btn_receive");
		Assert.True(Seen("領取成功", 10));
		Assert.Equal(6000, Globals.user_gold);
		Assert.Contains("件數：1", Idle());
		Click("btn_receive");
		Assert.Contains("件數：0", Engine.Screen());
		Assert.Contains(Globals.mcards.Cast<Hashtable>(), m => (string)m["MonsterID"] == "M-008");
		Assert.Empty(tester.Gifts);
	}

	[Fact]
	public void Achievements()
	{
		GameServer.Mon m = tester.Monsters.First(x => x.Active == 1);
		// With 5000 HP, ATK and DEF, the explore fight ends in a perfect win, which records
		// achievement 32. Up to 9000 frames are stepped for that banner.
		m.HP = m.ATK = m.DEF = 5000;
		LaunchAtMenu();
		Click("UI_mainmenu_btn_menu");
		string s = Click("menu_btn_2");
		Assert.Contains("速戰速決", s);
		Assert.DoesNotContain("rank_achi_bar1", s);
		Click("btn_back");
		Click("btn_back");
		Click("UI_mainmenu_explore");
		Click(5);
		Click(5);
		Engine.Click(6);
		Assert.True(Seen("完美勝利", 9000));
		Assert.Equal(1, tester.Achievements[32]);
		// This polls up to 40 waits of 15 s for the result screen's OK.
		for (int i = 0; i < 40 && !s.Contains("btn_ok2"); i++) s = Wait(15);
		Click("btn_ok2");
		Wait(3);
		Click("btn_back2");
		Click("btn_back2");
		Click("btn_back");
		Click("UI_mainmenu_btn_menu");
		s = Click("menu_btn_2");
		Assert.Contains("ach_32", s);
		Assert.Contains("rank_achi_bar1", s);
	}

	[Fact]
	public void RankBoard()
	{
		LaunchAtMenu();
		// The board is entered by setting the state. The default tab lists levels and
		// rank_tab_Gold lists gold.
		main.currentState = MenuState.Rank;
		string s = Idle();
		Assert.Contains("rank_top1", s);
		Assert.Contains("2\n測試俠士\n12\n好友乙\n14\n測試俠士\n12\n好友甲\n10\n4\n路人丙\n8", s);
		Assert.Contains("1\n測試俠士\n5000\n測試俠士\n5000\n好友甲\n1000", Click("rank_tab_Gold"));
	}

	[Theory]
	[InlineData(1500, 0, 1500, 0, null)]
	[InlineData(1499, 100, 1500, 0, "銅幣不足，無法購買。")]
	[InlineData(5000, 9, 0, 10, "元寶不足，無法購買。")]
	public void IsAbleToBuy_GoldThenToken(int gold, int token, int priceGold, int priceToken, string unable)
	{
		// Gold 1500 at price 1500 passes, so a buy may spend down to zero. 1499 gold is refused
		// with the gold text even with 100 tokens. 9 tokens against 10 is refused with the token
		// text.
		Globals.user_gold = gold;
		globals.user_token = token;
		Assert.Equal(unable == null, globals.isAbleToBuy(new Hashtable { ["Gold"] = priceGold, ["Token"] = priceToken }));
		if (unable != null) Assert.Equal(unable, Globals.unable_to_buy);
	}

	[Fact]
	public void Store_GreyedBuyShowsUnableToBuy()
	{
		// 1499 is one short of the potion's 1500, so the gold text shows and nothing is spent.
		tester.Gold = 1499;
		Open("UI_mainmenu_shop");
		Assert.Contains("銅幣不足，無法購買。", Click(4));
		Assert.Equal(1499, tester.Gold);
	}

	[Theory]
	[InlineData(196, "鬼神之塔空間增加為200格", 100)]
	[InlineData(200, "已至擴充上限200，無法擴充。", 110)]
	public void Store_TowerCap(int quota, string text, int tokenAfter)
	{
		// From 196, one expansion reaches 200 for 10 tokens (110 → 100). At 200 the store refuses
		// at once and tokens stay 110.
		tester.MonsterQuota = quota;
		tester.Token = 110;
		Open("UI_mainmenu_shop");
		Click(8);
		Click(8);
		// The confirm dialog with cancel shows only when an expansion is possible. Otherwise the
		// refusal is already on screen.
		Assert.Contains(text, Engine.Screen().Contains("UI_info_cancel") ? Click("UI_info_ok") : Engine.Screen());
		Assert.Equal(tokenAfter, tester.Token);
	}

	[Theory]
	[InlineData(24, 300, 1, "元寶不足，立即補充?\n\n持有元寶：24\n所需元寶：25")]
	[InlineData(25, 300, 1, "確定以25元寶召喚稀有神魔?")]
	[InlineData(100, 199, 4, "點數不足，快去激勵好友!\n\n持有點數：199\n所需點數：200")]
	[InlineData(100, 200, 4, "UI_summon_bg2")]
	public void Summon_TokenAndPointChecks(int token, int points, int button, string shown)
	{
		// Button 1 checks 25 tokens and button 4 checks 200 points. One short shows the held and
		// needed amounts, and exactly enough proceeds.
		tester.Token = token;
		tester.SummonPoint = points;
		Open("UI_mainmenu_summon");
		Assert.Contains(shown, Click(button));
	}
}
