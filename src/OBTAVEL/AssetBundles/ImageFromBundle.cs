/*
 * Puts a sprite, taken by name from one managed bundle, on the sibling Image whenever the
 * component is enabled, and again after each language load when that bundle is localized.
 */
using UnityEngine;
using UnityEngine.UI;

namespace OBTAVEL.AssetBundles
{
    [DisallowMultipleComponent, RequireComponent(typeof(Image)),
    AddComponentMenu("UI/OBTAVEL/Image from Bundle")]
    public class ImageFromBundle : BundleBehaviour
    {
        public string sprite_name;
        [BundleIndex]
        public int bundle;

        protected override void Init() { }

        void OnEnable()
        {
            Refresh();
            // Subscribing and unsubscribing check the same localized flag, so they stay paired
            // while that flag is unchanged.
            if(BundlesManager.GetBundle(bundle).localized)
                LocalizationManager.OnLanguageLoaded += Refresh;
        }
        void OnDisable()
        {
            if(BundlesManager.GetBundle(bundle).localized)
                LocalizationManager.OnLanguageLoaded -= Refresh;
        }
        public void Refresh(Languages.Language any_lang = Languages.Language.None)
        {
            Sprite sprite;
            // When the lookup fails, the Image keeps whatever sprite it already had.
            if(BundlesManager.GetBundle(bundle).TryLoadAsset(sprite_name, out sprite))
                GetComponent<Image>().sprite = sprite;
        }
    }
}
