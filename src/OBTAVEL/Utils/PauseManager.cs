using System;
using UnityEngine;

namespace OBTAVEL
{
	/// <summary>
	/// Pause of the game: game time stops and listeners (the audio) hear of it.
	/// </summary>
	public static class PauseManager
	{
		static bool paused;

		public static event Action<bool> OnPause;

		public static void SetPause(bool pause)
		{
			paused = pause;
			Time.timeScale = pause ? 0f : 1f;
			if (OnPause != null)
				OnPause(pause);
		}

		public static void TogglePause()
		{
			SetPause(!paused);
		}
	}
}
