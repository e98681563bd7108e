using UnityEngine;
using UnityEngine.EventSystems;

namespace OBTAVEL
{
	/// <summary>
	/// Enables/disables pause on click button
	/// <remarks>Requires Pause module</remarks>
	/// </summary>
	[DisallowMultipleComponent]
	[AddComponentMenu("UI/OBTAVEL/Pause Button")]
	public class PauseButton : ButtonClickHandler
	{
		/// <summary>
		/// If set true, pauses the game on button click. If set false, unpause the game instead
		/// </summary>
		public bool pause;

		protected override void OnButtonClick()
		{
			// Sets a fixed state rather than flipping it, so repeated clicks give the same result.
			PauseManager.SetPause(pause);
		}
	}
}
