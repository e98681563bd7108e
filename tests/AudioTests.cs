/*
 * Plays placeholder sounds through AudioControllerBase, AudioController, the stream group
 * containers, PauseManager, AudioToggle and timeline tracks. The results are checked on the
 * playing AudioSources, in PlayerPrefs and in the "[audio]" lines of printed. Timing asserts
 * compare the seconds passed to Run with the 0.5 s clips. The constructor and Dispose share one
 * reset of mute, volumes, the music multiplier, the standard language and vibration.
 */
using System.Collections;
using System.Linq;
using System.Reflection;
using OBTAVEL;
using OBTAVEL.Audio;
using OBTAVEL.Playables;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Issue "Audio": sounds by name, queues, groups, music, mute and volume, pause and timeline audio.
/// Every placeholder clip lasts 0.5 s.
/// </summary>
public class AudioTests : EngineTest, System.IDisposable
{
	/// <summary> The groups and settings live on between tests: each starts and ends with the defaults. </summary>
	public AudioTests()
	{
		// xUnit makes a new instance per test and disposes it afterwards, so calling Dispose here
		// also clears whatever a test of another class left behind.
		Dispose();
	}

	public void Dispose()
	{
		AudioControllerBase.MuteAllStreams(false);
		AudioControllerBase.SetMusicVolume(1f);
		AudioControllerBase.SetSoundsVolume(1f);
		// The music test sets this multiplier to 0.8.
		StreamGroup.MUSIC.Container().group_settings.volume_multiplier = 1f;
		// The stretching test switches the standard language to English.
		OBTAVELSettings.settings.audio_standard_lang = Languages.Language.Russian;
		Vibration.SetEnabled(true);
	}

	sealed class Waiter : MonoBehaviour
	{
		public bool resumed;

		public IEnumerator WaitVoice(string name)
		{
			// PlayVoice gives a PlayingSound, turned here into the seconds to wait, which is its
			// clip's 0.5 s. So resumed turns true between 0.4 s and 0.6 s.
			yield return new WaitForSeconds(AudioControllerBase.PlayVoice(name));
			resumed = true;
		}
	}

	static AudioSource Source(string clip)
	{
		return Object.FindObjectsOfType<AudioSource>().First(s => s.clip && s.clip.name == clip && s.isPlaying);
	}

	[Fact]
	public void SoundByNameLastsItsClipAVoiceWaitEndsWithItAndAnUnknownNameGivesEmpty()
	{
		Assert.Equal(0.5f, AudioController.PlaySound("Click"), 3);
		var waiter = new GameObject("Waiter").AddComponent<Waiter>();
		waiter.StartCoroutine(waiter.WaitVoice("r-1"));

		Run(0.4f);
		Assert.False(waiter.resumed);
		Assert.True(AudioController.IsSoundPlaying("r-1"));
		Run(0.2f);
		Assert.True(waiter.resumed);
		Assert.False(AudioController.IsSoundPlaying("r-1"));

		PlayingSound none = AudioControllerBase.PlayVoice("NoSuchSound");
		Assert.Equal(0f, none.Length());
		Assert.Contains(printed, line => line.Contains("NoSuchSound"));
	}

	[Fact]
	public void QueuePlaysWaitsPlaysCompletesOnceAndLoopsRepeatIt()
	{
		int completed = 0;
		// The pause keeps its dot on a device that writes decimals with a comma.
		System.Globalization.CultureInfo culture = System.Globalization.CultureInfo.CurrentCulture;
		System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
		// Only the Play and Start calls run under de-DE, whose decimal mark is a comma.
		AudioControllerBase.Play("r-1", "||0.5", "r-2").OnComplete(() => completed++).Start();
		System.Globalization.CultureInfo.CurrentCulture = culture;

		// r-1 plays from 0 to 0.5 s, the pause runs from 0.5 to 1 s and r-2 plays from 1 to 1.5 s.
		// So at 0.8 s the last line stops r-1, at 1.2 s r-2 has started, and OnComplete fires
		// between 1.2 s and 1.7 s and not again by 3.7 s.
		Run(0.8f);
		Assert.Equal("[audio] stop r-1", printed.Last());
		Run(0.4f);
		Assert.StartsWith("[audio] play r-2", printed.Last());
		Assert.Equal(0, completed);
		Run(0.5f);
		Assert.Equal(1, completed);
		Run(2f);
		Assert.Equal(1, completed);

		printed.Clear();
		// Two loops of r-1 and r-2 take 2 s, inside the 3 s run. r-1 starts twice, but OnComplete
		// adds only one to the count of 1.
		AudioControllerBase.Play("r-1", "r-2").Loops(2).OnComplete(() => completed++).Start();
		Run(3f);
		Assert.Equal(2, printed.Count(l => l.StartsWith("[audio] play r-1")));
		Assert.Equal(2, completed);
	}

	[Fact]
	public void StopSoundCountsInEveryGroupAndReleasesKeepTheirGroups()
	{
		AudioControllerBase.Play("Click").Group(StreamGroup.FX).Start();
		AudioControllerBase.Play("Click").Group(StreamGroup.VOICE).Start();
		Assert.Equal(2, AudioController.StopSound("Click"));
		Assert.False(AudioController.IsSoundPlaying("Click"));

		AudioControllerBase.PlayMusic("You And I");
		AudioController.PlaySound("Click");
		AudioControllerBase.PlayVoice("r-1");
		// Release empties the VOICE group alone; ReleaseLeaveMusic then stops the FX click and
		// keeps the music playing.
		AudioController.Release(StreamGroup.VOICE);
		Assert.False(AudioController.IsSoundPlaying("r-1"));
		Assert.True(AudioController.IsSoundPlaying("Click"));

		AudioControllerBase.ReleaseLeaveMusic();
		Assert.False(AudioController.IsSoundPlaying("Click"));
		Assert.True(AudioController.IsSoundPlaying("You And I"));
	}

	[Fact]
	public void MusicKeepsOneStreamAndVolumesReachOnlyTheirGroupsScaledAndFade()
	{
		AudioControllerBase.PlayMusic("You And I");
		AudioControllerBase.PlayMusic("You And I");
		Assert.Single(StreamGroup.MUSIC.Container().GetAllPlaying());
		AudioController.PlaySound("Click");

		StreamGroup.MUSIC.Container().group_settings.volume_multiplier = 0.8f;
		AudioControllerBase.SetMusicVolume(0.5f);
		// The music source gets the multiplier times the music volume, 0.8 × 0.5 = 0.4. The Click
		// in FX stays at 1 until SetSoundsVolume, which leaves the music at 0.4.
		Assert.Equal(0.4f, Source("You And I").volume, 3);
		Assert.Equal(1f, Source("Click").volume, 3);
		AudioControllerBase.SetSoundsVolume(0.25f);
		Assert.Equal(0.25f, Source("Click").volume, 3);
		Assert.Equal(0.4f, Source("You And I").volume, 3);

		// A one-second fade to 0: at 0.5 s the volume lies somewhere between 0.05 and 0.45, and at
		// 1.2 s it is 0 on both the container and the source.
		StreamGroup.MUSIC.Container().SetVolume(0f, 1f);
		Run(0.5f);
		Assert.InRange(StreamGroup.MUSIC.Container().Volume, 0.05f, 0.45f);
		Run(0.7f);
		Assert.Equal(0f, StreamGroup.MUSIC.Container().Volume);
		Assert.Equal(0f, Source("You And I").volume);

		// A volume set at once ends the fade still running.
		StreamGroup.MUSIC.Container().SetVolume(1f, 1f);
		Run(0.3f);
		StreamGroup.MUSIC.Container().Volume = 0.2f;
		Run(1f);
		Assert.Equal(0.2f, StreamGroup.MUSIC.Container().Volume);
	}

	[Fact]
	public void AnEndedSoundsHandleLeavesItsReusedStreamAVoiceStopsTheLastAndMutedGroupsStartMuted()
	{
		PlayingSound click = AudioControllerBase.Play("Click").Group(StreamGroup.FX).Start();
		Run(0.6f);
		// The Click ended at 0.5 s, so its handle is stale. Stopping it leaves r-1, now on the
		// reused stream, playing, and the handle's length reads 0.
		PlayingSound next = AudioControllerBase.Play("r-1").Group(StreamGroup.FX).Start();
		click.Stop();
		Assert.True(next.IsPlaying());
		Assert.Equal(0f, click.Length());

		PlayingSound first = AudioControllerBase.PlayVoice("r-2");
		AudioControllerBase.PlayVoice("r-3");
		Assert.False(first.IsPlaying());

		StreamGroup.FX.Container().Mute(true);
		// A sound started in a muted group starts muted, and r-1, already playing in FX, is muted
		// as well.
		AudioControllerBase.Play("r-5").Group(StreamGroup.FX).Start();
		Assert.True(Source("r-5").mute);
		Assert.True(Source("r-1").mute);
	}

	[Fact]
	public void MuteAndVolumeSavedAreReadBackOnTheNextRun()
	{
		// The second argument true saves the FX mute and the voice volume. The music mute is not
		// saved, so a container built afresh reads music as unmuted.
		StreamGroup.FX.Container().Mute(true, true);
		StreamGroup.VOICE.Container().SetVolume(0.3f, true);
		StreamGroup.MUSIC.Container().Mute(true);
		Run(0.1f);
		// The saved file is read afresh, as on the next start of the game.
		typeof(PlayerPrefs).GetMethod("Reset", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);

		var settings = OBTAVELSettings.settings.audio_groups;
		Assert.True(new AudioStreamContainer(settings[1], "Sounds").IsMuted());
		Assert.Equal(0.3f, new AudioStreamContainer(settings[2], "Voice").Volume, 3);
		Assert.False(new AudioStreamContainer(settings[0], "Music").IsMuted());
	}

	/// <summary> A toggle whose type is set before its Awake, as the inspector does. </summary>
	static Toggle AddToggle(AudioToggle.Toggles type)
	{
		var go = new GameObject(type + "Toggle");
		// AddComponent on an inactive object defers Awake and OnEnable until SetActive(true), by
		// which time ToggleType is set.
		go.SetActive(false);
		var toggle = go.AddComponent<Toggle>();
		go.AddComponent<AudioToggle>().ToggleType = type;
		go.SetActive(true);
		return toggle;
	}

	[Fact]
	public void AudioToggleShowsAndSavesSoundsMusicAndVibroAndVibroReadsTheSavedStateAfterARestart()
	{
		StreamGroup.FX.Container().Mute(true);
		Toggle sounds = AddToggle(AudioToggle.Toggles.Sounds);
		Toggle vibro = AddToggle(AudioToggle.Toggles.Vibro);
		Toggle music = AddToggle(AudioToggle.Toggles.Music);

		// A toggle that is on means muted or, for Vibro, vibration off. FX muted shows Sounds on,
		// while unmuted music and enabled vibration show off.
		Assert.True(sounds.isOn);
		Assert.False(PlayerPrefs.HasKey("mutedSounds"));
		Assert.False(vibro.isOn);
		Assert.True(music.gameObject.activeSelf);
		Assert.False(music.isOn);

		sounds.isOn = false;
		vibro.isOn = true;
		music.isOn = true;
		Assert.False(StreamGroup.FX.Container().IsMuted());
		Assert.Equal(0, PlayerPrefs.GetInt("mutedSounds", -1));
		Assert.True(StreamGroup.MUSIC.Container().IsMuted());
		Assert.Equal(1, PlayerPrefs.GetInt("mutedMusic", -1));
		Assert.False(Vibration.IsEnabled());
		Assert.Equal(0, PlayerPrefs.GetInt("vibroEnabled", -1));

		// A new session starts with the state unknown: the toggle shows the saved one.
		vibro.isOn = false;
		typeof(Vibration).GetField("valid_state", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, -1);
		Assert.False(AddToggle(AudioToggle.Toggles.Vibro).isOn);
	}

	[Fact]
	public void PauseHoldsSoundsButTheClickPlaysOnAndTogglePauseFlips()
	{
		AudioControllerBase.PlayVoice("r-1");
		PauseManager.SetPause(true);
		ButtonClickSound.Play();
		Assert.True(AudioListener.pause);

		// After 1 s the held r-1 still plays while the 0.5 s click has ended. 0.6 s after
		// resuming, r-1 has ended too.
		Run(1f);
		Assert.True(AudioController.IsSoundPlaying("r-1"));
		Assert.False(AudioController.IsSoundPlaying("Click"));

		PauseManager.TogglePause();
		Assert.False(AudioListener.pause);
		Run(0.6f);
		Assert.False(AudioController.IsSoundPlaying("r-1"));
		PauseManager.TogglePause();
		Assert.True(AudioControllerBase.IsPaused());
	}

	static PlayableDirector Director(TimelineAsset timeline)
	{
		var director = new GameObject("Director").AddComponent<PlayableDirector>();
		director.playableAsset = timeline;
		return director;
	}

	static TimelineClip AddClip<T>(AudioPlayTrack track, double start, double duration) where T : AudioPlayAsset
	{
		TimelineClip clip = track.CreateClip<T>();
		clip.start = start;
		clip.duration = duration;
		return clip;
	}

	[Fact]
	public void TimelineStartsEachClipAtItsTimeInTheTrackGroupAndStopsItAtItsEnd()
	{
		var timeline = ScriptableObject.CreateInstance<TimelineAsset>();
		var track = timeline.CreateTrack<AudioPlayTrack>("Voice");
		track.group = (int)StreamGroup.VOICE;
		((AudioPlayClip)AddClip<AudioPlayClip>(track, 0.5, 1).asset).clip = Clip("long", 2f);
		((AudioPlayName)AddClip<AudioPlayName>(track, 2, 0.5).asset).clipName = "r-1";
		// The 2 s clip is placed from 0.5 to 1.5 s. At 0.4 s it has not started, at 0.7 s it plays
		// in VOICE, and at 1.7 s the end of its timeline clip has stopped it; r-1 is playing by
		// 2.2 s.
		Director(timeline);

		Run(0.4f);
		Assert.False(AudioController.IsSoundPlaying("long"));
		Run(0.3f);
		Assert.True(StreamGroup.VOICE.Container().IsSoundPlaying("long"));
		Run(1f);
		Assert.False(AudioController.IsSoundPlaying("long"));
		Run(0.5f);
		Assert.True(StreamGroup.VOICE.Container().IsSoundPlaying("r-1"));
	}

	[Fact]
	public void StretchingFitsAnotherLanguageToTheStandardDurationWithinItsClamp()
	{
		OBTAVELSettings.settings.audio_standard_lang = Languages.Language.English;
		var timeline = ScriptableObject.CreateInstance<TimelineAsset>();
		var track = timeline.CreateTrack<AudioPlayTrack>("Voice");
		var slow = (AudioPlayName)AddClip<AudioPlayName>(track, 0, 1).asset;
		var fast = (AudioPlayName)AddClip<AudioPlayName>(track, 1, 1).asset;
		slow.clipName = fast.clipName = "r-1";
		slow.allow_stretching = fast.allow_stretching = true;
		slow.standard_duration = 0.5 / 0.9;
		fast.standard_duration = 0.2;
		Director(timeline);

		Run(0.1f);
		// Pitch is the clip length over the standard duration: slow gets 0.5 / (0.5/0.9) = 0.9,
		// and its duration becomes 0.5 / 0.9. Fast would need 0.5 / 0.2 = 2.5, so it is clamped to
		// 1.15 and lasts 0.5 / 1.15 ≈ 0.435 s.
		Assert.Equal(0.9f, Source("r-1").pitch, 3);
		Assert.Equal(0.5 / 0.9, slow.duration, 3);
		Run(1f);
		Assert.Equal(1.15f, Source("r-1").pitch, 3);
		Assert.Equal(0.5 / 1.15, fast.duration, 3);
	}
}
