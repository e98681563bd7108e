// Stand-in for UnityEngine.Timeline: TimelineAsset, TrackAsset, PlayableTrack, TimelineClip, ITimelineClipAsset, ClipCaps and the track attributes; built in code (CreateTrack/CreateClip).
using System;
using System.Collections.Generic;
using UnityEngine.Playables;

namespace UnityEngine.Timeline
{
	[Flags]
	public enum ClipCaps
	{
		Looping = 1,
		ClipIn = 4,
		SpeedMultiplier = 8,
		Blending = 16
	}

	public interface ITimelineClipAsset
	{
	}

	/// <summary>The clip asset types a track takes; the first one is what CreateDefaultClip makes.</summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class TrackClipTypeAttribute : Attribute
	{
		public readonly Type inspectedType;
		public readonly bool allowAutoCreate;

		public TrackClipTypeAttribute(Type clipClass, bool allowAutoCreate = true)
		{
			inspectedType = clipClass;
			this.allowAutoCreate = allowAutoCreate;
		}
	}

	[AttributeUsage(AttributeTargets.Class)]
	public class TrackColorAttribute : Attribute
	{
		public Color color { get; private set; }

		public TrackColorAttribute(float r, float g, float b)
		{
			color = new Color(r, g, b);
		}
	}

	/// <summary>A clip on a track: when it plays (start..end), from where in its asset (clipIn), how fast (timeScale).</summary>
	[Serializable]
	public class TimelineClip
	{
		/// <summary>Length given to a new clip whose asset has no fixed length.</summary>
		public const double kDefaultClipDurationInSeconds = 5;

		public double start;
		public double duration;
		public double clipIn;
		public double timeScale = 1;
		public double easeInDuration;
		public double easeOutDuration;
		public string displayName;
		public Object asset;

		public TrackAsset parentTrack { get; internal set; }

		public double end
		{
			get { return start + duration; }
		}

		/// <summary>Blend weight at a timeline time: 1 inside the clip, ramping over its ease-in and ease-out.</summary>
		internal float Weight(double time)
		{
			double weight = 1;
			if (easeInDuration > 0)
				weight = Math.Min(weight, (time - start) / easeInDuration);
			if (easeOutDuration > 0)
				weight = Math.Min(weight, (end - time) / easeOutDuration);
			return (float)Math.Max(0, weight);
		}

		/// <summary>The clip's own time at a timeline time.</summary>
		internal double LocalTime(double time)
		{
			return clipIn + (time - start) * timeScale;
		}
	}

	/// <summary>A row of clips. CreateClip adds one after the last clip.</summary>
	public abstract class TrackAsset : PlayableAsset
	{
		[SerializeField] protected internal List<TimelineClip> m_Clips = new List<TimelineClip>();
		public bool muted;

		public TimelineAsset timelineAsset { get; internal set; }

		public double start
		{
			get
			{
				double result = m_Clips.Count > 0 ? double.MaxValue : 0;
				foreach (var clip in m_Clips)
					result = Math.Min(result, clip.start);
				return result;
			}
		}

		public double end
		{
			get
			{
				double result = 0;
				foreach (var clip in m_Clips)
					result = Math.Max(result, clip.end);
				return result;
			}
		}

		public override double duration
		{
			get { return end - start; }
		}

		public TimelineClip CreateClip<T>() where T : ScriptableObject, IPlayableAsset
		{
			return AddClip(ScriptableObject.CreateInstance<T>());
		}

		TimelineClip AddClip(ScriptableObject asset)
		{
			double length = ((IPlayableAsset)asset).duration;
			var clip = new TimelineClip
			{
				asset = asset,
				start = end,
				duration = length > 0 && !double.IsInfinity(length) ? length : TimelineClip.kDefaultClipDurationInSeconds,
				displayName = asset.GetType().Name,
				parentTrack = this
			};
			m_Clips.Add(clip);
			return clip;
		}

		/// <summary>The node the track's clips feed into.</summary>
		public virtual Playable CreateTrackMixer(PlayableGraph graph, GameObject go, int inputCount)
		{
			return Playable.Create(graph, inputCount);
		}

		public override Playable CreatePlayable(PlayableGraph graph, GameObject go)
		{
			return CreateTrackMixer(graph, go, m_Clips.Count);
		}

		/// <summary>Sends the track its OnEnable message, as the engine does when the track is loaded for play.</summary>
		internal void SendOnEnable()
		{
			EngineLoop.CallAll(this, "OnEnable");
		}
	}

	/// <summary>A track of script clips.</summary>
	public class PlayableTrack : TrackAsset { }

	/// <summary>Tracks of clips; lasts until the end of its last clip unless given a fixed length.</summary>
	public class TimelineAsset : PlayableAsset
	{
		public enum DurationMode { BasedOnClips, FixedLength }

		public DurationMode durationMode = DurationMode.BasedOnClips;
		public double fixedDuration;
		[SerializeField] List<TrackAsset> m_Tracks = new List<TrackAsset>();

		public override double duration
		{
			get
			{
				if (durationMode == DurationMode.FixedLength)
					return fixedDuration;
				double result = 0;
				foreach (var track in m_Tracks)
					result = Math.Max(result, track.end);
				return result;
			}
		}

		/// <summary>Stand-in for building a timeline in code: a new track of type T at the end.</summary>
		public T CreateTrack<T>(string trackName) where T : TrackAsset, new()
		{
			T track = ScriptableObject.CreateInstance<T>();
			track.name = trackName;
			track.timelineAsset = this;
			m_Tracks.Add(track);
			return track;
		}

		/// <summary>
		/// Readies the timeline for play: each unmuted track gets OnEnable and its mixer, each clip asset makes its
		/// playable. The returned playable runs them (TimelinePlayable).
		/// </summary>
		public override Playable CreatePlayable(PlayableGraph graph, GameObject go)
		{
			var runner = new TimelinePlayable();
			foreach (var track in m_Tracks)
			{
				if (track.muted)
					continue;
				track.SendOnEnable();
				track.CreatePlayable(graph, go);
				foreach (var clip in track.m_Clips)
				{
					var asset = clip.asset as IPlayableAsset;
					if (asset != null)
						runner.clips.Add(new TimelinePlayable.Slot { clip = clip, playable = asset.CreatePlayable(graph, go) });
				}
			}
			return ScriptPlayable<TimelinePlayable>.Create(graph, runner);
		}
	}

	/// <summary>
	/// Runs a timeline's clips by the root playable's time: OnBehaviourPlay when a clip starts, PrepareFrame and
	/// ProcessFrame with its weight while inside, OnBehaviourPause when it ends or the timeline pauses.
	/// </summary>
	internal class TimelinePlayable : PlayableBehaviour
	{
		internal class Slot
		{
			internal TimelineClip clip;
			internal Playable playable;
			internal bool active;
		}

		internal readonly List<Slot> clips = new List<Slot>();

		public override object Clone()
		{
			return this;
		}

		static FrameData Frame(FrameData info, float weight)
		{
			info.weight = weight;
			info.effectiveWeight = weight;
			return info;
		}

		public override void PrepareFrame(Playable playable, FrameData info)
		{
			double time = playable.GetTime();
			foreach (var slot in clips)
			{
				IPlayableBehaviour behaviour = slot.playable.behaviour;
				bool inside = time >= slot.clip.start && time < slot.clip.end;
				if (behaviour == null)
					continue;
				if (inside)
				{
					slot.playable.SetTime(slot.clip.LocalTime(time));
					var frame = Frame(info, slot.clip.Weight(time));
					if (!slot.active)
					{
						slot.active = true;
						behaviour.OnBehaviourPlay(slot.playable, frame);
					}
					behaviour.PrepareFrame(slot.playable, frame);
				}
				else if (slot.active)
				{
					slot.active = false;
					behaviour.OnBehaviourPause(slot.playable, Frame(info, 0));
				}
			}
		}

		public override void ProcessFrame(Playable playable, FrameData info, object playerData)
		{
			double time = playable.GetTime();
			foreach (var slot in clips)
			{
				if (slot.active)
					slot.playable.behaviour.ProcessFrame(slot.playable, Frame(info, slot.clip.Weight(time)), null);
			}
		}

		public override void OnBehaviourPause(Playable playable, FrameData info)
		{
			foreach (var slot in clips)
			{
				if (!slot.active)
					continue;
				slot.active = false;
				slot.playable.behaviour.OnBehaviourPause(slot.playable, Frame(info, 0));
			}
		}
	}
}
