namespace OBTAVEL.ADS
{
    /// <summary>
    /// Banner sizes: the small banner and the native banner.
    /// </summary>
    public enum AdSize
    {
        Standard_banner_320x50,
        Native_banner_minimal_320x80
    }
}
