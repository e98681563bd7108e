/*
 * Drives the game's scenes end to end: each test opens a scene, feeds typed commands through Play,
 * and checks the active scene, character animations, pause and menu state, or the loading screen.
 * Most checks read the engine's printed log, and Plays turns it into the ordered list of clip
 * names that were played, so voice order and timing are asserted from that log. Scene changes are
 * detected by waiting in steps and asking for the active scene's name between them.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using OBTAVEL;
using OBTAVEL.Audio;
using OBTAVEL.SceneManagement;
using Spine.Unity;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The player's scenes and the loop through them, driven by typed commands.
/// </summary>
public class SceneTests : EngineTest
{
	static string Scene()
	{
		return SceneManager.GetActiveScene().name;
	}

	static T Get<T>(string name)
	{
		return GameObject.Find(name).GetComponent<T>();
	}

	List<string> Plays()
	{
		// Token 2 of a line such as "[audio] play r-1 (...)" is the clip name, here r-1.
		return printed.Where(l => l.StartsWith("[audio] play ")).Select(l => l.Split(' ')[2]).ToList();
	}

	[Fact]
	public void HomeCutscenePlaysEachVoiceWhileItsMemberTalksThenCharSelectionLoads()
	{
		Open(OBTAVEL.Scenes.Home);
		Play("wait 3.5");
		// At 3.5 s Roza is in her talking animation while Liza idles.
		Assert.Equal("Roza_idle_talk", Get<SkeletonAnimation>("Roza").AnimationName);
		Assert.Equal("idle", Get<SkeletonAnimation>("Liza").AnimationName);

		Play("wait 14");
		Assert.Equal("Home", Scene());
		Play("wait 1");
		// The scene is still Home at 17.5 s and CharSelection by 18.5 s, after the six opening
		// voices in this order.
		Assert.Equal(new[] { "l-1", "r-1", "p-1", "m-1", "g-1", "d-1" }, Plays().Take(6));
		Assert.Equal("CharSelection", Scene());
	}

	[Fact]
	public void TipsComeWithPausesFromMinToMaxAndATapPicksTheCharacterThenTheIntroLoads()
	{
		Open(OBTAVEL.Scenes.CharSelection);
		var starts = new List<float>();
		// 900 steps of 1/30 s make 30 s; a step counts as a tip start when any line printed during
		// it plays an r- voice.
		for (int frame = 0; frame < 900; frame++)
		{
			int count = printed.Count;
			Play("wait 0.0333");
			if (printed.Skip(count).Any(l => l.StartsWith("[audio] play r-")))
				starts.Add(frame / 30f);
		}
		Assert.All(Plays(), tip => Assert.Contains(tip, new[] { "r-6", "r-7", "r-8" }));
		Assert.True(starts.Count >= 5);
		for (int i = 1; i < starts.Count; i++)
			Assert.InRange(starts[i] - starts[i - 1], 3.45f, 5.6f);

		Play("tap Liza");
		Assert.Equal(CharNames.Liza, MainGameController.SelectedCharacter);
		Assert.Equal("l-2", Plays().Last());
		Assert.Equal("fear", Get<SkeletonAnimation>("Liza").AnimationName);
		// Once a character is picked, every selection button's collider is off, so no second pick
		// can happen.
		Assert.All(Object.FindObjectsOfType<BtnSelectChar>(), b => Assert.False(b.GetComponent<Collider2D>().enabled));
		Play("wait 1.8");
		// The intro loads between 1.8 s and 2.4 s after the tap.
		Assert.Equal("CharSelection", Scene());
		Play("wait 0.6");
		Assert.Equal("DentistsCabinetPatientsIntro", Scene());
	}

	[Fact]
	public void AMistypedNameIsSaidAndTheNextCommandRuns()
	{
		Open(OBTAVEL.Scenes.CharSelection);
		// The mistyped name is printed as a message and does not stop the command after it.
		Play("tap Lisa", "tap Liza");
		Assert.Contains("no active object named Lisa", printed);
		Assert.Equal("l-2", Plays().Last());
	}

	[Fact]
	public void IntroCalmsWhinesSitsAdvisesZoomsOnThePatientThenTheCabinetLoads()
	{
		MainGameController.SelectedCharacter = CharNames.Genka;
		Open(OBTAVEL.Scenes.DentistsCabinetPatientsIntro);
		// Only the chosen character, Genka, is present in the intro.
		Assert.Single(Object.FindObjectsOfType<TypedCharacter>());
		Play("wait 2.3");
		Assert.Equal("Genka_sits_in_a_chair", Get<SkeletonAnimation>("Genka/Body").AnimationName);
		Assert.Equal("D_body_med_idle_pacient_Genka", Get<SkeletonAnimation>("Roza").AnimationName);

		Camera camera = Camera.main;
		Vector3 mouth = GameObject.Find("GenkaMouth").transform.position;
		Play("wait 4.8");
		// By 7.1 s the camera has zoomed to size 2 and centred on the mouth position read before
		// the zoom.
		Assert.Equal(2f, camera.orthographicSize, 3);
		Assert.Equal(mouth, camera.transform.position);
		// Exactly three voices, in order: one of r-9, r-10 or r-11, then g-2, then r-12.
		Assert.Matches("^r-(9|10|11) g-2 r-12$", string.Join(" ", Plays()));
		Play("wait 0.4");
		Assert.Equal("DentistsCabinet", Scene());
	}

	[Fact]
	public void PauseStopsTimeAndAudioAndSlidesTheButtonsResumeUndoesItAndMainMenuLeaves()
	{
		Open(OBTAVEL.Scenes.Home);
		Play("click BtnPause");
		Assert.Equal(0f, Time.timeScale);
		Play("click BtnPause");
		Assert.Equal(1f, Time.timeScale);

		Open(OBTAVEL.Scenes.DentistsCabinetPatientsIntro);
		var resume = Get<RectTransform>("BtnResume");
		Play("click BtnPause", "wait 1.1");
		Assert.Equal(0f, Time.timeScale);
		Assert.True(AudioListener.pause);
		Assert.True(GameObject.Find("Fader").activeSelf);
		// After 1.1 s of slide the resume button sits at 100 and the main menu button at -100,
		// with time and audio stopped.
		Assert.Equal(new Vector2(100f, 0f), resume.anchoredPosition);
		Assert.Equal(new Vector2(-100f, 0f), Get<RectTransform>("BtnMainMenu").anchoredPosition);

		Play("click BtnResume", "wait 1.1");
		Assert.Equal(1f, Time.timeScale);
		Assert.False(AudioListener.pause);
		Assert.Null(GameObject.Find("Fader"));
		// Resuming slides the resume button back out to 470 and leaves the pause button at (20,
		// -20).
		Assert.Equal(new Vector2(470f, 0f), resume.anchoredPosition);
		Assert.Equal(new Vector2(20f, -20f), Get<RectTransform>("BtnPause").anchoredPosition);

		Play("click BtnPause", "click BtnMainMenu");
		// Main menu restores the time scale at once, before the menu scene loads.
		Assert.Equal(1f, Time.timeScale);
		Play("wait 0.5");
		Assert.Equal("MainMenu", Scene());
	}

	[Fact]
	public void MenuClicksVibratesMutesEveryGroupForTheNextRunOpensItsUrlAndPlays()
	{
		Open(OBTAVEL.Scenes.MainMenu);
		Play("click Sounds", "click BtnMoreGames");
		Assert.Equal(new[] { "Click", "Click" }, Plays());
		Assert.Equal(2, printed.Count(l => l == "[vibrate] Vibrate 20"));
		Assert.Contains("[url] http://www.developer.example/", printed);
		// The Sounds toggle mutes every group listed in the settings, counted by index.
		Assert.All(OBTAVELSettings.settings.audio_groups.Select((_, i) => AudioControllerBase.GetGroup(i)), g => Assert.True(g.IsMuted()));

		// The non-public PlayerPrefs Reset is called through reflection, so the muted flags read
		// after it must be the ones that were saved.
		typeof(PlayerPrefs).GetMethod("Reset", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
		Assert.All(new[] { "Music", "Sounds", "Voice" }, name => Assert.Equal(1, PlayerPrefs.GetInt("muted" + name)));
		Open(OBTAVEL.Scenes.MainMenu);
		// Reopening the menu shows the toggle on, taken from the saved flags.
		Assert.True(Get<Toggle>("Sounds").isOn);
		AudioControllerBase.MuteAllStreams(false);

		Play("click BtnPlay", "wait 0.5");
		Assert.Equal("CharSelection", Scene());
	}

	/// <summary>
	/// A loadable whose progress and done flag the test sets by hand; LoadAsync does nothing.
	/// </summary>
	class Part : ILoadable
	{
		public bool isDone { get; set; }
		public float progress { get; set; }
		public void LoadAsync() { }
	}

	[Fact]
	public void IndicatorsFollowTheLoadAndTheCoveredScreenKeepsOnlyMusicUntilHalfLoaded()
	{
		Open(OBTAVEL.Scenes.DentistsCabinetPatientsIntro);
		var part = new Part();
		SceneLoaderBase.AddLoadable(part);
		AudioControllerBase.PlayMusic("You And I");
		AudioControllerBase.PlayVoice("r-1");
		// Switching with the part added: 0.4 s later the music plays on, the voice has stopped and
		// the indicator is at 0.
		SceneLoader.SwitchToScene(OBTAVEL.Scenes.DentistsCabinetPatientsIntro);
		Play("wait 0.4");
		Assert.True(AudioControllerBase.IsSoundPlaying("You And I"));
		Assert.False(AudioControllerBase.IsSoundPlaying("r-1"));
		Assert.Equal(0f, Get<Image>("LoadingIndicator").fillAmount);

		part.progress = 0.5f;
		Play("wait 0.0333");
		// Part progress 0.5 shows as 0.25, so the part counts for half of the total; the text is
		// that value in P1 format.
		Assert.Equal(0.25f, Get<Image>("LoadingIndicator").fillAmount);
		Assert.Equal(0.25f.ToString("P1"), Get<Text>("LoadingPercent").text);
		Assert.Equal(0.25f, Get<RectTransform>("LoadingProgress").anchorMax.x);
		AudioControllerBase.PlayVoice("r-2");
		// A voice asked for before the load passes half does not play.
		Assert.False(AudioControllerBase.IsSoundPlaying("r-2"));

		part.progress = 1f;
		part.isDone = true;
		Play("wait 0.0333", "wait 0.0333");
		Assert.True(Get<Image>("LoadingIndicator").fillAmount > 0.5f);
		AudioControllerBase.PlayVoice("r-3");
		// With the part done the indicator passes 0.5 within two frames, and voices play again.
		Assert.True(AudioControllerBase.IsSoundPlaying("r-3"));

		Play("wait 0.5");
		// Half a second later the indicator and the progress bar's anchor are both full.
		Assert.Equal(1f, Get<Image>("LoadingIndicator").fillAmount);
		Assert.Equal(1f, Get<RectTransform>("LoadingProgress").anchorMax.x);
	}
}
