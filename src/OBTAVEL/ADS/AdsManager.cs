using System.Collections.Generic;
using AdNetworkStandIn;
using OBTAVEL.ADS.Core;
using UnityEngine;

namespace OBTAVEL.ADS
{
    /// <summary>
    /// The ad providers in the settings' order, the loading of their full-screen ads and the ads' log.
    /// Set up on first use; the full-screen ads start loading then.
    /// </summary>
    public static class AdsManager
    {
        private static readonly BannerAdType[] fullscreenTypes = { BannerAdType.Interstitial, BannerAdType.Rewarded };
        internal static readonly List<GoogleAdsProvider> providers = new List<GoogleAdsProvider>();
        private static readonly Dictionary<string, string> adapters = new Dictionary<string, string>();

        static AdsManager()
        {
            AdsSettings.Init();
            AdNetwork[] order = AdsSettings.GetProvidersList();
            for (int i = 0; i < order.Length; i++)
                providers.Add(CreateProvider(order[i]));
            for (int i = 0; i < providers.Count; i++)
                for (int t = 0; t < fullscreenTypes.Length; t++)
                    Load(providers[i], fullscreenTypes[t]);
        }

        /// <summary>
        /// Sets the ads up when the game starts.
        /// </summary>
        [AwakeStatic(true)]
        public static void StaticAwake()
        {
            LogMessage("AdsManager: " + providers.Count + " ad providers.");
        }

        private static GoogleAdsProvider CreateProvider(AdNetwork net)
        {
            switch (net)
            {
                case AdNetwork.HIGHGAD:
                    return new HighGoogleAdsProvider();
                case AdNetwork.MIDGAD:
                    return new MidGoogleAdsProvider();
                default:
                    return new HomeAdsProvider();
            }
        }

        public static void LogMessage(string message, bool error = false)
        {
            if (error)
                Debug.LogError(message);
            else
                Debug.Log(message);
        }

        /// <summary>
        /// The class that served the last ad of this network and kind (the ad service), null before one loaded.
        /// </summary>
        public static string GetMediationAdapterClassName(AdNetwork net, BannerAdType type)
        {
            string name;
            adapters.TryGetValue(net + "/" + type, out name);
            return name;
        }

        /// <summary>
        /// Starts loading the next full-screen ad of the provider, if it has a unit of that kind.
        /// </summary>
        internal static void Load(GoogleAdsProvider provider, BannerAdType type)
        {
            string unit = provider.GetUnitId(type);
            if (unit == null)
                return;
            AdNetwork net = provider.GetNetworkType();
            if (type == BannerAdType.Interstitial)
                AdService.LoadInterstitial(unit, loaded => OnLoaded(net, type, loaded));
            else
                AdService.LoadRewarded(unit, loaded => OnLoaded(net, type, loaded));
        }

        internal static void OnLoaded(AdNetwork net, BannerAdType type, bool loaded)
        {
            if (loaded)
                adapters[net + "/" + type] = typeof(AdService).FullName;
            else
                LogMessage("AdsManager: " + net + " " + type + " failed to load.", true);
            AdEventsListener.SetReady(net, (AdType)type, loaded);
        }
    }
}
