// Stand-in for UnityEngine.Playables: PlayableAsset, IPlayableBehaviour/PlayableBehaviour, Playable, ScriptPlayable<T>, PlayableGraph, FrameData and the enums.
using System;
using System.Collections.Generic;

namespace UnityEngine.Playables
{
	public enum PlayState { Paused, Playing }
	/// <summary>
	/// Unity's enum also has Hold as its first value; this stub has only Loop and None, so Hold
	/// cannot be chosen.
	/// </summary>
	public enum DirectorWrapMode { Loop, None }
	public enum DirectorUpdateMode { GameTime, UnscaledGameTime, Manual }

	public interface IPlayableAsset
	{
		double duration { get; }
		Playable CreatePlayable(PlayableGraph graph, GameObject owner);
	}

	public interface IPlayableBehaviour
	{
		void OnGraphStart(Playable playable);
		void OnGraphStop(Playable playable);
		void OnPlayableCreate(Playable playable);
		void OnPlayableDestroy(Playable playable);
		void OnBehaviourPlay(Playable playable, FrameData info);
		void OnBehaviourPause(Playable playable, FrameData info);
		void PrepareFrame(Playable playable, FrameData info);
		void ProcessFrame(Playable playable, FrameData info, object playerData);
	}

	/// <summary>Base of script behaviours: every callback does nothing unless overridden.</summary>
	[Serializable]
	public abstract class PlayableBehaviour : IPlayableBehaviour, ICloneable
	{
		public virtual void OnGraphStart(Playable playable) { }
		public virtual void OnGraphStop(Playable playable) { }
		public virtual void OnPlayableCreate(Playable playable) { }
		public virtual void OnPlayableDestroy(Playable playable) { }
		public virtual void OnBehaviourPlay(Playable playable, FrameData info) { }
		public virtual void OnBehaviourPause(Playable playable, FrameData info) { }
		public virtual void PrepareFrame(Playable playable, FrameData info) { }
		public virtual void ProcessFrame(Playable playable, FrameData info, object playerData) { }

		public virtual object Clone()
		{
			return MemberwiseClone();
		}
	}

	/// <summary>An asset that makes the playable of a clip; an asset with no fixed length lasts forever.</summary>
	public abstract class PlayableAsset : ScriptableObject, IPlayableAsset
	{
		public virtual double duration
		{
			get { return double.PositiveInfinity; }
		}

		public abstract Playable CreatePlayable(PlayableGraph graph, GameObject owner);
	}

	public struct FrameData
	{
		public enum EvaluationType { Evaluate, Playback }

		public ulong frameId { get; internal set; }
		public float deltaTime { get; internal set; }
		public float weight { get; internal set; }
		public float effectiveWeight { get; internal set; }
		public float effectiveSpeed { get; internal set; }
		public EvaluationType evaluationType { get; internal set; }
	}

	/// <summary>One node of a graph: the behaviour it runs, its local time and duration.</summary>
	internal class PlayableNode
	{
		internal IPlayableBehaviour behaviour;
		internal double time;
		internal bool destroyed;
	}

	public struct Playable : IEquatable<Playable>
	{
		internal PlayableNode node;

		internal Playable(PlayableNode node)
		{
			this.node = node;
		}

		public static Playable Null
		{
			get { return new Playable(null); }
		}

		/// <summary>
		/// The inputCount is ignored, so no input ports are made, unlike Unity, whose new playable
		/// gets that many inputs.
		/// </summary>
		public static Playable Create(PlayableGraph graph, int inputCount = 0)
		{
			return graph.Add(null, inputCount);
		}

		public bool IsValid()
		{
			return node != null && !node.destroyed;
		}

		public double GetTime() { return node.time; }
		public void SetTime(double value) { node.time = value; }

		internal IPlayableBehaviour behaviour
		{
			get { return node != null ? node.behaviour : null; }
		}

		public bool Equals(Playable other) { return node == other.node; }
		public override bool Equals(object obj) { return obj is Playable && Equals((Playable)obj); }
		public override int GetHashCode() { return node != null ? node.GetHashCode() : 0; }
	}

	public struct ScriptPlayable<T> where T : class, IPlayableBehaviour, new()
	{
		Playable playable;

		/// <summary>The behaviour is a copy of the template (its Clone when it has one, else a field copy).</summary>
		public static ScriptPlayable<T> Create(PlayableGraph graph, T template, int inputCount = 0)
		{
			T behaviour = template == null ? new T() : template is ICloneable ? (T)((ICloneable)template).Clone() : Copy(template);
			return new ScriptPlayable<T> { playable = graph.Add(behaviour, inputCount) };
		}

		static T Copy(T template)
		{
			var clone = typeof(object).GetMethod("MemberwiseClone", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
			return (T)clone.Invoke(template, null);
		}

		public static implicit operator Playable(ScriptPlayable<T> playable)
		{
			return playable.playable;
		}
	}

	/// <summary>The playables a director made for one play, and the clock they run on.</summary>
	public struct PlayableGraph
	{
		internal class Data
		{
			internal DirectorUpdateMode updateMode = DirectorUpdateMode.GameTime;
			internal readonly List<PlayableNode> nodes = new List<PlayableNode>();
			internal bool playing;
			internal bool destroyed;
		}

		internal Data data;

		/// <summary>
		/// The name is dropped here; in Unity it labels the graph for debugging.
		/// </summary>
		public static PlayableGraph Create(string name = null)
		{
			return new PlayableGraph { data = new Data() };
		}

		internal Playable Add(IPlayableBehaviour behaviour, int inputCount)
		{
			var node = new PlayableNode { behaviour = behaviour };
			data.nodes.Add(node);
			var playable = new Playable(node);
			if (behaviour != null)
				behaviour.OnPlayableCreate(playable);
			return playable;
		}

		public bool IsValid() { return data != null && !data.destroyed; }
		public DirectorUpdateMode GetTimeUpdateMode() { return data.updateMode; }
		/// <summary>
		/// The mode is only stored, and this graph never advances time or evaluates by itself,
		/// whereas Unity's playing graph updates by this mode each frame.
		/// </summary>
		public void SetTimeUpdateMode(DirectorUpdateMode value) { data.updateMode = value; }

		/// <summary>Starts the graph: every behaviour gets OnGraphStart.</summary>
		public void Play()
		{
			if (data.playing)
				return;
			data.playing = true;
			foreach (var node in data.nodes.ToArray())
			{
				if (node.behaviour != null)
					node.behaviour.OnGraphStart(new Playable(node));
			}
		}

		/// <summary>Stops the graph: every behaviour gets OnGraphStop.</summary>
		public void Stop()
		{
			if (!data.playing)
				return;
			data.playing = false;
			foreach (var node in data.nodes.ToArray())
			{
				if (node.behaviour != null)
					node.behaviour.OnGraphStop(new Playable(node));
			}
		}

		/// <summary>Stops the graph and destroys its playables (OnPlayableDestroy).</summary>
		public void Destroy()
		{
			if (data == null || data.destroyed)
				return;
			Stop();
			data.destroyed = true;
			foreach (var node in data.nodes)
			{
				node.destroyed = true;
				if (node.behaviour != null)
					node.behaviour.OnPlayableDestroy(new Playable(node));
			}
			data.nodes.Clear();
		}
	}
}
