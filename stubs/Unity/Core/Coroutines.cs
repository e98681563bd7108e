// Stand-in for Unity's engine: coroutines, yield instructions and AsyncOperation.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction { }

	/// <summary>Waits the given seconds of scaled game time.</summary>
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float m_Seconds;
		public WaitForSeconds(float seconds) { m_Seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }
	public sealed class WaitForFixedUpdate : YieldInstruction { }

	/// <summary>A wait that lasts while keepWaiting is true (checked once a frame).</summary>
	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current => null;
		public bool MoveNext() => keepWaiting;
		public virtual void Reset() { }
	}

	/// <summary>Waits the given seconds of unscaled time.</summary>
	public class WaitForSecondsRealtime : CustomYieldInstruction
	{
		double until = -1;
		public float waitTime { get; set; }
		public WaitForSecondsRealtime(float time) { waitTime = time; }
		public override bool keepWaiting
		{
			get
			{
				if (until < 0) until = Time.s_realtime + waitTime;
				bool wait = Time.s_realtime < until;
				if (!wait) until = -1;
				return wait;
			}
		}
		public override void Reset() { until = -1; }
	}

	public sealed class WaitUntil : CustomYieldInstruction
	{
		readonly Func<bool> predicate;
		public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
		public override bool keepWaiting => !predicate();
	}

	/// <summary>A running coroutine: an IEnumerator stepped by the frame loop according to what it yields.</summary>
	public sealed class Coroutine : YieldInstruction
	{
		internal enum Wait { Frame, Seconds, Until, EndOfFrame, Fixed, Child }

		internal readonly MonoBehaviour owner;
		internal readonly IEnumerator routine;
		internal bool done;
		internal Wait wait;
		double until;
		int frame;
		Func<bool> keepWaiting;
		Coroutine nested;
		readonly List<Coroutine> waiters = new List<Coroutine>();

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			this.owner = owner;
			this.routine = routine;
		}

		/// <summary>Whether the coroutine resumes in this phase of the frame loop.</summary>
		internal bool Ready(Wait phase)
		{
			if (done) return false;
			switch (wait)
			{
				case Wait.EndOfFrame: return phase == Wait.EndOfFrame;
				case Wait.Fixed: return phase == Wait.Fixed;
				case Wait.Child: return false;
			}
			if (phase != Wait.Frame || Time.frameCount <= frame) return false;
			if (wait == Wait.Seconds) return Time.timeAsDouble >= until;
			if (wait == Wait.Until)
			{
				try { return !keepWaiting(); }
				catch (Exception e) { Debug.LogException(e); Stop(); return false; }
			}
			return true;
		}

		/// <summary>Runs the routine up to its next yield and decides how to wait for what it yielded.</summary>
		internal void Step()
		{
			while (!done)
			{
				bool more;
				try { more = routine.MoveNext(); }
				catch (Exception e) { Debug.LogException(e); more = false; }
				if (done) return;
				if (!more) { Finish(); return; }
				object y = routine.Current;
				frame = Time.frameCount;
				switch (y)
				{
					case WaitForSeconds w: wait = Wait.Seconds; until = Time.timeAsDouble + w.m_Seconds; return;
					case WaitForEndOfFrame _: wait = Wait.EndOfFrame; return;
					case WaitForFixedUpdate _: wait = Wait.Fixed; return;
					case AsyncOperation op: wait = Wait.Until; keepWaiting = () => !op.isDone; return;
					case Coroutine c:
						if (c.done) continue;
						WaitFor(c);
						return;
					case CustomYieldInstruction cy:
						if (!cy.keepWaiting) continue;
						wait = Wait.Until; keepWaiting = () => cy.keepWaiting;
						return;
					case IEnumerator e:
						var child = new Coroutine(owner, e);
						EngineLoop.coroutines.Add(child);
						nested = child;
						child.Step();
						if (child.done) { nested = null; continue; }
						WaitFor(child);
						return;
					default: wait = Wait.Frame; return;
				}
			}
		}

		void WaitFor(Coroutine c) { wait = Wait.Child; c.waiters.Add(this); }

		void Finish()
		{
			done = true;
			EngineLoop.coroutines.Remove(this);
			Coroutine[] ws = waiters.ToArray();
			waiters.Clear();
			foreach (Coroutine w in ws)
				if (!w.done) { if (w.nested == this) w.nested = null; w.Step(); }
		}

		internal void Stop()
		{
			if (done) return;
			done = true;
			EngineLoop.coroutines.Remove(this);
			nested?.Stop();
			waiters.Clear();
		}
	}

	/// <summary>An operation that completes over frames (scene loads, asset loads, web requests).</summary>
	public class AsyncOperation : YieldInstruction
	{
		internal float m_progress;
		internal bool m_isDone;
		Action<AsyncOperation> m_completed;

		public virtual bool isDone => m_isDone;
		public virtual float progress => m_progress;
		public bool allowSceneActivation { get; } = true;

		/// <summary>Marks the operation done (progress 1) and raises completed.</summary>
		internal void Complete()
		{
			if (m_isDone) return;
			m_progress = 1f;
			m_isDone = true;
			Action<AsyncOperation> c = m_completed;
			m_completed = null;
			c?.Invoke(this);
		}
	}
}
