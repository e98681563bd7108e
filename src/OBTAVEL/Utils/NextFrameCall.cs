using System;
using System.Collections;
using UnityEngine;

namespace OBTAVEL
{
	/// <summary>
	/// Calls made on the next frame.
	/// </summary>
	public static class NextFrameCall
	{
		/// <summary> Frame of the last save request, so a frame's requests give one save. </summary>
		static int save_frame = -1;

		public static void Add(Action call)
		{
			CoroutineHandler.Start(CallNextFrame(call));
		}

		/// <summary> One PlayerPrefs.Save next frame, however many ask for it in this one. </summary>
		public static void SavePrefs()
		{
			if (save_frame == Time.frameCount)
				return;
			save_frame = Time.frameCount;
			Add(PlayerPrefs.Save);
		}

		static IEnumerator CallNextFrame(Action call)
		{
			yield return null;
			call();
		}
	}
}
