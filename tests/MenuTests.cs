/*
 * Covers the daily login award, the menu and submenu, showing and restoring stamina, the news and
 * help web views, sound settings, push registration and the tutorial, plus three Globals helpers
 * called directly. The UI tests shape tester's record and the server clock before launch, then
 * read screen text and server fields. ServerBehind puts the server clock behind real time, so
 * stamina is due once the clock is restored.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// the login award, the menus, stamina, web pages, settings, push and the tutorial
public class MenuTests : GameTest
{
	// the server's clock `min` minutes behind this machine's, tester's stamina `ap` since its "now"
	void ServerBehind(int min, int ap)
	{
		// PointTime is stamped with the lagging server now. When a test later restores real time,
		// min minutes of recovery are due. With 10 minutes and AP 10, the menu later shows 13/32.
		server.Clock = () => DateTime.Now.AddMinutes(-min);
		tester.AP = ap;
		tester.PointTime = server.Now();
	}

	/// <summary>
	/// One frame lets the GUI read the new slider value before Idle runs on.
	/// </summary>
	string Slide(int slider, float value) { Engine.Set(slider, value); Engine.Frame(); return Idle(); }

	[Fact]
	public void DailyLoginAward()
	{
		// Launch alone leaves LastAward as seeded, so the award page shows. A tap brings the
		// gift-box confirmation about 1.5 s later, then the tap-to-enter prompt, and the award
		// lands as the third gift after the two seeded ones.
		Assert.Contains("月每日登入獎勵", Launch("tester"));
		Send("HandleMessage", "/close");
		Click("UI_login_bg");
		Assert.Contains("恭喜你，獎勵已送至禮物寶匣!", Wait(1.5f));
		Assert.Contains("請按任一處進入遊戲", Wait(2));
		Assert.Contains("UI_mainmenu_explore", Click("UI_login_bg"));
		Assert.Equal(3, tester.Gifts.Count);
		Assert.Equal("每日登入獎勵", tester.Gifts.Last().Title);
	}

	[Fact]
	public void SubMenuAndBadges()
	{
		// The badge button is there because of the seeded gifts, cheers and invites. After
		// restoring real time and clearing all three lists, a 60 s wait shows 13/32 and no badge.
		ServerBehind(10, 10);
		string s = LaunchAtMenu();
		Assert.Contains("10/32", s);
		Assert.Contains("btn_more", s);
		Assert.Contains("menu_btn_10", Click("UI_mainmenu_btn_menu"));
		Click("btn_back");
		server.Clock = () => DateTime.Now;
		tester.Gifts.Clear(); tester.Cheers.Clear(); tester.Invites.Clear();
		s = Wait(60);
		Assert.Contains("13/32", s);
		Assert.DoesNotContain("btn_more", s);
	}

	[Fact]
	public void PlayerInformation()
	{
		LaunchAtMenu();
		string s = Click("Char_m_1");
		Assert.Contains("帳號：tester", s);
		Assert.Contains("升級所需經驗值：600", s);
		Assert.Contains("裝備提升攻擊：8", s);
		// Char_m_1 toggles the info panel, so a second click closes it.
		Assert.DoesNotContain("帳號：", Click("Char_m_1"));
	}

	[Fact]
	public void RestoreStaminaWithPotions()
	{
		// The potion restores 50, so 5 + 50 is capped at 32 and the only potion is used up. The
		// next open offers buying one with btn_buy3.
		tester.AP = 5;
		tester.Point50 = 1;
		Assert.Contains("5/32", LaunchAtMenu());
		Assert.Contains("還元丹: 1", Click("btn_buypower"));
		string s = Click(1);
		Assert.Contains("恢復體力成功", s);
		Assert.Contains("32/32", s);
		Assert.Equal(0, tester.Point50);
		Click("UI_info_ok");
		Click("btn_buypower");
		Assert.Contains("恢復50點體力", Click("btn_buy3"));
	}

	[Fact]
	public void NewsPage()
	{
		ServerBehind(10, 10);
		tester.LastAward = server.Now();
		string s = Launch("tester");
		Assert.Contains("web view: " + Globals.urlBase + "news.jsp?UserID=1001&CheckKey=" + tester.CheckKey, s);
		// The openurl message shows only in the engine's output. Output is swapped for a
		// StringWriter and put back in finally, so later output does not go to it.
		TextWriter output = Engine.Output;
		StringWriter sw = new StringWriter();
		Engine.Output = sw;
		try { Send("HandleMessage", "/openurl:http://example.org/fan"); }
		finally { Engine.Output = output; }
		Assert.Contains("[OpenURL] http://example.org/fan", sw.ToString());
		// With the clock back at real time, the 10 lagging minutes show as 13/32 once the page
		// closes.
		server.Clock = () => DateTime.Now;
		s = Send("HandleMessage", "/close");
		Assert.DoesNotContain("web view", s);
		Assert.Contains("13/32", s);
		Click("UI_mainmenu_btn_menu");
		Assert.Contains("news.jsp?UserID=1001", Click("menu_btn_5"));
	}

	[Fact]
	public void HelpPage()
	{
		LaunchAtMenu();
		Click("UI_mainmenu_btn_menu");
		Assert.Contains("web view: " + Globals.urlBase + "help.jsp", Click("menu_btn_4"));
		Assert.DoesNotContain("web view", Send("HandleMessage", "/close"));
	}

	[Fact]
	public void SoundSettings()
	{
		LaunchAtMenu();
		Click("UI_mainmenu_btn_menu");
		Click("menu_btn_8");
		Slide(1, 0.25f);
		// By the saved prefs, slider 1 is music and slider 2 is sound. The music volume reaches
		// the menu's AudioSource at once, and both prefs are set after leaving with btn_back.
		Assert.Contains("<slider 2: 0.6>", Slide(2, 0.6f));
		Assert.Equal(0.25f, main.audio.volume);
		Assert.Contains("menu_btn_8", Click("btn_back"));
		Assert.Equal(0.25f, PlayerPrefs.GetFloat("musicVol"));
		Assert.Equal(0.6f, PlayerPrefs.GetFloat("soundVol"));
	}

	[Fact]
	public void PushRegistration()
	{
		LaunchAtMenu();
		// Two seconds after PushInit the server holds the registration id and tokenAdded is 1.
		Send("PushInit", "reg-abc");
		Wait(2);
		Assert.Equal(new[] { "reg-abc" }, tester.PushIds);
		Assert.Equal(1, Globals.tokenAdded);
	}

	[Fact]
	public void Tutorial()
	{
		// NewPlayerHelp 0 starts the tutorial, which hides the menu button. The first step's click
		// records 5 on the server, and step 18 records 23. Setting helpStep to 40 directly brings
		// the menu button back.
		tester.NewPlayerHelp = 0;
		string s = LaunchAtMenu();
		Assert.Contains("新手引導 1", s);
		Assert.DoesNotContain("UI_mainmenu_btn_menu", s);
		Click("新手引導 1：點擊畫面繼續");
		Assert.Equal(5, tester.NewPlayerHelp);
		Click("UI_mainmenu_monster");
		Wait(1);
		Assert.Contains("新手引導 18", Click("UI_mainmenu_monster"));
		Assert.Contains("UI_mainmenu_explore", Click("新手引導 18：點擊畫面繼續"));
		Assert.Equal(23, tester.NewPlayerHelp);
		main.GetComponent<HelperView>().helpStep = 40;
		Assert.Contains("UI_mainmenu_btn_menu", Idle());
	}

	/// <summary>
	/// Against {0,0,50,150,300}: exp 49 gives level 1, 50 gives 2, 299 gives 3, and anything past
	/// the last entry gives 4. In the six-entry table the zeros at indexes 4 and 5 raise nothing,
	/// so 99999 gives 3.
	/// </summary>
	[Theory]
	[InlineData(new[] { 0, 0, 50, 150, 300 }, 0, 1)]
	[InlineData(new[] { 0, 0, 50, 150, 300 }, 49, 1)]
	[InlineData(new[] { 0, 0, 50, 150, 300 }, 50, 2)]
	[InlineData(new[] { 0, 0, 50, 150, 300 }, 299, 3)]
	[InlineData(new[] { 0, 0, 50, 150, 300 }, 99999, 4)]
	[InlineData(new[] { 0, 0, 50, 150, 0, 0 }, 99999, 3)]
	public void GetLevelByExp(int[] table, int exp, int level)
	{
		Globals.levelExp = table;
		Assert.Equal(level, globals.getLevelByExp(exp));
	}

	[Fact]
	public void TimeLeftFollowsTheServerClock()
	{
		// timeLeft(null) is zero, and a time 5 minutes ahead leaves about 300 s. With a second
		// argument of 3, a time 2 minutes back leaves about 60 s, which fits 3 minutes counted
		// from it.
		string T(DateTime d) => GameServer.State.T(d);
		Assert.Equal(TimeSpan.Zero, globals.timeLeft(null));
		Assert.InRange(globals.timeLeft(T(DateTime.Now.AddMinutes(5))).TotalSeconds, 298, 301);
		Assert.InRange(globals.timeLeft(T(DateTime.Now.AddMinutes(-2)), 3).TotalSeconds, 58, 61);
		// An hour-ahead server time sets the offset. From then on, now + 1 h + 5 min leaves about
		// 300 s, and now + 30 min is already past.
		globals.updateServerTime(T(DateTime.Now.AddHours(1)));
		try
		{
			Assert.InRange(globals.timeLeft(T(DateTime.Now.AddHours(1).AddMinutes(5))).TotalSeconds, 298, 302);
			Assert.True(globals.timeLeft(T(DateTime.Now.AddMinutes(30))).TotalSeconds < 0);
		}
		finally { Globals.server_time_d = TimeSpan.Zero; }	// a static the harness does not reset
	}

	[Fact]
	public void StaminaShownFromLoginAndNotPolledBeforeChangePointTime()
	{
		// Stamina comes from the login data. After PointTime is moved 10 minutes back, a minute at
		// the menu still shows 5/32 and the server's AP stays 5.
		tester.AP = 5;
		Assert.Contains("5/32", LaunchAtMenu());
		tester.PointTime = server.Now().AddMinutes(-10);
		Assert.Contains("5/32", Wait(60));
		Assert.Equal(5, tester.AP);
	}
}
