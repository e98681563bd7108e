/*
 * Checks AdsSettings turning param values into ad unit ids, the ad providers loading, showing and
 * closing units while AdEventsListener reports readiness, and a hidden window opened by taps on
 * the main menu. Each test drives the game through EngineTest's Run and Play and reads the lines
 * gathered in printed, where ad actions carry an "[ad] " prefix. Static settings that a test
 * changes are put back within that test, because they outlive it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using OBTAVEL;
using OBTAVEL.ADS;
using OBTAVEL.ADS.Core;
using OBTAVEL.Audio;
using OBTAVEL.SceneManagement;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The ads settings, the ad providers and the hidden information window (issue 8).
/// </summary>
public class AdsTests : EngineTest
{
	const string DemoBanner = "ca-app-pub-3940256099942544/6300978111";
	const string DemoInterstitial = "ca-app-pub-3940256099942544/1033173712";
	const string DemoInterstitialVideo = "ca-app-pub-3940256099942544/8691691433";

	[Fact]
	public void AdsSettingsResolveKeywordsByTheParamsAdTypeAndDropWhatResolvesToNothing()
	{
		OBTAVELSettings settings = OBTAVELSettings.settings;
		OBTAVELSettings.AdsParam[] defaults = settings.ads_provider_settings;
		// The test params are appended to the defaults so HIGHGAD and MIDGAD keep their own
		// entries. The defaults are put back right after Init, yet GetSettings still returns the
		// test values, so Init keeps what it read.
		settings.ads_provider_settings = defaults.Concat(new[]
		{
			new OBTAVELSettings.AdsParam("T_REWARDED_ID", "DEMO"),
			new OBTAVELSettings.AdsParam("T_NATIVE_ID", "DEMO_VIDEO"),
			new OBTAVELSettings.AdsParam("T_BANNER_ID", "HOME"),
			new OBTAVELSettings.AdsParam("T_INTERSTITIAL_BANNER_ID", "DEMO_VIDEO"),
			new OBTAVELSettings.AdsParam("T_OWN_BANNER_ID", "demo"),
			new OBTAVELSettings.AdsParam("T_BANNER_VIDEO_ID", "DEMO_VIDEO"),
			new OBTAVELSettings.AdsParam("T_REWARDED_HOME_ID", "HOME"),
			new OBTAVELSettings.AdsParam("T_OTHER_ID", "DEMO"),
			new OBTAVELSettings.AdsParam("T_EMPTY_ID", "")
		}).ToArray();
		AdsSettings.Init();
		settings.ads_provider_settings = defaults;

		Dictionary<string, string> result = AdsSettings.GetSettings(new[] { "HIGHGAD_BANNER_ID", "MIDGAD_INTERSTITIAL_ID",
			"T_REWARDED_ID", "T_NATIVE_ID", "T_BANNER_ID", "T_INTERSTITIAL_BANNER_ID", "T_OWN_BANNER_ID",
			"T_BANNER_VIDEO_ID", "T_REWARDED_HOME_ID", "T_OTHER_ID", "T_EMPTY_ID", "T_MISSING_ID" });

		// Read from the result: T_INTERSTITIAL_BANNER_ID names two ad types and gets the
		// interstitial video unit, and "demo" in lower case is taken as written.
		// T_BANNER_VIDEO_ID, T_REWARDED_HOME_ID and T_OTHER_ID resolve to nothing for their ad
		// type, and T_EMPTY_ID has an empty value, so all four are absent, as is T_MISSING_ID.
		Assert.Equal(new Dictionary<string, string>
		{
			{ "HIGHGAD_BANNER_ID", DemoBanner },
			{ "MIDGAD_INTERSTITIAL_ID", DemoInterstitialVideo },
			{ "T_REWARDED_ID", "ca-app-pub-3940256099942544/5224354917" },
			{ "T_NATIVE_ID", "ca-app-pub-3940256099942544/1044960115" },
			{ "T_BANNER_ID", "YOUR_HOME_BANNER_AD_UNIT_ID" },
			{ "T_INTERSTITIAL_BANNER_ID", DemoInterstitialVideo },
			{ "T_OWN_BANNER_ID", "demo" }
		}, result);
		Assert.Contains("AdsSettings: no settings found for param T_MISSING_ID", printed);

		// A setting read from its string lands in the variable; one that does not parse leaves it.
		float rate = 1f;
		bool enabled = false;
		int count = 3;
		rate.ReadFromString("2");
		enabled.ReadFromString("True");
		count.ReadFromString("x");
		Assert.Equal((2f, true, 3), (rate, enabled, count));
	}

	[Fact]
	public void ProvidersLoadTheirUnitsInTheSettingsOrderAndReportReadiness()
	{
		Dictionary<AdNetwork, bool> interstitials = AdEventsListener.GetAdReady(AdType.interstitial);
		Run(0.1f);
		Assert.Equal(OBTAVELSettings.settings.providers_order, interstitials.Keys);
		Assert.All(AdEventsListener.GetAdReady(AdType.interstitial).Values, Assert.True);

		var heard = new List<string>();
		Action<AdNetwork, AdType, bool> listener = (net, type, ready) => heard.Add(net + " " + type + " " + ready);
		AdEventsListener.OnAdEvent += listener;
		ManagerGoogle.ShowSmallBanner(true, AdPosition.LeftBottom);
		// The first call shows DemoInterstitial and the second DemoInterstitialVideo, with a False
		// event from HIGHGAD and then from MIDGAD. The third call, with its second argument false,
		// shows nothing more.
		Assert.True(ManagerGoogle.ShowInterstitial(false, true));
		Assert.True(ManagerGoogle.ShowInterstitial(false, true));
		Assert.False(ManagerGoogle.ShowInterstitial(false, false));
		// After 1.1 s both interstitials close and each is loaded again, which raises its True
		// event.
		Run(1.1f);
		ManagerGoogle.HideSmallBanner(true);
		AdEventsListener.OnAdEvent -= listener;

		// SkipWhile drops the load lines printed at startup, before the banner. The banner's
		// events come third and last in heard, although its show line is printed first.
		Assert.Equal(new[]
		{
			"[ad] show banner YOUR_HOME_BANNER_AD_UNIT_ID (LeftBottom, Standard_banner_320x50)",
			"[ad] show interstitial " + DemoInterstitial,
			"[ad] show interstitial " + DemoInterstitialVideo,
			"[ad] close interstitial " + DemoInterstitial,
			"[ad] load interstitial " + DemoInterstitial,
			"[ad] close interstitial " + DemoInterstitialVideo,
			"[ad] load interstitial " + DemoInterstitialVideo,
			"[ad] hide banner YOUR_HOME_BANNER_AD_UNIT_ID"
		}, printed.Where(line => line.StartsWith("[ad] ")).SkipWhile(line => line.StartsWith("[ad] load ")));
		Assert.Equal(new[] { "HIGHGAD interstitial False", "MIDGAD interstitial False", "HOMEADS banner True",
			"HIGHGAD interstitial True", "MIDGAD interstitial True", "HOMEADS banner False" }, heard);
	}

	[Fact]
	public void EightTapsWithinEightSecondsOpenTheWindowWithTheGameInfo()
	{
		OpenMainMenu();
		// Seven taps, then eight seconds, then seven more: the first seven fall out of the
		// eight-second span, so the count stays at seven and the menu remains.
		Tap(7);
		Run(8f);
		Tap(7);
		Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);

		Tap(1);
		Assert.Equal("HiddenInfo", SceneManager.GetActiveScene().name);
		string info = "Game v: <b>" + Application.version + "</b>\n" + ConstSettings.GetApplicationAlias() + "\nUnity v: <b>" + Application.unityVersion + "</b>";
		Assert.Contains(UnityEngine.Object.FindObjectsOfType<Text>(), text => text.text.StartsWith(info));
	}

	[Fact]
	public void WindowMutesMusicUnlocksProgressRatesTheAppAndEscapeGoesToTheFirstScene()
	{
		OpenWindow();
		Play("click On/Off Music", "click Unlock progress", "click Rate app");
		// The unlock flag is static, so it is read and reset to false before the asserts, which
		// could fail and leave it set for later tests.
		bool unlocked = OBTAVELSettings.isUnlockedProgress;
		OBTAVELSettings.isUnlockedProgress = false;

		Assert.True(AudioController.GetGroup(StreamGroup.MUSIC).IsMuted());
		Assert.True(unlocked);
		Assert.Contains("[url] " + ConstSettings.GetApplicationMarketURL(), printed);
		Play("key Escape", "wait 2");
		Assert.Equal(SceneLoaderBase.first_scene, SceneManager.GetActiveScene().name);
	}

	[Fact]
	public void WindowHidesWhileAFullscreenAdShowsAndWorksTheBannerTheTogglesName()
	{
		OpenWindow();
		GameObject window = GameObject.Find("HiddenWindow/HiddenInfo");
		foreach (string ad in new[] { "Show Interstitial", "Show Rewarded" })
		{
			// Each fullscreen ad deactivates the window while it shows, and the window comes back
			// once the ad closes after 1.1 s.
			Play("click " + ad);
			Assert.False(window.activeSelf);
			Play("wait 1.1");
			Assert.True(window.activeSelf);
		}

		// To left and Show Ad give a standard banner at LeftBottom. Banner/Native switches the
		// type to the native one, and after To right the next Show Ad places it at RightBottom.
		Play("click To left", "click Show Ad", "click Hide Ad", "click Banner/Native", "click To right", "click Show Ad", "wait 0.1");
		// The eighth status line, for HIGHGAD, carries one colour tag while its banner shows and a
		// different one once the banner is hidden.
		Assert.StartsWith("<color=#008000ff>HIGHGAD</color>(AdService);", Status().Split('\n')[7]);
		// To center on a shown banner shows it again at Center, with no hide line in between.
		Play("click To center", "click Hide Ad");
		Assert.StartsWith("<color=#ff0000ff>HIGHGAD</color>(AdService);", Status().Split('\n')[7]);
		Play("click Close", "wait 2");

		Assert.Equal(new[]
		{
			"[ad] show banner " + DemoBanner + " (LeftBottom, Standard_banner_320x50)",
			"[ad] hide banner " + DemoBanner,
			"[ad] show banner " + DemoBanner + " (RightBottom, Native_banner_minimal_320x80)",
			"[ad] show banner " + DemoBanner + " (Center, Native_banner_minimal_320x80)",
			"[ad] hide banner " + DemoBanner
		}, printed.Where(line => line.Contains(" banner ")));
		Assert.Equal(SceneLoaderBase.first_scene, SceneManager.GetActiveScene().name);
	}

	static void Tap(int times)
	{
		Play(Enumerable.Repeat("tap HiddenInfo", times).ToArray());
	}

	/// <summary>
	/// The menu, once the fade of a window opened before is over: the fade takes the taps while it shows.
	/// </summary>
	static void OpenMainMenu()
	{
		Open(OBTAVEL.Scenes.MainMenu);
		Run(0.5f);
	}

	static void OpenWindow()
	{
		OpenMainMenu();
		Tap(8);
		Run(0.5f);
	}

	/// <summary>
	/// The window's ad status lines.
	/// </summary>
	static string Status()
	{
		return UnityEngine.Object.FindObjectsOfType<Text>().First(text => text.text.StartsWith("--- ")).text;
	}
}
