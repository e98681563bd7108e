/*
 * Static front end for sound playback over one AudioStreamContainer per configured group, created
 * once in the static constructor. The Play overloads turn clips or localized names into
 * AudioHandler builders, which start later through a group chosen by index. Group-wide methods
 * loop over the same array, split into music-like and other groups. A valid_play flag is cleared
 * when a scene transition obscures the screen and set again past half of the load. It decides
 * whether handlers may start sounds.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;
using OBTAVEL.SceneManagement;

namespace OBTAVEL.Audio
{
	/// <summary>
	/// Ancestor manager for sound in the project.
	/// </summary>
	/// <description>
	/// For ported project. Not create methods!
	/// </description>
	public abstract class AudioControllerBase
	{
		/// <summary>
		/// Prefix that marks a pause entry in a name queue; the parser skips exactly its two
		/// characters before reading the number.
		/// </summary>
		public const string PAUSE = "||";
		
		/// <summary>
		/// Indexed by group id in AudioGroupSettings order; AudioHandler.stream_group_id picks an
		/// entry through GetGroup.
		/// </summary>
		protected static AudioStreamContainer[] groups = null;
	
		#region Debug

		/// <summary>
		/// Errors always reach the console; other messages appear only when audio_controller_debug
		/// is on in the settings.
		/// </summary>
		internal static void LogMessage(string msg, bool error = false)
		{
			msg = "AudioController: " + msg;
			if (error)
				Debug.LogError(msg);
			else if (OBTAVELSettings.settings.audio_controller_debug)
				Debug.Log(msg);
		}		

		#endregion
		#region Service Methods

		static AudioControllerBase()
		{
			PauseManager.OnPause += Pause;
			Pause(false);

			AudioGroupSettings[] streams_array = OBTAVELSettings.settings.audio_groups;

			groups = new AudioStreamContainer[streams_array.Length];
			for (int i = 0; i < streams_array.Length; i++)
			{
				// Each container takes the default group name for its index.
				groups[i] = new AudioStreamContainer(streams_array[i], AudioGroupSettings.GetDefaultNameGroup(i));
			}

			SceneLoaderBase.OnScreenObscured += OnSceneTransitionStart;
			SceneLoaderBase.OnLoadProgressChange += OnSceneLoadProgressChange;
		}

		/// <summary>
		/// Release music on scene change.
		/// </summary>
		public static void ReleaseOnChangeScene(bool enabled)
		{
			// Removing first keeps the handler subscribed at most once, even after repeated calls
			// with true; removing an absent handler does nothing.
			SceneLoaderBase.OnScreenObscured -= OnSceneTransitionStart;
			if (enabled)
				SceneLoaderBase.OnScreenObscured += OnSceneTransitionStart;
		}

		/// <summary>
		/// Event fire after obscured scene.
		/// </summary>
		static void OnSceneTransitionStart()
		{
			// Stops every group except music-like ones, so music carries across the transition,
			// and blocks new sounds until loading passes half.
			ReleaseLeaveMusic();
			valid_play = false;
		}

		/// <summary>
		/// Event fire loading scene.
		/// </summary>
		static void OnSceneLoadProgressChange(float percent)
		{
			// allow sound in preview process
			valid_play = percent > 0.5f;
		}

		/// <summary>
		/// Returns true if play sounds is allow now.
		/// </summary>
		static bool valid_play = true;

		/// <summary>
		/// Returns true if play sounds is allow now.
		/// </summary>
		internal static bool IsValidPlay()
		{
			// fix after single loading scene
			if (!valid_play && !SceneLoaderBase.IsLoadingLevel())
				valid_play = true;

			// A stale false has been cleared above when no level is loading, so this only blocks
			// sound during an actual load.
			return valid_play;
		}
		#endregion
		#region Play Sound
		
		/// <summary>
		/// Null or empty input logs an error and returns a handler with no clips, whose Start
		/// returns PlayingSound.Empty.
		/// </summary>
		public static AudioHandler Play(params AudioClip[] clip)
		{
			if (clip == null || clip.Length == 0)
			{
				LogMessage("ArgumentNull - AudioClips can not be empty!", true);
				return new AudioHandler(null);
			}
			return new AudioHandler(clip);
		}
		
		public static AudioHandler Play(params string[] sound)
		{
			if (sound == null || sound.Length == 0)
			{				
				LogMessage("ArgumentNull - Audio clip names can not be empty!", true);
				return new AudioHandler(null);
			}

			// Returns a stream with the specified clip name that is not a queue.
			if (sound.Length == 1)
			{
				// A single unknown name gives a handler with no clips, without logging.
				AudioClip clip = LocalizationManager.GetSound(sound[0]);
				if (clip)
					return new AudioHandler(new AudioClip[]{ clip });
				else
					return new AudioHandler(null);
			}

			// Example: {"a", "||0.5", "b", "||0.2"} gives clips [a, b] and intervals [0, 0.5,
			// 0.2]. Interval i is the wait before clip i, and the extra last one is a wait after
			// the final clip. A name with no clip is dropped, and its pending pause time carries
			// over to the next clip that is found.
			List<AudioClip> clips = new List<AudioClip>();
			List<float> list_intervals = new List<float>();
			float interval = 0;
			
			for (int i = 0; i < sound.Length; i++)
			{
				// An entry such as "||0.5" adds a 0.5 s pause before the next clip. Pauses in a
				// row add up, and an entry that does not parse is ignored. The dot is the decimal
				// separator on every device.
				if (sound[i].StartsWith(PAUSE))
				{
					float out_value;
					if (float.TryParse(sound[i].Substring(2), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out out_value))
						interval += out_value;
				}
				else
				{
					AudioClip clip = LocalizationManager.GetSound(sound[i]);
					if (clip)
					{
						list_intervals.Add(interval);
						interval = 0;
						clips.Add(clip);
					}
				}
			}
			
			if (clips.Count == 0)
			{
				LogMessage("No sound was found for a queue! Sound Names: " + string.Join(", ", sound), true);
				return new AudioHandler(null);
			}

			if (interval > 0)
				list_intervals.Add(interval);

			return new AudioHandler(clips.ToArray()).Intervals(list_intervals.ToArray());
		}
		
		public static AudioHandler PlayRandom(params string[] sound)
		{
			// The int overload of Random.Range excludes the upper bound, so any index from 0 to
			// Length - 1 can be picked.
			return Play(sound[UnityEngine.Random.Range(0, sound.Length)]);
		}
		
		public static AudioHandler PlayRandom(params AudioClip[] clip)
		{
			return Play(clip[UnityEngine.Random.Range(0, clip.Length)]);
		}
		
		public static PlayingSound PlayMusic(string name, float volume = 1f, bool loop = true)
		{
			return PlayMusic(LocalizationManager.GetSound(name), volume, loop);
		}
		
		public static PlayingSound PlayMusic(AudioClip clip, float volume = 1f, bool loop = true)
		{
			// With duplicates off, a second call while the same clip plays in the Music group
			// updates and returns that sound instead of starting another.
			return  Play(clip).Group((int)AudioGroup.Music).
								Volume(volume).
								AllowDuplicate(false).
								Loop(loop).
								Start();
		}
		
		public static PlayingSound PlayVoice(string snd_name, float volume_override = 1f, bool loop = false)
		{
			return Play(snd_name).Group((int)AudioGroup.Voice).
								Volume(volume_override).
								Loop(loop).
								Start();
		}
		
		#endregion
		#region Stop and start methods of group sounds

		public static void SetVolume(float volume)
		{
			AudioListener.volume = volume;
		}

		public static void SetSoundsVolume(float volume, bool save_settings = false)
		{
			for (int i = 0; i < groups.Length; i++)
			{
				// Music-like and other groups don't overlap, so each group is changed by exactly
				// one of SetSoundsVolume and SetMusicVolume.
				if (!groups[i].IsMusicLike())
					groups[i].SetVolume(volume, save_settings);
			}
		}

		public static void SetMusicVolume(float volume, bool save_settings = false)
		{
			for (int i = 0; i < groups.Length; i++)
			{
				if (groups[i].IsMusicLike())
					groups[i].SetVolume(volume, save_settings);
			}
		}

		public static void MuteAllStreams(bool param, bool save_settings = false)
		{
			for (int i = 0; i < groups.Length; i++)
				groups[i].Mute(param, save_settings);
		}
		
		public static void EnableSounds(bool param, bool save_settings = false)
		{
			MuteAllStreams(!param, save_settings);
		}

		public static void Pause(bool param)
		{
			// Pauses every source that does not ignore the listener pause; PauseManager.OnPause
			// also calls this.
			AudioListener.pause = param;
		}

		public static int StopSound(string snd_name)
		{
			return StopSound(snd_name, 0);
		}
		
		public static int StopSound(string snd_name, float fade_duration)
		{
			int count = 0;
			for (int i = 0; i < groups.Length; i++)
				count += groups[i].StopSound(snd_name, fade_duration);
			return count;
		}

		public static void Release(bool leave_music = false)
		{
			if (leave_music)
				ReleaseLeaveMusic();
			else
			{
				for (int i = 0; i < groups.Length; i++)
					groups[i].StopSounds(0);
			}
		}
		
		public static void ReleaseLeaveMusic()
		{
			for (int i = 0; i < groups.Length; i++)
			{
				if (!groups[i].IsMusicLike())
					groups[i].StopSounds(0);
			}
		}

		#endregion
		#region get state streams
		
		public static AudioStreamContainer GetGroup(int index)
		{
			try
			{
				// An index outside the array is logged and gives null. So do groups that are still
				// null. AudioHandler.Start turns null into PlayingSound.Empty.
				return groups[index];
			}
			catch(Exception e)
			{
				Utils.LogException(e, "Audio Groups are not initialized!");
				return null;
			}
		}

		public static AudioClip GetSound(string snd_name)
		{
			return LocalizationManager.GetSound(snd_name);
		}

		public static bool IsEnabledSounds()
		{
			// True as soon as any group is unmuted; false when there are no groups.
			bool enabled = false;
			for (int i = 0; i < groups.Length; i++)
			{
				enabled |= !groups[i].IsMuted();
				if (enabled)
					break;
			}

			return enabled;
		}
		
		public static bool IsSoundPlaying(string snd_name)
		{
			for (int i = 0; i < groups.Length; i++)
			{
				if (groups[i].IsSoundPlaying(snd_name))
					return true;
			}

			return false;
		}

		public static bool IsPaused()
		{
			return AudioListener.pause;
		}
		
		#endregion
	}
}
