using System;
using System.Collections.Generic;

namespace OBTAVEL.ADS.Core
{
    /// <summary>
    /// Keeps which network has an ad of each kind ready and reports each change.
    /// </summary>
    public static class AdEventsListener
    {
        public static event Action<AdNetwork, AdType, bool> OnAdEvent;
        private static readonly Dictionary<AdType, Dictionary<AdNetwork, bool>> ready = new Dictionary<AdType, Dictionary<AdNetwork, bool>>();

        /// <summary>
        /// A new dictionary: each network that has units of this kind, and whether its ad is ready.
        /// </summary>
        public static Dictionary<AdNetwork, bool> GetAdReady(AdType type)
        {
            var result = new Dictionary<AdNetwork, bool>();
            Dictionary<AdNetwork, bool> states;
            ready.TryGetValue(type, out states);
            foreach (GoogleAdsProvider provider in AdsManager.providers)
            {
                if (provider.GetUnitId((BannerAdType)type) == null)
                    continue;
                AdNetwork net = provider.GetNetworkType();
                bool state;
                result[net] = states != null && states.TryGetValue(net, out state) && state;
            }
            return result;
        }

        internal static void SetReady(AdNetwork net, AdType type, bool state)
        {
            if (!ready.ContainsKey(type))
                ready.Add(type, new Dictionary<AdNetwork, bool>());
            ready[type][net] = state;
            if (OnAdEvent != null)
                OnAdEvent(net, type, state);
        }
    }
}
