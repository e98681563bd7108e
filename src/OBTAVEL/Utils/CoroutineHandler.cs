using System.Collections;
using UnityEngine;

namespace OBTAVEL
{
	/// <summary>
	/// Runs coroutines for code that has no MonoBehaviour, on a runner object kept across scenes.
	/// </summary>
	public static class CoroutineHandler
	{
		sealed class Runner : MonoBehaviour
		{
		}

		static Runner runner;

		static Runner GetRunner()
		{
			if (!runner)
			{
				GameObject go = new GameObject("[CoroutineHandler]");
				Object.DontDestroyOnLoad(go);
				runner = go.AddComponent<Runner>();
			}
			return runner;
		}

		public static Coroutine Start(IEnumerator routine)
		{
			return GetRunner().StartCoroutine(routine);
		}

		/// <summary> Stops the coroutine; null is ignored. </summary>
		public static void Stop(Coroutine coroutine)
		{
			if (coroutine != null && runner)
				runner.StopCoroutine(coroutine);
		}
	}
}
