using UnityEngine;

namespace OBTAVEL.SceneManagement
{
	/// <summary>
	/// Loading indicator. Maximizes UI element width by percent of progress
	/// <remarks>Requires SceneManager module and SceneLoader object</remarks>
	/// </summary>
	[RequireComponent(typeof(RectTransform))]
	public class LoadingProgressRect : MonoBehaviour
	{
		/// <summary>
		/// RectTransform cache
		/// </summary>
		private RectTransform transform;

		/// <summary>
		/// Initialization
		/// </summary>
		private void Awake()
		{
			// This field hides Component.transform, so inside this class transform always means
			// the RectTransform.
			transform = GetComponent<RectTransform>();
		}

		private void OnEnable()
		{
			// Starts collapsed so a leftover width from an earlier load is not shown.
			OnLoadProgressChange(0f);
			SceneLoaderBase.OnLoadProgressChange += OnLoadProgressChange;
		}

		private void OnDisable()
		{
			SceneLoaderBase.OnLoadProgressChange -= OnLoadProgressChange;
		}

		/// <summary>
		/// Updates bar width 
		/// </summary>
		/// <param name="percent">Loading percentage</param>
		private void OnLoadProgressChange(float percent)
		{
			// Progress 0.25 sets the right anchor at a quarter of the parent's width. The bar
			// tracks progress only when anchorMin.x is 0 and the offsets are zero.
			transform.anchorMax = new Vector2(percent, 1f);
		}
	}
}
