// Stand-in for Unity's engine: MonoBehaviour, its messages found by reflection, coroutines and Invoke.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>Base of every script; the engine calls its messages by name.</summary>
	public class MonoBehaviour : Behaviour
	{
		[NonSerialized] internal bool m_started;

		public static void print(object message) => Debug.Log(message);

		public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);
		public Coroutine StartCoroutine(string methodName, object value)
		{
			MethodInfo m = Messages.Find(GetType(), methodName).FirstOrDefault(x => typeof(IEnumerator).IsAssignableFrom(x.ReturnType));
			if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
			object[] args = m.GetParameters().Length == 0 ? null : new[] { value };
			return StartCoroutine((IEnumerator)m.Invoke(this, args));
		}
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (routine == null) throw new NullReferenceException("routine is null");
			if (m_destroyed || !gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			var c = new Coroutine(this, routine);
			EngineLoop.coroutines.Add(c);
			c.Step();
			return c;
		}

		public void StopCoroutine(IEnumerator routine) { foreach (Coroutine c in Mine()) if (c.routine == routine) c.Stop(); }
		public void StopCoroutine(Coroutine routine) { if (routine != null && routine.owner == this) routine.Stop(); }
		public void StopAllCoroutines() { foreach (Coroutine c in Mine()) c.Stop(); }
		Coroutine[] Mine() => EngineLoop.coroutines.Where(c => c.owner == this && !c.done).ToArray();

		public void Invoke(string methodName, float time) => InvokeRepeating(methodName, time, 0);
		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			EngineLoop.invokes.Add(new EngineLoop.Invoker { owner = this, method = methodName, due = Time.timeAsDouble + Math.Max(0, time), repeat = repeatRate });
		}
		public void CancelInvoke() => EngineLoop.invokes.RemoveAll(i => i.owner == this);
	}

	/// <summary>Finds and calls messages (private or public, also declared by base classes) by name.</summary>
	internal static class Messages
	{
		static readonly Dictionary<(Type, string), MethodInfo[]> cache = new Dictionary<(Type, string), MethodInfo[]>();
		static readonly Dictionary<MethodInfo, Type> paramType = new Dictionary<MethodInfo, Type>();

		/// <summary>The methods of that name (none or one parameter) declared by the most derived class that has one.</summary>
		internal static MethodInfo[] Find(Type type, string name)
		{
			if (cache.TryGetValue((type, name), out MethodInfo[] found)) return found;
			found = new MethodInfo[0];
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
			{
				MethodInfo[] ms = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.Where(m => m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1).ToArray();
				if (ms.Length > 0) { found = ms; break; }
			}
			foreach (MethodInfo m in found) paramType[m] = m.GetParameters().Select(p => p.ParameterType).FirstOrDefault();
			return cache[(type, name)] = found;
		}

		/// <summary>Calls the message with the argument when the method takes one, else without; a returned IEnumerator runs as a coroutine.</summary>
		internal static bool Call(object target, string name, object arg = null)
		{
			MethodInfo[] ms = Find(target.GetType(), name);
			if (ms.Length == 0) return false;
			MethodInfo m = null;
			foreach (MethodInfo x in ms)
			{
				Type p = paramType[x];
				if (p != null && (arg == null ? !p.IsValueType : p.IsInstanceOfType(arg))) { m = x; break; }
				if (p == null) m = x;
			}
			if (m == null) return false;
			object result;
			try { result = m.Invoke(target, paramType[m] == null ? null : new[] { arg }); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return true; }
			// Here any message that returns an IEnumerator runs as a coroutine; Unity accepts this
			// for Start and some event messages, but reports an error for Awake, Update,
			// FixedUpdate and LateUpdate.
			if (result is IEnumerator routine && target is MonoBehaviour mb) mb.StartCoroutine(routine);
			return true;
		}
	}
}
