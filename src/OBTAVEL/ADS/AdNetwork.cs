namespace OBTAVEL.ADS
{
    /// <summary>
    /// The ad providers: commercial networks (high and middle tier) and the in-house (home) ads.
    /// </summary>
    public enum AdNetwork
    {
        HIGHGAD,
        MIDGAD,
        HOMEADS
    }
}
