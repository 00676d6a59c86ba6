/*
 * Abstract base for one ad network setup. It stores the platform, the mediation type and three ad
 * unit IDs, keeps loaded and shown flags for banner, interstitial and rewarded ads, and turns
 * network callbacks into public events. Subclasses call the protected Emit methods from their SDK
 * callbacks. Each Emit method first updates the matching flags and then raises its event, so
 * subscribers already see the new state. The virtual Init, Load, Show, Hide and Destroy methods do
 * nothing here, so a network overrides only the formats it uses and the others stay silent with
 * their flags false.
 */
using UnityEngine;

namespace HyperCasual.Ads
{
    // Base ad mediation network.
    public abstract class AdMediation
    {
        /// <summary>
        /// どの mediation network を選択したかを記録しておく。
        /// </summary>
        [Attributes.Disable]
        public AdMediationType Type;

        /// <summary>
        /// この ad network を利用する platform
        /// </summary>
        [Attributes.Disable]
        public RuntimePlatform Platform = RuntimePlatform.IPhonePlayer;

        // 広告ユニット ID
        public string BannerId = string.Empty;
        public string InterstitialId = string.Empty;
        public string RewardedVideoId = string.Empty;

        // ########## Banner ##########
        public bool IsBannerLoaded { get; protected set; }
        /// <summary>
        /// Set by EmitBannerLoadedEvent and cleared by EmitBannerFailedEvent here; subclasses may
        /// also change it in their Show, Hide and Destroy overrides through the protected setter.
        /// </summary>
        public bool IsBannerShown { get; protected set; }

        // 外部(AdObject)への通知
        public delegate void OnLoadedHandler(string unitId);
        public event OnLoadedHandler OnBannerLoaded;

        /// <summary>
        /// banner 読み込み完了時に通知。
        /// </summary>
        protected void EmitBannerLoadedEvent(string unitId)
        {
            // A loaded banner is counted as shown at the same moment; a later hide or failure
            // clears IsBannerShown again.
            IsBannerLoaded = true;
            IsBannerShown = true;

            // An event with no subscribers is null, and invoking it would throw
            // NullReferenceException, so every Emit method checks first.
            if (OnBannerLoaded != null)
            {
                OnBannerLoaded(unitId);
            }
        }

        // 外部(AdObject)からの通知
        public delegate void OnClickedHandler(string unitId);
        public event OnClickedHandler OnBannerClicked;
        protected void EmitBannerClickedEvent(string unitId)
        {
            if (OnBannerClicked != null)
            {
                OnBannerClicked(unitId);
            }
        }

        // 外部(AdObject)からの通知
        public delegate void OnFailedHandler(string unitId, string error);
        public event OnFailedHandler OnBannerFailed;
        protected void EmitBannerFailedEvent(string unitId, string error)
        {
            // The flags are cleared before DestroyBanner runs, so an override that resets flags
            // only when IsBannerLoaded is true finds them already false, but its SDK destroy call
            // still runs.
            IsBannerLoaded = false;
            IsBannerShown = false;
            DestroyBanner();

            if (OnBannerFailed != null)
            {
                OnBannerFailed(unitId, error);
            }
        }

        // ########## Interstitial ##########
        /// <summary>
        /// 読み込み完了時に true、非表示または失敗時に false
        /// </summary>
        public bool IsInterstitialLoaded { get; protected set; }

        // 表示時に true、非表示または失敗時に false
        public bool IsInterstitialShown { get; protected set; }

        // 外部(AdObject)への通知
        public event OnLoadedHandler OnInterstitialLoaded;
        protected void EmitInterstitialLoadedEvent(string unitId)
        {
            // Only the loaded flag changes here; IsInterstitialShown waits for
            // EmitInterstitialShownEvent.
            IsInterstitialLoaded = true;

            if (OnInterstitialLoaded != null)
            {
                OnInterstitialLoaded(unitId);
            }
        }

        // 外部(AdObject)からの通知
        public delegate void OnShownHandler(string unitId);
        public event OnShownHandler OnInterstitialShown;
        protected void EmitInterstitialShownEvent(string unitId)
        {
            IsInterstitialShown = true;

            if (OnInterstitialShown != null)
            {
                OnInterstitialShown(unitId);
            }
        }

        // 外部(AdObject)からの通知
        public event OnClickedHandler OnInterstitialClicked;
        protected void EmitInterstitialClickedEvent(string unitId)
        {
            if (OnInterstitialClicked != null)
            {
                OnInterstitialClicked(unitId);
            }
        }

        // 外部(AdObject)からの通知
        public delegate void OnHiddenHandler(string unitId);
        public event OnHiddenHandler OnInterstitialHidden;
        protected void EmitInterstitialHiddenEvent(string unitId)
        {
            // Closing the ad also clears the loaded flag, so the interstitial reads as not loaded
            // until the next loaded event.
            IsInterstitialLoaded = false;
            IsInterstitialShown = false;

            if (OnInterstitialHidden != null)
            {
                OnInterstitialHidden(unitId);
            }
        }

        // 外部(AdObject)からの通知
        public event OnFailedHandler OnInterstitialFailed;
        protected void EmitInterstitialFailedEvent(string unitId, string error)
        {
            // A failure leaves the same state as a hide, with both flags false.
            IsInterstitialLoaded = false;
            IsInterstitialShown = false;

            if (OnInterstitialFailed != null)
            {
                OnInterstitialFailed(unitId, error);
            }
        }

        // ########## Reward-based video ##########
        public bool IsRewardedAdLoaded { get; protected set; }
        public bool IsRewardedAdShown { get; protected set; }

        // 外部(AdObject)への通知
        public event OnLoadedHandler OnRewardedAdLoaded;
        protected void EmitRewardedAdLoadedEvent(string unitId)
        {
            // Marks the rewarded ad as ready; IsRewardedAdShown stays as it was until
            // EmitRewardedAdShownEvent.
            IsRewardedAdLoaded = true;

            if (OnRewardedAdLoaded != null)
            {
                OnRewardedAdLoaded(unitId);
            }
        }

        // 外部(AdObject)からの通知
        public event OnShownHandler OnRewardedAdShown;
        protected void EmitRewardedAdShownEvent(string unitId)
        {
            IsRewardedAdShown = true;

            if (OnRewardedAdShown != null)
            {
                OnRewardedAdShown(unitId);
            }
        }

        // 外部(AdObject)からの通知
        public event OnClickedHandler OnRewardedAdClicked;
        protected void EmitRewardedAdClickedEvent(string unitId)
        {
            if (OnRewardedAdClicked != null)
            {
                OnRewardedAdClicked(unitId);
            }
        }

        // 外部(AdObject)からの通知
        public event OnHiddenHandler OnRewardedAdHidden;
        protected void EmitRewardedAdHiddenEvent(string unitId)
        {
            // Closing clears the loaded flag as well, so the ad reports not loaded until the next
            // loaded event.
            IsRewardedAdLoaded = false;
            IsRewardedAdShown = false;

            if (OnRewardedAdHidden != null)
            {
                OnRewardedAdHidden(unitId);
            }
        }

        // 外部(AdObject)からの通知
        public delegate void OnReceivedRewardHandler(string unitId, AdReward reward);
        public event OnReceivedRewardHandler OnRewardedAdReceivedReward;
        protected void EmitRewardedAdReceivedRewardEvent(string unitId, AdReward reward)
        {
            // Reward delivery changes no flags; it only passes the reward on to subscribers.
            if (OnRewardedAdReceivedReward != null)
            {
                OnRewardedAdReceivedReward(unitId, reward);
            }
        }

        // 外部(AdObject)からの通知
        public event OnFailedHandler OnRewardedAdFailed;
        protected void EmitRewardedAdFailedEvent(string unitId, string error)
        {
            IsRewardedAdLoaded = false;
            IsRewardedAdShown = false;

            if (OnRewardedAdFailed != null)
            {
                OnRewardedAdFailed(unitId, error);
            }
        }

        /// <summary>
        /// 余分な空白の除去
        /// </summary>
        public void Trim()
        {
            // string.Trim throws on null, so this relies on each ID keeping a non-null value such
            // as the empty-string defaults.
            BannerId = BannerId.Trim();
            InterstitialId = InterstitialId.Trim();
            RewardedVideoId = RewardedVideoId.Trim();
        }

        /// <summary>
        /// SDKを初期化する必要がある場合は、こちらをオーバーライドしてください。
        /// </summary>
        public virtual void InitSdk() { }

        // banner を利用する network はこちらをオーバーライドしてください。
        public virtual void InitBanner() { }
        /// <summary>
        /// Default no-op: a network without banner support inherits these methods and makes no SDK
        /// call when asked to load or show a banner.
        /// </summary>
        public virtual void LoadBanner(AdPosition position) { }
        public virtual void ShowBanner() { }
        public virtual void HideBanner() { }
        public virtual void DestroyBanner() { }

        // interstitial を利用する network はこちらをオーバーライドしてください。
        public virtual void InitInterstitial() { }
        /// <summary>
        /// Same no-op pattern as the banner methods; IsInterstitialLoaded stays false unless a
        /// subclass emits the loaded event.
        /// </summary>
        public virtual void LoadInterstitial() { }
        public virtual void ShowInterstitial() { }

        // rewarded ad を利用する network はこちらをオーバーライドしてください。
        public virtual void InitRewardedAd() { }
        /// <summary>
        /// Same no-op pattern for rewarded ads; the rewarded flags change only through the Emit
        /// methods.
        /// </summary>
        public virtual void LoadRewardedAd() { }
        public virtual void ShowRewardedAd() { }

        /// <summary>
        /// デバッグ用の文字列表現
        /// </summary>
        /// <returns>The string.</returns>
        public override string ToString()
        {
            // Shows only the three IDs; for BannerId "b1" with the other two empty, the result is
            // "SDK [B:b1, I:, R:]".
            return string.Format("SDK [B:{0}, I:{1}, R:{2}]", BannerId, InterstitialId, RewardedVideoId);
        }
    }
}
