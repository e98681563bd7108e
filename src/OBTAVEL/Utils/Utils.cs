using System;
using System.Collections;
using UnityEngine;

namespace OBTAVEL
{
	/// <summary>
	/// Small helpers of the framework.
	/// </summary>
	public static class Utils
	{
		public static void LogException(Exception e, string message)
		{
			Debug.LogError(message + "\n" + e);
		}

		/// <summary> True when the time saved in the pref is days old, or none is saved. </summary>
		public static bool HasTimePassed(string pref, int days)
		{
			long saved;
			if (!long.TryParse(PlayerPrefs.GetString(pref, string.Empty), out saved))
				return true;
			return DateTime.UtcNow - DateTime.FromBinary(saved) >= TimeSpan.FromDays(days);
		}

		public static void SetCurrentTimeToPref(string pref)
		{
			PlayerPrefs.SetString(pref, DateTime.UtcNow.ToBinary().ToString());
			NextFrameCall.SavePrefs();
		}

		/// <summary>
		/// A loadable that waits for the operation, then calls back with it; it starts when asked to load.
		/// </summary>
		public static LoadableObject OnComplete(AsyncOperation operation, Action<AsyncOperation> complete)
		{
			return new OperationLoadable(operation, complete);
		}

		sealed class OperationLoadable : LoadableObject
		{
			readonly AsyncOperation operation;
			readonly Action<AsyncOperation> complete;

			public OperationLoadable(AsyncOperation operation, Action<AsyncOperation> complete) : base(operation.ToString())
			{
				this.operation = operation;
				this.complete = complete;
			}

			public override float progress
			{
				get { return isDone ? 1f : operation.progress; }
			}

			protected override IEnumerator GetInstruction()
			{
				yield return operation;
				complete(operation);
			}
		}
	}
}
