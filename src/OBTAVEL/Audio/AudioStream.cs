using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Audio;

namespace OBTAVEL.Audio
{
	/// <summary>
	/// One playing channel over an AudioSource, bound to its group.
	/// </summary>
	public sealed class AudioStream
	{
		/// <summary> The source was given by the caller: the stream is not reused and leaves the group when it ends. </summary>
		public readonly bool custom_source;
		/// <summary> The sound plays on while AudioListener is paused. </summary>
		public bool ignoreListenerPause { get; private set; }
		/// <summary> The queue being played, null for a single clip. </summary>
		internal AudioSequenceStream sequence_playing;
		/// <summary> Counts the starts, so a PlayingSound can tell whether its sound is still the one playing. </summary>
		internal int play_id;

		/// <summary> Fires once when the current sound ends, completed or stopped. </summary>
		public event Action OnStop;

		readonly AudioSource source;
		readonly AudioStreamContainer container;

		bool playing;
		float volume = 1f;
		float started_at;
		Action complete_action;
		Action stop_action;
		Coroutine waiting;
		Coroutine fading;

		public AudioStream(AudioSource source, AudioStreamContainer container, bool custom_source = false)
		{
			this.source = source;
			this.container = container;
			this.custom_source = custom_source;
			container.BindStream(this);
		}

		/// <summary>
		/// Starts the handler's sound: a single clip straight on the source, else a queue.
		/// </summary>
		public PlayingSound Play(AudioHandler handler, bool single)
		{
			play_id++;
			playing = true;
			complete_action = handler.complete_action;
			stop_action = handler.stop_action;
			ignoreListenerPause = handler.ignore_pause;
			started_at = Time.time;

			source.ignoreListenerPause = ignoreListenerPause;
			source.pitch = handler.pitch;
			source.outputAudioMixerGroup = handler.mixer_group;
			source.mute = container.IsMuted();
			SetVolume(handler.volume);

			if (single)
			{
				source.clip = handler.audio_clips[0];
				source.loop = handler.loop;
				source.time = handler.start_time;
				source.Play();
				waiting = CoroutineHandler.Start(WaitEnd());
			}
			else
			{
				source.loop = false;
				sequence_playing = new AudioSequenceStream(this, handler);
			}

			AudioControllerBase.LogMessage("Play " + GetClipName() + " in " + container.stream_type_name);
			return new PlayingSound(this);
		}

		IEnumerator WaitEnd()
		{
			yield return new WaitForEndAudioSource(source);
			waiting = null;
			CompleteStream();
		}

		public bool IsSequence()
		{
			return sequence_playing != null;
		}

		public bool IsPlaying()
		{
			return playing;
		}

		/// <summary> Name of the clip on the source while a sound plays, else null. </summary>
		public string GetClipName()
		{
			return playing && source.clip ? source.clip.name : null;
		}

		public AudioSource GetSource()
		{
			return source;
		}

		/// <summary>
		/// Stops the sound, at once or fading its volume out over fade seconds.
		/// </summary>
		public void Stop(float fade)
		{
			if (!playing)
				return;

			if (fade > 0)
			{
				if (fading == null)
					fading = CoroutineHandler.Start(FadeOut(fade));
				return;
			}

			if (sequence_playing != null)
				sequence_playing.StopCoroutine();
			source.Stop();
			Finish(false);
		}

		IEnumerator FadeOut(float duration)
		{
			float start = source.volume;
			for (float t = 0; t < duration; t += ignoreListenerPause ? Time.unscaledDeltaTime : Time.deltaTime)
			{
				source.volume = start * (1f - t / duration);
				yield return null;
			}
			fading = null;
			Stop(0);
		}

		/// <summary>
		/// The sound has played to its end: the complete callbacks run, then the stop ones.
		/// </summary>
		public void CompleteStream()
		{
			if (playing)
				Finish(true);
		}

		void Finish(bool completed)
		{
			CoroutineHandler.Stop(waiting);
			CoroutineHandler.Stop(fading);
			waiting = fading = null;
			sequence_playing = null;
			playing = false;

			// Callbacks are taken first, so a sound started by them may reuse this stream.
			Action complete = completed ? complete_action : null;
			Action stop = stop_action + OnStop;
			complete_action = stop_action = null;
			OnStop = null;

			if (custom_source)
				container.UnbindStream(this);

			if (complete != null)
				complete();
			if (stop != null)
				stop();
		}

		public void OnGroupMute(bool mute)
		{
			source.mute = mute;
		}

		/// <summary> vol is the group volume already scaled by its multiplier. </summary>
		public void OnGroupVolume(float vol)
		{
			source.volume = volume * vol;
		}

		#region PlayingSound settings

		internal void AddComplete(Action action)
		{
			complete_action += action;
		}

		internal void AddStop(Action action)
		{
			stop_action += action;
		}

		internal void SetVolume(float volume)
		{
			this.volume = volume;
			source.volume = volume * container.VolumeMultiplierForStreams();
		}

		internal void SetPitch(float pitch)
		{
			source.pitch = pitch;
		}

		internal void SetMixerGroup(AudioMixerGroup mixer_group)
		{
			source.outputAudioMixerGroup = mixer_group;
		}

		/// <summary> A queue repeats so many times (-1 without end); a single clip loops for a negative count. </summary>
		internal void SetRepeats(int repeats)
		{
			if (sequence_playing != null)
				sequence_playing.repeats = repeats;
			else
				source.loop = repeats < 0;
		}

		/// <summary> Seconds of one play of the sound. </summary>
		internal float Length()
		{
			if (sequence_playing != null)
				return sequence_playing.length;
			return source.clip ? source.clip.length / Mathf.Abs(source.pitch) : 0;
		}

		/// <summary> Seconds left of the current play of the sound. </summary>
		internal float TimeLeft()
		{
			if (!playing)
				return 0;
			if (sequence_playing != null)
				return sequence_playing.length - (Time.time - started_at) % sequence_playing.length;
			return source.clip ? (source.clip.length - source.time) / Mathf.Abs(source.pitch) : 0;
		}
		#endregion
	}
}
