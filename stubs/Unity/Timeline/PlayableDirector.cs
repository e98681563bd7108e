// Stand-in for UnityEngine.Playables.PlayableDirector: plays a PlayableAsset (a TimelineAsset) on the stand-in's frame clock.
using System;

namespace UnityEngine.Playables
{
	/// <summary>
	/// Plays its asset from initialTime: state is Playing until the asset's duration has passed, then the
	/// extrapolationMode decides: None stops (stopped event), Loop starts over, Hold stays on the last frame.
	/// Play On Awake starts it at Start, after the scene has set its fields.
	/// </summary>
	public class PlayableDirector : MonoBehaviour
	{
		[SerializeField] PlayableAsset m_PlayableAsset;
		public bool playOnAwake = true;
		public DirectorWrapMode extrapolationMode = DirectorWrapMode.None;
		public DirectorUpdateMode timeUpdateMode = DirectorUpdateMode.GameTime;
		public double initialTime;
		public double time;

		[field: NonSerialized] public event Action<PlayableDirector> played;
		[field: NonSerialized] public event Action<PlayableDirector> stopped;

		[NonSerialized] PlayableGraph graph;
		[NonSerialized] Playable root;
		[NonSerialized] PlayState m_State;

		public PlayableAsset playableAsset
		{
			get { return m_PlayableAsset; }
			set { m_PlayableAsset = value; }
		}

		public PlayState state
		{
			get { return m_State; }
			private set { m_State = value; }
		}

		public double duration
		{
			get { return m_PlayableAsset != null ? m_PlayableAsset.duration : 0; }
		}

		void Start()
		{
			if (playOnAwake && !graph.IsValid())
				Play();
		}

		/// <summary>Builds the graph on the first play (the asset's CreatePlayable), then plays from the current time.</summary>
		public void Play()
		{
			if (m_PlayableAsset == null || state == PlayState.Playing)
				return;
			if (!graph.IsValid())
			{
				time = initialTime;
				graph = PlayableGraph.Create(name);
				graph.SetTimeUpdateMode(timeUpdateMode);
				root = m_PlayableAsset.CreatePlayable(graph, gameObject);
			}
			graph.Play();
			state = PlayState.Playing;
			if (played != null)
				played(this);
			Evaluate(0, FrameData.EvaluationType.Playback);
		}

		/// <summary>Ends the play: the graph is destroyed and the time goes back to the start.</summary>
		public void Stop()
		{
			if (!graph.IsValid())
				return;
			state = PlayState.Paused;
			PauseClips();
			graph.Destroy();
			graph = default(PlayableGraph);
			root = Playable.Null;
			time = initialTime;
			if (stopped != null)
				stopped(this);
		}

		void PauseClips()
		{
			if (root.IsValid() && root.behaviour != null)
				root.behaviour.OnBehaviourPause(root, new FrameData { evaluationType = FrameData.EvaluationType.Playback });
		}

		void Evaluate(float deltaTime, FrameData.EvaluationType type)
		{
			if (!root.IsValid() || root.behaviour == null)
				return;
			root.SetTime(time);
			var info = new FrameData { deltaTime = deltaTime, weight = 1, effectiveWeight = 1, effectiveSpeed = 1, evaluationType = type, frameId = (ulong)Time.frameCount };
			root.behaviour.PrepareFrame(root, info);
			root.behaviour.ProcessFrame(root, info, null);
		}

		void Update()
		{
			if (state != PlayState.Playing || timeUpdateMode == DirectorUpdateMode.Manual)
				return;
			float delta = timeUpdateMode == DirectorUpdateMode.UnscaledGameTime ? Time.unscaledDeltaTime : Time.deltaTime;
			time += delta;
			double length = duration;
			if (time >= length)
			{
				switch (extrapolationMode)
				{
					case DirectorWrapMode.None:
						Stop();
						return;
					case DirectorWrapMode.Loop:
						PauseClips();
						time = length > 0 ? time % length : 0;
						break;
					default:
						time = length;
						break;
				}
			}
			Evaluate(delta, FrameData.EvaluationType.Playback);
		}

		void OnDestroy()
		{
			if (graph.IsValid())
			{
				PauseClips();
				graph.Destroy();
			}
		}
	}
}
