// Stands in for the Spine runtime (Spine, Spine.Unity): SkeletonAnimation keeps its animation state and skin; nothing is drawn.
using System;
using System.Collections.Generic;

namespace Spine
{
	/// <summary>A named animation; every placeholder animation lasts one second.</summary>
	public class Animation
	{
		public Animation(string name, float duration)
		{
			Name = name;
			Duration = duration;
		}

		public string Name { get; private set; }
		public float Duration { get; private set; }
		public float duration { get { return Duration; } }
	}

	/// <summary>One animation playing (or queued) on a track.</summary>
	public class TrackEntry
	{
		public Animation Animation { get; internal set; }
		public Animation animation { get { return Animation; } }
		public bool Loop { get; set; }
		/// <summary>Seconds played; for a queued entry, Delay is the previous entry's track time at which it starts.</summary>
		public float TrackTime { get; set; }
		public float Delay { get; set; }
		public TrackEntry Next { get; internal set; }
	}

	/// <summary>
	/// Tracks of entries. SetAnimation replaces a track's entry (and its queue); AddAnimation queues
	/// after the last entry (delay &lt;= 0: when that entry ends, a looping one at the end of its
	/// current loop). Update advances every track and starts the queued entry when its time comes;
	/// a finished non-looping entry without one stays current.
	/// </summary>
	public class AnimationState
	{
		public const float PlaceholderDuration = 1f;

		private readonly List<TrackEntry> _tracks = new List<TrackEntry>();

		public TrackEntry GetCurrent(int trackIndex)
		{
			return trackIndex < _tracks.Count ? _tracks[trackIndex] : null;
		}

		public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
		{
			var entry = NewEntry(animationName, loop);
			SetCurrent(trackIndex, entry);
			return entry;
		}

		public TrackEntry AddAnimation(int trackIndex, string animationName, bool loop, float delay)
		{
			var entry = NewEntry(animationName, loop);
			var last = GetCurrent(trackIndex);
			if (last == null)
			{
				entry.Delay = delay;
				SetCurrent(trackIndex, entry);
				return entry;
			}
			while (last.Next != null)
				last = last.Next;
			if (delay <= 0f)
			{
				float d = last.Animation.Duration;
				delay += last.Loop ? d * (1 + (int)(last.TrackTime / d)) : Math.Max(d, last.TrackTime);
			}
			entry.Delay = delay;
			last.Next = entry;
			return entry;
		}

		internal void ClearTrack(int trackIndex)
		{
			SetCurrent(trackIndex, null);
		}

		public void Update(float delta)
		{
			for (int i = 0; i < _tracks.Count; i++)
			{
				var current = _tracks[i];
				if (current == null)
					continue;
				float d = delta;
				if (current.Delay > 0f)
				{
					current.Delay -= d;
					if (current.Delay > 0f)
						continue;
					d = -current.Delay;
					current.Delay = 0f;
				}
				current.TrackTime += d;
				var next = current.Next;
				if (next != null && current.TrackTime >= next.Delay)
				{
					next.TrackTime = current.TrackTime - next.Delay;
					next.Delay = 0f;
					SetCurrent(i, next);
				}
			}
		}

		private TrackEntry NewEntry(string animationName, bool loop)
		{
			return new TrackEntry { Animation = new Animation(animationName, PlaceholderDuration), Loop = loop };
		}

		private void SetCurrent(int trackIndex, TrackEntry entry)
		{
			while (_tracks.Count <= trackIndex)
				_tracks.Add(null);
			_tracks[trackIndex] = entry;
		}
	}

	public class Skin
	{
		public Skin(string name)
		{
			Name = name;
		}

		public string Name { get; private set; }
	}

	/// <summary>Holds the skin; no bones or slots are kept (nothing is drawn).</summary>
	public class Skeleton
	{
		public Skin Skin { get; private set; }

		public void SetSkin(string skinName)
		{
			Skin = string.IsNullOrEmpty(skinName) ? null : new Skin(skinName);
		}
	}
}

namespace Spine.Unity
{
	using UnityEngine;

	/// <summary>Marks a string field as a Spine animation name (an inspector picker in the editor).</summary>
	[AttributeUsage(AttributeTargets.Field)]
	public class SpineAnimation : Attribute
	{
	}

	/// <summary>
	/// The animated skeleton: its state advances every frame by Time.deltaTime * timeScale.
	/// AnimationName sets (or reads) track 0's animation, looping as loop says.
	/// </summary>
	public class SkeletonAnimation : MonoBehaviour
	{
		[SerializeField] private string _animationName;
		public bool loop;
		public float timeScale = 1f;
		public string initialSkinName;

		[NonSerialized] private Spine.AnimationState _state;
		[NonSerialized] private Skeleton _skeleton;

		/// <summary>Made on first use, as the real component initializes itself when asked, so another Awake may reach it first.</summary>
		public Spine.AnimationState state { get { Initialize(); return _state; } }
		public Spine.AnimationState AnimationState { get { return state; } }
		public Skeleton Skeleton { get { Initialize(); return _skeleton; } }

		public string AnimationName
		{
			get
			{
				var entry = state.GetCurrent(0);
				return entry == null ? null : entry.Animation.Name;
			}
			set
			{
				if (AnimationName == value)
					return;
				_animationName = value;
				if (string.IsNullOrEmpty(value))
					state.ClearTrack(0);
				else
					state.SetAnimation(0, value, loop);
			}
		}

		/// <summary>A fresh state and skeleton from the serialized fields (also for a copy made by Instantiate).</summary>
		private void Initialize()
		{
			if (_state != null)
				return;
			_state = new Spine.AnimationState();
			_skeleton = new Skeleton();
			_skeleton.SetSkin(initialSkinName);
			if (!string.IsNullOrEmpty(_animationName))
				_state.SetAnimation(0, _animationName, loop);
		}

		private void Awake()
		{
			Initialize();
		}

		private void Update()
		{
			state.Update(Time.deltaTime * timeScale);
		}
	}
}
