using System.Collections.Generic;

namespace OBTAVEL.ADS
{
    /// <summary>
    /// One ad network: its kind and the settings params that name its ad units.
    /// </summary>
    public abstract class GoogleAdsProvider
    {
        private Dictionary<string, string> units;

        public abstract AdNetwork GetNetworkType();

        protected abstract string GetBannerParam();

        protected abstract string GetInterstitialParam();

        public abstract string[] GetNecessaryParams();

        /// <summary>
        /// The unit id of this network for an ad kind, null when the settings give it none.
        /// A network has two params: the banner unit serves the small and the native banner (AdSize tells
        /// them apart), the interstitial unit the full-screen ads, interstitial and rewarded.
        /// </summary>
        public string GetUnitId(BannerAdType type)
        {
            if (units == null)
                units = AdsSettings.GetSettings(GetNecessaryParams());

            string param = null;
            if (type == BannerAdType.Small || type == BannerAdType.Native)
                param = GetBannerParam();
            else if (type == BannerAdType.Interstitial || type == BannerAdType.Rewarded)
                param = GetInterstitialParam();

            string unit;
            if (param != null && units.TryGetValue(param, out unit))
                return unit;
            return null;
        }
    }
}
