using System;
using System.ComponentModel;
using OBTAVEL.Audio;
using UnityEngine;
using UnityEngine.Playables;

namespace OBTAVEL.Playables
{
	/// <summary>
	/// Ancestor of behaviours for the timeline.
	/// </summary>
	[Serializable]
	public class AudioPlayBehaviour : IPlayableBehaviour, ICloneable
	{
		/// <summary>
		/// Controlled sound stream.
		/// </summary>
		public AudioHandler stream = new AudioHandler();
		PlayingSound playing = null;

		/// <summary>
		/// Description from Unity Engine:
		/// <para>Implement this method to perform actions every time a graph, or any of its parents, starts.</para>
		/// </summary>
		/// <param name="playable">The Playable that owns the behaviour.</param>
		public void OnBehaviourPlay(Playable playable, FrameData info)
		{
			if (info.evaluationType == FrameData.EvaluationType.Playback)
			{
				// This assumes audio_clips has at least one entry; CreatePlayable returns
				// Playable.Null when it is null.
				AudioControllerBase.LogMessage("Time line OnBehaviourPlay " + stream.audio_clips[0].name);
				// Setting managed_call_stop to false marks the sound as one the timeline starts
				// and stops itself.
				stream.managed_call_stop = false;
				playing = stream.Start();
				playing.allowWarnings = false;
			}
		}

		/// <summary>
		/// Description from Unity Engine:
		/// <para>Implement this method to perform actions every time a graph, or any of its parents, stops.</para>
		/// </summary>
		/// <param name="playable">The Playable that owns the behaviour.</param>
		public void OnBehaviourPause(Playable playable, FrameData info)
		{
			// This runs only in playback, so scrubbing in the editor neither starts nor stops
			// sounds.
			if (info.evaluationType == FrameData.EvaluationType.Playback && playing != null)
			{
				AudioControllerBase.LogMessage("Time line OnBehaviourPause " + stream.audio_clips[0].name);
				playing.Stop();
				playing = null;
			}
		}

		/// <summary>
		/// Description from Unity Engine:
		/// <para>Implement this method to perform actions at the same time as after a frame is processed. Called after the associated frame.</para>
		/// </summary>
		/// <param name="playable">The Playable that owns the behaviour.</param>
		/// <param name="info">A FrameData structure that contains information about the current frame context.</param>
		/// <param name="playerData">A game specific object. Let this instance of IPlayableBehaviour that is bound to the currently processing track.</param>
		public void ProcessFrame(Playable playable, FrameData info, object playerData)
		{
		}

		/// <summary>
		/// Description from Unity Engine:
		/// <para>Implement this method to perform actions at the same time as before a frame is processed. Called before the associated frame.</para>
		/// </summary>
		/// <param name="playable">The Playable that owns the behaviour.</param>
		/// <param name="info">A FrameData structure that contains information about the current frame context.</param>
		public void PrepareFrame(Playable playable, FrameData info)
		{
			if (info.evaluationType == FrameData.EvaluationType.Playback)
			{
				// The clip's blend weight scales the base volume, so cross-fades on the track fade
				// the sound. A base volume of 0 skips the update.
				if (stream.volume > 0 && playing != null)
					playing.Volume(info.weight * stream.volume);
			}
		}

		/// <summary>
		/// Description from Unity Engine:
		/// <para>Creates a copy of the current object. This function invokes a MemberwiseClone of the current object.</para>
		/// </summary>
		public object Clone()
		{
			// This is a shallow copy, so the clone shares the same AudioHandler stream as the
			// original.
			return MemberwiseClone();
		}

		/// <summary>
		/// Method not implemented!
		/// Description from Unity Engine:
		/// <para>Implement this method to perform actions every time when creating this playable.</para>
		/// </summary>
		public void OnGraphStart(Playable playable)
		{
		}

		/// <summary>
		/// Method not implemented!
		/// Description from Unity Engine:
		/// <para>Implement this method to perform actions every time when destroying this playable.</para>
		/// </summary>
		public void OnGraphStop(Playable playable)
		{
		}
		
		/// <summary>
		/// Method not implemented!
		/// Description from Unity Engine:
		/// <para>Implement this method to perform actions every time when creating this playable.</para>
		/// </summary>
		public void OnPlayableCreate(Playable playable)
		{
		}
		
		/// <summary>
		/// Method not implemented!
		/// Description from Unity Engine:
		/// <para>Implement this method to perform actions every time when destroying this playable.</para>
		/// </summary>
		public void OnPlayableDestroy(Playable playable)
		{
		}
	}

	/// <summary>
	/// Timeline asset for clips defined in scene.
	/// </summary>
	[Serializable]
	[DisplayName("Audio Clip")]
	public class AudioPlayClip : AudioPlayAsset
	{
		const string displayName = "Audio Clip";
		
		/// <summary>
		/// Clip data.
		/// </summary>
		public AudioClip clip;
		
		public override Playable CreatePlayable(PlayableGraph graph, GameObject owner)
		{
			if (clip)
			{
				// The duration is set before the base call so that the duration property reports
				// the clip length.
				total_duration = CalculateDuration(clip);
				audio.stream.audio_clips = new AudioClip[]{ clip };
			}
			else
				audio.stream.audio_clips = null;
			
			return base.CreatePlayable(graph, owner);
		}

		public override string ToString()
		{
			if (clip)
				return "Clip: " + clip.name;
			else
				return displayName;
		}
	}

	/// <summary>
	/// Timeline asset for clips loaded by name from LocalizationManager.
	/// </summary>
	[Serializable]
	[DisplayName("Audio In Resources")]
	public class AudioPlayName : AudioPlayAsset
	{
		const string displayName = "Audio In Resources";
		
		/// <summary>
		/// Name audio clip.
		/// </summary>
		public string clipName;
		
		/// <summary>
		/// Stretch and squeeze the audio to fit into the time line.
		/// </summary>
		public double standard_duration = 0;

		/// <summary>
		/// Stretch and squeeze the audio to fit into the time line.
		/// </summary>
		public bool allow_stretching = false;
		
		public static AudioClip GetClip(string clipName)
		{
			return LocalizationManager.GetSound(clipName);
		}

		public override Playable CreatePlayable(PlayableGraph graph, GameObject owner)
		{
			if (!string.IsNullOrEmpty(clipName))
			{
				AudioClip clip = GetClip(clipName);

				if (clip)
				{
					SetStretching(clip);
					audio.stream.audio_clips = new AudioClip[]{ clip };
					return base.CreatePlayable(graph, owner);
				}
			}
			// A missing name or clip leaves audio_clips null, so the base class returns
			// Playable.Null.
			audio.stream.audio_clips = null;
			return base.CreatePlayable(graph, owner);
		}
		
		private void SetStretching(AudioClip clip)
		{
			if (allow_stretching)
			{
				// In the standard language, or when no reference duration is stored yet, this
				// clip's own length becomes the reference that other languages stretch to.
				if (LocalizationManager.GetLanguage() == OBTAVELSettings.settings.audio_standard_lang || 
					standard_duration < 0.1f)
				{
					total_duration = CalculateDuration(clip);
					// This divides by the absolute pitch, so a reversed pitch still gives a
					// positive duration.
					standard_duration = total_duration / Mathf.Abs(audio.stream.pitch);
				}
				else
				{
					// For example, a 3 s clip against a 2.5 s reference gives pitch 1.2, clamped
					// to 1.15, so the clip ends about 0.1 s after the reference.
					float pitch = (float)CalculatePitch(clip, standard_duration);
					audio.stream.Pitch(Mathf.Clamp(pitch, 0.85f, 1.15f));
					total_duration = CalculateDuration(clip) / audio.stream.pitch;
				}
			}
			else
				total_duration = CalculateDuration(clip);
		}

		public override string ToString()
		{
			if (string.IsNullOrEmpty(clipName))
				return displayName;
			else
				return "Res: " + clipName;
		}
	}
}
