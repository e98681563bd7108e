/*
 * Loads the main manifest bundle and hands its AssetBundleManifest, or null on failure, to
 * manifest-typed callbacks. The constructor registers its own handler on the base bundle event.
 * That handler extracts the manifest, calls the subscribers once, clears them, and unloads the
 * container bundle on the next frame while keeping the loaded manifest.
 */
using UnityEngine;
using UnityEngine.Networking;

namespace OBTAVEL.AssetBundles
{
    public class LoadManifestBundle : LoadAssetBundle
    {
        /// Set url from "Bundle Path List..." management editor window.
        public LoadManifestBundle() : this( GetMainManifestURL() ) { }
        public LoadManifestBundle(string manifest_url) : base(manifest_url)
        {
            // Program-value overriding.
            allow_update_app_dialogue = false;
            // With zero attempts and the dialog off, the first error or a 404 ends the load with
            // null.
            allowed_attempts = 0;
            this.OnComplete(OnBundleLoadDone);
        }

        public new event System.Action<AssetBundleManifest> OnLoadDone;
        public LoadManifestBundle OnComplete(System.Action<AssetBundleManifest> callback)
        {
            OnLoadDone += callback;
            return this;
        }
        void OnBundleLoadDone(AssetBundle bundle)
        {
            if(bundle)
            {
                AssetBundle manifestBundle = bundle;
                AssetBundleManifest manifest = bundle.LoadAsset<AssetBundleManifest>("AssetBundleManifest");
                if(OnLoadDone != null)
                    OnLoadDone(manifest);
                NextFrameCall.Add(()=> manifestBundle.Unload(false) );
            }
            else if(OnLoadDone != null)
                OnLoadDone(null);
            OnLoadDone = null;
        }
        public static string GetMainManifestURL()
        {
            string subfolder_bundle_path = BundlesManager.GetBundle(BundlesManager.localizedBundle).path.prefix;
            string platform = PathInfo.GetPlatformFolderName();

            // The URL is built from the localized bundle's prefix and the platform folder, with no
            // language part.
            return new PathInfo(subfolder_bundle_path, platform).Path(Languages.Language.None);
        }
    }
}
