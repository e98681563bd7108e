using System;
using AdNetworkStandIn;
using UnityEngine;

namespace OBTAVEL.ADS.Core
{
    /// <summary>
    /// Shows the ads: the small and the native banner, interstitials and rewarded videos. home picks the in-house
    /// ads, otherwise the commercial networks are asked in the settings' order.
    /// </summary>
    public static class ManagerGoogle
    {
        /// <summary>
        /// The shortest pause between two full-screen ads, in seconds of real time.
        /// </summary>
        private const float fullscreenPause = 60;
        private static float lastFullscreenTime;

        public static event Action OnInterstitialClosed;
        public static event Action OnRewardedClosed;

        private class Banner
        {
            public BannerAdType type;
            public AdPosition position = AdPosition.Center;
            public AdSize size;
            public GoogleAdsProvider provider;
            public bool shown;
        }

        private static readonly Banner small = new Banner { type = BannerAdType.Small, size = AdSize.Standard_banner_320x50 };
        private static readonly Banner native = new Banner { type = BannerAdType.Native, size = AdSize.Native_banner_minimal_320x80 };

        public static void ShowSmallBanner(bool home, AdPosition position)
        {
            ShowBanner(small, home, position);
        }

        /// <summary>
        /// destroy: the banner is dropped (no longer ready), otherwise only hidden.
        /// </summary>
        public static void HideSmallBanner(bool destroy)
        {
            HideBanner(small, destroy);
        }

        /// <summary>
        /// Moves and resizes the banner; a shown banner is loaded again there.
        /// </summary>
        public static void RefreshSmallBanner(AdPosition position, AdSize size)
        {
            RefreshBanner(small, position, size);
        }

        public static void ShowNativeBanner(bool home)
        {
            ShowBanner(native, home, AdPosition.Undefined);
        }

        public static void HideNativeBanner(bool destroy)
        {
            HideBanner(native, destroy);
        }

        public static void RefreshNativeBanner(AdPosition position, AdSize size)
        {
            RefreshBanner(native, position, size);
        }

        /// <summary>
        /// Shows a loaded interstitial; false when none is ready or the pause since the last full-screen ad
        /// is not over (unless ignorePause).
        /// </summary>
        public static bool ShowInterstitial(bool home, bool ignorePause)
        {
            GoogleAdsProvider provider = FindFullscreen(home, BannerAdType.Interstitial, ignorePause);
            if (provider == null)
                return false;
            if (!AdService.ShowInterstitial(provider.GetUnitId(BannerAdType.Interstitial), () =>
            {
                FullscreenClosed(provider, BannerAdType.Interstitial);
                if (OnInterstitialClosed != null)
                    OnInterstitialClosed();
            }))
                return false;
            FullscreenShown(provider, BannerAdType.Interstitial);
            return true;
        }

        /// <summary>
        /// Shows a loaded rewarded video like ShowInterstitial; when it closes, rewarded is called if the reward
        /// was earned, else notRewarded.
        /// </summary>
        public static bool TryShowRewardedVideoAd(Action rewarded, Action notRewarded, bool home, bool ignorePause)
        {
            GoogleAdsProvider provider = FindFullscreen(home, BannerAdType.Rewarded, ignorePause);
            if (provider == null)
                return false;
            if (!AdService.ShowRewarded(provider.GetUnitId(BannerAdType.Rewarded), earned =>
            {
                FullscreenClosed(provider, BannerAdType.Rewarded);
                Action result = earned ? rewarded : notRewarded;
                if (result != null)
                    result();
                if (OnRewardedClosed != null)
                    OnRewardedClosed();
            }))
                return false;
            FullscreenShown(provider, BannerAdType.Rewarded);
            return true;
        }

        /// <summary>
        /// Starts the pause before the next full-screen ad from now.
        /// </summary>
        public static void ResetLastInterstitialTime()
        {
            lastFullscreenTime = Time.unscaledTime;
        }

        /// <summary>
        /// The first provider of the home or the commercial ones with a unit of the kind (and, if given, ready).
        /// </summary>
        private static GoogleAdsProvider FindProvider(bool home, BannerAdType type, Func<string, bool> isReady)
        {
            foreach (GoogleAdsProvider provider in AdsManager.providers)
            {
                if ((provider.GetNetworkType() == AdNetwork.HOMEADS) != home)
                    continue;
                string unit = provider.GetUnitId(type);
                if (unit != null && (isReady == null || isReady(unit)))
                    return provider;
            }
            return null;
        }

        private static GoogleAdsProvider FindFullscreen(bool home, BannerAdType type, bool ignorePause)
        {
            if (!ignorePause && Time.unscaledTime - lastFullscreenTime < fullscreenPause)
            {
                AdsManager.LogMessage("ManagerGoogle: " + type + " skipped, the pause after the last full-screen ad is not over.");
                return null;
            }
            GoogleAdsProvider provider = FindProvider(home, type,
                type == BannerAdType.Interstitial ? (Func<string, bool>)AdService.IsInterstitialLoaded : AdService.IsRewardedLoaded);
            if (provider == null)
                AdsManager.LogMessage("ManagerGoogle: no " + (home ? "home " : "") + type + " ad is ready.");
            return provider;
        }

        private static void FullscreenShown(GoogleAdsProvider provider, BannerAdType type)
        {
            lastFullscreenTime = Time.unscaledTime;
            AdEventsListener.SetReady(provider.GetNetworkType(), (AdType)type, false);
        }

        /// <summary>
        /// The pause counts from the close; the provider's next ad of the kind starts loading.
        /// </summary>
        private static void FullscreenClosed(GoogleAdsProvider provider, BannerAdType type)
        {
            lastFullscreenTime = Time.unscaledTime;
            AdsManager.Load(provider, type);
        }

        private static void ShowBanner(Banner banner, bool home, AdPosition position)
        {
            if (position != AdPosition.Undefined)
                banner.position = position;
            GoogleAdsProvider provider = FindProvider(home, banner.type, null);
            if (provider == null)
            {
                AdsManager.LogMessage("ManagerGoogle: no " + (home ? "home " : "") + banner.type + " banner unit.");
                return;
            }
            if (banner.shown && banner.provider != provider)
                HideBanner(banner, true);
            banner.provider = provider;
            LoadBanner(banner);
        }

        private static void LoadBanner(Banner banner)
        {
            GoogleAdsProvider provider = banner.provider;
            banner.shown = true;
            // A banner dropped before its load reports is not ready.
            AdService.ShowBanner(provider.GetUnitId(banner.type), banner.position.ToString(), banner.size.ToString(),
                loaded => { if (banner.provider == provider) AdsManager.OnLoaded(provider.GetNetworkType(), banner.type, loaded); });
        }

        private static void HideBanner(Banner banner, bool destroy)
        {
            if (banner.provider == null)
                return;
            if (banner.shown)
                AdService.HideBanner(banner.provider.GetUnitId(banner.type));
            banner.shown = false;
            if (destroy)
            {
                AdEventsListener.SetReady(banner.provider.GetNetworkType(), (AdType)banner.type, false);
                banner.provider = null;
            }
        }

        private static void RefreshBanner(Banner banner, AdPosition position, AdSize size)
        {
            if (position != AdPosition.Undefined)
                banner.position = position;
            banner.size = size;
            if (banner.shown)
                LoadBanner(banner);
        }
    }
}
