/*
 * Configures a GoogleAdsProvider subclass for the HIGHGAD network. Each override returns either a
 * fixed key-name constant or the AdNetwork value, and the class holds no other state.
 */
using UnityEngine;

namespace OBTAVEL.ADS
{
    public class HighGoogleAdsProvider : GoogleAdsProvider
    {
		private const string banner_param = "HIGHGAD_BANNER_ID";
		private const string interstitial_param = "HIGHGAD_INTERSTITIAL_ID";

        /// <summary>
        /// Built once per instance from the two key constants. GetNecessaryParams returns this same
        /// array rather than a copy, so changes a caller makes to it show up in later calls.
        /// </summary>
        private string[] necessary_params = {banner_param, interstitial_param};
        private AdNetwork net = AdNetwork.HIGHGAD;
		
		public HighGoogleAdsProvider() : base()
		{
	
		}

        public override AdNetwork GetNetworkType()
        {
            return net;
        }

        protected override string GetBannerParam()
        {
            return banner_param;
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
