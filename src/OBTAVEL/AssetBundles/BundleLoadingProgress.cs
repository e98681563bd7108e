using UnityEngine;
using UnityEngine.UI;

namespace OBTAVEL.AssetBundles
{
    [AddComponentMenu("UI/OBTAVEL/Managed Bundle Progress")]
    public class BundleLoadingProgress : BundleBehaviour
    {
        /// <summary>
        /// Bundle\Scene index (defined in AssetBundles Settings).
        /// </summary>
        [BundleIndex]
        public int bundle = 0;
        /// <summary>
        /// Image field that will display loading progress.
        /// </summary>
        [Header("Image and Text can be empty.")]
        public Image progress;
        /// <summary>
        /// Text field that will display loading progress in percentage.
        /// </summary>
        public Text percent;
        private ManagedBundle managedBundle;
        private float lastValue = 0f;

        protected override void Init ()
        {
            managedBundle = BundlesManager.GetBundle(bundle);
        }

        /// <summary>
        /// Redraws only when progress changes, so the text and fill are not rewritten every frame
        /// once loading has settled.
        /// </summary>
        protected void Update()
        {
            float value = managedBundle.progress;
            if(lastValue == value)
                return;

            if(progress)
                progress.fillAmount = value;
            if(percent)
            {
                // At full progress the percent label is cleared to a blank space instead of
                // showing 100%.
                if(value == 1)
                    percent.text = " ";
                else
                    percent.text = ((int)(value * 100)) + "%";
            }
            // OnDone is deferred to the next frame, and it is queued only on the frame the value
            // first becomes 1, because the early return stops it repeating.
            if(value == 1)
                NextFrameCall.Add(OnDone);

            lastValue = value;
        }

        protected virtual void OnDone() { }
    }
}
