using UnityEngine;
using UnityEngine.EventSystems;

namespace OBTAVEL
{
	/// <summary>
	/// Enables/disables pause on click button
	/// <remarks>Requires Pause module</remarks>
	/// </summary>
	[DisallowMultipleComponent]
	[AddComponentMenu("UI/OBTAVEL/Pause Toggle Button")]
	public class PauseToggleButton : ButtonClickHandler
	{
		protected override void OnButtonClick()
		{
			// Flips the current state, so each click undoes the one before.
			PauseManager.TogglePause();
		}
	}
}
