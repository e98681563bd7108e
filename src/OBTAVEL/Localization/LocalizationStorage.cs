using System;
using System.Collections.Generic;
using UnityEngine;

namespace OBTAVEL.Localization
{
	/// <summary>
	/// The sound clips of the game by name: those of the loaded language and the language-free ones.
	/// This one reads them from Resources: Sounds/NonLanguage and Sounds/&lt;Language&gt;.
	/// </summary>
	public class LocalizationStorage
	{
		public const string sounds_folder = "Sounds/";
		public const string nonlanguage_folder = sounds_folder + "NonLanguage";

		protected internal Languages.Language loaded_lang = Languages.Language.None;
		protected internal readonly Dictionary<string, AudioClip> language_sounds = new Dictionary<string, AudioClip>(StringComparer.OrdinalIgnoreCase);
		protected internal readonly Dictionary<string, AudioClip> nonlanguage_sounds = new Dictionary<string, AudioClip>(StringComparer.OrdinalIgnoreCase);

		public void AddSound(AudioClip clip, Dictionary<string, AudioClip> sounds)
		{
			sounds[clip.name] = clip;
		}

		/// <summary> The language's clips are in place: it becomes the loaded one. </summary>
		protected internal void SetReadyLanguage(Languages.Language lang)
		{
			loaded_lang = lang;
			LocalizationManager.LanguageLoaded(lang);
		}

		public virtual bool IsLanguageReady()
		{
			return loaded_lang != Languages.Language.None;
		}

		public virtual Languages.Language GetLoadedLang()
		{
			return loaded_lang;
		}

		/// <summary> Loads the language-free clips and those of the detected language. </summary>
		public virtual void InitLanguage()
		{
			Load(nonlanguage_folder, nonlanguage_sounds);
			InitLanguage(Languages.DetectLanguage(true));
		}

		/// <summary> Loads the clips of the language in place of the loaded ones; a language the game does not have changes nothing. </summary>
		public virtual void InitLanguage(Languages.Language lang)
		{
			if (!Languages.IsAvailable(lang))
				return;
			Load(sounds_folder + lang, language_sounds);
			SetReadyLanguage(lang);
		}

		void Load(string folder, Dictionary<string, AudioClip> sounds)
		{
			sounds.Clear();
			foreach (AudioClip clip in Resources.LoadAll<AudioClip>(folder))
				AddSound(clip, sounds);
		}
	}
}
