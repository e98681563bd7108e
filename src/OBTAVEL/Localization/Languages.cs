using System;
using UnityEngine;

namespace OBTAVEL
{
	/// <summary>
	/// Languages of the game's voices.
	/// </summary>
	public static class Languages
	{
		/// <summary> Names as in SystemLanguage, so the device language maps by name. </summary>
		public enum Language
		{
			None,
			English,
			Russian,
			German,
			French,
			Spanish,
			Italian,
			Portuguese,
			Turkish,
			Japanese,
			Korean,
			ChineseSimplified
		}

		/// <summary>
		/// The device language; with only_available, a language the game lacks becomes the main one.
		/// </summary>
		public static Language DetectLanguage(bool only_available)
		{
			Language lang;
			if (!Enum.TryParse(Application.systemLanguage.ToString(), out lang))
				lang = Language.None;
			return only_available ? GetOverrideLanguage(lang) : lang;
		}

		/// <summary> The language itself when the game has it, else the main language. </summary>
		public static Language GetOverrideLanguage(Language lang)
		{
			return IsAvailable(lang) ? lang : GetMainLanguage();
		}

		/// <summary> The standard language of the voices. </summary>
		public static Language GetMainLanguage()
		{
			return OBTAVELSettings.settings.audio_standard_lang;
		}

		public static bool IsAvailable(Language lang)
		{
			return Array.IndexOf(OBTAVELSettings.settings.available_languages, lang) >= 0;
		}
	}
}
