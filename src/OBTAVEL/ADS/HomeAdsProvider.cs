/*
 * Configures a GoogleAdsProvider subclass for the HOMEADS network, whose overrides return fixed
 * key names and the AdNetwork value.
 */
using UnityEngine;

namespace OBTAVEL.ADS
{
    public class HomeAdsProvider : GoogleAdsProvider
    {
        /// <summary>
        /// Public so other code can refer to the banner key. banner_param holds this same string,
        /// so GetBannerParam and the necessary-params list use the same key.
        /// </summary>
        public const string HOMEADS_BANNER_ID = "HOMEADS_BANNER_ID";
		private const string banner_param = HOMEADS_BANNER_ID;
		private const string interstitial_param = "HOMEADS_INTERSTITIAL_ID";

        private string[] necessary_params = { banner_param,interstitial_param};
        private AdNetwork net = AdNetwork.HOMEADS;
		
		public HomeAdsProvider() : base ()
		{

		}

        public override AdNetwork GetNetworkType()
        {
            return net;
        }

		protected override string GetBannerParam()
		{
			return HOMEADS_BANNER_ID;
		}

		protected override string GetInterstitialParam()
		{
			return interstitial_param;
		}

        public override string[] GetNecessaryParams()
        {
            return necessary_params;
        }
    }
}
