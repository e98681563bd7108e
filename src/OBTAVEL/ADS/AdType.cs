namespace OBTAVEL.ADS
{
    /// <summary>
    /// Ad kinds as the ad events report them; the same numbers as BannerAdType.
    /// </summary>
    public enum AdType
    {
        banner = 0,
        interstitial = 1,
        rewarded = 2,
        native = 3
    }
}
