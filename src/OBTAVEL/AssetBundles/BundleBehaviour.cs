/*
 * Base component that runs the subclass Init on Awake when asset bundles are allowed, otherwise
 * destroys itself.
 */
using UnityEngine;

namespace OBTAVEL.AssetBundles
{
    public abstract class BundleBehaviour : MonoBehaviour
    {
        protected abstract void Init();

        protected void Awake ()
        {
            if(EditorOBTAVELSettings.AllowedAssetBundles())
                Init();
            else
                Destroy(this);
        }
    }   
}
