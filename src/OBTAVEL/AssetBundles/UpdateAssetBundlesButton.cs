using UnityEngine;
using UnityEngine.EventSystems;

namespace OBTAVEL.AssetBundles
{
    /// <summary>
    /// Update Manifest and Reload all loaded AssetBundles + call ReloadScene method.
    /// </summary>
    public class UpdateAssetBundlesButton : BundleBehaviour, IPointerClickHandler
    {
        private bool valid;

        protected override void Init ()
        {
            valid = true;
        }

        public void OnPointerClick ( PointerEventData eventData = null )
        {
            // Works only once per component instance, so repeated clicks cannot start overlapping
            // reloads.
            if(valid)
            {
                valid = false;
                BundlesManager.UpdateAndReloadAllBundles();
            }
        }
    }
}
