using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using Xunit;
using static GameHost;

// Achievements, Game Center, the user name, the offer wall, the game's server and links
// through the example's scenes and the plug-in stand-ins.
[Collection("Engine")]
public class ServicesTests : IDisposable
{
	/// <summary>
	/// xUnit builds a new instance for every test, so each test gets its own GameHost, which
	/// Dispose releases.
	/// </summary>
	readonly GameHost host = new GameHost();
	/// <summary>
	/// The server URLs are captured at construction so Dispose can restore them after the server
	/// tests point them at a local port.
	/// </summary>
	readonly string pathUpdate = Server.pathUpdate, pathSystem = Server.pathSystem;
	/// <summary>
	/// Kept for Dispose, because signing in to Game Center changes this static value.
	/// </summary>
	readonly MultiplayerMode multiplayerMode = NetworkSolutionReference.multiplayerMode;

	public ServicesTests()
	{
		Social.localUser = new LocalUser();   // nobody signed in to Game Center yet
		// Clearing the reported scores and progress means the Contains checks below only see what
		// the current test reported.
		Social.reportedScores.Clear();
		Social.reportedProgress.Clear();
	}

	public void Dispose()
	{
		Social.localUser = new LocalUser();   // signed out again; Game Center's sign-in sets the multiplayer mode
		NetworkSolutionReference.multiplayerMode = multiplayerMode;
		// Stops any GameServer a test started, so its port and answers don't carry into the next
		// test.
		GameServer.Stop();
		Server.pathUpdate = pathUpdate;
		Server.pathSystem = pathSystem;
		// Connected is the state the other tests boot with; the server tests switch it to Good.
		MEService.Service.instance.internetState = MEService.InternetState.Connected;
		host.Dispose();
	}

	[Fact]
	public void TheGameCenterButtonSignsInAndReportsTheScores()
	{
		// The saved progress before boot is 30 gold, 70 gems and Get10nuts completed. After
		// sign-in the nuts board should get 30, the exp board 70, and Get10nuts should be reported
		// at 100 percent.
		Progress("ResourcesGold", 30);
		Progress("ResourcesGems", 70);
		Progress("Achievement.Get10nuts.1.completed", 1);
		Assert.True(host.Boot().done);

		Click("/Menu/More/GameCenter");
		Assert.True(Social.localUser.authenticated);
		Assert.Contains(new KeyValuePair<string, long>("fww.lb.new.exp", 70), Social.reportedScores);
		Assert.Contains(new KeyValuePair<string, long>("fww.lb.new.nuts", 30), Social.reportedScores);
		Assert.Contains(new KeyValuePair<string, double>("Get10nuts", 100), Social.reportedProgress);
		int shown = Social.achievementsUIShown;

		// When the user is already signed in, the same button opens the achievements UI, so its
		// counter rises by exactly one.
		Click("/Menu/More/GameCenter");
		Assert.Equal(shown + 1, Social.achievementsUIShown);
		Assert.Empty(Engine.exceptions);
	}

	[Fact]
	public void GoldEarnedInALevelMakesAnAchievementWithAToastAndAReport()
	{
		Progress("ResourcesGold", 5);
		Assert.True(host.Boot().done);
		Click("/Menu/More/GameCenter");   // signed in to Game Center
		Assert.True(host.StartLevel(1));

		TapjoyPlugin.EarnTapPointsForTest(10);
		Engine.Run(3);
		Click("/" + Windows.Type.EarnedNuts + "/Content/ok");   // gold 5 -> 15: "Get10nuts"
		Engine.Run(2);

		Assert.Equal(1, PlayerPrefsExt.GetInt("Achievement.Get10nuts.1.completed", 0));
		Assert.Contains(new KeyValuePair<string, double>("Get10nuts", 100), Social.reportedProgress);
		Window toast = Shown(Windows.Type.Achievement);
		Assert.Equal(Localization.instance.Get("Achievement.Get10nuts.title"), toast.header.text);
		Assert.Equal("achievementGet10nuts", toast.icon.spriteName);
		// The achievement toast closes on its own within four seconds.
		Engine.RunSeconds(4f);
		Assert.Null(Shown(Windows.Type.Achievement));

		TapjoyPlugin.EarnTapPointsForTest(40);
		Engine.Run(3);
		Click("/" + Windows.Type.EarnedNuts + "/Content/ok");   // gold 15 -> 55: "Get50nuts"
		Engine.Run(2);
		Assert.Equal(1, PlayerPrefsExt.GetInt("Achievement.Get50nuts.1.completed", 0));
		Assert.Empty(Engine.exceptions);
	}

	[Fact]
	public void ARemotePlayerWithNoProfileIsAnsweredWithNoImageAndNoName()
	{
		bool imageAnswered = false;
		string name = null;
		// The callbacks are checked right after the call, so for a player with no profile both are
		// expected to be answered during the call: a null image and an empty name.
		GameCenter.remotePlayer("G:1000", image => imageAnswered = image == null, userName => name = userName);
		Assert.True(imageAnswered);
		Assert.Equal(string.Empty, name);
	}

	[Fact]
	public void TheUserNameIsSavedAndAnEmptyOneRefused()
	{
		Assert.True(host.Boot().done);
		UIInput input = Get<UIInput>("/Menu/UserName/Input");
		// The field starts out with the current user name.
		Assert.Equal(MEService.Service.user.username, input.text);

		input.text = "Arthur";
		Click("/Menu/UserName/Save");
		Engine.Run(2);
		Assert.Equal("Arthur", PlayerPrefsExt.GetString("userName", string.Empty));
		Assert.Equal(Localization.instance.Get("Username.saved.title"), Shown(Windows.Type.MessageBoxTimed).header.text);
		// Waiting three seconds lets the timed "saved" box close, so the next Shown finds the
		// "incorrect" box instead.
		Engine.RunSeconds(3f);

		// An empty name is refused: the service user, the input field and the saved pref all keep
		// "Arthur".
		input.text = string.Empty;
		Click("/Menu/UserName/Save");
		Engine.Run(2);
		Assert.Equal(Localization.instance.Get("Username.incorrect.title"), Shown(Windows.Type.MessageBoxTimed).header.text);
		Assert.Equal("Arthur", MEService.Service.user.username);
		Assert.Equal("Arthur", input.text);
		Assert.Equal("Arthur", PlayerPrefsExt.GetString("userName", string.Empty));
		Assert.Empty(Engine.exceptions);
	}

	[Fact]
	public void OfferWallPointsBecomeGoldWhenTheEarnedWindowCloses()
	{
		Progress("ResourcesGold", 5);
		Assert.True(host.Boot().done);

		TapjoyPlugin.EarnTapPointsForTest(25);
		Engine.Run(3);
		Window earned = Shown(Windows.Type.EarnedNuts);
		// The header is the Win24 text with ## replaced by the point count, for example 25. Gold
		// stays at 5 until ok is clicked, then becomes 5 + 25 = 30 both locally and in the service
		// user's properties.
		Assert.Equal(Localization.instance.Get("Win24").Replace("##", "25"), earned.header.text);
		Assert.Equal(5, PlayerInfo.resources.gold);

		Click("/" + Windows.Type.EarnedNuts + "/Content/ok");
		Engine.Run(2);
		Assert.Equal(30, PlayerInfo.resources.gold);
		Assert.Equal(30, (int)MEService.Service.user.properties.getValue("ResourcesGold"));
		Assert.Empty(Engine.exceptions);
	}

	static int FreePort()
	{
		// Port 0 lets the system choose a free loopback port. The port is read from the listener,
		// then the listener is stopped so the game's server can bind that port.
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		return port;
	}

	[Fact]
	public void TheBootAsksTheGamesServerForOffersPricesSalesAndTheDate()
	{
		int port = FreePort();
		// Both server paths point at the free port on this machine, and the Good internet state
		// lets the boot reach them.
		Server.pathUpdate = "http://127.0.0.1:" + port + "/update";
		Server.pathSystem = "http://127.0.0.1:" + port + "/system/";
		MEService.Service.instance.internetState = MEService.InternetState.Good;
		Assert.True(host.Boot().done);
		// the answers come over this machine's network, in real time: wait for the last of them
		for (DateTime until = DateTime.UtcNow.AddSeconds(10); DateTime.UtcNow < until && (PlayerPrefs.GetInt("Cost.bullets.3", 0) == 0
			|| PlayerPrefsExt.GetInt("Offers.enabled", 0) == 0 || PlayerPrefsExt.GetInt("Sales.productIdentifierNewValue", 0) == 0
			|| PlayerPrefsExt.GetString("System.date", string.Empty) == string.Empty); ) Engine.Step();
		// Two more frames after the last answer arrives let the game apply it.
		Engine.Run(2);

		Assert.Equal(1, PlayerPrefsExt.GetInt("Offers.enabled", 0));
		// The offer-wall URL comes from the server's answer, so it names port 8080, not the test's
		// port.
		Assert.Equal("http://127.0.0.1:8080/system/offerwall", Keys.tapJoyURL);
		Assert.Equal(4, PlayerPrefs.GetInt("Cost.bullets.2", 0));
		Assert.Equal(7, PlayerPrefs.GetInt("Cost.bullets.3", 0));
		Assert.Equal("bottle.100", PlayerPrefsExt.GetString("Sales.productIdentifierOld", string.Empty));
		Assert.Equal("bottle.200", PlayerPrefsExt.GetString("Sales.productIdentifierNew", string.Empty));
		Assert.Equal("saleIcon", PlayerPrefsExt.GetString("Sales.productIdentifierNewIcon", string.Empty));
		Assert.Equal(200, PlayerPrefsExt.GetInt("Sales.productIdentifierNewValue", 0));
		Assert.Equal(DateTime.UtcNow.ToString("yyyy-MM-dd"), PlayerPrefsExt.GetString("System.date", string.Empty));

		ShopWindow.show();   // the shop shows the server's shell price
		// The shop's shell item at index 2 takes its price from Cost.bullets.2, which the server
		// set to 4.
		Assert.Equal(4, (UnityEngine.Object.FindObjectOfType(typeof(StorageBullet)) as StorageBullet).cost.gold);
		Assert.Empty(Engine.exceptions);
	}

	[Fact]
	public void WithoutTheServerThePricesAndTheDateStayUnset()
	{
		// Nobody listens on this port, so every request fails.
		int port = FreePort();   // nothing listens there
		Server.pathUpdate = "http://127.0.0.1:" + port + "/update";
		Server.pathSystem = "http://127.0.0.1:" + port + "/system/";
		Assert.True(host.Boot().done);   // internet state Connected: GameServer not started
		MEService.Service.instance.internetState = MEService.InternetState.Good;
		Server.Reset(Server.instance);    // what the boot does, now with the internet up but no server
		// The -1 and "unset" defaults tell a key that was never written apart from one written as
		// 0 or empty. The loop ends once all of them are written or ten seconds pass.
		for (DateTime until = DateTime.UtcNow.AddSeconds(10); DateTime.UtcNow < until
			&& (PlayerPrefs.GetInt("Cost.bullets.3", 0) == 0 || PlayerPrefsExt.GetInt("Offers.enabled", -1) == -1
			|| PlayerPrefsExt.GetString("System.date", "unset") == "unset"); ) Engine.Step();
		Engine.Run(2);

		// After the failed requests, offers are off (0), the shell costs fall back to 2 and 3, and
		// the date is written as an empty string.
		Assert.Equal(0, PlayerPrefsExt.GetInt("Offers.enabled", -1));
		Assert.Equal(2, PlayerPrefs.GetInt("Cost.bullets.2", 0));
		Assert.Equal(3, PlayerPrefs.GetInt("Cost.bullets.3", 0));
		Assert.Equal(string.Empty, PlayerPrefsExt.GetString("System.date", "unset"));
		Assert.Empty(Engine.exceptions);
	}

	[Fact]
	public void TheMenuLinksOpenThePagesTheMailAndTheRateQuestion()
	{
		Assert.True(host.Boot().done);

		Click("/Menu/More/Facebook");
		Assert.Equal("http://facebook.com/ExampleGamePage", Application.lastOpenedURL);
		// Opening the page also shows the CloseWeb button.
		Assert.True(GameObject.Find("/Menu/More/CloseWeb").activeSelf);
		Click("/Menu/More/Mail");
		// The mail link is mailto: followed by the support address from the language file and "?",
		// with the escaped support header in the query.
		Assert.StartsWith("mailto:" + LanguageFile("Support.email") + "?", Application.lastOpenedURL);
		Assert.Contains(Uri.EscapeDataString(Localization.instance.Get("Support.header")), Application.lastOpenedURL);

		Click("/Menu/Rate/Button");
		Assert.True(EtceteraAndroid.alertShowing);
		// Choosing "later" stores askForReview.value 2 and marks askForReview.asked3, after which
		// another click shows no alert.
		EtceteraAndroid.CancelAlert();                       // later
		Assert.Equal(2, PlayerPrefsExt.GetInt("askForReview.value", 0));
		Assert.Equal(1, PlayerPrefsExt.GetInt("askForReview.asked3", 0));
		Click("/Menu/Rate/Button");                          // asked on this level already
		Assert.False(EtceteraAndroid.alertShowing);

		// Clearing asked3 lets the question be shown again.
		PlayerPrefsExt.SetInt("askForReview.asked3", 0);     // another day's question
		Click("/Menu/Rate/Button");
		// Choosing "rate now" stores 1 and opens the language file's review link with ## replaced
		// by the app id.
		EtceteraAndroid.ClickAlertButton(true);              // rate now
		Assert.Equal(1, PlayerPrefsExt.GetInt("askForReview.value", 0));
		Assert.Equal(LanguageFile("askForReview.link").Replace("##", Keys.appId), Application.lastOpenedURL);
		Assert.Empty(Engine.exceptions);
	}

	// what the game's English language file holds for a key (null: nothing)
	static string LanguageFile(string key)
	{
		// Reads the English file copied next to the test binaries and finds the line "key =
		// value". For key "A" and line "A = b", it skips the key plus the three separator
		// characters and returns "b".
		foreach (string line in File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "Resources", "Localization", "English.txt")))
			if (line.StartsWith(key + " = ")) return line.Substring(key.Length + 3);
		// Returns null when no line starts with the key.
		return null;
	}
}
