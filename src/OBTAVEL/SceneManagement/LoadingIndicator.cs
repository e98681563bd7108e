using System;
using UnityEngine;
using UnityEngine.UI;

namespace OBTAVEL.SceneManagement
{
	/// <summary>
	/// Basic loading indicator. Indicates loading progress
	/// <remarks>Requires SceneManager module and SceneLoader object</remarks>
	/// </summary>
	[RequireComponent(typeof(Image))]
	public class LoadingIndicator : MonoBehaviour
	{
		/// <summary>
		/// Image object
		/// </summary>
		private Image indicator;

		/// <summary>
		/// Initialization
		/// </summary>
		private void Awake()
		{
			indicator = GetComponent<Image>();
		}

		/// <summary>
		/// Updates image indication
		/// </summary>
		/// <param name="progress">Progress value</param>
		private void UpdateIndicator(float progress)
		{
			// Image clamps fillAmount to 0..1, so progress is expected as a fraction.
			indicator.fillAmount = progress;
		}

		private void OnEnable()
		{
			// Reset first so a reused indicator does not show the last load's progress before a
			// new event arrives.
			UpdateIndicator(0f);
			SceneLoaderBase.OnLoadProgressChange += UpdateIndicator;
		}

		private void OnDisable()
		{
			// The event is static, so without unsubscribing it keeps a disabled or destroyed
			// component as a handler.
			SceneLoaderBase.OnLoadProgressChange -= UpdateIndicator;
		}
	}
}
