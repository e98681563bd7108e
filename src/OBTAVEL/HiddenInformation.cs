/*
 * Builds a hidden debug panel that a GameObject opens after a run of pointer clicks, showing build
 * info, music and progress toggles, and ad test controls. The outer component counts clicks and
 * calls HiddenWindow.ShowPanel, which swaps the current scene for a new empty one and constructs
 * the window on its own overlay canvas. The window subscribes to key and ad-event notifications in
 * its constructor and drops the key and ad-event subscriptions in CloseWindow, which returns to
 * the first scene. Ad readiness per type and network is kept in a nested dictionary that each ad
 * event updates before the status text is rebuilt.
 */
using System;
using System.Collections.Generic;
using System.Text;
using OBTAVEL.ADS;
using OBTAVEL.ADS.Core;
using OBTAVEL.SceneManagement;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace OBTAVEL
{
    [AddComponentMenu("Miscellaneous/Hidden Information", 1000)]
    [DisallowMultipleComponent]
    public class HiddenInformation : MonoBehaviour, IPointerClickHandler
    {
        private readonly HiddenWindow openWindow;
        private int clicksInRow;
        [Header("Information will be show after 7 pointer clicks")]
        public bool active = true;
        /// <summary>
        /// Uses a scrollable view of fixed height 1000 whose content height is accumulated in y
        /// while rows are laid out from the top. The two toggles are read by the ad buttons:
        /// homeOrCommercial (default off) is passed through as the first argument of the ad calls,
        /// and bannerOrNative (default on) selects the small banner when on and the native banner
        /// when off.
        /// </summary>
        public class HiddenWindow : CanvasConstructor
        {
            public Toggle homeOrCommercial, bannerOrNative;
            public Text adEventsText;

            /// <summary>
            /// Readiness per ad type, then per network; filled from AdEventsListener at
            /// construction and updated by OnAdStatusChanged.
            /// </summary>
            private Dictionary<AdType, Dictionary<AdNetwork, bool>> adEventReady = new Dictionary<AdType, Dictionary<AdNetwork, bool>>();
            
            public HiddenWindow() : base("HiddenInfo", CreateCanvas())
            {
                KeyListener.AddKey(KeyCode.Escape, KeyListener_OnKeyPressed);
                RectTransform rectTran;
                var rectView = AddRectView(baseTran, 1000, out rectTran);
                rectTran.sizeDelta = new Vector2(0, -100);
                rectTran.anchorMin = Vector2.zero;
                rectTran.anchorMax = Vector2.one;
                float y = 5;
                var img = baseObject.AddComponent<Image>();
                img.color = new Color32(115, 200, 215, 255);

                var infoText = AddText(rectView, Vector2.up, Vector2.one);
                infoText.alignment = TextAnchor.UpperCenter;
                infoText.resizeTextMaxSize = 30;
                infoText.rectTransform.pivot = new Vector2(.5f, 1);
                infoText.rectTransform.anchoredPosition = new Vector2(0, -y);
                StringBuilder infoBuilder = new StringBuilder();
                infoBuilder.Append("Game v: <b>").Append(Application.version).Append("</b>")
                    .AppendLine()
                    .Append(ConstSettings.GetApplicationAlias())
                    .Append("\nUnity v: <b>").Append(Application.unityVersion)
                    .Append("</b> Prototype v: <b>").Append("5.0.2").Append("</b>");


                var line = AddVertical(rectView);
                line.pivot = Vector2.up;
                line.sizeDelta = new Vector2(0, 500);
                line.anchorMin = Vector2.up;
                line.anchorMax = Vector2.one;

                //первая линия переключателей

                var lineOneToggles = AddHorizontal(line);
                AddToggle(lineOneToggles, "On/Off Music", !AudioController.GetGroup(StreamGroup.MUSIC).IsMuted(), ToggleMusic);
                AddButton(lineOneToggles, "Close", CloseWindow);

                var lineTwoToggles = AddHorizontal(line);
                AddButton(lineTwoToggles, "Rate app", OnRateMe);
                AddToggle(lineTwoToggles, "Unlock progress", OBTAVELSettings.isUnlockedProgress, OnUnlockProgress);

                //обновление позиций после вывода информации об игре
                infoText.text = infoBuilder.ToString();
                // Each text line gets 35 units; with the three lines built above and an alias
                // without newlines, y = 5 + 3 * 35 = 110, so the button block is placed 110 below
                // the top.
                y += infoText.text.Split('\n').Length * 35;
                infoText.rectTransform.sizeDelta = new Vector2(0, y);
                line.anchoredPosition = new Vector2(0, -y);
                // Reserves the full 500 height of the button block, so the ad events text below
                // starts at y = 610 in the example above and the content ends at 1010.
                y += 500;


                var havCommerceAndBannerNative = AddHorizontal(line);
                homeOrCommercial = AddToggle(havCommerceAndBannerNative, "Home/Commercial", false);
                bannerOrNative = AddToggle(havCommerceAndBannerNative, "Banner/Native", true);
              
                var adActionLine = AddHorizontal(line);
                AddButton(adActionLine, "Show Interstitial", OnShowInterstitial);
                AddButton(adActionLine, "Show Rewarded", OnShowRewarded);
                
                var adControlLine = AddHorizontal(line);
                AddButton(adControlLine, "Show Ad", OnShowAdBanner);
                AddButton(adControlLine, "Hide Ad", OnHideAdBanner);


                var adControlBannerLine = AddHorizontal(line);
                AddButton(adControlBannerLine, "To left", MoveBannerLeft);
                AddButton(adControlBannerLine, "To center", MoveBannerCenter);
                AddButton(adControlBannerLine, "To right", MoveBannerRight);


                adEventsText = AddText(rectView, Vector2.up, Vector2.one, 400);
                adEventsText.alignment = TextAnchor.UpperCenter;
                adEventsText.resizeTextMaxSize = 30;
                adEventsText.rectTransform.pivot = new Vector2(.5f, 1);
                adEventsText.rectTransform.anchoredPosition = new Vector2(0, -y);
                y += 400;

                // Subscribed before the initial snapshot so an event arriving after it still
                // updates the text; unsubscribed in CloseWindow.
                AdEventsListener.OnAdEvent += OnAdStatusChanged;
                InitAdStatus(AdType.banner);
                InitAdStatus(AdType.interstitial);
                InitAdStatus(AdType.rewarded);
                InitAdStatus(AdType.native);
                UpdateAdStatus();
                rectView.sizeDelta = new Vector2(0, y);
            }

            public static void ShowPanel()
            {
                // The new empty scene is created before the current one is unloaded, so a scene
                // stays loaded while the window is built.
                string scene = "HiddenInfo";

                SceneManager.CreateScene(scene);

                ServiceFade.FadeScreen(1, 0);
                ServiceFade.ShowLoadingUI();
                SceneManager.UnloadScene(SceneLoaderBase.GetCurrentSceneName());
                HiddenWindow hw = new HiddenWindow();
                var sb = ServiceFade.FindReceiver<SmallBannerAdLifecycle>();
                // Banner receivers found through ServiceFade get their settings overridden with
                // null values and an undefined position; a missing receiver is skipped.
                if (sb != null)
                {
                    sb.OverrideSettings(null, AdPosition.Undefined, null);
                }
                var nb = ServiceFade.FindReceiver<NativeBannerAdLifecycle>();
                if (nb != null)
                {
                    nb.OverrideSettings(null, AdPosition.Undefined, null);
                }

                ServiceFade.HideLoadingUI();
                ServiceFade.FadeScreen(0, 0.5f);
            }

            static RectTransform CreateCanvas()
            {
                RectTransform canas;
                CreateCanvas("HiddenWindow", RenderMode.ScreenSpaceOverlay, out canas);
                return canas;
            }

            private void InitAdStatus(AdType source)
            {
                Dictionary<AdNetwork, bool> tempDic = AdEventsListener.GetAdReady(source);

                foreach (KeyValuePair<AdNetwork, bool> pair in tempDic)
                {
                    SetAdStatus(pair.Key, source, pair.Value);
                }
            }

            /// <summary>
            /// Inserts or overwrites the state for the given type and network, creating the inner
            /// dictionary the first time a type is seen.
            /// </summary>
            private void SetAdStatus(AdNetwork net, AdType src, bool state)
            {
                if (!adEventReady.ContainsKey(src))
                {
                    adEventReady.Add(src, new Dictionary<AdNetwork, bool>() { { net, state } });
                }
                else
                {
                    Dictionary<AdNetwork, bool> tempDic = adEventReady[src];
                    if (!tempDic.ContainsKey(net))
                    {
                        tempDic.Add(net, state);
                    }
                    else
                    {
                        tempDic[net] = state;
                    }
                }
            }

            /// <summary>
            /// Rebuilds the whole text each time, one block per ad type with each network coloured
            /// green when ready and red when not. The adapter class name is shortened to the part
            /// after its last dot, so "A.B.Adapter" shows as "Adapter"; with no dot LastIndexOf
            /// returns -1 and the whole name is kept, and a null or empty name leaves empty
            /// parentheses.
            /// </summary>
            private void UpdateAdStatus()
            {
                StringBuilder sb = new StringBuilder();

                foreach (KeyValuePair<AdType, Dictionary<AdNetwork, bool>> type in adEventReady)
                {
                    // Converts the AdType key to BannerAdType so it can be passed to the adapter
                    // lookup below.
                    BannerAdType adType = (BannerAdType)type.Key;
                    sb.Append("--- ").Append(type.Key.ToString()).Append(" ---").AppendLine();
                    foreach (KeyValuePair<AdNetwork, bool> net in type.Value)
                    {
                        if (net.Value)
                        {
                            sb.Append("<color=#008000ff>");
                        }
                        else
                        {
                            sb.Append("<color=#ff0000ff>");
                        }

                        sb.Append(net.Key.ToString());
                        sb.Append("</color>");
                        sb.Append("(");
                        
                        string className = AdsManager.GetMediationAdapterClassName(net.Key, adType);

                        if (!string.IsNullOrEmpty(className))
                        {
                            sb.Append(className.Substring(className.LastIndexOf('.') + 1));
                        }
                        
                        sb.Append("); ");
                    }

                    sb.AppendLine();
                }

                adEventsText.text = sb.ToString();
            }

            private void OnAdStatusChanged(AdNetwork net, AdType src, bool state)
            {
                SetAdStatus(net, src, state);
                UpdateAdStatus();
            }

            private void KeyListener_OnKeyPressed(KeyCode key)
            {
                // The activeSelf check keeps Escape from closing the window while it is hidden
                // during a rewarded or interstitial ad.
                if (key == KeyCode.Escape && baseObject.activeSelf)
                {
                    CloseWindow();
                }
            }

            /// <summary>
            /// Removes the ad-event and key handlers, resets the interstitial timer and switches
            /// back to the first scene with a fade.
            /// </summary>
            private void CloseWindow()
            {
                KeyListener.OnKeyPressed -= KeyListener_OnKeyPressed;
                AdEventsListener.OnAdEvent -= OnAdStatusChanged;
                ManagerGoogle.ResetLastInterstitialTime();
                SceneLoaderBase.SwitchToScene(SceneLoaderBase.first_scene, TransitionMethod.fade);
            }

            private void ToggleMusic(ChangeToggle toggle, bool isEnabled)
            {
                AudioController.GetGroup(StreamGroup.MUSIC).Mute(!isEnabled);
            }

            private void OnRateMe()
            {
                Application.OpenURL(ConstSettings.GetApplicationMarketURL());
            }

            private void OnUnlockProgress(ChangeToggle toggle, bool enabled)
            {
                OBTAVELSettings.isUnlockedProgress = enabled;
            }

            private void OnShowAdBanner()
            {
                if (bannerOrNative.isOn)
                {
                    ManagerGoogle.ShowSmallBanner(homeOrCommercial.isOn, AdPosition.Undefined);
                }
                else
                {
                    ManagerGoogle.ShowNativeBanner(homeOrCommercial.isOn);
                }
            }

            private void OnHideAdBanner()
            {
                if (bannerOrNative.isOn)
                {
                    ManagerGoogle.HideSmallBanner(true);
                }
                else
                {
                    ManagerGoogle.HideNativeBanner(true);
                }
            }

            private void OnShowRewarded()
            {
                // The panel is hidden only when the ad call returns true, and is shown again by
                // ShowPanelAgain when the rewarded ad closes.
                if (ManagerGoogle.TryShowRewardedVideoAd(null, null, homeOrCommercial.isOn, true))
                {
                    ManagerGoogle.OnRewardedClosed += ShowPanelAgain;
                    baseObject.SetActive(false);
                }
            }

            /// <summary>
            /// Removes itself from both close events so that whichever ad type triggered it, no
            /// handler stays attached for later ads.
            /// </summary>
            void ShowPanelAgain()
            {
                baseObject.SetActive(true);
                ManagerGoogle.OnRewardedClosed -= ShowPanelAgain;
                ManagerGoogle.OnInterstitialClosed -= ShowPanelAgain;
            }

            private void OnShowInterstitial()
            {
                if (ManagerGoogle.ShowInterstitial(homeOrCommercial.isOn, true))
                {
                    ManagerGoogle.OnInterstitialClosed += ShowPanelAgain;
                    baseObject.SetActive(false);
                }
            }

            private void MoveBannerRight()
            {
                MoveBannerTo(AdPosition.RightBottom);
            }

            private void MoveBannerCenter()
            {
                MoveBannerTo(AdPosition.Center);
            }

            private void MoveBannerLeft()
            {
                MoveBannerTo(AdPosition.LeftBottom);
            }

            /// <summary>
            /// Applies the same position to whichever banner kind the Banner/Native toggle selects,
            /// using a fixed size for each kind.
            /// </summary>
            private void MoveBannerTo(AdPosition pos)
            {
                if (bannerOrNative.isOn)
                {
                    ManagerGoogle.RefreshSmallBanner(pos, AdSize.Standard_banner_320x50);
                }
                else
                {
                    ManagerGoogle.RefreshNativeBanner(pos, AdSize.Native_banner_minimal_320x80);
                }
            }
        }

        private void ClearCountClicks()
        {
            clicksInRow = 0;
        }

        /// <summary>
        /// The first click of a series schedules a reset after 8 seconds; the panel opens on the
        /// eighth click within that time, and CancelInvoke removes the pending reset so the next
        /// series starts clean.
        /// </summary>
        void IPointerClickHandler.OnPointerClick(PointerEventData eventData)
        {
            if (!active)
                return;

            if (clicksInRow == 0)
                Invoke("ClearCountClicks", 8.0f);

            clicksInRow++;

            if (clicksInRow > 7)
            {
                CancelInvoke();
                clicksInRow = 0;

                HiddenWindow.ShowPanel();
            }
        }
    }
}
