using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace OBTAVEL.Localization
{
	/// <summary>
	/// Button with a language's flag; a click makes its language the game's language
	/// </summary>
	[RequireComponent(typeof(Image))]
	[AddComponentMenu("UI/OBTAVEL/Language Button")]
	public class LangButton : PointerClickBase
	{
		/// <summary> Language this button chooses </summary>
		public Languages.Language language;
		/// <summary> Flag of each language, indexed by the Language value </summary>
		public Sprite[] lang_sprites = new Sprite[0];

		private Image button_image;

		/// <summary> Shows the flag of the button's language </summary>
		protected virtual void Awake()
		{
			GetButtonImage().sprite = GetLangSprite(language);
		}

		public Image GetButtonImage()
		{
			if (button_image == null)
				button_image = GetComponent<Image>();
			return button_image;
		}

		/// <summary> Flag of the language, null when none is set </summary>
		public Sprite GetLangSprite(Languages.Language lang)
		{
			int index = (int)lang;
			return index < lang_sprites.Length ? lang_sprites[index] : null;
		}

		public override void Click(PointerEventData eventData = null)
		{
			LocalizationManager.storage.InitLanguage(language);
		}
	}
}
