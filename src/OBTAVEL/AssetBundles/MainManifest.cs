/*
 * Caches the main AssetBundleManifest in static state and hands it to callers through callbacks.
 * GetManifest answers at once after a finished load (Loaded or NotFound). While a loader is
 * running, it queues callers on that loader. Otherwise it picks a cache version offset and starts
 * a LoadManifestBundle. BufferManifest is registered on that loader ahead of the caller's callback
 * to store the result and clear the loader. Unload sets Unloaded, so the next request loads again.
 */
using static OBTAVEL.Languages;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace OBTAVEL.AssetBundles
{
	public static class MainManifest
	{

		const string timeCheckManifestPref = "MainManifestLastTime";
		/// <summary>
		/// The stored offset is reduced mod 15 when read: a stored 14 reads as 14 and is bumped to
		/// 15, and a stored 15 reads as 0 and is bumped to 1.
		/// </summary>
		const string lastManifestCachePref = "MainManifestCacheVersion";

		static AssetBundleManifest instance;
		public enum State : byte
		{
			Empty, Unloaded, Loaded, NotFound
		}
		/// <summary>
		/// Only Empty or force_up_version lets GetManifest bump the offset, so a reload after
		/// Unload reuses the stored offset.
		/// </summary>
		static State manifest_state;

		internal class CallResult
		{
			public Action<AssetBundleManifest> result_call;
			public CallResult(Action<AssetBundleManifest> result_call)
			{
				this.result_call = result_call;
			}
			public void Call()
			{
				result_call(instance);
			}
		}

		public static State GetState()
		{
			return manifest_state;
		}

		static LoadManifestBundle loader;
		/// <summary>
		/// Get Manifest from Global Assets
		/// </summary>
		/// <param name="result_call">Carefull! Result call use if only if you don't use External Preloader.</param>
		public static void GetManifest(Action<AssetBundleManifest> result_call, bool force_up_version = false)
		{
			if (result_call == null) throw new ArgumentNullException("resul_call");
			// A NotFound result is also answered at once, with a null instance, until
			// force_up_version is passed.
			if (!force_up_version && (manifest_state == State.Loaded || manifest_state == State.NotFound))
			{
				result_call(instance);
				return;
			}
			// A load is already in flight, so the caller joins its completion list instead of
			// starting a second load.
			if (loader != null)
				loader.OnComplete(result_call);
			else
			{
				if (IsEnabledManifestLogic())
				{
					int final_up_delay = BundlesManager.settings.update_manifest_delay;
					//Слегка дезориентируем кэширование на CDN и клиенте. 0,1,2,3,4,5,6,7,8,9,10,11,12,13,14,15
					uint nv_mod_for_version = (uint)(PlayerPrefs.GetInt(lastManifestCachePref, 0) % 15);
					if (UnityEngine.Application.internetReachability != NetworkReachability.NotReachable)
					{
						//Сеть доступна, мы первый раз тут или пора проверить.
						if (force_up_version || manifest_state == State.Empty)
						{
							// If none of these holds, the previous offset is kept, so the same
							// cache entry is requested again.
							if (force_up_version || final_up_delay <= 0 || Utils.HasTimePassed(timeCheckManifestPref, final_up_delay))
							{
								//Пришло или первое время, перезапрашиваем.
								nv_mod_for_version++;
								PlayerPrefs.SetInt(lastManifestCachePref, (int)nv_mod_for_version);
								if (final_up_delay > 0)
								{
									Utils.SetCurrentTimeToPref(timeCheckManifestPref);
								}
							}
						}
					}
					//Запрос от нуля.
					StartLoadManiferst(result_call, nv_mod_for_version);
				}
				else
				{
					// The state stays NotFound, so later calls get null immediately.
					manifest_state = State.NotFound;
					result_call(null);
				}
			}
		}

		public static void Unload()
		{
			instance = null;
			manifest_state = State.Unloaded;
		}

		public static bool IsEnabledManifestLogic()
		{
			return OBTAVELSettings.settings.asset_bundle_storage_enabled && !BundlesManager.settings.manifest_state.HasState(ManifestLogic.Disabled);
		}

		public static void UpdateAvailableLanguagesList(AssetBundleManifest manifest)
		{
			if (manifest && BundlesManager.settings.manifest_state.HasState(ManifestLogic.CheckLanguages))
			{
				var nv = GetAvailableInManifes(manifest, null);
				if (nv != null && !Application.isEditor)
				{
					OBTAVELSettings.settings.available_languages = nv;
				}
			}
		}
		/// <summary>
		/// Starts from the configured languages and adds, without duplicates, each bundle name that
		/// parses case-insensitively as a Language once as many trailing characters as the
		/// localized postfix has are cut off; the cut characters are not compared with the postfix.
		/// Names that fail, including ones shorter than the postfix, where Remove throws, go into
		/// not_localized_result when it is given.
		/// </summary>
		public static Language[] GetAvailableInManifes(AssetBundleManifest manifest, List<string> not_localized_result)
		{
			if (manifest)
			{
				string[] bundles = manifest.GetAllAssetBundles();
				string part_not_loc_name = BundlesManager.GetBundle(BundlesManager.localizedBundle).path.postfix;
				List<Language> result = new List<Language>(OBTAVELSettings.settings.available_languages);
				//Список имен всех бандлов.
				for (int i = 0; i < bundles.Length; i++)
				{
					try
					{
						Language l = (Language)Enum.Parse(typeof(Language), bundles[i].Remove(bundles[i].Length - part_not_loc_name.Length), true);
						if (!result.Contains(l))
							result.Add(l);
					}
					catch
					{
						if (not_localized_result != null) not_localized_result.Add(bundles[i]);
					}
				}
				return result.ToArray();
			}
			if (Debug.isDebugBuild && Application.isPlaying)
				Debug.LogWarning("Main Asset Bundle Manifest are not found and added available languages skipped.\nAsset Bundle with main Manifest must be placed: " + LoadManifestBundle.GetMainManifestURL());
			return null;
		}
		static void BufferManifest(AssetBundleManifest manifest)
		{
			if ((object)manifest == null)
			{
				manifest_state = State.NotFound;
				instance = null;
			}
			else
			{
				instance = manifest;
				manifest_state = State.Loaded;
			}
			// With the loader cleared, later GetManifest calls take the state fast path.
			loader = null;
		}

		static void StartLoadManiferst(Action<AssetBundleManifest> result_call, uint versionOffset)
		{
			// The non-null loader, not this state, is what stops GetManifest from starting another
			// load.
			manifest_state = State.Empty;
			loader = new LoadManifestBundle();
			// The cache key holds the offset and the global version apart, so each pair gives a
			// distinct key.
			loader.OnComplete(BufferManifest).OnComplete(result_call).SetHash(new Hash128(0, 0, versionOffset, OBTAVELSettings.settings.global_assets_version)).LoadOnZeroScene();
		}
	}
}
