/*
 * Passes the lifecycle's show and hide calls on to ManagerGoogle's small banner.
 */
namespace OBTAVEL.ADS.Core
{
    /// <summary>
    /// The small banner's lifecycle.
    /// </summary>
    public class SmallBannerAdLifecycle : BannerAdLifecycle
    {
        protected override void Show(bool home, AdPosition position, AdSize? size)
        {
            // Size and position are set first, so the show that follows loads the banner with
            // them.
            if (size.HasValue)
                ManagerGoogle.RefreshSmallBanner(position, size.Value);
            ManagerGoogle.ShowSmallBanner(home, position);
        }

        protected override void Hide()
        {
            // false only hides it; the provider is kept for the next enable.
            ManagerGoogle.HideSmallBanner(false);
        }
    }
}
