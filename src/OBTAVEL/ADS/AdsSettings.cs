/*
 * Builds a table of ad parameter values from OBTAVELSettings and hands back the ones a caller asks
 * for, swapping the keywords "DEMO", "HOME" and "DEMO_VIDEO" for built-in ad unit IDs. Which ID
 * replaces a keyword depends on the ad type read from the parameter's name. Init has to run before
 * GetSettings, because GetSettings only reads the InitialParams table that LoadInitialParams
 * fills. The class also exposes the provider order, PlayerPrefs read/write helpers, and ref
 * extension methods that overwrite a value only when a string parses.
 */
using System.Collections.Generic;
using UnityEngine;

namespace OBTAVEL.ADS
{
    public static class AdsSettings
    {
        /// <summary>
        /// Used only for the "HOME" keyword, which covers just banner and interstitial parameters.
        /// </summary>
        private const string DEMO_HOME_BANNER = "YOUR_HOME_BANNER_AD_UNIT_ID";
        private const string DEMO_HOME_INTERSTITIAL = "YOUR_HOME_INTERSTITIAL_AD_UNIT_ID";

        private const string DEMO_ADMOB_BANNER = "ca-app-pub-3940256099942544/6300978111";
        private const string DEMO_ADMOB_INTERSTITIAL = "ca-app-pub-3940256099942544/1033173712";
        private const string DEMO_ADMOB_REWARDED = "ca-app-pub-3940256099942544/5224354917";
        private const string DEMO_ADMOB_NATIVE = "ca-app-pub-3940256099942544/2247696110";

        private const string DEMO_ADMOB_INTERSTITIAL_VIDEO = "ca-app-pub-3940256099942544/8691691433";
        private const string DEMO_ADMOB_NATIVE_VIDEO = "ca-app-pub-3940256099942544/1044960115";

        /// <summary>
        /// Any value that is not exactly one of the three keywords comes back unchanged. A keyword
        /// can resolve to null when its table has no ID for the parameter's type, e.g. "HOME" on a
        /// rewarded parameter.
        /// </summary>
        private static string CheckForCanstants(string param, string val)
        {
            if (!string.IsNullOrEmpty(val))
                switch (val)
                {
                    case "DEMO":
                        val = GetDemoSettings(param);
                        break;
                    case "HOME":
                        val = GetDemoHomeSettings(param);
                        break;
                    case "DEMO_VIDEO":
                        val = GetDemoVideoSettings(param);
                        break;
                }
            return val;
        }

        private static BannerAdType GetType(string param_name)
        {
            if(string.IsNullOrEmpty(param_name))
                return BannerAdType.Unknown;

            // The checks are case-sensitive and run in this order, so a name holding both
            // "INTERSTITIAL" and "BANNER" counts as Interstitial. A lowercase name such as
            // "admob_banner" yields Unknown.
            if (param_name.IndexOf("INTERSTITIAL") > -1)
                return BannerAdType.Interstitial;
            if (param_name.IndexOf("BANNER") > -1)
                return BannerAdType.Small;
            if (param_name.IndexOf("REWARDED") > -1)
                return BannerAdType.Rewarded;
            if (param_name.IndexOf("NATIVE") > -1)
                return BannerAdType.Native;

            return BannerAdType.Unknown;
        }

        private static string GetDemoSettings(string param_name)
        {
            switch (GetType(param_name))
            {
                case BannerAdType.Interstitial:
                    return DEMO_ADMOB_INTERSTITIAL;
                case BannerAdType.Small:
                    return DEMO_ADMOB_BANNER;
                case BannerAdType.Rewarded:
                    return DEMO_ADMOB_REWARDED;
                case BannerAdType.Native:
                    return DEMO_ADMOB_NATIVE;
            }
            return null;
        }

        /// <summary>
        /// This table has no Small case, so a banner parameter set to "DEMO_VIDEO" resolves to
        /// null.
        /// </summary>
        private static string GetDemoVideoSettings(string param_name)
        { 
            switch (GetType(param_name))
            {
                case BannerAdType.Interstitial:
                    return DEMO_ADMOB_INTERSTITIAL_VIDEO;
                case BannerAdType.Rewarded:
                    return DEMO_ADMOB_REWARDED;
                case BannerAdType.Native:
                    return DEMO_ADMOB_NATIVE_VIDEO;
            }
            return null;
        }

        private static string GetDemoHomeSettings(string param_name)
        {
            switch (GetType(param_name))
            {
                case BannerAdType.Interstitial:
                    return DEMO_HOME_INTERSTITIAL;
                case BannerAdType.Small:
                    return DEMO_HOME_BANNER;
            }
            return null;
        }

        /// <summary>
        /// Keyed by parameter name and filled only by LoadInitialParams. Calling Init again
        /// overwrites matching keys but never removes any.
        /// </summary>
        private static Dictionary<string, string> InitialParams = new Dictionary<string, string>();

        public static void Init()
        {
            LogMessage("AdsSettings initializing");
            LoadInitialParams();
        }

        private static void LoadInitialParams()
        {
            var list = OBTAVELSettings.settings.ads_provider_settings;

            // A null list leaves the table untouched. Entries with an empty value are skipped, and
            // when a name repeats, the later entry wins.
            if (list != null)
                for (int a = 0; a < list.Length; a++)
                    if (!string.IsNullOrEmpty(list[a].value))
                        InitialParams[list[a].param] = list[a].value;
        }

        private static void LogMessage(string message, bool error = false)
        {
            AdsManager.LogMessage("AdsSettings: " + message, error);
        }

        public static AdNetwork[] GetProvidersList()
        {
            return OBTAVELSettings.settings.providers_order;
        }

        /// <summary>
        /// Parameters with no stored value are logged and left out. A stored keyword that resolves
        /// to null or empty is dropped without a log. A name repeated in _params makes Add throw.
        /// </summary>
        public static Dictionary<string, string> GetSettings(string[] _params)
        {
            var result = new Dictionary<string, string>();

            string val;

            for (int a = 0; a < _params.Length; a++)
            {                
                string par = _params[a];

                if (InitialParams.TryGetValue(par, out val))
                {
                    val = CheckForCanstants(par, val);
                    if(!string.IsNullOrEmpty(val))
                        result.Add(_params[a], val);
                }
                else
                    LogMessage("no settings found for param " + par);
            }

            return result;
        }

        private static string GetLocalParam(string key)
        {
            // Returns an empty string when the key has never been set.
            return PlayerPrefs.GetString(key, string.Empty);
        }

        private static void SetLocalParam(string key, string value)
        {
            LogMessage("Setting param " + key + " = " + value);

            PlayerPrefs.SetString(key, value);
            NextFrameCall.SavePrefs();
        }

        /// <summary>
        /// If parsing fails, target keeps its old value, so a caller's default survives. For
        /// example, x = 5f followed by x.ReadFromString("abc") leaves x at 5. Parsing uses the
        /// current culture.
        /// </summary>
        public static void ReadFromString(ref this float target, string val)
        {
            float n;
            if (float.TryParse(val, out n)) target = n;
        }

        public static void ReadFromString(ref this bool target, string val)
        {
            bool n;
            // bool.TryParse accepts "true"/"false" in any letter case but not "1" or "0".
            if (!string.IsNullOrEmpty(val) && bool.TryParse(val, out n)) target = n;
        }

        public static void ReadFromString(ref this int target, string val)
        {
            int n;
            if (!string.IsNullOrEmpty(val) && int.TryParse(val, out n)) target = n;
        }
    }
}
