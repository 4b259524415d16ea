/*
 * Drives the friends screen and the practice fight through the GameTest helpers. Each test edits
 * the seeded server state, launches to the main menu, clicks buttons by name, and then checks the
 * screen text and the server's account records. Friends() opens the friends page from the submenu.
 * ClickUntil steps single frames so that a short banner is still on screen when it is checked.
 * Quota rewrites one level's friend cap in the server's LVTable. By the assertions, 1001 is
 * tester, friend01 is 1002 (好友甲), 1003 is 好友乙 and friend03 is 路人丙.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

// friends, practice vs AI; the friend rules (full list, search status, cheer once a day)
public class FriendsTests : GameTest
{
	/// <summary>
	/// This goes through LaunchAtMenu, so a test that calls it starts logged in as tester at the
	/// main menu. menu_btn_7 on the submenu is the friends entry.
	/// </summary>
	string Friends() { LaunchAtMenu(); Click("UI_mainmenu_btn_menu"); return Click("menu_btn_7"); }

	// banners last 1 s, so Idle() runs past them
	string ClickUntil(string button, string text)
	{
		Assert.True(Engine.Click(button), "no button " + button + " on:\n" + Engine.Screen());
		// Seen advances at most 300 frames one at a time and stops at the first frame showing the
		// text. The screen is returned even if the text never appeared, so the caller's Contains
		// is what fails.
		Seen(text, 300);
		return Engine.Screen();
	}

	/// <summary>
	/// First throws if no LVTable row has that LV. Tests call this before Friends(), so the cap is
	/// in place before the page loads.
	/// </summary>
	void Quota(int lv, int quota) { server.L("LVTable").First(r => (int)r["LV"] == lv)["FriendQuota"] = quota; }

	[Fact]
	public void CheerAFriend()
	{
		Assert.Contains("好友甲", Friends());
		Assert.Contains("召喚點數增加10點", ClickUntil("UI_friend_Excitation", "召喚點數增加"));
		// The cheer gives tester 10 points, which fits 310 here and 320 after two cheers in
		// ReceiveCheerGifts. The server records the cheer on friend01's list with tester's id
		// 1001.
		Assert.Equal(310, tester.SummonPoint);
		Assert.Equal(1001, server.ByName("friend01").Cheers.Last().From);
	}

	[Fact]
	public void FriendsNeedLevel4()
	{
		// With EXP 0 tester is below level 4, so the entry shows the level notice and the menu
		// state does not become Friends.
		tester.EXP = 0;
		LaunchAtMenu();
		Click("UI_mainmenu_btn_menu");
		Assert.Contains("人物等級需達4級", Click("menu_btn_7"));
		Assert.NotEqual(MenuState.Friends, main.currentState);
	}

	[Fact]
	public void DetailAndDelete()
	{
		Friends();
		string s = Click("Char_s_6");
		Assert.Contains("詳細資訊", s);
		Assert.Contains("LV10    好友甲", s);
		// Deleting a friend updates both sides: tester's list and friend01's list are emptied.
		Assert.Contains("好友   0/16", Click("UI_friend_del"));
		Assert.Empty(tester.Friends);
		Assert.Empty(server.ByName("friend01").Friends);
	}

	[Fact]
	public void ReceiveCheerGifts()
	{
		// This cheer from 1003 sits next to the seeded one from 好友甲. The gift tab shows them one
		// at a time, first with accept and then with agree2. Each gives 10 points, and afterwards
		// none are left.
		tester.Cheers.Add(new GameServer.Cheer { From = 1003, Time = "2020-01-01 00:00:00" });
		Friends();
		Assert.Contains("從好友甲獲得激勵", Click("UI_friends_tab_gift"));
		Assert.Contains("召喚點數增加10點", ClickUntil("UI_friend_accept", "召喚點數增加"));
		Assert.Contains("從好友乙獲得激勵", Idle());
		Assert.Contains("召喚點數增加10點", ClickUntil("UI_friend_agree2", "召喚點數增加"));
		Assert.DoesNotContain("獲得激勵", Idle());
		Assert.Equal(320, tester.SummonPoint);
	}

	[Fact]
	public void AcceptAndRefuseRequests()
	{
		// 1004 joins the seeded invite from 1003. Agreeing to the LV14 one adds 1003 next to 1002,
		// then the LV8 one is refused and no invites remain.
		tester.Invites.Add(1004);
		Friends();
		Assert.Contains("LV14   好友乙", Click("UI_friends_tab_message"));
		Assert.Contains("LV8   路人丙", Click("UI_friend_agree"));
		Assert.Contains("目前沒有來自其他俠士的交友申請。", Click("UI_friend_Refuse"));
		Assert.Equal(new[] { 1002, 1003 }, tester.Friends);
		Assert.Empty(tester.Invites);
	}

	[Fact]
	public void SearchAndInvite()
	{
		Friends();
		Click("UI_friends_tab_search");
		// An empty search box raises no info dialog. The searches after it type into field 1.
		Assert.DoesNotContain("UI_info_ok", Click("UI_friend_search"));
		Type(1, "無人");
		Assert.Contains("查無此俠士。", Click("UI_friend_search"));
		Click("UI_info_ok");
		Type(1, "路人");
		Assert.Contains("好友人數 0/14", Click("UI_friend_search"));
		Assert.Contains("已經送出邀請", ClickUntil("UI_friend_invite", "已經送出邀請"));
		Assert.Contains(1001, server.ByName("friend03").Invites);
		// After the invite, the level search reports no close-level player.
		Assert.Contains("目前無相近等級玩家", Click("UI_friend_search2"));
	}

	[Fact]
	public void InviteFromTheLevelSearchRefreshesIt()
	{
		Friends();
		Click("UI_friends_tab_search");
		Assert.Contains("路人丙", Click("UI_friend_search2"));
		Assert.Contains("已經送出邀請", ClickUntil("UI_friend_invite", "已經送出邀請"));
		// The level list is rebuilt right after the invite, so Idle alone shows the empty message.
		Assert.Contains("目前無相近等級玩家", Idle());
		Assert.Contains(1001, server.ByName("friend03").Invites);
	}

	[Theory]
	[InlineData(12, 1, "好友人數已滿，無法新增好友。")]
	[InlineData(14, 0, "對方好友人數已滿，無法新增好友。")]
	public void FriendRule_AgreeWhenAListIsFull(int lv, int quota, string msg)
	{
		// Quota(12,1) fills tester's own list, since tester is LV12 with one friend. Quota(14,0)
		// fills the LV14 inviter's list. In both cases the agree is refused, 1003's invite stays
		// and tester keeps one friend.
		Quota(lv, quota);
		Friends();
		Click("UI_friends_tab_message");
		// Split('\n') compares whole lines, because the own-full text is a substring of the
		// other-full text.
		Assert.Contains(msg, Click("UI_friend_agree").Split('\n'));
		Assert.Equal(new[] { 1003 }, tester.Invites);
		Assert.Single(tester.Friends);
	}

	[Fact]
	public void FriendRule_InviteWhenFull()
	{
		Quota(12, 1);
		Friends();
		Click("UI_friends_tab_search");
		Type(1, "路人");
		Click("UI_friend_search");
		Assert.Contains("好友人數已滿，無法新增好友。", Click("UI_friend_invite").Split('\n'));
		// With tester's list full, the invite never reaches friend03.
		Assert.Empty(server.ByName("friend03").Invites);
	}

	[Theory]
	[InlineData("好友甲", "已是好友")]
	[InlineData("好友乙", "對方已邀請自己")]
	[InlineData("路人丙", "已送邀請給對方")]
	public void FriendRule_SearchStatus(string nick, string msg)
	{
		// friend03 already holds tester's invite. So the three nicknames hit the three statuses:
		// already a friend, has invited tester, and invited by tester. None of them offers the
		// invite button.
		server.ByName("friend03").Invites.Add(1001);
		Friends();
		Click("UI_friends_tab_search");
		Type(1, nick);
		string s = Click("UI_friend_search");
		Assert.Contains(msg, s.Split('\n'));
		Assert.DoesNotContain("UI_friend_invite", s);
	}

	[Fact]
	public void FriendRule_CheerOnceADay()
	{
		Friends();
		Click("UI_friend_Excitation");
		// After one cheer the button stays hidden on the friend's detail page and back on the
		// list.
		Assert.DoesNotContain("UI_friend_Excitation", Click("Char_s_6"));
		Assert.DoesNotContain("UI_friend_Excitation", Click("btn_back2"));
		// With the server clock a day ahead, switching to the gift tab and back shows the cheer
		// button again.
		server.Clock = () => DateTime.Now.AddDays(1);
		Click("UI_friends_tab_gift");
		Assert.Contains("UI_friend_Excitation", Click("UI_friends_tab_member"));
	}

	[Fact]
	public void PracticeVsAI()
	{
		LaunchAtMenu();
		// Setting the state directly skips the menu path, and the prepare screen first shows the
		// connecting text.
		main.currentState = MenuState.Prepare;
		Assert.Contains("正在連線...", Idle());
		Click("ui_singleplayer");
		Assert.Equal(MenuState.Fighting, main.currentState);
		Assert.True(Client.isAI);
		// This waits up to 60 × 10 s and leaves early once the fight ends. It then expects the
		// reward state with the fight report.
		for (int i = 0; i < 60 && main.currentState == MenuState.Fighting; i++) Wait(10);
		Assert.Equal(MenuState.Reward, main.currentState);
		Assert.Contains("UI_fight_report", Engine.Screen());
	}

	[Fact]
	public void FightServerAnswersPlayersNotInItsTable()
	{
		// The fight server's handlers are called for a player it never registered, then the player
		// logs in, gets an opponent and ends again. The test passes when none of these calls
		// throws.
		NetworkPlayer player = new NetworkPlayer();
		client.svrEndgame(player);
		client.svrLogin(player, Vector3.zero, "測試俠士");
		client.svrOpponent(player, 0, "已登出");
		client.svrEndgame(player);
	}
}
