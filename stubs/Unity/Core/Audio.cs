// Stand-in for Unity's engine: audio (AudioClip from WAV headers, AudioSource timing, AudioListener, mixer groups).
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine.Audio;

namespace UnityEngine
{
	/// <summary>A sound: its name and length (the samples themselves are not kept).</summary>
	public sealed class AudioClip : Object
	{
		public int samples { get; private set; }
		public int frequency { get; private set; }
		public int channels { get; private set; }
		public float length => frequency > 0 ? (float)samples / frequency : 0f;

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
			new AudioClip { m_name = name, samples = lengthSamples, channels = channels, frequency = frequency };

		/// <summary>A clip from a WAV file: the RIFF header gives channels, rate and the data size.</summary>
		internal static AudioClip FromWav(string path)
		{
			using (var r = new BinaryReader(File.OpenRead(path)))
			{
				var clip = new AudioClip { m_name = Path.GetFileNameWithoutExtension(path), channels = 1, frequency = 44100 };
				if (new string(r.ReadChars(4)) != "RIFF") return clip;
				r.ReadInt32();
				r.ReadChars(4);
				int bits = 16;
				while (r.BaseStream.Position + 8 <= r.BaseStream.Length)
				{
					string id = new string(r.ReadChars(4));
					int size = r.ReadInt32();
					long next = r.BaseStream.Position + size + (size & 1);
					if (id == "fmt ")
					{
						r.ReadInt16();
						clip.channels = r.ReadInt16();
						clip.frequency = r.ReadInt32();
						r.ReadInt32();
						r.ReadInt16();
						bits = r.ReadInt16();
					}
					else if (id == "data")
					{
						clip.samples = size / Math.Max(1, clip.channels * bits / 8);
						break;
					}
					r.BaseStream.Position = next;
				}
				return clip;
			}
		}
	}

	/// <summary>Global listener settings.</summary>
	public sealed class AudioListener : Behaviour
	{
		/// <summary>Pauses every AudioSource that does not ignore listener pause.</summary>
		public static bool pause { get; set; }
		public static float volume { get; set; } = 1f;
	}

	/// <summary>Plays a clip for clip.length / |pitch| seconds of unscaled game time and prints what it starts and stops.</summary>
	public sealed class AudioSource : Behaviour, IEngineTick
	{
		public AudioClip clip;
		public bool loop, mute, ignoreListenerPause;
		public float volume = 1f, pitch = 1f;
		public bool playOnAwake = true;
		public AudioMixerGroup outputAudioMixerGroup;

		[NonSerialized] bool playing, paused;
		[NonSerialized] double position, delay;
		[NonSerialized] readonly List<(AudioClip clip, double left)> oneShots = new List<(AudioClip, double)>();

		public bool isPlaying => playing && !paused || oneShots.Count > 0;
		public float time { get { return (float)position; } set { position = clip ? Mathf.Clamp(value, 0, clip.length) : 0; } }
		public int timeSamples => clip ? (int)(position * clip.frequency) : 0;

		string Group => outputAudioMixerGroup ? outputAudioMixerGroup.name : gameObject.name;

		public void Play() => PlayDelayed(0);
		public void PlayDelayed(float seconds)
		{
			if (!clip || !isActiveAndEnabled) return;
			// A playing source starts over; a stopped one starts at the time set on it.
			if (playing && !paused || position >= clip.length) position = 0;
			playing = true;
			paused = false;
			delay = Math.Max(0, seconds);
			EngineLoop.Print("[audio] play " + clip.name + " (" + Group + ")");
		}
		public void Stop()
		{
			bool was = playing;
			playing = paused = false;
			position = delay = 0;
			if (was && clip) EngineLoop.Print("[audio] stop " + clip.name);
			foreach (var s in oneShots) EngineLoop.Print("[audio] stop " + s.clip.name);
			oneShots.Clear();
		}

		internal override void OnAdded() => EngineLoop.tickers.Add(this);
		internal override void OnEngineEnable() { if (playOnAwake && clip && !playing) Play(); }
		internal override void OnEngineDisable() => Stop();

		void IEngineTick.Tick()
		{
			if (AudioListener.pause && !ignoreListenerPause) return;
			double dt = Time.unscaledDeltaTime;
			for (int i = oneShots.Count - 1; i >= 0; i--)
			{
				var s = oneShots[i];
				if ((s.left -= dt) > 0) { oneShots[i] = s; continue; }
				oneShots.RemoveAt(i);
				EngineLoop.Print("[audio] stop " + s.clip.name);
			}
			if (!playing || paused || !clip) return;
			if (delay > 0) { delay -= dt; if (delay > 0) return; dt = -delay; delay = 0; }
			position += dt * Math.Abs(pitch);
			if (position < clip.length) return;
			if (loop && clip.length > 0) { position %= clip.length; return; }
			playing = false;
			position = 0;
			EngineLoop.Print("[audio] stop " + clip.name);
		}
	}
}

namespace UnityEngine.Audio
{
	/// <summary>A mixer's output group, named.</summary>
	public class AudioMixerGroup : Object
	{
		public AudioMixerGroup() { }
	}
}
