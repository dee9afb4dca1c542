using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Threading;
using HcAds;
using HcInfo;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The game reaches the info/ads host through a proxy port chosen for the whole run; only InfoAdsTests start the server there.</summary>
public abstract class HcTest : GameTest, IDisposable
{
	internal static int Port;
	/// <summary>
	/// Captured on construction so that Dispose can restore the launch counter that some tests
	/// overwrite.
	/// </summary>
	readonly int launches = DataManager.SaveData.HowManyTimeOpenApp;

	[ModuleInitializer]
	internal static void UseLocalProxy()
	{
		// Port 0 lets the OS choose a free port. The listener stops at once so the local server
		// can bind that port later.
		var l = new TcpListener(IPAddress.Loopback, 0);
		l.Start(); Port = ((IPEndPoint)l.LocalEndpoint).Port; l.Stop();
		// Set in the module initializer so the game's HTTP requests go through this port before
		// any test runs.
		Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + Port);
	}

	protected HcTest()
	{
		HcAds.manager.OnAdsStatus += Status;
		// Each test starts without a kept info answer. A test that needs one writes it after this
		// constructor.
		PlayerPrefs.SetString(HCINFO_SETTING.PP_DATA, "");
		PlayerPrefs.SetInt(HCADS_SETTING.PP_INTER_COUNT, 0);
	}

	public void Dispose()
	{
		HcAds.manager.OnAdsStatus -= Status;
		DataManager.SaveData.HowManyTimeOpenApp = launches;
		PlayerPrefs.SetString(HCINFO_SETTING.PP_DATA, "");
	}

	void Status(int id, adsType t, adsStatus s) => UnityEngine.Debug.Log($"status {id} {t} {s}");

	protected string ShareText => Find<hcAdsLoadSample>().shareTxt.text;

	/// <summary>
	/// Drops everything up to the first "] " so the assertions compare only the message.
	/// </summary>
	protected IEnumerable<string> Lines(string part) => Log.Where(l => l.Contains(part)).Select(l => l.Substring(l.IndexOf("] ") + 2));
}

public sealed class HcServerFixture : IDisposable
{
	readonly Process server;

	public HcServerFixture()
	{
		var dir = AppContext.BaseDirectory;
		// The server build is taken from the same configuration folder as the tests. That folder
		// is the parent of their target-framework folder.
		var dll = Path.Combine(dir, "../../../../stubs/HcServer/bin", new DirectoryInfo(dir).Parent.Name, "net10.0/HcServer.dll");
		server = Process.Start(new ProcessStartInfo("dotnet", $"\"{dll}\" --urls http://127.0.0.1:{HcTest.Port}") { RedirectStandardOutput = true, RedirectStandardError = true });
		server.BeginOutputReadLine(); server.BeginErrorReadLine();
		// Polls every 100 ms. After 300 failed tries the SocketException is no longer caught, so
		// the fixture fails.
		for (var i = 0; ; i++)
			try { using (new TcpClient("127.0.0.1", HcTest.Port)) return; }
			catch (SocketException) when (i < 300) { Thread.Sleep(100); }
	}

	/// <summary>
	/// Kills the whole process tree so the port is free for the next run.
	/// </summary>
	public void Dispose() { server.Kill(true); server.WaitForExit(); }
}

public class InfoAdsTests : HcTest, IClassFixture<HcServerFixture>
{
	const string Penguin = "OpenURL https://play.example/store/apps/details?id=com.example.penguin";
	/// <summary>
	/// These are the IDs of the other listed apps, in ascending order.
	/// </summary>
	static readonly string[] Others = { "2", "3", "5", "9" };

	[Fact]
	public void SampleShowsServerShareTextAndKeepsIt()
	{
		Start("HcAds");
		Do("wait 1");
		Assert.StartsWith("Cat game: a new high score! (from the info server)\nhttps://apps.example/ios/cat-game\n", ShareText);
		Assert.Equal(2, JsonUtility.FromJson<GetData>(PlayerPrefs.GetString(HCINFO_SETTING.PP_DATA)).InfoVer);
	}

	[Fact]
	public void InterstitialAnimatesThenOpensOrCloses()
	{
		Start("HcAds");
		Do("wait 1", "click InterBtn");
		var seen = new List<string>();
		// Steps 120 frames one at a time and keeps each change of sprite name, so the open
		// button's animation frames can be checked in order.
		for (int i = 0; i < 120; i++)
		{
			Engine.Step();
			var s = Find<interstitialView>()?.transform.Find("InterOpenBtn").GetComponent<Image>().sprite?.name;
			if (s != null && s != seen.LastOrDefault()) seen.Add(s);
		}
		Assert.Equal(new[] { "inter_2_en_0", "inter_2_en_1", "inter_2_en_2", "inter_2_en_0" }, seen.Take(4));
		Do("click InterOpenBtn", "wait 0.1", "click InterBtn", "wait 0.5", "click InterCloseBtn", "wait 0.1");
		Assert.Null(Find<interstitialView>());
		Assert.Equal(new[] { "2 / True", "3 / False" }, Lines(" / "));
		Assert.Equal(new[] { Penguin }, Lines("OpenURL"));
		Assert.Equal(new[] { "status -1 interstitial open", "status 2 interstitial open", "status -1 interstitial open", "status 3 interstitial error" }, Lines("status"));
	}

	[Fact]
	public void WallListsOtherAppsAndOpensOne()
	{
		Start("HcAds");
		Do("wait 1", "click WallBtn", "wait 0.5");
		var titles = UnityEngine.Object.FindObjectsOfType<Text>().Where(t => t.name == "Title").Select(t => t.text);
		Assert.Equal(new[] { "Ghost Run", "Mole Tap", "Penguin Slide", "Rocket Noodle" }, titles.OrderBy(t => t));
		Do("click GetBtn", "click WallCloseBtn", "wait 0.1");
		Assert.Equal(new[] { "2 / True", "-1 / False" }, Lines(" / "));
		Assert.Equal(new[] { Penguin }, Lines("OpenURL"));
		Assert.Null(Find<wallView>());
	}

	[Fact]
	public void NativeButtonLogsIconsOfOtherApps()
	{
		Start("HcAds");
		Do("wait 1", "click NativeBtn", "wait 0.5");
		Assert.Equal(new[] { "icon_2_en", "icon_3_en", "icon_5_en", "icon_9_en" }, Lines("icon_"));
	}

	[Fact]
	public void InterstitialTurnSkipsThisAppAndAppWithoutUrl()
	{
		Start("HcAds");
		Do("wait 1");
		for (int i = 0; i < 5; i++) Do("click InterBtn", "wait 0.2", "click InterCloseBtn", "wait 0.1");
		// Five turns go through 2, 3, 5 and 9, then wrap back to 2.
		Assert.Equal(Others.Append("2").Select(a => a + " / False"), Lines(" / "));
		Assert.Equal(3, PlayerPrefs.GetInt(HCADS_SETTING.PP_INTER_COUNT));
	}

	[Fact]
	public void InterstitialPassesOverAppsWithoutMetaAndReportsWhenNoneIsLeft()
	{
		Start("HcAds");
		Do("wait 1", "click InterBtn", "wait 0.2", "click InterCloseBtn", "wait 0.1");
		var metas = HcAds.manager.Instance.metas;
		// With app 3's meta gone, the next turn passes over 3 and lands on 5.
		metas.contents = metas.contents.Where(m => m.appID != 3).ToArray();
		Do("click InterBtn", "wait 0.2", "click InterCloseBtn", "wait 0.1");
		// Only this app's own meta is left, so no app is eligible. The next show must report an
		// error without throwing.
		metas.contents = metas.contents.Where(m => m.appID == HCINFO_SETTING.MY_APP_ID).ToArray();
		Do("click InterBtn", "wait 0.2");
		Assert.Equal(new[] { "2 / False", "5 / False" }, Lines(" / "));
		Assert.Equal("status -1 interstitial error", Lines("status").Last());
		Assert.Equal(0, Count("EXCEPTION"));
	}

	[Fact]
	public void MainFooterShowsIconsThatOpenTheirApp()
	{
		DataManager.SaveData.HowManyTimeOpenApp = 1;
		Start();
		Do("wait 1");
		var icons = UnityEngine.Object.FindObjectsOfType<ValsaraAdsIcon>();
		Assert.Equal(Others.Select(a => "icon_" + a + "_en"), icons.Select(i => i.GetComponent<Image>().sprite.name).OrderBy(n => n));
		Assert.All(icons, i => Assert.Equal("Footer", i.transform.parent.name));
		Do("click ValsaraAdsIcon(Clone)");
		Assert.Equal(1, Count("Analytics hc_ad_Icon appName="));
		Assert.Equal(1, Count("OpenURL https://play.example/store/apps/details?id=com.example."));
	}

	[Fact]
	public void EveryThirdLaunchInterstitialFreezesCatUntilClosed()
	{
		DataManager.SaveData.HowManyTimeOpenApp = 3;
		Start();
		Do("wait 1");
		var cat = Find<Player>().transform;
		var y = cat.position.y;
		Assert.NotNull(Find<interstitialView>());
		Do("tilt 0.5", "wait 1");
		Assert.Equal(y, cat.position.y);
		Do("click InterCloseBtn", "wait 0.3");
		// After closing, the tilt moves the cat again, so its height is expected to rise by 0.1 to
		// 3.
		Assert.InRange(cat.position.y, y + 0.1f, y + 3f);
		Assert.Equal(1, Count("Analytics hc_ad_inter appName=Penguin Slide, success=False"));
	}
}

public class InfoAdsOfflineTests : HcTest
{
	[Fact]
	public void WithoutServerDefaultsShowAndAdsReportError()
	{
		Start("HcAds");
		Do("wait 1", "click InterBtn", "click WallBtn", "click NativeBtn", "wait 1");
		Assert.StartsWith("Cat game: how high can the cat go?\n", ShareText);
		Assert.Equal(1, Count("status -1 interstitial error"));
		Assert.Equal(2, Count("status -1 wall error"));
		Assert.Null(Find<interstitialView>());
		Assert.Null(Find<wallView>());
	}

	[Theory]
	[InlineData("English")]
	[InlineData("")]
	public void KeptAnswerIsUsedWhenServerIsDown(string lang)
	{
		PlayerPrefs.SetString(HCINFO_SETTING.PP_DATA, "{\"InfoVer\":2,\"ShareTxt\":\"kept\",\"DefaultLang\":\"" + lang + "\",\"LangDatas\":[\"" + lang + "\"]}");
		Start("HcAds");
		Do("wait 1");
		Assert.StartsWith("kept\n", ShareText);
	}
}
