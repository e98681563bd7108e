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
        /// Banners and interstitials have params here; other kinds have none.
        /// </summary>
        public string GetUnitId(BannerAdType type)
        {
            if (units == null)
                units = AdsSettings.GetSettings(GetNecessaryParams());

            string param = null;
            if (type == BannerAdType.Small)
                param = GetBannerParam();
            else if (type == BannerAdType.Interstitial)
                param = GetInterstitialParam();

            string unit;
            if (param != null && units.TryGetValue(param, out unit))
                return unit;
            return null;
        }
    }
}
