using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Networking;
using OBTAVEL.SceneManagement;

namespace OBTAVEL.AssetBundles
{
    /// <summary>
    /// Scenes or Bundles manager handler.
    /// Handle all downloadable scenes or bundles. Preload scene part after current scene is loaded.
    /// </summary>
    public static class BundlesManager
    {
        /// <summary>
        /// Localized Bundle Index;
        /// </summary>
        public const int localizedBundle = 0;
        /// <summary>
        /// NonLocalized Bundle Index;
        /// </summary>
        public const int nonLocalizedBundle = 1;
        public static BundlesSettingsData settings { get; private set; }
        [AwakeStatic(false)]
        /// <summary>
        /// StaticAwake method called from AwakeStatic component.
        /// </summary>
        public static void StaticAwake()
        {
            // Reports completion before the manifest request, so waiting code is not blocked on
            // the network.
            AwakeStatic.Done(typeof(BundlesManager));
            if(EditorOBTAVELSettings.AllowedAssetBundles())
                MainManifest.GetManifest(PrepareLoaders, false);
        }
        static BundlesManager()
        {
            Init();
        }
        /// <summary>
        /// Find or create asset BundlesSettingsData.
        /// </summary>
        public static BundlesSettingsData Init()
        {
            // Returns null with settings left unset when bundle storage is disabled; GetBundle
            // would then throw.
            if(!OBTAVELSettings.settings.asset_bundle_storage_enabled)
                return null;
            settings = Resources.Load<BundlesSettingsData>("AssetBundlesSettings");
            if(!settings)
                settings = EditorOBTAVELSettings.CreateAsset<BundlesSettingsData>("Assets/Resources/AssetBundlesSettings.asset");
            return settings;
        }
        /// <summary>
        /// Get ManagedBundle by index.
        /// </summary>
        /// <param name="index">Bundle number registered in Asset Bundle Settings.</param>
        public static ManagedBundle GetBundle(int index)
        {
            // No range check: an index outside settings.bundles throws.
            return settings.bundles[index];
        }
        public static ManagedBundle GetBundle(string postfix)
        {
            for(int i=0; i< settings.bundles.Length; i++)
                if(settings.bundles[i].path.postfix == postfix)
                    return settings.bundles[i];
            return null;
        }

        /// <summary>
        /// Update Manifest and Reload all loaded AssetBundles + call ReloadScene method.
        /// Method can use by ManagedBundle structure.
        /// You should not be use this method outside ManagedBundle structure.
        /// </summary>
        public static void UpdateAndReloadAllBundles()
        {
            // Both requests share the manifest; only the first forces a refresh, and the second
            // reloads bundles once the manifest is available.
            MainManifest.GetManifest(MainManifest.UpdateAvailableLanguagesList, true);
            MainManifest.GetManifest(ReloadAllBundlesAndScene, false);
        }
        /// <summary>
        /// Initialized when Manifest is Refreshed or Loaded.
        /// Manifest checks for change / update Bundles and Languages list.
        /// </summary>
        public static void ReloadAllBundlesAndScene()
        {
            ManagedBundle[] dynamics = settings.bundles;
            for(int i = 0; i < dynamics.Length; i++)
            {
                if(dynamics[i].isLoaded)
                {
                    // dependentAllScenes is cleared during Unload, presumably so the unload goes
                    // through, and then restored so the bundle keeps its cross-scene behaviour
                    // after reloading.
                    bool depend = dynamics[i].dependentAllScenes;
                    if (depend)
                        dynamics[i].dependentAllScenes = false;
                    dynamics[i].Unload(false);
                    if (depend)
                        dynamics[i].dependentAllScenes = true;
                    dynamics[i].LoadForNextScene();
                }
            }
            // Reloads the current scene directly so its content is rebuilt from the newly queued
            // bundles.
            SceneLoaderBase.SwitchToScene(SceneLoaderBase.GetCurrentSceneName(), TransitionMethod.Direct);
        }
        public static void ReloadAllBundlesAndScene(AssetBundleManifest manifest)
        {
            // A null manifest, meaning the manifest load failed, leaves the loaded bundles
            // untouched.
            if(manifest)
                ReloadAllBundlesAndScene();
        }

        /// <summary>
        /// LEB - LoadForNextScene Bundle.
        /// </summary>
        /// <param name="bundleIndex">Index of the bundle in deffault bundle files emplacement.</param>
        /// <param name="completed">Callback when AssetBundle is loaded.</param>
        public static void LoadForNextScene(int bundleIndex, System.Action<AssetBundle> completed)
        {
            GetBundle(bundleIndex).OnNextLoad(completed).LoadForNextScene();
        }
        /// <summary>
        /// A.L.B - Async Load Bundle.
        /// </summary>
        /// <param name="bundleIndex">Index of the bundle in deffault bundle files emplacement.</param>
        /// <param name="completed">Callback when AssetBundle is loaded.</param>
        public static void LoadAsync(int bundleIndex, System.Action<AssetBundle> completed)
        {
            GetBundle(bundleIndex).OnNextLoad(completed).LoadAsync();
        }

        /// <summary>
        /// Get count of Buildin AssetBundles
        /// </summary>
        public static int CountBundles()
        {
            return settings.bundles.Length;
        }

        static void PrepareLoaders(AssetBundleManifest manifest)
        {
            for(int i = 0; i < settings.bundles.Length; i++)
                settings.bundles[i].InitDependentLogic();
            // Background preloading starts only after scene 0 (the first build scene) is unloaded.
            SceneManager.sceneUnloaded += ZeroSceneUnload;
        }
        static void ZeroSceneUnload(Scene unloaded)
        {
            if(unloaded.buildIndex == 0)
            {
                // Unsubscribes first so the preload chain starts only once.
                SceneManager.sceneUnloaded -= ZeroSceneUnload;
                PrepareNext();
            }
        }

        /// <summary>
        /// Next is method prepare bundle for one of first - empty loads [i].isLoading.
        /// </summary>
        public static int prepareNowIndex
        {
            get;
            private set;
        }
        /// <summary>
        /// Walks the bundles one by one: each async load calls back into this method, so loads run
        /// one after another. The index only increases, so each bundle is looked at once per
        /// session.
        /// </summary>
        static void PrepareNext(AssetBundle empty = null)
        {
            if(prepareNowIndex < settings.bundles.Length)
            {
                ManagedBundle mb = settings.bundles[prepareNowIndex++];
                if(mb.IsNeedPrepareLoad())
                {
                    mb.OnNextLoad(PrepareNext).LoadAsync();
                    return;
                }
                PrepareNext();
            }
        }
    }
}
