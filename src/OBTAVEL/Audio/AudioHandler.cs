using System;
using UnityEngine;
using OBTAVEL.Audio;
using UnityEngine.Audio;
using Object = UnityEngine.Object;

namespace OBTAVEL.Audio
{
	/// <summary>
	/// Sound settings controller and creator PlayingSound.
	/// </summary>
	[Serializable]
	public sealed class AudioHandler
	{
		const string log_prefix = "AudioController: ";

		[SerializeField]
		internal bool loop = false;
		/// <summary>
		/// repeats is kept in step with loop: -1 means endless and 1 means a single play.
		/// </summary>
		internal int repeats = 1;
		[SerializeField]
		[AudioGroupIndex]
		internal int stream_group_id = 0;

		[SerializeField]
		[Range(0, 1)]
		internal float volume = 1f;
		[SerializeField]
		internal bool duplicates_allowed = true;
		
		internal float pitch = 1f;
		internal float start_time = 0;
		internal bool ignore_pause = false;
		internal bool managed_call_stop = true;
		internal AudioMixerGroup mixer_group = null;
		
		internal float[] intervals;
		internal Action complete_action;
		internal Action stop_action;
		internal AudioClip[] audio_clips;

		/// <summary>
		/// Sound to link for settings.
		/// </summary>
		private PlayingSound playingSound = null;

		#region Constructors

		internal AudioHandler()
		{
		}

		internal AudioHandler(AudioClip[] clips)
		{
			audio_clips = clips;
		}
		#endregion
		#region Start Sound

		/// <summary>
		/// Launching sound in the most optimal audio source.		
		/// </summary>
		public PlayingSound Play()
		{
			return Start();
		}
		
		/// <summary>
		/// Launching sound in the audio source.		
		/// </summary>
		/// <param name="source">Audio Source custom component.</param>
		public PlayingSound Play(AudioSource source)
		{
			return Start(source);
		}

		/// <summary>
		/// Launching sound in the most optimal audio source.		
		/// </summary>
		public PlayingSound Start()
		{
			return Start(null);
		}
		
		/// <summary>
		/// Launching sound in the audio source.		
		/// </summary>
		/// <param name="source">Audio Source custom component.</param>
		public PlayingSound Start(AudioSource source)
		{
			DisableWarning();
			
			if (audio_clips == null || audio_clips.Length == 0)
			{
				if (complete_action != null)
					NextFrameCall.Add(complete_action);
				if (stop_action != null)
					NextFrameCall.Add(stop_action);
				return playingSound = PlayingSound.Empty;
			}

			if (!AudioControllerBase.IsValidPlay())
			{
				if (stop_action != null)
					DelayedCallHandler.Invoke(this, stop_action, 1f, false, false);
				return playingSound = PlayingSound.Empty;
			}
			
			// Apply to group setting
			AudioStreamContainer group = AudioControllerBase.GetGroup(stream_group_id);
			if (group == null)
			{
				return playingSound = PlayingSound.Empty;
			}
			
			// When duplicates are not allowed, a sound with the same first-clip name in the group
			// is updated and returned instead of starting a new one.
			if (!duplicates_allowed && audio_clips[0])
			{
				PlayingSound same = group.GetPlaying(audio_clips[0].name);
				if (same != null)
				{
					if (complete_action != null)
						same.OnComplete(complete_action);
					if (stop_action != null)
						same.OnStop(stop_action);

					same.Loop(loop)
						.Volume(volume)
						.Pitch(pitch)
						.MixerGroup(mixer_group);

					if (same.IsSequence())
						same.Loops(repeats);

					return playingSound = same;
				}
			}
			
			// stop copies of sounds 
			if (group.Solo)
				group.StopSounds(0);
			
			// Use custom source
			AudioStream new_stream;
			if (source)
				new_stream = new AudioStream(source, group, true);
			else
				new_stream = group.GetEmpty();
			
			// Play from index group
			bool use_sequence = audio_clips.Length > 1 || repeats > 1 ||
				(intervals != null && intervals.Length != 0);
			
			playingSound = new_stream.Play(this, !use_sequence);
			// complete_action is cleared after handing off so a later Start does not add it again.
			// stop_action is kept.
			complete_action = null;
			return playingSound;
		}
		
		/// <summary>
		/// Start playing a string without occupying the entire group.
		/// </summary>
		public PlayingSound StartPhrase(Action<bool> animation_action)
		{
			// The group defaults to 1 only when nothing is playing yet.
			if (!isSoundStarted)
				Group(1);

			// A muted group returns null, not PlayingSound.Empty.
			if (AudioControllerBase.GetGroup(stream_group_id).IsMuted())
				return null;
			
			if (animation_action != null)
			{
				animation_action(true);
				OnComplete(() => animation_action(false));
			}
			
			return Playing();
		}
		#endregion
		#region Properties
		
		/// <summary>
		/// Launching sound in AudioSource and return Time for stop.
		/// </summary>
		public PlayingSound Wait()
		{
			return Playing();
		}

		/// <summary>
		/// Returns true if the sound is started in the player.
		/// </summary>
		public bool isSoundStarted
		{
			get
			{
				return playingSound != null && playingSound.IsPlaying();
			}
		}

		/// <summary>
		/// Returns the length of the sound being played.
		/// </summary>
		public float CalculateFullLength()
		{
			// For example, two 1 s clips at pitch 1 with a 0.5 s interval before the second give
			// 0.1 + 1 + 0.5 + 1 plus two frame times.
			float total_length = 0.1f;
			float interval = 0;
			
			// This throws when audio_clips is null, despite the check inside the loop.
			for (int i = 0; i < audio_clips.Length; i++)
			{
				if (intervals != null && i < intervals.Length)
					interval += intervals[i];
				
				if (audio_clips != null && i < audio_clips.Length && audio_clips[i])
				{
					total_length += audio_clips[i].length / Mathf.Abs(pitch) + interval + Time.deltaTime;
					interval = 0;
				}
			}

			total_length += interval;
			
			return total_length;
		}
		#endregion
		#region Methods of set up variables sound

		public void DisableWarning()
		{
		}

		public AudioHandler Group(int index)
		{
			if (CheckAllowSetBefore("Group"))
				stream_group_id = index;
			return this;
		}
		
		/// <summary>
		/// Volume clip.
		/// </summary>
		/// <param name="volume">Volume.</param>
		public AudioHandler Volume(float volume)
		{
			// A negative volume is treated as full volume.
			if (volume < 0)
				volume = 1f;

			if (isSoundStarted)
				playingSound.Volume(volume);
			else
				this.volume = volume;

			return this;
		}
		
		/// <summary>
		/// Set loopable clip.
		/// </summary>		
		/// <param name="loop">Loop clip.</param>
		public AudioHandler Loop(bool loop)
		{
			if (isSoundStarted)
				playingSound.Loop(loop);
			else
			{
				this.loop = loop;
				// Loop(true) sets repeats to -1 so sequences cycle without end.
				this.repeats = loop ? -1 : 1;
			}

			return this;
		}
		
		/// <summary>
		/// Set repeat count for the clip or a sequence of clips.
		/// </summary>		
		/// <param name="repetitions">Number of repeats. -1 to cycle without interruption.</param>
		public AudioHandler Loops(int repetitions)
		{
			if (isSoundStarted)
				playingSound.Loops(repetitions);
			else
			{
				this.loop = repetitions < 0;
				this.repeats = repetitions;
			}

			return this;
		}
		
		/// <summary>
		/// Pitch clip.
		/// </summary>			
		/// <param name="pitch">Pitch.</param>
		public AudioHandler Pitch(float pitch)
		{
			if (isSoundStarted)
				playingSound.Pitch(pitch);
			else
				this.pitch = pitch;

			return this;
		}

		/// <summary>
		/// Adding a callback complete.
		/// </summary>
		/// <returns>Complete Action.</returns>
		public AudioHandler OnComplete(Action complete_action)
		{
			if (isSoundStarted)
				playingSound.OnComplete(complete_action);
			else
				this.complete_action += complete_action;

			return this;
		}
		
		/// <summary>
		/// Adding a callback stop.
		/// </summary>
		/// <returns>Stop Action.</returns>
		public AudioHandler OnStop(Action stop_action)
		{
			if (isSoundStarted)
				playingSound.OnStop(stop_action);
			else
				this.stop_action += stop_action;

			return this;
		}

		/// <summary>
		/// Set sound ignore for AudioListener.pause.
		/// </summary>
		/// <returns>Ignore Pause.</returns>
		public AudioHandler IgnorePause(bool ignore_pause = true)
		{
			if (CheckAllowSetBefore("Ignore Pause"))
				this.ignore_pause = ignore_pause;
			return this;
		}

		/// <summary>
		/// Add a lag between sounds.
		/// </summary>
		/// <returns>Change Lag.</returns>
		public AudioHandler AddIntervals(params float[] intervals)
		{
			if (intervals == null || intervals.Length == 0)
				return this;

			if (CheckAllowSetBefore("Intervals"))
			{
				if (this.intervals == null || this.intervals.Length == 0)
					this.intervals = intervals;
				else
				{
					// Added delays are summed into the existing array in place, and only up to the
					// shorter length.
					for (int i = 0; i < this.intervals.Length; i++)
					{
						if (intervals.Length <= i)
							break; 

						this.intervals[i] += intervals[i];
					}
				}
			}
			return this;
		}

		/// <summary>
		/// Set intervals between sounds.
		/// </summary>
		/// <returns>Set Lag.</returns>
		public AudioHandler Intervals(params float[] intervals)
		{
			if (CheckAllowSetBefore("Intervals"))
				this.intervals = intervals;
			return this;
		}
		
		/// <summary>
		/// Allow duplicate sounds.
		/// </summary>
		public AudioHandler AllowDuplicate(bool duplicates_allowed)
		{
			if (CheckAllowSetBefore("AllowDuplicate"))
				this.duplicates_allowed = duplicates_allowed;
			return this;
		}

		/// <summary>
		/// Set Mixer Group to current sound.
		/// </summary>
		public AudioHandler MixerGroup(AudioMixerGroup mixer_group)
		{
			if (isSoundStarted)
				playingSound.MixerGroup(mixer_group);
			else
				this.mixer_group = mixer_group;

			return this;
		}

		/// <summary>
		/// Set the position in sound time where sound begins to play
		/// </summary>
		public AudioHandler StartTime(float start_time)
		{
			if (CheckAllowSetBefore("StartTime"))
				this.start_time = start_time;
			return this;
		}
		
		[Obsolete("Use Start/Play methods with custom Audio Source param.", true)]
		public AudioHandler Source(AudioSource custom_source)
		{
			return this;
		}
		
		[Obsolete("Use Start/Play methods with custom Audio Source param.", true)]
		public AudioHandler Stream(AudioStream custom_stream)
		{
			return this;
		}

		public bool Loop()
		{
			return loop;
		}

		public float Pitch()
		{
			return pitch;
		}
		#endregion

		public PlayingSound Playing()
		{
			if (!isSoundStarted)
				Start();

			return playingSound;
		}
		
		public static implicit operator float(AudioHandler handler)
		{
			// The float conversion starts the sound if it is not already playing.
			if (handler.isSoundStarted)
				return handler.playingSound.TimeLeft();
			else
				return handler.Start().Length();
		}
		
		#region Setting
		/// <summary>
		/// Check can set variable or warning.
		/// </summary>
		public bool CheckAllowSetBefore(string variable_name)
		{
			// Group, intervals, duplicates, start time and pause mode are fixed once playing.
			// Other setters pass through to the playing sound.
			if (isSoundStarted)
			{
				Debug.LogWarning(log_prefix + "Can't be changed " + variable_name + " after start");
				return false;
			}

			return true;
		}

		/// <summary>
		/// Returns the name of the first clip.
		/// </summary>
		private string GetFirstClipName()
		{
			if (audio_clips != null && audio_clips.Length > 0 && audio_clips[0] != null)
				return audio_clips[0].name;
			
			return "NULL";
		}
		#endregion
	}
}
