/*
 * Wraps one asset bundle whose LoadAssetBundle loader is created on demand by PrepareLoader and
 * configured by the chained builder methods. The load methods go through PrepareLoadAction, which
 * subscribes OnBundleLoaded exactly once. OnBundleLoaded swaps in the new bundle, fires eachLoad
 * and drops the loader, so one-shot subscriptions end with that load. As a scene offer, it loads
 * or unloads around scene changes according to its scene list. Equality and hashing use path only.
 */
using System;
using UnityEngine;
using static OBTAVEL.Languages;
using OBTAVEL.SceneManagement;
using System.IO;
using System.Collections.Generic;


namespace OBTAVEL.AssetBundles
{
	/// <summary>
	/// Managed bundle
	/// </summary>
	[Serializable]
	public class ManagedBundle : IDisposable, ISceneOffer
	{
		/// <summary>
		/// When versionFolder equals this value, GetURL uses the global folder from settings and
		/// InitHash sets no version number.
		/// </summary>
		public const string globalVersionFolder = "gvf"; //global_assets_version_folder
		const string debug_prefix = "ManagedBundle: ";
		public string versionFolder = globalVersionFolder;
		[NonSerialized]
		AssetBundle bundle;
		/// <summary>
		/// Lives from the first PrepareLoader until a successful load or AbortLoad; OnNextLoad
		/// subscriptions sit on it and vanish with it.
		/// </summary>
		LoadAssetBundle loader;
		public PathInfo path;
		public string[] dependentScenesArray;
		public bool dependentAllScenes;
		public bool localized;
		public bool awakePrepare;
		public bool unloadOnOtherScenes;
		/// <summary>
		/// Unlike OnNextLoad callbacks, these survive across loads because they sit on this object
		/// rather than on the loader.
		/// </summary>
		public event Action<AssetBundle> eachLoad;

		#region Properties
		public bool isLoaded { get { return (object)bundle != null; } }
		public float progress { get { return loader == null ? (isLoaded ? 1f : 0f) : loader.progress; } }
		/// <summary>
		/// Without a loader the name comes from path.postfix: localized bundles get the current
		/// language prefixed, and others keep only the text after the last '/', so "ui/icons" gives
		/// "icons". With a loader it is the file name of the loader's identifier. SetHash(manifest)
		/// and PrepareLoadAction compare against this value.
		/// </summary>
		public string name
		{
			get
			{
				string result;
				if (loader == null)
				{
					result = path.postfix;
					if (localized)
						result = LocalizationManager.GetLanguage() + result;
					else
					{
						int ind = result.LastIndexOf('/');
						// The file name alone, as the loader's identifier gives it.
						if (ind >= 0)
							return result.Remove(0, ind + 1);
					}
				}
				else
				{
					result = Path.GetFileName(loader.identifier);
				}
				return result;
			}
		}
		#endregion Properties

		public ILoadable GetLoader()
		{
			return PrepareLoader();
		}

		#region Builder
		public ManagedBundle()
		{
			// Starts empty so a default-constructed bundle has no dependent scenes.
			dependentScenesArray = new string[0];
		}

		public ManagedBundle(PathInfo path) : this()
		{
			this.path = path;
		}

		[Obsolete("Renamed to OnNextLoad()")]
		public ManagedBundle OnComplete(Action<AssetBundle> callback)
		{
			PrepareLoader().OnLoadDone += callback;
			return this;
		}

		public ManagedBundle OnNextLoad(Action<AssetBundle> callback)
		{
			PrepareLoader().OnLoadDone += callback;
			return this;
		}

		[Obsolete("Renamed to UnsubscripteNextLoad()")]
		public ManagedBundle Unsubscripted(Action<AssetBundle> callback)
		{
			if (loader != null)
				loader.OnLoadDone -= callback;
			return this;
		}

		public ManagedBundle UnsubscribeNextLoad(Action<AssetBundle> callback)
		{
			if (loader != null)
				loader.OnLoadDone -= callback;
			return this;
		}

		public ManagedBundle OnEachLoad(Action<AssetBundle> callback)
		{
			eachLoad += callback;
			return this;
		}

		public ManagedBundle WaitNetworkReachable(bool wait_connection)
		{
			PrepareLoader().allow_wait_connection = wait_connection;
			return this;
		}

		public ManagedBundle AllowUpdateApp(bool allow)
		{
			PrepareLoader().allow_update_app_dialogue = allow;
			return this;
		}

		public ManagedBundle AllowRestartAfterError(bool allow)
		{
			PrepareLoader().AllowRestartAfterError(allow);
			return this;
		}
		public ManagedBundle AllowRestartAfterError(int attempts)
		{
			PrepareLoader().AllowRestartAfterError(attempts);
			return this;
		}


		public ManagedBundle SetHash(Hash128 hash)
		{
			PrepareLoader().SetHash(hash);
			return this;
		}

		/// <summary>
		/// InitHash passes this as the MainManifest callback; a null manifest, as on NotFound,
		/// leaves the loader's hash unset.
		/// </summary>
		public void SetHash(AssetBundleManifest manifest)
		{
			if ((object)manifest != null) PrepareLoader().SetHash(manifest.GetAssetBundleHash(this.name));
		}

		/// <summary>
		/// On an existing loader this retargets the URL and recomputes the hash.
		/// </summary>
		public ManagedBundle SetTargetLang(Language target)
		{
			PrepareLoader(GetURL(target));
			return this;
		}
		#endregion Builder



		#region Caching
		/// <summary>
		/// Creates the loader as a side effect.
		/// </summary>
		public bool IsCached()
		{
			var result = PrepareLoader().IsCached();
			if (BundlesManager.settings.debug_mode) Debug.Log(debug_prefix + "Cached " + result.ToString());
			return result;
		}
		public bool IsCached(Language target, Hash128 hash)
		{
			var result = Caching.IsVersionCached(GetURL(target), hash);
			if (BundlesManager.settings.debug_mode) Debug.Log(debug_prefix + "Cached " + result.ToString());

			return result;
		}
		#endregion Caching

		#region Loading
		/// <summary>
		/// A bundle for all scenes is always queued with the scene loader. Otherwise it registers
		/// as an offer and queues at once only if the target scene is in its list.
		/// </summary>
		internal void InitDependentLogic()
		{
			if (dependentAllScenes)
			{
				PrepareLoadAction();
				SceneLoaderBase.AddLoadable(loader);
			}
			else if (dependentScenesArray != null && dependentScenesArray.Length > 0)
			{
				SceneLoaderBase.AddOffer(this);
				if (ScenesList().Contains(SceneLoaderBase.GetTargetSceneName()))
				{
					PrepareLoadAction();
					SceneLoaderBase.AddLoadable(loader);
				}
			}
		}

		internal bool IsNeedPrepareLoad()
		{
			if (dependentAllScenes || !awakePrepare || isLoaded)
				return false;
			// A bundle that unloads on other scenes and has a scene list only needs early loading
			// when it is not cached yet; IsCached runs last, so it is reached only in that case.
			return !unloadOnOtherScenes || dependentScenesArray == null || dependentScenesArray.Length == 0 || !IsCached();
		}

		public ManagedBundle LoadForNextScene()
		{
			if (PrepareLoadAction())
				loader.LoadForNextScene();
			return this;
		}

		public ManagedBundle LoadAsync()
		{
			if (PrepareLoadAction())
				loader.LoadAsync();
			return this;
		}

		public ManagedBundle LoadOnZeroScene()
		{
			if (PrepareLoadAction())
				loader.LoadOnZeroScene();
			return this;
		}

		/// <summary>
		/// Returns false and re-fires the done event when a bundle with this name is already
		/// loaded. Removing OnBundleLoaded before adding it keeps repeated load calls from
		/// subscribing it twice.
		/// </summary>
		bool PrepareLoadAction()
		{
			if (isLoaded && bundle.name == this.name)
			{
				if (loader != null) loader.CallLoadDoneEvent(bundle);
				if (BundlesManager.settings.debug_mode) Debug.Log(debug_prefix + "Already loaded " + this.name);
				return false;
			}
			else
			{
				Action<AssetBundle> callback = OnBundleLoaded;
				if (loader == null)
					PrepareLoader();
				else
					loader.OnLoadDone -= callback;
				loader.OnLoadDone += callback;
				if (BundlesManager.settings.debug_mode) Debug.Log(debug_prefix + "Prepare loading " + this.name);
			}
			return true;
		}

		public void Unload(bool unloadAllLoadedObjects)
		{
			if (isLoaded)
			{
				if (BundlesManager.settings.debug_mode) Debug.Log(debug_prefix + "Unload from memory " + bundle);
				if (dependentAllScenes)
					Debug.LogWarning(debug_prefix + bundle + " is dependent all scenes but you call unload Bundle. You must Load again for use Assets in Bundle");
				// Passing true also destroys assets already loaded from the bundle.
				bundle.Unload(unloadAllLoadedObjects);
				bundle = null;
			}
		}

		public void AbortLoad()
		{
			if (loader != null)
			{
				// Pending OnNextLoad subscriptions are discarded with the loader; an already
				// loaded bundle stays.
				loader.Dispose();
				loader = null;
			}
		}


		#endregion Loading

		#region Interfaces
		public void Dispose()
		{
			AbortLoad();
			Unload(false);
		}

		/// <summary>
		/// An empty url means the URL from ToString(), which uses the current language for
		/// localized bundles. A non-empty url retargets an existing loader. Either way InitHash
		/// runs again: with CheckHashVersion it takes the manifest hash, and otherwise a non-global
		/// folder gets a version number.
		/// </summary>
		internal LoadAssetBundle PrepareLoader(string url = "")
		{
			if (loader == null)
			{
				loader = new LoadAssetBundle(url.Length == 0 ? this.ToString() : url);
				InitHash();
			}
			else if (url.Length > 0)
			{
				loader.SetURL(url);
				InitHash();
			}
			return loader;
		}

		void InitHash()
		{
			//manifest logic
			if (BundlesManager.settings.manifest_state.HasState(ManifestLogic.CheckHashVersion))
			{
				MainManifest.GetManifest(SetHash);
			}
			else if (!IsGlobalVersionFolder())
			{
				loader.SetVersion(ConstSettings.GetVersionNumber(versionFolder));
			}
		}

		void OnBundleLoaded(AssetBundle bundle)
		{
			// A null result keeps the loader and the current bundle.
			if ((object)bundle == null)
			{
				if (BundlesManager.settings.debug_mode) Debug.Log(debug_prefix + "OnBundleLoaded is Null");
				return;
			}
			// The previous bundle is unloaded with its objects before being replaced.
			Unload(true);
			this.bundle = bundle;
			if (eachLoad != null) eachLoad(bundle);
			loader = null;
			if (BundlesManager.settings.debug_mode) Debug.Log(debug_prefix + "Loaded in memory " + bundle);
		}

		public bool TryLoadAsset<T>(string name, out T result) where T : UnityEngine.Object
		{
			if (isLoaded)
			{
				result = bundle.LoadAsset<T>(name);
				// Uses Unity's object-to-bool conversion, so a missing asset yields false.
				return result;
			}
			Debug.LogWarning(debug_prefix + "TryLoadAsset can't find asset because Language bundle are not loaded.");
			result = default(T);
			return false;
		}

		public string GetURL(Language lang = default(Language))
		{
			var versionFolder = IsGlobalVersionFolder() ? OBTAVELSettings.settings.global_assets_version_folder : this.versionFolder;
			return path.Path(lang, Application.streamingAssetsPath, PathInfo.GetPlatformFolderName(), versionFolder, true, true);
		}

		public bool IsGlobalVersionFolder()
		{
			return this.versionFolder == globalVersionFolder;
		}






		int ISceneOffer.priority
		{
			get
			{
				return 500;
			}
		}

		bool ISceneOffer.IsEmpty()
		{
			return dependentAllScenes || dependentScenesArray == null || dependentScenesArray.Length == 0;
		}

		bool ISceneOffer.IsValid()
		{
			//not required
			return true;
		}

		/// <summary>
		/// Acts only on a scene change and never offers a scene itself. It unloads, keeping
		/// objects, when leaving for a scene outside the list, and starts LoadForNextScene when the
		/// target scene is listed.
		/// </summary>
		OfferReply ISceneOffer.TryShow(string current_scene, string target_scene)
		{
			if (current_scene != target_scene)
			{
				if (isLoaded)
				{
					if (unloadOnOtherScenes && !ScenesList().Contains(target_scene))
						Unload(false);
				}
				else
				{
					if (ScenesList().Contains(target_scene))
						LoadForNextScene();
				}
			}
			return OfferReply.Empty;
		}

		public ICollection<string> ScenesList()
		{
			return dependentScenesArray;
		}

		string ISceneOffer.OfferScene()
		{
			return null;
		}

		#endregion Interfaces

		#region Object overwritings

		public override string ToString()
		{
			return localized ? GetURL(LocalizationManager.GetLanguage()) : GetURL();
		}

		public override bool Equals(object obj)
		{
			var bundle = obj as ManagedBundle;
			if (bundle == null) return false;
			return this.path == bundle.path;
		}

		public override int GetHashCode()
		{
			return path.GetHashCode();
		}
		#endregion Object overwritings
		public static bool operator ==(ManagedBundle bundle1, ManagedBundle bundle2)
		{
			bool isNull1 = (object)bundle1 == null;
			bool isNull2 = (object)bundle2 == null;
			// Two nulls are equal; a null and an instance are not.
			if (isNull1 != isNull2) return false;
			else if (isNull1) return true;
			return bundle1.path == bundle2.path;
		}
		public static bool operator !=(ManagedBundle bundle1, ManagedBundle bundle2)
		{
			return !(bundle1 == bundle2);
		}
	}
}
