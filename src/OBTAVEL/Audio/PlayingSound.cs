using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Audio;

namespace OBTAVEL.Audio
{
	/// <summary>
	/// Handle of one started sound. Its settings reach the sound only while that sound plays.
	/// Yielded in a coroutine, it waits for the sound to end.
	/// </summary>
	public sealed class PlayingSound : IEnumerator
	{
		/// <summary> A sound that did not start: it has no length and ignores every setting. </summary>
		public static PlayingSound Empty
		{
			get { return new PlayingSound(null); }
		}

		/// <summary> Warn when the handle is used after its sound has ended. </summary>
		public bool allowWarnings = true;

		readonly AudioStream stream;
		readonly int play_id;

		public PlayingSound(AudioStream stream)
		{
			this.stream = stream;
			if (stream != null)
				play_id = stream.play_id;
		}

		bool IsActual()
		{
			return stream != null && stream.play_id == play_id && stream.IsPlaying();
		}

		/// <summary> IsActual, with a warning for an ended sound. </summary>
		bool CheckActual()
		{
			if (IsActual())
				return true;
			if (stream != null && allowWarnings)
				Debug.LogWarning("AudioController: the sound has already ended.");
			return false;
		}

		public PlayingSound OnComplete(Action complete_action)
		{
			if (CheckActual())
				stream.AddComplete(complete_action);
			return this;
		}

		public PlayingSound OnStop(Action stop_action)
		{
			if (CheckActual())
				stream.AddStop(stop_action);
			return this;
		}

		public PlayingSound Loop(bool loop)
		{
			return Loops(loop ? -1 : 1);
		}

		/// <summary> Number of plays, -1 without end. </summary>
		public PlayingSound Loops(int repeats)
		{
			if (CheckActual())
				stream.SetRepeats(repeats);
			return this;
		}

		public PlayingSound Volume(float volume)
		{
			if (CheckActual())
				stream.SetVolume(volume);
			return this;
		}

		public PlayingSound Pitch(float pitch)
		{
			if (CheckActual())
				stream.SetPitch(pitch);
			return this;
		}

		public PlayingSound MixerGroup(AudioMixerGroup mixer_group)
		{
			if (CheckActual())
				stream.SetMixerGroup(mixer_group);
			return this;
		}

		public bool IsSequence()
		{
			return IsActual() && stream.IsSequence();
		}

		public bool IsPlaying()
		{
			return IsActual();
		}

		/// <summary> Seconds of one play of the sound, 0 once it has ended. </summary>
		public float Length()
		{
			return IsActual() ? stream.Length() : 0;
		}

		/// <summary> Seconds left of the sound, 0 once it has ended. </summary>
		public float TimeLeft()
		{
			return IsActual() ? stream.TimeLeft() : 0;
		}

		public void Stop(float fade_duration = 0)
		{
			if (CheckActual())
				stream.Stop(fade_duration);
		}

		#region IEnumerator implementation

		public object Current
		{
			get { return null; }
		}

		public bool MoveNext()
		{
			return IsPlaying();
		}

		public void Reset()
		{
		}
		#endregion

		/// <summary> Seconds left, to wait for the sound: WaitForSeconds(PlayVoice(...)). </summary>
		public static implicit operator float(PlayingSound sound)
		{
			return sound.TimeLeft();
		}
	}
}
