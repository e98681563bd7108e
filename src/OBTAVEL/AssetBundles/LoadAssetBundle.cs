/*
 * Downloads or opens one asset bundle as a restartable loadable and delivers the result through
 * OnLoadDone. GetInstruction is the coroutine. When IsValidURL holds, it fetches the bundle with
 * UnityWebRequest using a version hash, which defaults to the global assets version. It waits for
 * the network when the bundle isn't cached, then retries after a pause until allowed_attempts runs
 * out. Any other identifier is opened from file asynchronously. The fluent setters configure the
 * hash, network waiting, the update dialog and retries before loading starts. Pause analytics and
 * the no-network panel apply only to uncached downloads.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;
using OBTAVEL.analytics;

namespace OBTAVEL.AssetBundles
{
    public class LoadAssetBundle : LoadableObject
    {
        public event System.Action<AssetBundle> OnLoadDone;


        /// <summary>
        /// The URL is the identifier given to the base class, and SetURL replaces it.
        /// </summary>
        public string bundle_url
        {
            get { return identifier; }
        }
        public Hash128 bundle_hash;
        public bool allow_wait_connection = true;
        public bool allow_update_app_dialogue = true;
        /// <summary>
        /// Each IsBreakOnError call that doesn't break spends one of these. With 3, calls one to
        /// three lower it to 0, and the fourth call ends the load with null.
        /// </summary>
        public int allowed_attempts = 3;

        public LoadAssetBundle (string bundle_url) : base(bundle_url) { }

        private string last_error = string.Empty;

        /// <summary>
        /// Synchronous path: loads the identifier as a file path, fires and clears the callbacks,
        /// and disposes this loader. A failed load hands null to the callbacks.
        /// </summary>
        public virtual AssetBundle Load()
        {
            loadPrepared = true;
            AssetBundle result = AssetBundle.LoadFromFile(identifier);
            CallLoadDoneEvent(result);
            Dispose();
            return result;
        }

        /// <summary>
        /// Callbacks fire once, because CallLoadDoneEvent clears them after invoking and Dispose
        /// drops them as well.
        /// </summary>
        public LoadAssetBundle OnComplete(System.Action<AssetBundle> callback)
        {
            OnLoadDone += callback;
            return this;
        }

        /// <summary>
        /// Puts the version in the last hash component, so the cache check and the download both
        /// key on it.
        /// </summary>
        public LoadAssetBundle SetGlobalVersion()
        {
            bundle_hash = new Hash128(0, 0, 0, OBTAVELSettings.settings.global_assets_version); // this value autochanges in release and on sever.
            return this;
        }
        public LoadAssetBundle SetVersion(uint version)
        {
            bundle_hash = new Hash128(0, 0, 0, version);
            return this;
        }
        public LoadAssetBundle SetHash(Hash128 hash)
        {
            bundle_hash = hash;
            return this;
        }
        public LoadAssetBundle SetWaitNetworkReachable(bool is_wait_connection)
        {
            allow_wait_connection = is_wait_connection;
            return this;
        }
        public LoadAssetBundle AllowUpdateApp(bool allow)
        {
            this.allow_update_app_dialogue = allow;
            return this;
        }
        /// <summary>
        /// true gives three retries and false gives zero, so with false the first error ends the
        /// load.
        /// </summary>
        public LoadAssetBundle AllowRestartAfterError(bool allow)
        {
            this.allowed_attempts = allow ? 3 : 0;
            return this;
        }
        public LoadAssetBundle AllowRestartAfterError(int attempts)
        {
            this.allowed_attempts = attempts;
            return this;
        }
        /// <summary>
        /// Resets the done and prepared flags first so the same loader can run again with the new
        /// URL.
        /// </summary>
        internal LoadAssetBundle SetURL(string url)
        {
            Reset();
            this.identifier = url;
            return this;
        }

        /// <summary>
        /// Reports 1 once done, the live operation's progress while loading, and otherwise 0.
        /// </summary>
        public override float progress
        {
            get
            {
                if(isDone)
                    return 1;
                if(load_operation != null)
                    return load_operation.progress;
                return 0;
            }
        }

        private WarningPanel network_panel;
        public override void Dispose ()
        {
            base.Dispose ();
            OnLoadDone = null;
        }

        protected AsyncOperation load_operation;
        /// <summary>
        /// Invokes and then clears the callbacks, so a later load doesn't call them a second time.
        /// </summary>
        internal void CallLoadDoneEvent (AssetBundle bundle)
        {
            if (OnLoadDone != null)
            {
                OnLoadDone(bundle);
                OnLoadDone = null;
            }
        }
        internal LoadAssetBundle Reset ()
        {
            isDone = false;
            loadPrepared = false;
            return this;
        }

        /// <summary>
        /// Set once per coroutine run. It gates network waiting, analytics, the pause listener and
        /// the no-network panel, so a cached load runs without any of them.
        /// </summary>
        private bool cached_version;
        public bool IsCached()
        {
            return Caching.IsVersionCached(bundle_url, bundle_hash);
        }
        /// <summary>
        /// Sends an analytics event with the pause or resume state and the last recorded error, if
        /// any.
        /// </summary>
        private void ApplicationPauseAgent_Event(bool is_pause)
        {
            string code = "Download " + (is_pause? "paused: " : "unpaused: ");
            if(string.IsNullOrEmpty(last_error))
                code += "no errors.";
            else
                code += last_error;
            AnalyticsManager.LogEvent(AnalyticsEvents.ResourcesLoad, code);
        }

        protected override IEnumerator GetInstruction()
        {
            // A hash left at its default gets the global version, so the cache lookup and the
            // request use that version.
            if(bundle_hash.Equals(default(Hash128)))
                SetGlobalVersion();

            if(IsValidURL())
            {
                cached_version = IsCached();
                if (BundlesManager.settings.debug_mode)
                    Debug.Log("LoadAssetBundle Start URL: " + bundle_url + " Cached: " + cached_version);

                if (!cached_version)
                {
                    // Only uncached downloads wait for the network, and the wait ends once
                    // StillWaitReachable turns false.
                    yield return NetworkReachabilityHandler.WaitAllowLoading(StillWaitReachable);
                    ApplicationEventAgent.OnPause += ApplicationPauseAgent_Event;
                    AnalyticsManager.LogEvent(AnalyticsEvents.ResourcesLoad, "Download Started: AssetBundle");
                }

                // Each pass is one request attempt. The loop ends by break on success, on final
                // failure, or when isDone is set from outside.
                while (!isDone)
                {
                    // A CRC of 0 skips the CRC check, and the using block disposes the request
                    // after each attempt.
                    using (UnityWebRequest webRequest = UnityWebRequestAssetBundle.GetAssetBundle(bundle_url, bundle_hash, 0))
                    {
                        load_operation = webRequest.SendWebRequest();
                        // Polls every frame, and isDone set from outside during the wait stops the
                        // attempt below.
                        while(!load_operation.isDone && !isDone)
                        {
                            yield return null;
                            if(!cached_version)
                            {
                                // Content-Length is read from the response headers until it
                                // parses; a failed parse leaves 0, so the next frame tries again.
                                if (content_length == 0)
                                    long.TryParse(webRequest.GetResponseHeader("Content-Length"), out content_length);
                                HandleNotReachableMessage();
                            }
                        }

                        // The load was ended from outside, so the request is aborted and the loop
                        // exits without invoking any callback.
                        if(isDone)
                        {
                            if(!cached_version)
                                ApplicationEventAgent.OnPause -= ApplicationPauseAgent_Event;
                            webRequest.Abort();
                            break;
                        }

                        // A network or HTTP error spends a retry; when none are left,
                        // IsBreakOnError has already delivered null.
                        if (webRequest.isNetworkError || !string.IsNullOrEmpty(webRequest.error))
                        {
                            if(IsBreakOnError(webRequest.error + "|Code:" + webRequest.responseCode))
                                break;
                        }
                        else
                        {
                            AssetBundle assetBundle = DownloadHandlerAssetBundle.GetContent(webRequest);
                            if(assetBundle != null)
                            {
                                if(!cached_version)
                                {
                                    AnalyticsManager.LogEvent(AnalyticsEvents.ResourcesLoad, "Download Done: AssetBundle");
                                    // Only after a fresh download are the other cached versions of
                                    // this URL cleared, keeping the current hash.
                                    PathInfo.ClearOtherCachedVersions(bundle_url, bundle_hash);
                                }
                                BreakLoad(assetBundle);
                                break;
                            }
                            else if(webRequest.responseCode == 404)
                            {
                                // On a device with the dialog allowed, a 404 shows the
                                // update-application panel and then yields forever, so this
                                // coroutine never finishes and no callback runs. In the editor, on
                                // standalone players, or with the dialog disallowed, the load ends
                                // with null.
                                if(allow_update_app_dialogue && !IsEditorOrStandalone())
                                {
                                    if(!cached_version)
                                        ApplicationEventAgent.OnPause -= ApplicationPauseAgent_Event;
                                    ServiceMessage.Hide();
                                    WarningPanel.ShowUpdateApplication();
                                    AnalyticsManager.LogEvent(AnalyticsEvents.ResourcesLoad, "Download Canceled: Not found " + bundle_url);

                                    while (true) yield return null;
                                }
                                else
                                {
                                    BreakLoad(null);
                                    break;
                                }
                            }
                            else if(IsBreakOnError("Bundle is Null|Code:" + webRequest.responseCode))
                                break;
                        }
                    }

                    // When network waiting is off, or in the editor or a standalone player, each
                    // failed pass runs IsBreakOnError again and spends a second retry. Example
                    // with 3 retries: pass one goes 3 to 2 to 1, pass two goes 1 to 0, and then
                    // this call breaks.
                    if((!allow_wait_connection || IsEditorOrStandalone()) && IsBreakOnError(last_error))
                        break;

                    // The pause between attempts is 0.5 s in the editor and 3 s elsewhere.
                    yield return new WaitForSeconds(Application.isEditor ? 0.5f : 3);
                }
            }
            else
            {
                if (BundlesManager.settings.debug_mode)
                    Debug.Log("LoadAssetBundle Start local: " + bundle_url);
                // Identifiers that aren't URLs are opened as local files, and a failure gives a
                // null bundle to the callbacks.
                load_operation = AssetBundle.LoadFromFileAsync(bundle_url);
                while (!load_operation.isDone)
                    yield return null;
                OnLoadDoneReturn((load_operation as AssetBundleCreateRequest).assetBundle);
            }
            // Cleared so that progress falls back to isDone or 0.
            load_operation = null;
        }

        /// <summary>
        /// Shared exit for the download path. It drops the pause listener, which was added only
        /// when uncached, hides the service and network messages, and then delivers the result.
        /// </summary>
        void BreakLoad(AssetBundle result)
        {
            if(!cached_version)
                ApplicationEventAgent.OnPause -= ApplicationPauseAgent_Event;
            ServiceMessage.Hide();
            if(network_panel != null)
                network_panel.HideMessage();
            OnLoadDoneReturn(result);
        }

        protected void OnLoadDoneReturn (AssetBundle assetBundle)
        {
            // With no subscriber the bundle stays loaded with no owner to unload it; a failed load
            // (null) leaves nothing behind.
            if (this.OnLoadDone == null) { if (assetBundle != null) Debug.LogError("LoadAssetBundle: Download '" + assetBundle.name + "' has no receiver for OnComplete callback. Is left in memory permanently. It is strongly recommended to manage the downloaded AssetBundles for free resources."); }
            else OnLoadDone(assetBundle);
            return;
        }

        /// <summary>
        /// Keeps WaitAllowLoading waiting only while waiting is allowed and the load hasn't been
        /// ended from outside.
        /// </summary>
        bool StillWaitReachable() => allow_wait_connection && !isDone;

        /// <summary>
        /// Acts only while no error is recorded. It creates the wait-for-network panel the first
        /// time the device is offline and hides it once the network is reachable again; an existing
        /// panel isn't shown again here.
        /// </summary>
        void HandleNotReachableMessage()
        {
            if(string.IsNullOrEmpty(last_error))
            {
                if(network_panel)
                {
                    if(Application.internetReachability != NetworkReachability.NotReachable)
                        network_panel.HideMessage();
                }
                else if(Application.internetReachability == NetworkReachability.NotReachable)
                    network_panel = WarningPanel.Show(NetworkReachabilityHandler.LangTextWaitNetworcConnection(), true);
            }
        }

        /// <summary>
        /// Logs every error but sends analytics only when the message differs from the last one.
        /// With no retries left it ends the load with null and returns true; otherwise it spends
        /// one retry and records the message.
        /// </summary>
        bool IsBreakOnError(string error_message)
        {
            Debug.LogError("LoadAssetBundle: " + error_message + ". URL: " + bundle_url);
            if(!string.IsNullOrEmpty(error_message) && last_error != error_message)
                AnalyticsManager.LogEvent(AnalyticsEvents.ResourcesLoad, "Download EROR: AssetBundle " + error_message);
            if(allowed_attempts < 1)
            {
                BreakLoad(null);
                return true;
            }
            else
            {
                allowed_attempts--;
                last_error = error_message;
            }
            return false;
        }

        /// <summary>
        /// True in the editor and on macOS and Windows players. There the retry loop spends extra
        /// retries, and a 404 ends with null instead of the update panel.
        /// </summary>
        bool IsEditorOrStandalone()
        {
            if(Application.isEditor) return true;
            switch(Application.platform)
            {
                case RuntimePlatform.OSXPlayer:
                case RuntimePlatform.WindowsPlayer:
                    return true;
            }
            return false;
        }
    }
}
