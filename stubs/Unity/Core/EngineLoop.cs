// Stand-in for Unity's engine: the frame loop (the player and tests run frames; nothing runs by the wall clock).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	/// <summary>Engine parts that advance each frame (audio, particles, animators).</summary>
	internal interface IEngineTick { void Tick(); }

	/// <summary>Runs the engine's frames: Start, FixedUpdate and 2D physics, input, Update, coroutines, Invoke, LateUpdate.</summary>
	public static class EngineLoop
	{
		/// <summary>Where everything the engine shows or plays is printed, a line each.</summary>
		public static Action<string> Output = Console.WriteLine;
		/// <summary>Raised at the end of each frame, after LateUpdate.</summary>
		public static event Action OnFrameEnd;

		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<Invoker> invokes = new List<Invoker>();
		internal static readonly List<IEngineTick> tickers = new List<IEngineTick>();
		static readonly List<(Object obj, double due)> pendingDestroy = new List<(Object, double)>();
		static readonly List<Behaviour> pendingRefresh = new List<Behaviour>();
		static int deferDepth;
		static double fixedAccumulator;
		internal static bool inFrame;

		internal sealed class Invoker
		{
			internal MonoBehaviour owner;
			internal string method;
			internal double due;
			internal float repeat;
		}

		public static void Print(string line) => Output?.Invoke(line);

		/// <summary>Runs frames of the given length until that much unscaled time has passed.</summary>
		public static void Run(float seconds, float step = 1f / 30f)
		{
			double end = Time.s_unscaledTime + seconds - step * 0.001;
			while (Time.s_unscaledTime < end)
				RunFrame(step);
		}

		/// <summary>One frame.</summary>
		public static void RunFrame(float deltaTime)
		{
			inFrame = true;
			try
			{
				Time.s_frameCount++;
				Time.s_unscaledDeltaTime = deltaTime;
				// The frame's delta is not capped here, while Unity limits deltaTime to
				// Time.maximumDeltaTime (a third of a second by default). So a long step, such as
				// 1 second with fixedDeltaTime 0.02, runs 50 FixedUpdates here, where Unity would
				// run fewer.
				Time.s_deltaTime = deltaTime * Time.timeScale;
				Time.s_unscaledTime += deltaTime;
				Time.s_realtime += deltaTime;
				Time.s_time += Time.s_deltaTime;

				SceneManager.Tick();
				RunStarts();

				fixedAccumulator += Time.s_deltaTime;
				while (Time.fixedDeltaTime > 0 && fixedAccumulator >= Time.fixedDeltaTime - 1e-6)
				{
					fixedAccumulator -= Time.fixedDeltaTime;
					Time.s_fixedTime += Time.fixedDeltaTime;
					Time.s_inFixed = true;
					try
					{
						Broadcast("FixedUpdate");
						Physics2D.Step();
						RunCoroutines(Coroutine.Wait.Fixed);
					}
					finally { Time.s_inFixed = false; }
				}

				Canvas.PlaceScreenCanvases();
				UnityEngine.EventSystems.EventSystem.ProcessInput();
				Broadcast("Update");
				RunCoroutines(Coroutine.Wait.Frame);
				RunInvokes();
				foreach (IEngineTick t in tickers.ToArray()) t.Tick();
				Broadcast("LateUpdate");
				OnFrameEnd?.Invoke();
				RunCoroutines(Coroutine.Wait.EndOfFrame);
				RunDestroys();
				SceneManager.ProcessPending();
				Input.EndFrame();
			}
			finally { inFrame = false; }
		}

		// ---- messages ----
		static void RunStarts()
		{
			for (int pass = 0; pass < 8; pass++)
			{
				bool any = false;
				foreach (MonoBehaviour mb in behaviours.ToArray())
				{
					if (mb.m_destroyed || !mb.m_isOn || mb.m_started) continue;
					mb.m_started = true;
					any = true;
					Messages.Call(mb, "Start");
				}
				if (!any) break;
			}
		}

		static void Broadcast(string message)
		{
			foreach (MonoBehaviour mb in behaviours.ToArray())
				if (!mb.m_destroyed && mb.m_isOn && mb.m_started)
					Messages.Call(mb, message);
		}

		/// <summary>Calls the method on every MonoBehaviour of go that has it (private or public, with or without the argument).</summary>
		internal static void SendMessageTo(GameObject go, string method, object arg = null)
		{
			// No error is logged when no component has the method; Unity's SendMessage, with its
			// default RequireReceiver option, logs one.
			if (!go) return;
			foreach (Component c in go.m_components.ToArray())
				if (c is MonoBehaviour mb && !mb.m_destroyed)
					Messages.Call(mb, method, arg);
		}

		/// <summary>Calls a message on a plain object (ScriptableObject).</summary>
		internal static void CallAll(object target, string method) => Messages.Call(target, method);

		// ---- activation ----
		/// <summary>Brings a behaviour's Awake/OnEnable/OnDisable state in line with its object and enabled flag.</summary>
		internal static void Refresh(Behaviour b)
		{
			if (deferDepth > 0) { if (!pendingRefresh.Contains(b)) pendingRefresh.Add(b); return; }
			if (b.m_destroyed || b.m_gameObject == null) return;
			bool active = b.m_gameObject.activeInHierarchy;
			if (active && !b.m_awoken)
			{
				b.m_awoken = true;
				if (b is MonoBehaviour) Messages.Call(b, "Awake");
				// A component that destroyed itself in Awake gets no further messages.
				if (b.m_destroyed || pendingDestroy.Exists(p => ReferenceEquals(p.obj, b) && p.due <= Time.timeAsDouble)) return;
				active = b.m_gameObject.activeInHierarchy;
			}
			bool on = active && b.m_enabled;
			if (on != b.m_isOn)
			{
				b.m_isOn = on;
				if (on) { if (b is MonoBehaviour) Messages.Call(b, "OnEnable"); b.OnEngineEnable(); }
				else { if (b is MonoBehaviour) Messages.Call(b, "OnDisable"); b.OnEngineDisable(); }
			}
			if (!active && b is MonoBehaviour mb) StopCoroutines(mb);
		}

		internal static void RefreshTree(GameObject go)
		{
			if (go == null) return;
			foreach (Component c in go.m_components.ToArray())
				if (c is Behaviour b) Refresh(b);
			foreach (Transform child in go.transform.m_children.ToArray())
				RefreshTree(child.m_gameObject);
		}

		/// <summary>Holds back Awake/OnEnable while a scene or a clone is being put together.</summary>
		internal static IDisposable DeferAwake() { deferDepth++; return new Deferral(); }
		sealed class Deferral : IDisposable
		{
			bool disposed;
			public void Dispose()
			{
				if (disposed) return;
				disposed = true;
				if (--deferDepth > 0) return;
				Behaviour[] list = pendingRefresh.ToArray();
				pendingRefresh.Clear();
				foreach (Behaviour b in list) Refresh(b);
			}
		}

		static void StopCoroutines(MonoBehaviour mb)
		{
			foreach (Coroutine c in coroutines.ToArray())
				if (c.owner == mb) c.Stop();
		}

		// ---- coroutines and Invoke ----
		static void RunCoroutines(Coroutine.Wait phase)
		{
			foreach (Coroutine c in coroutines.ToArray())
				if (c.Ready(phase)) c.Step();
		}

		static void RunInvokes()
		{
			foreach (Invoker i in invokes.ToArray())
			{
				if (!invokes.Contains(i) || i.due > Time.timeAsDouble) continue;
				if (!i.owner) { invokes.Remove(i); continue; }
				if (i.repeat > 0) i.due += i.repeat; else invokes.Remove(i);
				if (!Messages.Call(i.owner, i.method))
					Debug.LogError("Trying to Invoke method: " + i.owner.GetType().Name + "." + i.method + " couldn't be called.");
			}
		}

		// ---- destruction ----
		internal static void ScheduleDestroy(Object obj, float t) => pendingDestroy.Add((obj, Time.timeAsDouble + t));

		static void RunDestroys()
		{
			for (int pass = 0; pass < 8 && pendingDestroy.Count > 0; pass++)
			{
				var due = pendingDestroy.Where(p => p.due <= Time.timeAsDouble + 1e-9).ToList();
				if (due.Count == 0) break;
				pendingDestroy.RemoveAll(p => due.Contains(p));
				foreach (var p in due) if (p.obj) DestroyNow(p.obj);
			}
		}

		internal static void DestroyNow(Object obj)
		{
			switch (obj)
			{
				case GameObject go:
					var tree = new List<GameObject>();
					Collect(go, tree);
					foreach (GameObject g in tree)
						foreach (Component c in g.m_components.ToArray())
							if (c is Behaviour b && b.m_isOn)
							{
								b.m_isOn = false;
								if (b is MonoBehaviour) Messages.Call(b, "OnDisable");
								b.OnEngineDisable();
							}
					foreach (GameObject g in tree)
						foreach (Component c in g.m_components.ToArray())
							if (c is MonoBehaviour mb && mb.m_awoken) Messages.Call(mb, "OnDestroy");
					go.transform.SetParentRaw(null);
					foreach (GameObject g in tree)
					{
						foreach (Component c in g.m_components.ToArray()) Remove(c);
						g.m_destroyed = true;
						objects.Remove(g);
					}
					break;
				case Transform _:
					Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
					break;
				case Component comp:
					if (comp is Behaviour bh && bh.m_isOn)
					{
						bh.m_isOn = false;
						if (bh is MonoBehaviour) Messages.Call(bh, "OnDisable");
						bh.OnEngineDisable();
					}
					if (comp is MonoBehaviour m && m.m_awoken) Messages.Call(m, "OnDestroy");
					Remove(comp);
					comp.m_gameObject?.m_components.Remove(comp);
					break;
				default:
					obj.m_destroyed = true;
					break;
			}
		}

		static void Collect(GameObject go, List<GameObject> list)
		{
			list.Add(go);
			foreach (Transform c in go.transform.m_children.ToArray()) Collect(c.m_gameObject, list);
		}

		static void Remove(Component c)
		{
			if (c.m_destroyed) return;
			c.m_destroyed = true;
			if (c is MonoBehaviour mb)
			{
				behaviours.Remove(mb);
				StopCoroutines(mb);
				invokes.RemoveAll(i => i.owner == mb);
			}
			if (c is IEngineTick t) tickers.Remove(t);
			c.OnRemoved();
		}
	}
}
