using System;
using UnityEngine;

namespace OBTAVEL.AssetBundles
{
    [Serializable]
    public class BundlesSettingsData : ScriptableObject
    {
        /// <summary>
        /// Debugging AssetBundles System - log bundles as loaded from file, server or editor.
        /// </summary>
        public bool debug_mode = false;

        public ManifestLogic manifest_state = ManifestLogic.Disabled;
        /// <summary>
        /// Delay Post each day from last PostManifest.
        /// </summary>
        public int update_manifest_delay = 7;

        /// <summary>
        /// List of resources to load. Inspactable Values, that contains paths parts or delays seeds.
        /// Index range 0 to 1.
        /// index 0 - Localized
        /// </summary>
        public ManagedBundle[] bundles = new ManagedBundle[]{
            new ManagedBundle(new PathInfo(".locale", false)){ localized = true },
            new ManagedBundle(new PathInfo("nonlanguage.locale", false))
        };
    }
}
