using OBTAVEL.Audio;
using UnityEngine;
using UnityEngine.EventSystems;

namespace OBTAVEL
{
	/// <summary>
	/// Add to button to play sound on button click
	/// </summary>
	[DisallowMultipleComponent]
	[AddComponentMenu("Audio/Click Sound", 100)]
	public class ButtonClickSound : MonoBehaviour, IPointerClickHandler
	{

		/// <summary>
		/// Play sound and vibration
		/// </summary>
		public static void Play()
		{
			// IgnorePause keeps the click audible while the game is paused.
			AudioControllerBase.Play(OBTAVELSettings.settings.click_btn_sound).IgnorePause().Start();
			Vibration.Vibrate(20);
		}

		/// <summary>
		/// Fires on any pointer click on this object, whether or not it has a Button.
		/// </summary>
		void IPointerClickHandler.OnPointerClick(PointerEventData eventData)
		{
			Play();
		}
	}
}
