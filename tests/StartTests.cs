using UnityEngine;
using Xunit;

public class StartTests : GameTest
{
	[Fact]
	public void J06_LoginWithAnExistingAccount()
	{
		Launch();
		Click("btn_login");
		Type(1, "tester");
		Type(2, "1234");
		Click("btn_ok");
		Assert.Equal(1001, Globals.user_ID);
		Assert.Contains("web view: " + Globals.urlBase + "news.jsp?UserID=1001", Engine.Screen());
	}

	[Fact]
	public void J11_MainMenu()
	{
		string screen = LaunchAtMenu();
		Assert.Contains("UI_mainmenu_explore", screen);
		Assert.Contains("測試俠士", screen);
	}
}
