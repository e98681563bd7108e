/*
 * Extends the bundle progress display to a language button. When the localization storage starts
 * loading a new target language, it greys the button, shows that language's sprite in the progress
 * image and turns itself on. When the inherited progress reaches completion, OnDone restores the
 * white button and hides the image. It subscribes in Start and unsubscribes in OnDestroy, and only
 * when the storage is a LocalizationBundles.
 */
using UnityEngine;
using UnityEngine.UI;
using OBTAVEL.Localization;

namespace OBTAVEL.AssetBundles
{
    /// <summary>
    /// Helper class for UI elements, which will be display loading progress for Localized AssetBundle,
    /// LangButton is a required component.
    /// </summary>
    [RequireComponent(typeof(LangButton))]
    [AddComponentMenu("UI/OBTAVEL/Language Loading Progress")]
    public class LanguageBundleProgress : BundleLoadingProgress
    {
        private LangButton langButton;

        protected override void Init()
        {
            base.Init();
            langButton = GetComponent<LangButton>();
            // Use self LangButton progress image;
            if(!progress)
                progress = GetComponentInChildren<Image>();
            // The image stays hidden until a target language change shows it.
            progress.enabled = false;
            // Init fields for loading progress;
            if(!percent)
                percent = GetComponentInChildren<Text>();
        }
        protected void Start()
        {
            LocalizationBundles lb = LocalizationManager.storage as LocalizationBundles;
            if(lb != null)
                lb.OnTargetChanged += OnTargetChanged;
        }
        protected void OnDestroy()
        {
            LocalizationBundles lb = LocalizationManager.storage as LocalizationBundles;
            if(lb != null)
                lb.OnTargetChanged -= OnTargetChanged;
        }
        void OnTargetChanged(Languages.Language target)
        {
            langButton.GetButtonImage().color = Color.grey;
            progress.enabled = true;
            progress.sprite = langButton.GetLangSprite(target);
            // Turns the component on so the inherited Update tracks progress again and can reach
            // OnDone.
            enabled = true;
        }
        protected override void OnDone()
        {
            base.OnDone();
            langButton.GetButtonImage().color = Color.white;
            // Result:
            progress.sprite = null;
            progress.enabled = false;
        }
    }
}
