using UnityEngine;

namespace OBTAVEL.Localization
{
	/// <summary>
	/// Toggle of a language: on while it is the game's language; switching it on chooses it
	/// </summary>
	[AddComponentMenu("UI/OBTAVEL/Language Toggle")]
	public class LangToggle : ToggleButton
	{
		/// <summary> Language this toggle chooses </summary>
		public Languages.Language language;

		private void OnEnable()
		{
			OnLanguageLoaded(LocalizationManager.GetLanguage());
			LocalizationManager.OnLanguageLoaded += OnLanguageLoaded;
		}

		private void OnDisable()
		{
			LocalizationManager.OnLanguageLoaded -= OnLanguageLoaded;
		}

		/// <summary> Shows whether the loaded language is this toggle's </summary>
		private void OnLanguageLoaded(Languages.Language loaded)
		{
			SetToggle(loaded == language);
		}

		protected override void OnValueChanged(bool param)
		{
			// Showing the current language calls this too; only a new choice loads a language.
			if (param && LocalizationManager.GetLanguage() != language)
				LocalizationManager.storage.InitLanguage(language);
		}
	}
}
