/*
 * Supplies localization sounds from two managed bundles: a non-localized one, started when the
 * manifest arrives, and a localized one per target language. The constructor requests the
 * manifest, and InitMainManifest then starts the non-language bundle, refreshes the available
 * languages and picks the starting language. InitLanguage(Language) records a target, notifies
 * OnTargetChanged and requests the localized bundle, whose result comes back through
 * InitLanguage(AssetBundle). LoadAudioAsync copies every AudioClip into the matching dictionary
 * and marks the target ready. IsLanguageReady also requires target_lang to equal loaded_lang.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

using OBTAVEL.Localization;

namespace OBTAVEL.AssetBundles
{
    public class LocalizationBundles : LocalizationStorage
    {
        /// <summary>
        /// None means no language has been requested, and GetLoadedLang then reports the detected
        /// language instead.
        /// </summary>
        private Languages.Language target_lang = Languages.Language.None;
        /// <summary>
        /// Start AssetBundle loading. Called on next frame after Avilable Languages defined;
        /// </summary>
        public LocalizationBundles()
        {
            // Language setup waits for the manifest, which InitMainManifest receives.
            MainManifest.GetManifest(InitMainManifest, false);
        }
        public override Languages.Language GetLoadedLang()
        {
            return target_lang == Languages.Language.None ? Languages.DetectLanguage(true) : target_lang;
        }
        public override bool IsLanguageReady()
        {
            // A pending switch to another language makes this false even when the base reports
            // ready.
            return target_lang == loaded_lang && base.IsLanguageReady();
        }
        /// <summary>
        /// Called when new target language is set and loading is begined.
        /// </summary>
        public event System.Action<Languages.Language> OnTargetChanged;

        /// BUNDLES + LOCALIZATION EVENTS
        public override void InitLanguage()
        {
        }
        /// <summary>
        /// Initialize system Localization from Bundles !
        /// </summary>
        /// <param name="manifest"></param>
        void InitMainManifest(AssetBundleManifest manifest)
        {
            // The non-language handler is registered with OnEachLoad, whereas the language bundle
            // uses OnNextLoad.
            BundlesManager.GetBundle(BundlesManager.nonLocalizedBundle).OnEachLoad(InitNonLanguage).
                                                                        LoadOnZeroScene();
            MainManifest.UpdateAvailableLanguagesList(manifest);
            Languages.Language verifiedAsLanguage = Languages.DetectLanguage(false);
            // The detected SystemLanguage is not available in the project's Localization Resources
            // Get the main bundle language for InGame.
            verifiedAsLanguage = Languages.GetOverrideLanguage(verifiedAsLanguage);
            InitLanguage( verifiedAsLanguage );
        }
        /// <summary>
        /// Change for required language is runtime.
        /// </summary>
        /// <param name="required_lang">Changing For...</param>
        public override void InitLanguage(Languages.Language required_lang)
        {
            // Repeated requests for the current target are ignored.
            if (target_lang == required_lang)
                return;

            // Any load for a previous target is aborted before a new one starts.
            if (target_lang != Languages.Language.None)
                BundlesManager.GetBundle(BundlesManager.localizedBundle).AbortLoad();

            Languages.Language myLanguage = Languages.GetMainLanguage();

            // A language can only be judged unavailable once the manifest has loaded; before that
            // the request goes through. On first start an unavailable language falls back to the
            // main language. If that is the one requested, nothing loads and target_lang keeps its
            // previous value.
            if(MainManifest.GetState() == MainManifest.State.Loaded && !Languages.IsAvailable(required_lang))
            {
                // AssetBundles manifest never reboot when error after first load;
                if(loaded_lang == Languages.Language.None)
                {
                    if (required_lang == myLanguage)
                    {
                        Debug.LogError("LocalizationManager: Initialization language are skipped because " +
                                         myLanguage + " and " + required_lang + " bundles not found.");
                        return;
                    }
                    else required_lang = myLanguage;
                }
                else
                {
                    // Once a language is loaded, an unavailable request sets the target back to it
                    // and notifies listeners.
                    target_lang = loaded_lang;
                    if (OnTargetChanged != null)
                        OnTargetChanged(target_lang);
                    return;
                }
            }

            target_lang = required_lang;
            if (OnTargetChanged != null)
                OnTargetChanged(target_lang);

            // Selecting the language that is already loaded only changes the target and starts no
            // bundle load.
            if (loaded_lang != required_lang)
            {
                // Retries and the update dialog are allowed only once the manifest has loaded or
                // when the target is the main language; otherwise the first error ends the load.
                bool allow = ( MainManifest.GetState() == MainManifest.State.Loaded || target_lang == myLanguage );
                BundlesManager.GetBundle(BundlesManager.localizedBundle).SetTargetLang(target_lang)
                              .OnNextLoad(InitLanguage).
                              AllowRestartAfterError(allow).AllowUpdateApp(allow).
                              LoadOnZeroScene();
            }
        }
        /// <summary>
        /// Result callback for the localized bundle: a bundle starts the audio load, and null falls
        /// back as below.
        /// </summary>
        public void InitLanguage ( AssetBundle loaded_bundle)
        {
            if(loaded_bundle)
                new LoadAudioAsync(true, this, loaded_bundle);
            else
            {
                if(Debug.isDebugBuild) Debug.LogWarning("LocalizationManager: InitLanguage failure - AssetBundle is null!");
                Languages.Language myLanguage = Languages.GetMainLanguage();
                // A null bundle on first load retries with the main language. If the main language
                // itself failed, it is marked ready anyway so startup is not blocked. Later on the
                // target goes back to the language already loaded.
                if(loaded_lang == Languages.Language.None)
                {
                    if(target_lang == myLanguage)
                    {
                        base.SetReadyLanguage(target_lang);
                        return;
                    }

                    // Cleared so the recursive call doesn't abort the localized load at its start.
                    target_lang = Languages.Language.None;
                    InitLanguage(myLanguage);
                }
                else
                {
                    target_lang = loaded_lang;
                    if (OnTargetChanged != null)
                        OnTargetChanged(target_lang);
                }
            }
        }

        /// <summary>
        /// Drops the localized sounds, unloads the localized bundle and resets the loaded language.
        /// </summary>
        public void LanguageBundleFreeMemory ()
        {
            language_sounds.Clear();
            BundlesManager.GetBundle(BundlesManager.localizedBundle).Unload(true);
            loaded_lang = Languages.Language.None;
            // Nothing is loaded now, so asking for the same language again loads it anew.
            target_lang = Languages.Language.None;
        }

        [System.Obsolete("Deprecated! Use BundlesManager.GetBundle(0).path.Path(language) instead")]
        public static string GetLangBundlePath(Languages.Language language)
        {
            if(language == Languages.Language.None)
                return string.Empty;
            return BundlesManager.GetBundle(BundlesManager.localizedBundle).path.Path(language);
        }

        #region Non Language Sounds
        public void InitNonLanguage(AssetBundle loaded_bundle)
        {
            if(loaded_bundle)
                new LoadAudioAsync( false, this, loaded_bundle );
            else Debug.LogError("LocalizationManager: InitNonLanguage failure - AssetBundle is null!");
        }
        /// <summary>
        /// Copies every AudioClip of a bundle into one of the handler's sound dictionaries, and for
        /// the localized bundle marks the target ready.
        /// </summary>
        private class LoadAudioAsync
        {
            public bool localized;
            public LocalizationBundles handler;
            public LoadAudioAsync(bool localized, LocalizationBundles handler, AssetBundle bundle)
            {
                this.localized = localized;
                this.handler = handler;
                // In the editor, the first localized load outside scene 0 reads its clips
                // synchronously; every other case loads them asynchronously through
                // Utils.OnComplete.
                if(Application.isEditor && localized && handler.loaded_lang == Languages.Language.None &&
                   SceneManager.GetActiveScene().buildIndex != 0)
                {
                    var res = bundle.LoadAllAssets<AudioClip>();
                    BufferClips(res);
                }
                else
                {
                    Utils.OnComplete(bundle.LoadAllAssetsAsync<AudioClip>(), OnComplete).LoadForNextScene();
                }
            }
            void OnComplete(AsyncOperation operation)
            {
                Object[] res = (operation as AssetBundleRequest).allAssets;
                BufferClips(res);
            }
            void BufferClips(Object[] res)
            {
                if(res == null || res.Length == 0)
                    Debug.LogError("LocalizationManager: " + (localized ? "Localized" : "Non-Localized") +
                                   " AssetBundle have no AudioClips");
                else
                {
                    // Clearing before refilling makes a new bundle replace the earlier sounds
                    // rather than merge with them.
                    Dictionary<string, AudioClip> clips = localized ? handler.language_sounds : handler.nonlanguage_sounds;
                    clips.Clear();
                    for(int i = 0; i < res.Length; i++)
                        handler.AddSound((AudioClip)res[i], clips);
                }
                // Ready is set even when no clips were found, so a language bundle without audio
                // still completes.
                if(localized)
                    handler.SetReadyLanguage(handler.target_lang);
            }
        }

        #endregion
    }
}
