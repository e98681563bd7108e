namespace OBTAVEL.ADS
{
    /// <summary>
    /// Ad kinds of the ad units; the same numbers as AdType.
    /// </summary>
    public enum BannerAdType
    {
        Unknown = -1,
        Small = 0,
        Interstitial = 1,
        Rewarded = 2,
        Native = 3
    }
}
