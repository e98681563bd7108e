using OBTAVEL;
using OBTAVEL.AssetBundles;
using OBTAVEL.Localization;
using UnityEngine;
using UnityEngine.UI;
using static Player.Build;

namespace Player
{
	public static partial class Scenes
	{
		/// <summary>
		/// The bundle parts of a menu: a flag button for each language with its loading progress, a localized picture,
		/// the language-free bundle's progress and the bundles' update button (all remove themselves with bundles off).
		/// </summary>
		static void BundlesUi(Transform canvas)
		{
			Sprite[] flags = { null, Placeholder("flag_English"), Placeholder("flag_Russian") };
			float x = 100;
			foreach (Languages.Language language in new[] { Languages.Language.Russian, Languages.Language.English })
			{
				RectTransform button = Ui("Lang" + language, canvas, new Vector2(0f, 1f), new Vector2(0f, 1f), x += 150, -100, 100, 100, "flag");
				Add<LangButton>(button.gameObject, new { language, lang_sprites = flags });
				Add<LanguageBundleProgress>(button.gameObject, new
				{
					progress = Ui("LangProgress" + language, button, Vector2.zero, Vector2.one, 0, 0, 0, 0, "loading_flag").GetComponent<Image>(),
					percent = Ui("LangPercent" + language, button, Vector2.zero, Vector2.one, 0, 0, 0, 0, null).GetComponent<Text>(),
				});
			}
			Add<ImageFromBundle>(Ui("Title", canvas, new Vector2(0.5f, 1f), new Vector2(0.5f, 1f), 0, -100, 300, 100, "title").gameObject, new { sprite_name = "Title" });
			RectTransform bar = Ui("BundleProgress", canvas, new Vector2(0.3f, 0.2f), new Vector2(0.7f, 0.2f), 0, 0, 0, 20, "loading_bar");
			Add<BundleLoadingProgress>(bar.gameObject, new
			{
				bundle = BundlesManager.nonLocalizedBundle,
				progress = bar.GetComponent<Image>(),
				percent = Ui("BundlePercent", bar, Vector2.zero, Vector2.one, 0, 30, 0, 0, null).GetComponent<Text>(),
			});
			Add<UpdateAssetBundlesButton>(Button("BtnUpdateBundles", canvas, new Vector2(1f, 1f), -100, -100).gameObject);
		}
	}
}
