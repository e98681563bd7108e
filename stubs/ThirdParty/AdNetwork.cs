// Stands in for the outside ad network service that the framework's ad classes call: shows ads on request, reports closing, pays out nothing.
//
// API (namespace AdNetworkStandIn, static class AdService). Every callback comes in a later game frame (unscaled
// time, so it runs while the game is paused), never during the call; each request prints an "[ad] ..." line.
//   void ShowBanner(string unitId, string position, string size, Action<bool> loaded = null)
//        loads and shows a banner (small or native: the size says which); loaded(true) next frame.
//   void HideBanner(string unitId)
//   void LoadInterstitial(string unitId, Action<bool> loaded)   loaded(true) next frame; bool IsInterstitialLoaded(unitId)
//   bool ShowInterstitial(string unitId, Action closed)
//        false (nothing shown) unless loaded; showing uses the load up; closed() after ShowSeconds.
//   void LoadRewarded(string unitId, Action<bool> loaded)       loaded(true) next frame; bool IsRewardedLoaded(unitId)
//   bool ShowRewarded(string unitId, Action<bool> closed)
//        like ShowInterstitial; closed(false): the ad closes without reward, always.
//   float ShowSeconds = 1                           how long a full-screen ad stays open (unscaled game time).
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

namespace AdNetworkStandIn
{
	public static class AdService
	{
		private static readonly HashSet<string> _interstitials = new HashSet<string>();
		private static readonly HashSet<string> _rewarded = new HashSet<string>();

		public static float ShowSeconds = 1f;

		public static void ShowBanner(string unitId, string position, string size, Action<bool> loaded = null)
		{
			EngineLoop.Print("[ad] show banner " + unitId + " (" + position + ", " + size + ")");
			Later(0f, () => { if (loaded != null) loaded(true); });
		}

		public static void HideBanner(string unitId)
		{
			EngineLoop.Print("[ad] hide banner " + unitId);
		}

		public static void LoadInterstitial(string unitId, Action<bool> loaded)
		{
			Load("interstitial", _interstitials, unitId, loaded);
		}

		public static bool IsInterstitialLoaded(string unitId)
		{
			return _interstitials.Contains(unitId);
		}

		public static bool ShowInterstitial(string unitId, Action closed)
		{
			return Show("interstitial", _interstitials, unitId, () => { if (closed != null) closed(); });
		}

		public static void LoadRewarded(string unitId, Action<bool> loaded)
		{
			Load("rewarded", _rewarded, unitId, loaded);
		}

		public static bool IsRewardedLoaded(string unitId)
		{
			return _rewarded.Contains(unitId);
		}

		/// <summary>The rewarded ad closes without reward: closed(false).</summary>
		public static bool ShowRewarded(string unitId, Action<bool> closed)
		{
			return Show("rewarded", _rewarded, unitId, () =>
			{
				EngineLoop.Print("[ad] rewarded " + unitId + ": no reward");
				if (closed != null)
					closed(false);
			});
		}

		private static void Load(string kind, HashSet<string> loadedSet, string unitId, Action<bool> loaded)
		{
			EngineLoop.Print("[ad] load " + kind + " " + unitId);
			Later(0f, () =>
			{
				loadedSet.Add(unitId);
				if (loaded != null)
					loaded(true);
			});
		}

		private static bool Show(string kind, HashSet<string> loadedSet, string unitId, Action closed)
		{
			if (!loadedSet.Remove(unitId))
				return false;
			EngineLoop.Print("[ad] show " + kind + " " + unitId);
			Later(ShowSeconds, () =>
			{
				EngineLoop.Print("[ad] close " + kind + " " + unitId);
				closed();
			});
			return true;
		}

		/// <summary>Runs action after seconds of unscaled game time (0: the next frame).</summary>
		private static void Later(float seconds, Action action)
		{
			DOVirtual.DelayedCall(seconds, () => action());
		}
	}
}
