using UnityEngine;
using UnityEngine.UI;

namespace OBTAVEL.SceneManagement
{
	/// <summary>
	/// Loading indicator. Displays loading progress as percents
	/// <remarks>Requires SceneManager module and SceneLoader object</remarks>
	/// </summary>
	[RequireComponent(typeof(Text))]
	public class LoadingPercent : MonoBehaviour
	{
		/// <summary>
		/// Cache for text object
		/// </summary>
		private Text percent_field;

		/// <summary>
		/// Initialization
		/// </summary>
		private void Awake()
		{
			percent_field = GetComponent<Text>();
		}

		private void OnEnable()
		{
			// Stays blank until the first progress event arrives.
			percent_field.text = string.Empty;
			SceneLoaderBase.OnLoadProgressChange += UpdatePercent;
		}

		private void OnDisable()
		{
			// Required because the event is static and would otherwise outlive this component.
			SceneLoaderBase.OnLoadProgressChange -= UpdatePercent;
		}

		/// <summary>
		/// Handles delegate
		/// </summary>
		/// <param name="percent">Progress percent</param>
		private void UpdatePercent(float percent)
		{
			// P1 multiplies by 100 with one decimal, so 0.456 shows as 45.6 % in a
			// culture-dependent format.
			percent_field.text = percent.ToString("P1");
		}
	}
}
