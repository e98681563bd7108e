using System;
using System.Collections;
using UnityEngine;

namespace OBTAVEL
{
	/// <summary>
	/// Calls an action after a delay.
	/// </summary>
	public static class DelayedCallHandler
	{
		/// <summary>
		/// Calls the action after delay seconds: of real time with realtime, else of game time.
		/// With check_owner, a call whose owner object was destroyed meanwhile is dropped.
		/// </summary>
		public static Coroutine Invoke(object owner, Action action, float delay, bool realtime = false, bool check_owner = true)
		{
			return CoroutineHandler.Start(Call(owner, action, delay, realtime, check_owner));
		}

		static IEnumerator Call(object owner, Action action, float delay, bool realtime, bool check_owner)
		{
			if (realtime)
				yield return new WaitForSecondsRealtime(delay);
			else
				yield return new WaitForSeconds(delay);

			UnityEngine.Object unity_owner = owner as UnityEngine.Object;
			if (check_owner && !ReferenceEquals(unity_owner, null) && !unity_owner)
				yield break;

			action();
		}
	}
}
