using UnityEngine;

namespace OBTAVEL.ADS.Core
{
    /// <summary>
    /// Shows its banner while it is enabled and hides it when disabled, with its own settings or the overriding ones.
    /// </summary>
    public abstract class BannerAdLifecycle : MonoBehaviour
    {
        /// <summary>
        /// In-house ads instead of the commercial networks.
        /// </summary>
        public bool home;
        /// <summary>
        /// Undefined keeps the banner's current place.
        /// </summary>
        public AdPosition position = AdPosition.Undefined;

        private bool? overrideHome;
        private AdPosition overridePosition = AdPosition.Undefined;
        private AdSize? overrideSize;

        /// <summary>
        /// Replaces the settings while set; null (Undefined) gives back the own setting. A shown banner follows at once.
        /// </summary>
        public void OverrideSettings(bool? home, AdPosition position, AdSize? size)
        {
            overrideHome = home;
            overridePosition = position;
            overrideSize = size;
            if (isActiveAndEnabled)
                Show();
        }

        private void OnEnable()
        {
            Show();
        }

        private void OnDisable()
        {
            Hide();
        }

        private void Show()
        {
            Show(overrideHome ?? home, overridePosition != AdPosition.Undefined ? overridePosition : position, overrideSize);
        }

        /// <param name="size">null keeps the banner's size.</param>
        protected abstract void Show(bool home, AdPosition position, AdSize? size);

        protected abstract void Hide();
    }
}
