using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

namespace OBTAVEL.SceneManagement
{
	/// <summary>
	/// Switches scenes after clicking button
	/// <remarks>Requires SceneManager module and SceneLoader object</remarks>
	/// </summary>
	[DisallowMultipleComponent]
	[AddComponentMenu("Miscellaneous/Go To Scene Button")]
	public class GoToSceneButton : PointerClickBase
	{
		/// <summary>
		/// Name of scene to switch
		/// </summary>
		public Scenes target;

		/// <summary>
		/// Clicks this instance.
		/// </summary>
		/// <param name="eventData">The event data.</param>
		public override void Click(PointerEventData eventData = null)
		{
			// The enum member's name is used as the scene name, so renaming a member breaks the
			// switch unless the scene is renamed too.
			SceneLoaderBase.SwitchToScene(target.ToString());
		}
	}
}
