using System;
using UnityEngine;
using OBTAVEL.ADS;
using OBTAVEL.Audio;

namespace OBTAVEL
{
	/// <summary>
	/// Settings of the framework; one instance, with the values below.
	/// </summary>
	[Serializable]
	public class OBTAVELSettings : ScriptableObject
	{
		/// <summary> One ads parameter: a unit id by its name, or DEMO/HOME/DEMO_VIDEO for the test ones. </summary>
		[Serializable]
		public class AdsParam
		{
			public string param;
			public string value;

			public AdsParam(string param, string value)
			{
				this.param = param;
				this.value = value;
			}
		}

		static OBTAVELSettings instance;

		public static OBTAVELSettings settings
		{
			get
			{
				if (!instance)
					instance = CreateInstance<OBTAVELSettings>();
				return instance;
			}
		}

		/// <summary> Progress is unlocked from the hidden window. </summary>
		public static bool isUnlockedProgress = false;

		/// <summary> Audio groups by AudioGroup index: music (also the default group), sounds, voice (one at a time). </summary>
		public AudioGroupSettings[] audio_groups = new AudioGroupSettings[]{
			new AudioGroupSettings(){ isMusicLike = true },
			new AudioGroupSettings(),
			new AudioGroupSettings(){ isSoloGroup = true }
		};
		/// <summary> Log every AudioController step. </summary>
		public bool audio_controller_debug = false;
		/// <summary> Language the voices were recorded in; the fallback language. </summary>
		public Languages.Language audio_standard_lang = Languages.Language.Russian;
		public Languages.Language[] available_languages = new Languages.Language[]{ Languages.Language.Russian };
		/// <summary> Sound of ButtonClickSound. </summary>
		public string click_btn_sound = "Click";

		/// <summary> Sounds and assets come from asset bundles instead of Resources. </summary>
		public bool asset_bundle_storage_enabled = false;
		public uint global_assets_version = 1;
		public string global_assets_version_folder = "v1";

		/// <summary> Unit ids of the ad providers by param name; DEMO and DEMO_VIDEO give the test units, HOME the in-house ones. </summary>
		public AdsParam[] ads_provider_settings = new AdsParam[]{
			new AdsParam("HIGHGAD_BANNER_ID", "DEMO"),
			new AdsParam("HIGHGAD_INTERSTITIAL_ID", "DEMO"),
			new AdsParam("MIDGAD_BANNER_ID", "DEMO"),
			new AdsParam("MIDGAD_INTERSTITIAL_ID", "DEMO_VIDEO"),
			new AdsParam(HomeAdsProvider.HOMEADS_BANNER_ID, "HOME"),
			new AdsParam("HOMEADS_INTERSTITIAL_ID", "HOME")
		};
		/// <summary> The ad networks in the order they are asked for an ad. </summary>
		public AdNetwork[] providers_order = new AdNetwork[]{ AdNetwork.HIGHGAD, AdNetwork.MIDGAD, AdNetwork.HOMEADS };
	}
}
