/*
 * Passes the lifecycle's show and hide calls on to ManagerGoogle's native banner.
 */
namespace OBTAVEL.ADS.Core
{
    /// <summary>
    /// The native banner's lifecycle.
    /// </summary>
    public class NativeBannerAdLifecycle : BannerAdLifecycle
    {
        protected override void Show(bool home, AdPosition position, AdSize? size)
        {
            // The position reaches the native banner only with a size, since ShowNativeBanner
            // keeps the banner's current place.
            if (size.HasValue)
                ManagerGoogle.RefreshNativeBanner(position, size.Value);
            ManagerGoogle.ShowNativeBanner(home);
        }

        protected override void Hide()
        {
            ManagerGoogle.HideNativeBanner(false);
        }
    }
}
