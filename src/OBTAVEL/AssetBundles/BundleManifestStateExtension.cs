namespace OBTAVEL.AssetBundles
{
    public static class BundleManifestStateExtension
    {
        /// <summary>
        /// Checks that all flags of the valid state are set in the current state.
        /// </summary>
        public static bool HasState(this ManifestLogic current, ManifestLogic valid)
        {
            // All bits of valid must be present in current; for example, current 0b0111 with valid
            // 0b0101 returns true, and valid 0 always returns true.
            int state = (int)valid;
            return ((int)current & state) == state;
        }
    }
}
