namespace OBTAVEL.ADS
{
    /// <summary>
    /// Where a banner stands on the screen; Undefined keeps its current place.
    /// </summary>
    public enum AdPosition
    {
        Undefined,
        LeftBottom,
        Center,
        RightBottom
    }
}
