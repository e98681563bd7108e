// Stands in for DOTween (DG.Tweening): a small tween engine stepped once a frame by a hidden MonoBehaviour.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
	public delegate void TweenCallback();

	public enum Ease
	{
		Linear, InSine, OutSine, InOutSine, InQuad, OutQuad, InOutQuad, InCubic, InOutExpo,
		InCirc, OutCirc, InOutCirc, InBack, OutBack, InOutBack, OutBounce, OutElastic
	}

	public enum LoopType { Restart, Yoyo }

	/// <summary>
	/// A tween or sequence. Its time runs from its first step; each loop lasts duration, Yoyo loops
	/// run backwards every second time. Start values are read at the first step.
	/// </summary>
	public abstract class Tween
	{
		internal object target;
		internal float duration, position;
		internal Ease ease = Ease.OutQuad;
		internal int loops = 1;
		internal LoopType loopType;
		internal bool unscaled, started, completed, active = true, sequenced;
		internal TweenCallback onComplete;

		protected Tween()
		{
			DOTween.Add(this);
		}

		internal float FullDuration
		{
			get { return loops < 0 ? float.PositiveInfinity : duration * loops; }
		}

		/// <summary>DOTween's safe mode: a tween whose target was destroyed stops quietly.</summary>
		internal bool TargetGone()
		{
			UnityEngine.Object o = target as UnityEngine.Object;
			return target != null && o == null;
		}

		/// <summary>Stops the tween; with complete it first jumps to its end, calling OnComplete.</summary>
		public void Kill(bool complete = false)
		{
			if (!active || sequenced)
				return;
			if (complete && loops >= 0 && !TargetGone())
				Goto(FullDuration);
			active = false;
			DOTween.Remove(this);
		}

		/// <summary>Shows the tween at time t from its start; true once its end is reached.</summary>
		internal bool Goto(float t)
		{
			position = t;
			if (!started)
			{
				started = true;
				Startup();
			}
			bool end = loops >= 0 && t >= FullDuration;
			int loop = 0;
			float lt = 0f;
			if (end)
			{
				loop = Math.Max(loops, 1) - 1;
				lt = duration;
			}
			else if (duration > 0f)
			{
				loop = (int)(t / duration);
				lt = t - loop * duration;
			}
			if (loopType == LoopType.Yoyo && loop % 2 == 1)
				lt = duration - lt;
			Render(lt);
			if (end && !completed)
			{
				completed = true;
				if (onComplete != null)
					onComplete();
			}
			return end;
		}

		internal void Step(float dt)
		{
			if (TargetGone())
				Kill();
			else if (Goto(position + dt))
				Kill();
		}

		internal virtual void Startup()
		{
		}

		/// <summary>Shows the tween at time lt (0..duration) within one loop.</summary>
		internal abstract void Render(float lt);
	}

	/// <summary>Tweens one value: startup reads the start value and returns the setter for an eased 0..1 progress.</summary>
	public sealed class Tweener : Tween
	{
		private readonly Func<Action<float>> _startup;
		private Action<float> _set;

		internal Tweener(object target, float duration, Func<Action<float>> startup)
		{
			this.target = target;
			this.duration = duration;
			_startup = startup;
		}

		internal override void Startup()
		{
			_set = _startup();
		}

		internal override void Render(float lt)
		{
			_set(EaseCurve.Evaluate(ease, duration > 0f ? lt / duration : 1f));
		}
	}

	/// <summary>Tweens placed on one timeline: Append after everything so far, Join beside the last appended one.</summary>
	public sealed class Sequence : Tween
	{
		private readonly List<KeyValuePair<float, Tween>> _items = new List<KeyValuePair<float, Tween>>();
		private float _lastStart;

		internal Sequence()
		{
			ease = Ease.Linear;
		}

		public Sequence Append(Tween t)
		{
			_lastStart = duration;
			return Insert(duration, t);
		}

		public Sequence Join(Tween t)
		{
			return Insert(_lastStart, t);
		}

		private Sequence Insert(float at, Tween t)
		{
			DOTween.Remove(t);
			t.sequenced = true;
			_items.Add(new KeyValuePair<float, Tween>(at, t));
			duration = Math.Max(duration, at + t.FullDuration);
			return this;
		}

		internal override void Render(float lt)
		{
			foreach (var item in _items)
				if (lt >= item.Key && !item.Value.TargetGone())
					item.Value.Goto(lt - item.Key);
		}
	}

	public static class DOTween
	{
		private static readonly List<Tween> _tweens = new List<Tween>();
		private static DOTweenComponent _driver;

		public static Sequence Sequence()
		{
			return new Sequence();
		}

		/// <summary>The first tween (or the first after the engine was reset) creates the hidden driver.</summary>
		internal static void Add(Tween t)
		{
			if (_driver == null)
			{
				_tweens.Clear();
				var go = new GameObject("[DOTween]");
				UnityEngine.Object.DontDestroyOnLoad(go);
				_driver = go.AddComponent<DOTweenComponent>();
			}
			_tweens.Add(t);
		}

		internal static void Remove(Tween t)
		{
			_tweens.Remove(t);
		}

		internal static void Clear()
		{
			_tweens.Clear();
		}

		/// <summary>Steps every running tween; tweens made during the step start next frame.</summary>
		internal static void Update()
		{
			foreach (var t in _tweens.ToArray())
				if (t.active)
					t.Step(t.unscaled ? Time.unscaledDeltaTime : Time.deltaTime);
		}

		internal static int Kill(object target, bool complete)
		{
			int n = 0;
			foreach (var t in _tweens.ToArray())
				if (t.active && ReferenceEquals(t.target, target))
				{
					t.Kill(complete);
					n++;
				}
			return n;
		}
	}

	/// <summary>The hidden driver object: its Update steps all tweens.</summary>
	internal sealed class DOTweenComponent : MonoBehaviour
	{
		private void Update()
		{
			DOTween.Update();
		}

		private void OnDestroy()
		{
			DOTween.Clear();
		}
	}

	public static class DOVirtual
	{
		/// <summary>Calls callback after delay seconds (real time unless ignoreTimeScale is false).</summary>
		public static Tween DelayedCall(float delay, TweenCallback callback, bool ignoreTimeScale = true)
		{
			var t = new Tweener(null, delay, () => p => { });
			t.ease = Ease.Linear;
			t.unscaled = ignoreTimeScale;
			t.onComplete = callback;
			return t;
		}
	}

	public static class TweenSettingsExtensions
	{
		/// <summary>The object whose DOKill also kills this tween.</summary>
		public static T SetTarget<T>(this T t, object target) where T : Tween
		{
			t.target = target;
			return t;
		}

		public static T SetEase<T>(this T t, Ease ease) where T : Tween
		{
			t.ease = ease;
			return t;
		}

		public static T SetLoops<T>(this T t, int loops) where T : Tween
		{
			return t.SetLoops(loops, t.loopType);
		}

		/// <summary>-1 loops forever; 0 counts as 1.</summary>
		public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
		{
			t.loops = loops < 0 ? -1 : Math.Max(loops, 1);
			t.loopType = loopType;
			return t;
		}

		/// <summary>true: the tween runs on unscaled time (goes on while the game is paused).</summary>
		public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween
		{
			t.unscaled = isIndependentUpdate;
			return t;
		}

		public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
		{
			t.onComplete = action;
			return t;
		}
	}

	public static class ShortcutExtensions
	{
		private static float Lerp(float a, float b, float p, bool snap = false)
		{
			float v = a + (b - a) * p;
			return snap ? (float)Math.Round(v) : v;
		}

		private static Vector3 Lerp(Vector3 a, Vector3 b, float p, bool snap = false)
		{
			return new Vector3(Lerp(a.x, b.x, p, snap), Lerp(a.y, b.y, p, snap), Lerp(a.z, b.z, p, snap));
		}

		public static Tweener DOMove(this Transform t, Vector3 endValue, float duration, bool snapping = false)
		{
			return new Tweener(t, duration, () => { var a = t.position; return p => t.position = Lerp(a, endValue, p, snapping); });
		}

		public static Tweener DOMoveY(this Transform t, float endValue, float duration, bool snapping = false)
		{
			return new Tweener(t, duration, () =>
			{
				float a = t.position.y;
				return p => { var v = t.position; v.y = Lerp(a, endValue, p, snapping); t.position = v; };
			});
		}

		public static Tweener DOLocalMove(this Transform t, Vector3 endValue, float duration, bool snapping = false)
		{
			return new Tweener(t, duration, () => { var a = t.localPosition; return p => t.localPosition = Lerp(a, endValue, p, snapping); });
		}

		public static Tweener DOLocalMoveX(this Transform t, float endValue, float duration, bool snapping = false)
		{
			return new Tweener(t, duration, () =>
			{
				float a = t.localPosition.x;
				return p => { var v = t.localPosition; v.x = Lerp(a, endValue, p, snapping); t.localPosition = v; };
			});
		}

		public static Tweener DOLocalMoveY(this Transform t, float endValue, float duration, bool snapping = false)
		{
			return new Tweener(t, duration, () =>
			{
				float a = t.localPosition.y;
				return p => { var v = t.localPosition; v.y = Lerp(a, endValue, p, snapping); t.localPosition = v; };
			});
		}

		public static Tweener DOScale(this Transform t, Vector3 endValue, float duration)
		{
			return new Tweener(t, duration, () => { var a = t.localScale; return p => t.localScale = Lerp(a, endValue, p); });
		}

		public static Tweener DOScaleX(this Transform t, float endValue, float duration)
		{
			return new Tweener(t, duration, () =>
			{
				float a = t.localScale.x;
				return p => { var v = t.localScale; v.x = Lerp(a, endValue, p); t.localScale = v; };
			});
		}

		/// <summary>
		/// Shakes localPosition through vibrato*duration random points (directions within
		/// randomness degrees of the opposite of the last one, fading out), ending at the start.
		/// </summary>
		public static Tweener DOShakePosition(this Transform t, float duration, Vector3 strength, int vibrato = 10, float randomness = 90f, bool snapping = false, bool fadeOut = true)
		{
			var tw = new Tweener(t, duration, () =>
			{
				var a = t.localPosition;
				int n = Math.Max(2, (int)(vibrato * duration));
				var offsets = new Vector3[n + 1];
				float angle = UnityEngine.Random.Range(0f, 360f);
				for (int i = 1; i < n; i++)
				{
					float k = fadeOut ? 1f - (i - 1f) / n : 1f;
					float r = angle * (float)Math.PI / 180f;
					offsets[i] = new Vector3(MathF.Cos(r) * strength.x * k, MathF.Sin(r) * strength.y * k, 0f);
					angle += 180f + UnityEngine.Random.Range(-randomness, randomness);
				}
				return p =>
				{
					float f = p * n;
					int i = Math.Min((int)f, n - 1);
					t.localPosition = Lerp(a + offsets[i], a + offsets[i + 1], f - i, snapping);
				};
			});
			tw.ease = Ease.Linear;
			return tw;
		}

		public static Tweener DOAnchorPos(this RectTransform t, Vector2 endValue, float duration, bool snapping = false)
		{
			return new Tweener(t, duration, () =>
			{
				var a = t.anchoredPosition;
				return p => t.anchoredPosition = new Vector2(Lerp(a.x, endValue.x, p, snapping), Lerp(a.y, endValue.y, p, snapping));
			});
		}

		public static Tweener DOOrthoSize(this Camera c, float endValue, float duration)
		{
			return new Tweener(c, duration, () => { float a = c.orthographicSize; return p => c.orthographicSize = Lerp(a, endValue, p); });
		}

		public static Tweener DOFade(this SpriteRenderer r, float endValue, float duration)
		{
			return new Tweener(r, duration, () =>
			{
				float a = r.color.a;
				return p => { var col = r.color; col.a = Lerp(a, endValue, p); r.color = col; };
			});
		}

		/// <summary>Kills the tweens whose target is this component (a transform's tweens: DOKill on the transform).</summary>
		public static int DOKill(this Component target, bool complete = false)
		{
			return DOTween.Kill(target, complete);
		}
	}

	/// <summary>The ease curves: progress 0..1 to eased value (Back and Elastic overshoot).</summary>
	internal static class EaseCurve
	{
		private const float Overshoot = 1.70158f;

		internal static float Evaluate(Ease ease, float t)
		{
			const float pi = (float)Math.PI;
			switch (ease)
			{
				case Ease.Linear: return t;
				case Ease.InSine: return 1f - MathF.Cos(t * pi / 2f);
				case Ease.OutSine: return MathF.Sin(t * pi / 2f);
				case Ease.InOutSine: return -(MathF.Cos(pi * t) - 1f) / 2f;
				case Ease.InQuad: return t * t;
				case Ease.OutQuad: return 1f - (1f - t) * (1f - t);
				case Ease.InOutQuad: return t < 0.5f ? 2f * t * t : 1f - (2f - 2f * t) * (2f - 2f * t) / 2f;
				case Ease.InCubic: return t * t * t;
				case Ease.InOutExpo:
					if (t <= 0f || t >= 1f)
						return t <= 0f ? 0f : 1f;
					return t < 0.5f ? MathF.Pow(2f, 20f * t - 10f) / 2f : (2f - MathF.Pow(2f, -20f * t + 10f)) / 2f;
				case Ease.InCirc: return 1f - MathF.Sqrt(1f - t * t);
				case Ease.OutCirc: return MathF.Sqrt(1f - (t - 1f) * (t - 1f));
				case Ease.InOutCirc:
					return t < 0.5f ? (1f - MathF.Sqrt(1f - 4f * t * t)) / 2f : (MathF.Sqrt(1f - (2f - 2f * t) * (2f - 2f * t)) + 1f) / 2f;
				case Ease.InBack: return t * t * ((Overshoot + 1f) * t - Overshoot);
				case Ease.OutBack:
					float u = t - 1f;
					return 1f + u * u * ((Overshoot + 1f) * u + Overshoot);
				case Ease.InOutBack:
					const float s = Overshoot * 1.525f;
					float w = 2f * t;
					return w < 1f ? w * w * ((s + 1f) * w - s) / 2f : ((w - 2f) * (w - 2f) * ((s + 1f) * (w - 2f) + s) + 2f) / 2f;
				case Ease.OutBounce:
					if (t < 1f / 2.75f)
						return 7.5625f * t * t;
					if (t < 2f / 2.75f)
						return 7.5625f * (t -= 1.5f / 2.75f) * t + 0.75f;
					if (t < 2.5f / 2.75f)
						return 7.5625f * (t -= 2.25f / 2.75f) * t + 0.9375f;
					return 7.5625f * (t -= 2.625f / 2.75f) * t + 0.984375f;
				case Ease.OutElastic:
					if (t <= 0f || t >= 1f)
						return t <= 0f ? 0f : 1f;
					return MathF.Pow(2f, -10f * t) * MathF.Sin((10f * t - 0.75f) * 2f * pi / 3f) + 1f;
			}
			return t;
		}
	}
}
