using UnityEngine;
using UnityEngine.EventSystems;

namespace OBTAVEL
{
	/// <summary>
	/// Opens URL on button click
	/// </summary>
	[DisallowMultipleComponent]
	[AddComponentMenu("UI/OBTAVEL/Open URL Button")]
	public class OpenURL : PointerClickBase
    {
		/// <summary>
		/// URL to open
		/// </summary>
		public string URL = "http://www.developer.example/";

		public override void Click(PointerEventData eventData = null)
		{
			// Hands URL to the platform, which opens it outside the game.
			Application.OpenURL(URL);
		}
	}
}
