namespace OBTAVEL.ADS.Core
{
    /// <summary>
    /// The native banner's lifecycle.
    /// </summary>
    public class NativeBannerAdLifecycle : BannerAdLifecycle
    {
        protected override void Show(bool home, AdPosition position, AdSize? size)
        {
            ManagerGoogle.RefreshNativeBanner(position, size ?? AdSize.Native_banner_minimal_320x80);
            ManagerGoogle.ShowNativeBanner(home);
        }

        protected override void Hide()
        {
            ManagerGoogle.HideNativeBanner(false);
        }
    }
}
