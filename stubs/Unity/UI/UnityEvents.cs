// Stand-in for UnityEngine.Events: UnityEvent / UnityEvent<T> with runtime listeners, UnityAction delegates.
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	/// <summary>Listener list shared by the event types; listeners run in the order they were added.</summary>
	public abstract class UnityEventBase
	{
		// Runtime listeners belong to this event alone: an Instantiate copy starts without them.
		[System.NonSerialized] List<System.Delegate> m_Listeners;

		internal List<System.Delegate> listeners
		{
			get { return m_Listeners ?? (m_Listeners = new List<System.Delegate>()); }
		}

		internal System.Delegate[] Snapshot()
		{
			return listeners.ToArray();
		}
	}

	[System.Serializable]
	public class UnityEvent : UnityEventBase
	{
		public void AddListener(UnityAction call) { listeners.Add(call); }

		public void Invoke()
		{
			foreach (var d in Snapshot())
				((UnityAction)d)();
		}
	}

	[System.Serializable]
	public class UnityEvent<T0> : UnityEventBase
	{
		public void AddListener(UnityAction<T0> call) { listeners.Add(call); }

		public void Invoke(T0 arg0)
		{
			foreach (var d in Snapshot())
				((UnityAction<T0>)d)(arg0);
		}
	}
}
