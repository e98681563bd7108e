using System;
using UnityEngine;
using UnityEngine.Timeline;
using UnityEngine.Playables;

namespace OBTAVEL.Playables
{
	/// <summary>
	/// Ancestor of playable assets for the timeline.
	/// </summary>
	[Serializable]
	public abstract class AudioPlayAsset : PlayableAsset, ITimelineClipAsset
	{
		/// <summary>
		/// The audio data.
		/// </summary>
		public AudioPlayBehaviour audio = new AudioPlayBehaviour();

		protected double total_duration = 0;

		public ClipCaps clipCaps
		{
			get
			{
				ClipCaps caps = ClipCaps.ClipIn | ClipCaps.SpeedMultiplier | ClipCaps.Blending;
				
				// Looping is offered to the timeline only when the handler's loop flag is set.
				if (audio.stream.Loop())
					caps |= ClipCaps.Looping;
				
				return caps;
			}
		}

		/// <summary>
		/// When overridden, returns the total duration of the Playable.
		/// </summary>
		public override double duration
		{
			get
			{
				// With no clips resolved, the duration falls back to the base value instead of the
				// stale total_duration.
				if (audio.stream.audio_clips == null)
					return base.duration;
				
				return total_duration;
			}
		}

		/// <summary>
		/// When overridden, man make the data associated to the asset and return the root
		/// of the Playable Object this asset represents.
		/// </summary>
		public override Playable CreatePlayable(PlayableGraph graph, GameObject owner)
		{
			// A graph driven by unscaled game time keeps playing while AudioListener is paused.
			audio.stream.IgnorePause(graph.GetTimeUpdateMode() == DirectorUpdateMode.UnscaledGameTime);
			
			if (audio.stream.audio_clips == null)
				return Playable.Null;
			
			return ScriptPlayable<AudioPlayBehaviour>.Create(graph, this.audio);
		}

		/// <summary>
		/// Calculate clip duration by frequency and number of samples.
		/// </summary>
		public static double CalculateDuration(AudioClip clip)
		{
			// For example, 88200 samples at 44100 Hz gives 2 seconds.
			return (double)clip.samples / clip.frequency;
		}

		/// <summary>
		/// Calculate clip pitch to specify custom duration.
		/// </summary>
		public static double CalculatePitch(AudioClip clip, double required_duration)
		{
			// For example, a 2 s clip with a 2.5 s target gives pitch 0.8; required_duration must
			// not be zero.
			return ((double)clip.samples / clip.frequency) / required_duration;
		}
	}
}
