/*
 * Checks start-up and the account screens. These include the splash, data sync and asset download,
 * auto-login by device id, and the update, maintenance and asset-failure screens. They also
 * include registration with character and monster choice, login, repeat login, email binding, the
 * referral page, back-key quit, the monster viewer and the name and password rules. Register and
 * SubMenu are the usual starting paths. The class re-implements IDisposable so that Engine.Output,
 * which some tests redirect, goes back to the console before GameTest's cleanup.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class StartTests : GameTest, System.IDisposable
{
	// the console output that some tests capture
	void System.IDisposable.Dispose()
	{
		// xUnit disposes through the interface, so this explicit implementation replaces
		// GameTest.Dispose for the class. It must call that method itself to stop the server and
		// reset the engine.
		Engine.Output = System.Console.Out;
		Dispose();
	}

	// splash → Register, the account form filled and sent
	string Register(string account, string nick = "小明")
	{
		// Field 1 is the account and field 3 the nickname. Field 2 is left as the form has it, and
		// RegisterAnAccount shows the server storing the MD5 of "0000".
		Launch();
		Click("btn_register");
		Type(1, account);
		Type(3, nick);
		return Click("btn_ok");
	}

	string SubMenu(string item)
	{
		LaunchAtMenu();
		Click("UI_mainmenu_btn_menu");
		return Click(item);
	}

	[Fact]
	public void StartSyncsDataDownloadsAndAutoLogsIn()
	{
		// The device mapping is set before the first Idle, so start-up auto-logs in as tester.
		// Nine seconds past the splash, the bundles are done, the card table is loaded and the
		// client's CheckKey matches the server's.
		server.Devices[SystemInfo.deviceUniqueIdentifier] = "tester";
		Assert.Contains("00-logo_telsalia", Idle());
		string screen = Wait(9);
		Assert.True(GameObject.Find("Main Camera").GetComponent<AssetBundleLoader>().done);
		Assert.True(Globals.all_card_info.ContainsKey("M-011"));
		Assert.Equal(tester.CheckKey, Globals.CheckKey);
		Assert.Contains("每日登入獎勵", screen);
		Assert.Contains("news.jsp?UserID=1001", screen);
	}

	[Fact]
	public void DataThatFailedToDownloadIsFetchedAtTheNextStart()
	{
		// Without CardList on the server, the first start leaves card O-001 unknown. A second
		// Program.Start in the same test fetches it.
		server.Data.Remove("CardList");
		Launch();
		Assert.False(Globals.all_card_info.ContainsKey("O-001"));
		Program.Start(0);
		Launch();
		Assert.True(Globals.all_card_info.ContainsKey("O-001"));
	}

	[Theory]
	[InlineData("update", "程式有新版本, 請更新後再開啟遊戲。", "UI_info_ok", "store.example")]
	[InlineData("shutdown", "今日停機維護", "_facebook", "fanpage.example")]
	[InlineData("asset", "檔案伺服器維護中…", "UI_info_ok", "fanpage.example")]
	public void UpdateMaintenanceAssetError(string kind, string text, string button, string url)
	{
		Globals.all_versions = null;
		if (kind == "update") server.Data["Version"]["AppVersion"] = "1.2";
		if (kind == "shutdown") server.Shutdown = "今日停機維護";
		if (kind == "asset") GameObject.Find("Main Camera").GetComponent<AssetBundleLoader>().bundleServerBase += "gone/";
		// Each kind stops start-up before the login buttons appear.
		string screen = Launch("tester");
		Assert.Contains(text, screen);
		// Only shutdown and asset have a second text; for update the empty string always matches.
		Assert.Contains(kind == "shutdown" ? "系統維護公告" : kind == "asset" ? "最新消息請前往官方粉絲團" : "", screen);
		Assert.DoesNotContain("btn_login", screen);
		if (kind == "asset") Assert.False(GameObject.Find("Main Camera").GetComponent<AssetBundleLoader>().done);
		// Output is not put back here, because the explicit Dispose restores the console. The
		// button quits and writes the kind's url to Output.
		StringWriter output = new StringWriter();
		Engine.Output = output;
		Engine.Click(button);
		Engine.RunUntilIdle();
		Assert.True(Engine.QuitRequested);
		Assert.Contains(url, output.ToString());
	}

	[Fact]
	public void RegisterAnAccount()
	{
		string screen = Register("newbie01", "新手");
		// The new account's UserID is already the client's user_ID, and the next step is
		// reg_player_tab_2b.
		Assert.Contains("reg_player_tab_2b", screen);
		GameServer.Account a = server.ByName("newbie01");
		Assert.Equal("新手", a.NickName);
		Assert.Equal(GameServer.State.Md5("0000"), a.Pwd);
		Assert.Equal(a.UserID, Globals.user_ID);
	}

	[Fact]
	public void ChooseCharacter()
	{
		Register("newbie01");
		Click("reg_player_tab_2b");
		// Choosing button 3 and confirming records Gender 7 and Step 2 on the server.
		Click(3);
		string screen = Click("UI_info_ok");
		Assert.Contains("請選擇即將與您一同戰鬥的夥伴", screen);
		Assert.Equal(7, server.ByName("newbie01").Gender);
		Assert.Equal(2, server.ByName("newbie01").Step);
	}

	[Fact]
	public void ChooseMonsterAndFinish()
	{
		Register("newbie01");
		Click(3);
		Click("UI_info_ok");
		Click("UI_login_monster02_s");
		// Picking monster02 stores M-002. btn_play then shows the referral id, with loginState at
		// 0, and OK leads to the award page.
		Assert.Contains("註冊成功!", Click("btn_ok"));
		Assert.Equal("M-002", server.ByName("newbie01").FirstMonster);
		Assert.Contains("您的推薦ID：" + server.ByName("newbie01").RecommendID, Click("btn_play"));
		Assert.Equal(0, Globals.loginState);
		Assert.Contains("每日登入獎勵", Click("btn_ok"));
	}

	[Fact]
	public void LoginWithAnExistingAccount()
	{
		Launch();
		Click("btn_login");
		Type(1, "tester");
		// A wrong password keeps the form with its prompt and opens no news page. The right one
		// logs in as 1001 and opens news.
		Type(2, "9999");
		string screen = Click("btn_ok");
		Assert.Contains("請輸入您舊有的帳號及密碼", screen);
		Assert.Contains("btn_ok", screen);
		Assert.DoesNotContain("web view", screen);
		Type(2, "1234");
		Click("btn_ok");
		Assert.Equal(1001, Globals.user_ID);
		Assert.Contains("web view: " + Globals.urlBase + "news.jsp?UserID=1001", Engine.Screen());
	}

	[Fact]
	public void RepeatLoginRelogs()
	{
		SubMenu("menu_btn_10");
		// The server's CheckKey no longer matches the client's. So the bind is refused as a repeat
		// login and Email stays empty. OK then logs in again with a new key that client and server
		// share.
		tester.CheckKey = "otherdevice";
		Type(1, "me@mail.com");
		Assert.Contains("帳號重覆登入，系統將幫您重新登入。", Click("btn_ok"));
		Assert.Equal("", tester.Email);
		string screen = Click("UI_info_ok");
		Assert.NotEqual("otherdevice", tester.CheckKey);
		Assert.Equal(tester.CheckKey, Globals.CheckKey);
		Assert.Contains("UI_mainmenu_explore", screen);
	}

	[Fact]
	public void BindEmail()
	{
		string screen = SubMenu("menu_btn_10");
		Assert.Contains("您的Email帳號", screen);
		Type(1, "me@mail.com");
		Assert.Contains("恭喜您,帳號綁定成功!", Click("btn_ok"));
		Assert.Equal("me@mail.com", tester.Email);
		// After binding, the submenu no longer offers menu_btn_10.
		Assert.DoesNotContain("menu_btn_10", Click("btn_ok"));
	}

	[Fact]
	public void ReferralPage()
	{
		string screen = SubMenu("menu_btn_6");
		Assert.Contains("您的推薦ID：1001", screen);
		Assert.Contains("M-011_l", screen);
		Assert.Contains("menu_btn_1", Click("btn_back"));
	}

	[Fact]
	public void MainMenu()
	{
		string screen = LaunchAtMenu();
		Assert.Contains("UI_mainmenu_explore", screen);
		Assert.Contains("測試俠士", screen);
	}

	[Fact]
	public void BackKeyAndQuit()
	{
		Launch();
		Click("btn_login");
		// Back on the login form returns to the Register/Login choice. At the menu it asks to
		// quit: cancel keeps the app and OK sets QuitRequested.
		Assert.Contains("btn_register", Back());
		LaunchAtMenu();
		Assert.Contains("確定要離開遊戲？", Back());
		Click("UI_info_cancel");
		Assert.False(Engine.QuitRequested);
		Back();
		Engine.Click("UI_info_ok");
		Engine.RunUntilIdle();
		Assert.True(Engine.QuitRequested);
	}

	[Fact]
	public void MonsterViewerAndDebugGui()
	{
		Assert.DoesNotContain("Debug: ", Launch());
		// Start(1) runs the monster viewer, where attack plays on both models and Back returns to
		// the splash. With isDebug set, the next launch shows "skip help".
		Program.Start(1);
		Idle();
		Click("attack");
		Assert.Equal("attack", GameObject.Find("M_081(Clone)").animation.lastPlayed);
		Assert.Equal("attack", GameObject.Find("M_142(Clone)").animation.lastPlayed);
		Assert.Contains("00-logo_telsalia", Click("Back"));
		Globals.isDebug = true;
		Assert.Contains("skip help", Launch());
	}

	[Fact]
	public void ViewerCameraKeepsItsTiltAndReadsGyroInAnyLocale()
	{
		Program.Start(1);
		Transform camera = GameObject.Find("Main Camera").transform;
		// The camera is tilted to −30° before the viewer's first frames. The gyro text uses a dot
		// decimal and is sent under de-DE, where the separator is a comma. The tilt stays at 330
		// and the yaw becomes 0.1 × 0.8 × 80 / 30.
		camera.rotation = Quaternion.Euler(-30, 0, 0);
		Idle();
		System.Globalization.CultureInfo culture = System.Globalization.CultureInfo.CurrentCulture;
		System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
		try { Send("gyroRotate", "0.1,0"); }
		finally { System.Globalization.CultureInfo.CurrentCulture = culture; }
		Assert.Equal(330, camera.rotation.eulerAngles.x, 1);
		Assert.Equal(0.1f * 0.8f * 80 / 30, camera.rotation.eulerAngles.y, 2);
	}

	[Theory]
	[InlineData("abcd", true)]
	[InlineData("Ab3456789012345Z", true)]
	[InlineData("abc", false)]
	[InlineData("abcdefghijklmnopq", false)]
	[InlineData("ab_cd", false)]
	[InlineData("帳號帳號", false)]
	[InlineData("", false)]
	[InlineData(null, false)]
	public void LegalNameAndPass(string text, bool ok)
	{
		// Both checks follow one rule in these cases. 4 and 16 letters or digits pass. 3 or 17
		// characters, an underscore, CJK text, empty and null fail.
		Assert.Equal(ok, globals.checkLegalName(text));
		Assert.Equal(ok, globals.checkLegalPass(text));
	}

	[Fact]
	public void FormatErrorIsCaughtBeforeSending()
	{
		int accounts = server.Accounts.Count;
		// "ab" fails the format check before any request, so the account count stays the same.
		// After OK, a password of "x!" also fails with a valid account name.
		Assert.Contains("\n格式不符\n", Register("ab"));
		Assert.Equal(accounts, server.Accounts.Count);
		Click("UI_info_ok");
		Type(2, "x!");
		Type(1, "newbie01");
		Assert.Contains("\n格式不符\n", Click("btn_ok"));
		Assert.Null(server.ByName("newbie01"));
	}

	[Fact]
	public void RefusedRequestShowsItsText()
	{
		// The server's refusal text appears in an info dialog. First the account name tester is
		// taken. Then, with tester's own nickname and a new account, the nickname is taken.
		string screen = Register("tester");
		Assert.Contains("帳號已被使用", screen);
		Assert.Contains("UI_info_ok", screen);
		Click("UI_info_ok");
		Assert.Contains("btn_ok", Type(3, "測試俠士"));
		Type(1, "newbie01");
		Assert.Contains("暱稱已被使用", Click("btn_ok"));
	}
}
