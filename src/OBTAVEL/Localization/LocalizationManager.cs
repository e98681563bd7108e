using System;
using UnityEngine;
using OBTAVEL.AssetBundles;
using OBTAVEL.Localization;

namespace OBTAVEL
{
	/// <summary>
	/// The game's language and its sounds: from asset bundles when they are on, else from Resources.
	/// </summary>
	public static class LocalizationManager
	{
		public static LocalizationStorage storage { get; private set; }

		/// <summary> A language's clips are loaded. </summary>
		public static event Action<Languages.Language> OnLanguageLoaded;

		static LocalizationManager()
		{
			if (OBTAVELSettings.settings.asset_bundle_storage_enabled)
				storage = new LocalizationBundles();
			else
				storage = new LocalizationStorage();
			storage.InitLanguage();
		}

		/// <summary>
		/// The clip of the current language, else the language-free one, else null (logged).
		/// </summary>
		public static AudioClip GetSound(string name)
		{
			AudioClip clip;
			if (storage.language_sounds.TryGetValue(name, out clip) || storage.nonlanguage_sounds.TryGetValue(name, out clip))
				return clip;

			Debug.LogError("LocalizationManager: sound \"" + name + "\" not found.");
			return null;
		}

		public static Languages.Language GetLanguage()
		{
			return storage.GetLoadedLang();
		}

		internal static void LanguageLoaded(Languages.Language lang)
		{
			if (OnLanguageLoaded != null)
				OnLanguageLoaded(lang);
		}
	}
}
