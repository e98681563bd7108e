// Stand-in for Unity's engine: rendering parts that hold their state and draw nothing (renderers, sprites, particles, animator, camera).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	/// <summary>Sorting layers by name; a layer's value is its place in the list.</summary>
	public struct SortingLayer
	{
		/// <summary>
		/// Sorting layer IDs here are positions in this list, with Default at 0, whereas Unity's
		/// layer IDs are unique numbers separate from the layers' order.
		/// </summary>
		static readonly List<string> names = new List<string> { "Default", "Instruments", "God" };
		public static int NameToID(string name)
		{
			int i = names.IndexOf(name ?? "Default");
			// A name that matches no layer is added as a new layer here, while Unity does not
			// create sorting layers at runtime.
			if (i < 0) { names.Add(name); i = names.Count - 1; }
			return i;
		}
		public static string IDToName(int id) => id >= 0 && id < names.Count ? names[id] : "";
		/// <summary>
		/// This gives back the ID itself, which here is the list position; Unity gives the layer's
		/// place in the sorting order instead.
		/// </summary>
		public static int GetLayerValueFromID(int id) => id;
	}

	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
	}

	/// <summary>A texture of a size (pixels are not kept; placeholder art).</summary>
	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
	}

	/// <summary>A picture cut from a texture: rect in pixels, pivot in pixels, pixels per unit.</summary>
	public sealed class Sprite : Object
	{
		public Texture2D texture { get; private set; }
		public Rect rect { get; private set; }
		public Vector2 pivot { get; private set; }
		public float pixelsPerUnit { get; private set; } = 100f;
		public Bounds bounds => new Bounds(new Vector3((rect.width / 2f - pivot.x) / pixelsPerUnit, (rect.height / 2f - pivot.y) / pixelsPerUnit, 0), new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0));

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f) =>
			new Sprite { texture = texture, rect = rect, pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height), pixelsPerUnit = pixelsPerUnit, m_name = texture ? texture.name : "" };

		/// <summary>A blank 100x100 pixel sprite, pivot at its centre (one world unit square).</summary>
		internal static Sprite Placeholder(string name)
		{
			Sprite s = Create(new Texture2D(100, 100) { m_name = name }, new Rect(0, 0, 100, 100), new Vector2(0.5f, 0.5f));
			s.m_name = name;
			return s;
		}
	}

	/// <summary>Base of renderers: enabled and sorting; draws nothing.</summary>
	public class Renderer : Component
	{
		internal bool m_enabled = true;
		internal int m_sortingLayerID;
		public int sortingOrder;
		public bool enabled { get { return m_enabled; } set { m_enabled = value; } }
		public string sortingLayerName { get { return SortingLayer.IDToName(m_sortingLayerID); } set { m_sortingLayerID = SortingLayer.NameToID(value); } }
		public int sortingLayerID => m_sortingLayerID;
		/// <summary>
		/// A plain Renderer gives a zero-sized box at its position here; Unity computes renderer
		/// bounds from the drawn geometry.
		/// </summary>
		public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
	}

	/// <summary>Shows a sprite (state only).</summary>
	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
		public bool flipX, flipY;

		/// <summary>The sprite's box in world space.</summary>
		public override Bounds bounds
		{
			get
			{
				if (!sprite) return new Bounds(transform.position, Vector3.zero);
				Bounds local = sprite.bounds;
				var b = new Bounds(transform.TransformPoint(local.min), Vector3.zero);
				b.Encapsulate(transform.TransformPoint(local.max));
				b.Encapsulate(transform.TransformPoint(new Vector3(local.min.x, local.max.y, 0)));
				b.Encapsulate(transform.TransformPoint(new Vector3(local.max.x, local.min.y, 0)));
				return b;
			}
		}
	}

	public enum ParticleSystemCurveMode { Constant, Curve }
	public enum ParticleSystemStopBehavior { StopEmittingAndClear, StopEmitting }

	/// <summary>A particle emitter: emits while playing (duration, or forever when looping); particles live startLifetime.</summary>
	public sealed class ParticleSystem : Behaviour, IEngineTick
	{
		/// <summary>A value that is a constant, a range or a curve times a multiplier.</summary>
		[Serializable]
		public struct MinMaxCurve
		{
			public ParticleSystemCurveMode mode;
			public float constantMin, constantMax, curveMultiplier;
			public AnimationCurve curveMax;
			public MinMaxCurve(float constant) : this() { mode = ParticleSystemCurveMode.Constant; constantMin = constantMax = constant; curveMultiplier = 1; }
			public MinMaxCurve(float multiplier, AnimationCurve curve) : this() { mode = ParticleSystemCurveMode.Curve; curveMultiplier = multiplier; curveMax = curve; }
			public AnimationCurve curve => curveMax;
			public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve(constant);
		}

		/// <summary>The main settings; the struct writes through to its particle system.</summary>
		public struct MainModule
		{
			internal ParticleSystem ps;
			public float duration { get { return ps.m_duration; } set { ps.m_duration = value; } }
			public bool loop { get { return ps.m_loop; } set { ps.m_loop = value; } }
			public bool playOnAwake { get { return ps.m_playOnAwake; } set { ps.m_playOnAwake = value; } }
			public MinMaxCurve startLifetime { get { return ps.m_startLifetime; } set { ps.m_startLifetime = value; } }
		}

		public struct EmissionModule
		{
			internal ParticleSystem ps;
			public MinMaxCurve rate => ps.m_rate;
		}

		public struct SizeOverLifetimeModule
		{
			internal ParticleSystem ps;
			public MinMaxCurve size { get { return ps.m_size; } set { ps.m_size = value; } }
		}

		internal float m_duration = 5f;
		internal bool m_loop = true, m_playOnAwake = true;
		internal MinMaxCurve m_startLifetime = 5f, m_rate = 10f;
		internal MinMaxCurve m_size = new MinMaxCurve(1f, AnimationCurve.Linear(0, 1, 1, 1));
		[NonSerialized] bool playing, paused;
		[NonSerialized] double elapsed, linger, emittedFor;

		public MainModule main => new MainModule { ps = this };
		public EmissionModule emission => new EmissionModule { ps = this };
		public SizeOverLifetimeModule sizeOverLifetime => new SizeOverLifetimeModule { ps = this };
		public bool loop { get { return m_loop; } set { m_loop = value; } }
		public bool isPlaying => playing && !paused;
		bool Emitting => m_loop || elapsed < m_duration;
		bool Emits => playing && !paused && Emitting;

		public void SetEmissionRate(float rate) { m_rate = rate; }

		public void Play() => Play(true);
		public void Play(bool withChildren)
		{
			foreach (ParticleSystem p in Systems(withChildren))
			{
				if (p.paused) { p.paused = false; continue; }
				if (p.playing) continue;
				p.playing = true;
				p.elapsed = p.emittedFor = 0;
			}
		}
		public void Stop() => Stop(true, ParticleSystemStopBehavior.StopEmitting);
		public void Stop(bool withChildren, ParticleSystemStopBehavior stopBehavior = ParticleSystemStopBehavior.StopEmitting)
		{
			foreach (ParticleSystem p in Systems(withChildren))
			{
				// No particles are simulated in this stub. Stopping keeps the system alive for the
				// largest constant start lifetime, and a lifetime in curve mode counts as 0. Unity
				// instead lets each emitted particle live out its own lifetime.
				if (p.playing && p.Emitting) p.linger = p.m_startLifetime.constantMax;
				p.playing = p.paused = false;
				if (stopBehavior == ParticleSystemStopBehavior.StopEmittingAndClear) p.linger = 0;
			}
		}
		/// <summary>
		/// This reads the stub's timers and flags rather than counting live particles as Unity
		/// does.
		/// </summary>
		public bool IsAlive(bool withChildren) => Systems(withChildren).Any(p => p.Emits || p.linger > 0 || p.paused);

		IEnumerable<ParticleSystem> Systems(bool withChildren) => withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };

		internal override void OnAdded() => EngineLoop.tickers.Add(this);
		internal override void OnEngineEnable() { if (m_playOnAwake) Play(false); }
		internal override void OnEngineDisable() { playing = paused = false; linger = 0; }

		void IEngineTick.Tick()
		{
			if (!m_isOn || paused) return;
			double dt = Time.deltaTime;
			if (linger > 0) linger -= dt;
			if (!playing) return;
			bool wasEmitting = Emitting;
			elapsed += dt;
			if (wasEmitting) emittedFor += dt;
			if (m_loop) return;
			if (wasEmitting && !Emitting) linger = m_startLifetime.constantMax;
			if (!Emitting && linger <= 0) playing = false;
		}
	}

	/// <summary>Plays named states (state only: no controller is evaluated).</summary>
	public sealed class Animator : Behaviour
	{
		[NonSerialized] readonly Dictionary<int, string> states = new Dictionary<int, string>();
		[NonSerialized] readonly Dictionary<string, object> parameters = new Dictionary<string, object>();

		/// <summary>
		/// normalizedTime is ignored here, and layer -1 stores the state on layer 0. In Unity, -1
		/// plays the first state with that name on any layer.
		/// </summary>
		public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity) { states[Math.Max(0, layer)] = stateName; }
		/// <summary>Stand-in: the state last played on that layer (null before any).</summary>
		public string GetCurrentStateName(int layer = 0) => states.TryGetValue(layer, out string s) ? s : null;

		public void SetTrigger(string name) => parameters[name] = true;
	}

	/// <summary>An orthographic (or perspective) view of the world; Screen gives its pixel size.</summary>
	public sealed class Camera : Behaviour
	{
		public bool orthographic = true;
		public float orthographicSize = 5f, fieldOfView = 60f;
		public Rect rect = new Rect(0, 0, 1, 1);

		/// <summary>The first enabled camera tagged MainCamera.</summary>
		public static Camera main => EngineLoop.objects.Where(g => !g.m_destroyed && g.m_tag == "MainCamera" && g.activeInHierarchy)
			.Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);

		public float aspect => (float)pixelWidth / pixelHeight;
		public int pixelWidth => (int)(Screen.width * rect.width);
		public int pixelHeight => (int)(Screen.height * rect.height);
		public Rect pixelRect => new Rect(rect.x * Screen.width, rect.y * Screen.height, pixelWidth, pixelHeight);

		float HalfHeight(float distance) => orthographic ? orthographicSize : distance * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);

		/// <summary>Screen pixels (z = distance in front of the camera) to a world point.</summary>
		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			Rect r = pixelRect;
			return ViewportToWorldPoint(new Vector3((p.x - r.x) / r.width, (p.y - r.y) / r.height, p.z));
		}
		public Vector3 ViewportToWorldPoint(Vector3 v)
		{
			float h = HalfHeight(v.z);
			var local = new Vector3((v.x * 2 - 1) * h * aspect, (v.y * 2 - 1) * h, v.z);
			return transform.position + transform.rotation * local;
		}
		public Vector3 WorldToViewportPoint(Vector3 w)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (w - transform.position);
			float h = HalfHeight(local.z);
			return new Vector3((local.x / (h * aspect) + 1) / 2, (local.y / h + 1) / 2, local.z);
		}
		public Vector3 WorldToScreenPoint(Vector3 w)
		{
			Vector3 v = WorldToViewportPoint(w);
			Rect r = pixelRect;
			return new Vector3(r.x + v.x * r.width, r.y + v.y * r.height, v.z);
		}
	}
}
