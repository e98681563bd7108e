/*
 * Runs the bundle and localization code against a folder of bundles read through a file address,
 * and follows their static state across simulated restarts. Restart resets the bundle classes and
 * the settings they change, and Localize then builds the language storage. Switch runs a scene
 * switch, and most tests call these in that order before advancing with Run. The constructor
 * clears the cache and points streamingAssetsPath at the server; Dispose ends each test with
 * bundles off and an English system language.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using OBTAVEL;
using OBTAVEL.AssetBundles;
using OBTAVEL.Audio;
using OBTAVEL.Localization;
using OBTAVEL.SceneManagement;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Language = OBTAVEL.Languages.Language;
using Object = UnityEngine.Object;

/// <summary>
/// Asset bundles and languages, from the bundle server's replacement: a temp folder of bundles made by
/// stubs/Bundles/BundleServer, read through its file:// address.
/// </summary>
public class BundleTests : EngineTest, IDisposable
{
	/// <summary>
	/// Static, so the folder is made once and shared by the tests; the /v1/Android/ paths used
	/// below show its layout.
	/// </summary>
	static readonly string server = Stubs.BundleServer.Make(Directory.CreateTempSubdirectory("bundles").FullName, "v1", "Android", "Russian", "English");

	public BundleTests()
	{
		Caching.ClearCache();
		Application.streamingAssetsPath = server;
	}

	/// <summary>
	/// The game starts anew with bundles on or off: the bundle classes' static state and the settings they change are
	/// reset, as a new session has them.
	/// </summary>
	static void Restart(bool bundles)
	{
		// RunClassConstructor runs the static constructor at most once, so on later restarts only
		// Localize replaces the storage.
		RuntimeHelpers.RunClassConstructor(typeof(LocalizationManager).TypeHandle);
		OBTAVELSettings.settings.asset_bundle_storage_enabled = bundles;
		// Back to Russian alone, so the startup test can see English added by the manifest.
		OBTAVELSettings.settings.available_languages = new[] { Language.Russian };
		OBTAVELSettings.settings.global_assets_version = 1;
		Resources.UnloadUnusedAssets();
		MainManifest.Unload();
		// AwakeStatic's static flag is cleared so that a new AwakeStatic, as in the startup test,
		// runs again.
		typeof(AwakeStatic).GetField("called", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
		BundlesManager.Init();
	}

	/// <summary> The game asks LocalizationManager for the first time: its storage is made as its static constructor does. </summary>
	static void Localize()
	{
		LocalizationStorage storage = OBTAVELSettings.settings.asset_bundle_storage_enabled ? new LocalizationBundles() : new LocalizationStorage();
		typeof(LocalizationManager).GetProperty("storage").SetValue(null, storage);
		storage.InitLanguage();
	}

	/// <summary> A scene switch: the loads queued for it run (clips of loaded bundles are taken in then). </summary>
	static void Switch()
	{
		SceneLoaderBase.SwitchToScene("Test", TransitionMethod.Direct);
		Run(0.3f);
	}

	public void Dispose()
	{
		Switch();
		Application.systemLanguage = SystemLanguage.English;
		Restart(false);
		Localize();
	}

	[Fact]
	public void StartupLoadsManifestThenLanguageBundlesWhoseClipsPlay()
	{
		Restart(true);
		new GameObject("Start").AddComponent<AwakeStatic>();
		Run(0.2f);
		Assert.Equal(MainManifest.State.Loaded, MainManifest.GetState());

		Localize();
		Run(0.2f);
		Switch();

		// English is available only once the manifest has loaded, and it is the language chosen.
		Assert.Equal(new[] { Language.Russian, Language.English }, OBTAVELSettings.settings.available_languages);
		Assert.Equal(Language.English, LocalizationManager.GetLanguage());
		Assert.True(LocalizationManager.storage.IsLanguageReady());
		AudioControllerBase.Play("d-1").Start();
		AudioControllerBase.Play("Click").Start();
		Assert.Contains(printed, line => line.StartsWith("[audio] play d-1 "));
		Assert.Contains(printed, line => line.StartsWith("[audio] play Click "));
	}

	[Fact]
	public void UnavailableLanguageFallsBackToTheMainOneThenToTheLoadedOne()
	{
		Application.systemLanguage = SystemLanguage.German;
		Restart(true);
		Localize();
		Run(0.2f);
		Switch();
		// German is not available, so the main language, Russian, is used; asking for German later
		// keeps Russian ready.
		Assert.Equal(Language.Russian, LocalizationManager.GetLanguage());
		Assert.True(LocalizationManager.storage.IsLanguageReady());

		LocalizationManager.storage.InitLanguage(Language.German);
		Assert.Equal(Language.Russian, LocalizationManager.GetLanguage());
		Assert.True(LocalizationManager.storage.IsLanguageReady());
	}

	[Fact]
	public void WithBundlesOffALanguageTheGameLacksLeavesTheLoadedOneAndItsVoices()
	{
		Restart(false);
		Localize();
		// With bundles off, English is not available: Russian stays and its voice r-7 plays.
		LocalizationManager.storage.InitLanguage(Language.English);
		Assert.Equal(Language.Russian, LocalizationManager.GetLanguage());
		AudioControllerBase.PlayVoice("r-7");
		Assert.Contains(printed, line => line.StartsWith("[audio] play r-7 "));
	}

	[Fact]
	public void ServerAwayLeavesTheManifestNotFoundAndTheGameGoesOn()
	{
		Application.streamingAssetsPath = server + "/away";
		Restart(true);
		Localize();
		Run(0.2f);
		Assert.Equal(MainManifest.State.NotFound, MainManifest.GetState());

		Run(10f);
		Switch();
		Assert.False(SceneLoaderBase.IsLoadingLevel());
		Assert.True(LocalizationManager.storage.IsLanguageReady());
	}

	[Fact]
	public void SameVersionComesFromTheCacheANewGlobalVersionDownloadsAndClearsTheOlder()
	{
		Restart(true);
		// Each version is loaded twice with Unload in between, giving two downloads in all, so
		// each second load came from the cache. Afterwards the cache for Android holds a single
		// version.
		for (uint version = 1; version <= 2; version++)
		{
			OBTAVELSettings.settings.global_assets_version = version;
			for (int i = 0; i < 2; i++)
			{
				MainManifest.Unload();
				MainManifest.GetManifest(manifest => Assert.NotNull(manifest));
				Run(0.2f);
			}
		}

		Assert.Equal(2, printed.Count(line => line == "[analytics] ResourcesLoad: Download Started: AssetBundle"));
		var versions = new List<Hash128>();
		Caching.GetCachedVersions("Android", versions);
		Assert.Equal(new[] { new Hash128(0, 0, 0, 2) }, versions);

		// Version 1 in its second cache slot is another manifest than version 2 in its first.
		PlayerPrefs.SetInt("MainManifestCacheVersion", 1);
		OBTAVELSettings.settings.global_assets_version = 1;
		MainManifest.Unload();
		MainManifest.GetManifest(manifest => Assert.NotNull(manifest));
		Run(0.2f);
		PlayerPrefs.SetInt("MainManifestCacheVersion", 0);
		OBTAVELSettings.settings.global_assets_version = 2;
		MainManifest.Unload();
		MainManifest.GetManifest(manifest => Assert.NotNull(manifest));
		Run(0.2f);
		Assert.Equal(4, printed.Count(line => line == "[analytics] ResourcesLoad: Download Started: AssetBundle"));
	}

	[Fact]
	public void AFailedLanguageSwitchKeepsTheLoadedOneAndAFreedLanguageLoadsAgain()
	{
		// A folder of its own, so deleting English.locale leaves the shared server whole.
		Application.streamingAssetsPath = Stubs.BundleServer.Make(Directory.CreateTempSubdirectory("bundles").FullName, "v1", "Android", "Russian", "English");
		File.Delete(new Uri(Application.streamingAssetsPath).LocalPath + "/v1/Android/English.locale");
		Application.systemLanguage = SystemLanguage.Russian;
		Restart(true);
		Localize();
		Run(0.2f);
		Switch();

		// Its file is missing: the load and its three retries fail.
		LocalizationManager.storage.InitLanguage(Language.English);
		Run(20f);
		Assert.Equal(Language.Russian, LocalizationManager.GetLanguage());
		Assert.True(LocalizationManager.storage.IsLanguageReady());

		((LocalizationBundles)LocalizationManager.storage).LanguageBundleFreeMemory();
		LocalizationManager.storage.InitLanguage(Language.Russian);
		Switch();
		Assert.True(LocalizationManager.storage.IsLanguageReady());
	}

	[Fact]
	public void ABundleInASubfolderIsNotLoadedAgainWhileInMemory()
	{
		string dir = new Uri(server).LocalPath + "/v1/Android/";
		Directory.CreateDirectory(dir + "sub");
		File.Copy(dir + "nonlanguage.locale", dir + "sub/nonlanguage.locale", true);
		Restart(true);
		var loads = new List<AssetBundle>();
		var bundle = new ManagedBundle(new PathInfo("", "sub/nonlanguage.locale")).OnEachLoad(loads.Add);
		bundle.LoadAsync();
		Run(0.2f);
		// The second LoadAsync finds the bundle in memory, so OnEachLoad fires only once.
		bundle.LoadAsync();
		Run(0.2f);
		Assert.Single(loads);
	}

	[Fact]
	public void FailingLoadIsTriedAgainAllowedAttemptsTimesThenEndsWithNull()
	{
		Application.streamingAssetsPath = server + "/away";
		Restart(true);
		var results = new List<AssetBundle>();
		// AllowRestartAfterError(2) gives three attempts, each logging an error for
		// nonlanguage.locale, after which OnNextLoad gets null once; 8 s of Run lets all three
		// end.
		BundlesManager.GetBundle(BundlesManager.nonLocalizedBundle).AllowRestartAfterError(2).OnNextLoad(results.Add).LoadAsync();
		Run(8f);

		Assert.Equal(3, printed.Count(line => line.StartsWith("Error: LoadAssetBundle") && line.EndsWith("nonlanguage.locale")));
		Assert.Equal(new AssetBundle[] { null }, results);
	}

	[Fact]
	public void LangButtonAbortsTheRunningLoadShowsProgressAndImageFromBundleReloads()
	{
		Restart(true);
		Localize();
		GameObject menu = Menu();
		var lang = Add<LangButton>(menu.transform, "LangButton");
		var progress = lang.gameObject.AddComponent<LanguageBundleProgress>();
		Image flag = progress.progress = Add<Image>(lang.transform, "Flag");
		Text percent = progress.percent = Add<Text>(lang.transform, "Percent");
		lang.language = Language.Russian;
		// Only the third entry is a sprite, and the flag shows it while the load runs.
		lang.lang_sprites = new Sprite[] { null, null, Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero) };
		Image picture = Add<Image>(menu.transform, "Title");
		picture.gameObject.AddComponent<ImageFromBundle>().sprite_name = "Title";
		menu.SetActive(true);
		// Advances one frame of 1/30 s at a time until the manifest is in, so the click comes
		// right after.
		while (MainManifest.GetState() != MainManifest.State.Loaded)
			Run(1f / 30f);

		Play("click LangButton");
		// While the click's load runs, the button is grey and the flag shows. 0.3 s later the
		// button is white again, the flag is hidden and the percent is a single space.
		Assert.Equal(Color.grey, lang.GetButtonImage().color);
		Assert.True(flag.enabled);
		Assert.Same(lang.lang_sprites[2], flag.sprite);
		Run(0.3f);
		Assert.Equal(Color.white, lang.GetButtonImage().color);
		Assert.False(flag.enabled);
		Assert.Equal(" ", percent.text);

		var versions = new List<Hash128>();
		// English.locale has no cached version, so no load of it finished.
		Caching.GetCachedVersions("English.locale", versions);
		Assert.Empty(versions);
		Switch();
		Sprite title;
		// The Title sprite from the localized bundle is the same one ImageFromBundle put on the
		// picture after the switch.
		Assert.True(BundlesManager.GetBundle(BundlesManager.localizedBundle).TryLoadAsset("Title", out title));
		Assert.Same(title, picture.sprite);
		Object.Destroy(menu);
	}

	[Fact]
	public void UpdateButtonReloadsManifestBundlesAndSceneOnceWhileProgressShowsThePercent()
	{
		Restart(true);
		Localize();
		Run(0.2f);
		Switch();
		GameObject menu = Menu();
		var progress = Add<BundleLoadingProgress>(menu.transform, "Progress");
		progress.percent = Add<Text>(menu.transform, "Percent");
		progress.bundle = BundlesManager.nonLocalizedBundle;
		Add<UpdateAssetBundlesButton>(menu.transform, "Update");
		menu.SetActive(true);
		printed.Clear();

		var shown = new List<string>();
		// Two clicks, each followed by 15 frames of 1/30 s, yet only one download and one load of
		// the Test scene are printed.
		for (int click = 0; click < 2; click++)
		{
			Play("click Update");
			for (int i = 0; i < 15; i++)
			{
				Run(1f / 30f);
				shown.Add(progress.percent.text);
			}
		}

		Assert.Single(printed, "[analytics] ResourcesLoad: Download Started: AssetBundle");
		Assert.Single(printed, "[scene] loaded Test");
		Assert.Contains("0%", shown);
		Assert.Equal(" ", shown.Last());
		Object.Destroy(menu);
	}

	/// <summary> An inactive root, kept across scenes, for the UI. </summary>
	static GameObject Menu()
	{
		var menu = new GameObject("Menu");
		// Kept inactive until the test sets the components' fields, then activated so their Awake
		// and OnEnable see them.
		menu.SetActive(false);
		Object.DontDestroyOnLoad(menu);
		return menu;
	}

	/// <summary> A child object with an image and the component. </summary>
	static T Add<T>(Transform parent, string name) where T : Component
	{
		var go = new GameObject(name);
		go.transform.SetParent(parent);
		// Text and Image are both Graphics, of which Unity allows one per object, so a Text gets
		// no Image.
		if (typeof(T) != typeof(Text))
			go.AddComponent<Image>();
		return go.GetComponent<T>() ?? go.AddComponent<T>();
	}
}
