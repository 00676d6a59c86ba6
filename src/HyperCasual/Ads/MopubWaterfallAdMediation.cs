/*
 * Binds the MoPub Android plugin to the AdMediation base. InitSdk subscribes lambdas on
 * MoPubManager's events, each forwarding one MoPub notification to the matching Emit method, and
 * then starts the SDK with one configured unit ID. The banner, interstitial and rewarded overrides
 * pass this object's own unit IDs straight to MoPubAndroid. Loaded and shown flags are kept by the
 * Emit methods and by the banner show, hide and destroy code. MoPub's dismissed and closed
 * notifications become hidden events, expired or failed-to-play notifications become failure
 * events, and Clone produces an unsubscribed copy of the configuration.
 */
using UnityEngine;
using System;

namespace HyperCasual.Ads
{
    /// <summary>
    /// MOPub Waterfall の通知を汎用 AdMediation へ変換する helper。
    /// </summary>
    [System.Serializable]
    internal class MopubWaterfallAdMediation : AdMediation
    {
        public override void InitSdk()
        {
            // Handlers are attached before InitializeSdk is called; each call of InitSdk adds
            // another full set to the MoPubManager events, so a second call would make every
            // notification emit twice.
            SetCallbacks();

            // The SDK configuration carries a single unit ID chosen by GetAnyId, which is null
            // when no enabled format has an ID.
            var config = new MoPubBase.SdkConfiguration
            {
                AdUnitId = GetAnyId()
            };
            MoPubAndroid.EnableLocationSupport(true);
            MoPubAndroid.InitializeSdk(config);
        }

        /// <summary>
        /// SDK 初期化用に、利用する広告のいずれかの unitId を返す。
        /// </summary>
        /// <returns>unitId</returns>
        private string GetAnyId()
        {
            // Picks the first format that is both enabled in the AdManager settings and has a
            // non-empty ID, in the order banner, interstitial, rewarded; with banners disabled and
            // InterstitialId "i1", the result is "i1" even if BannerId is set.
            var settings = SettingsObject<AdManager>.Instance;
            if (settings.UsesBanner && !string.IsNullOrEmpty(BannerId))
            {
                return BannerId;
            }
            else if (settings.UsesInterstitial && !string.IsNullOrEmpty(InterstitialId))
            {
                return InterstitialId;
            }
            else if (settings.UsesRewardBasedVideo && !string.IsNullOrEmpty(RewardedVideoId))
            {
                return RewardedVideoId;
            }
            // Reached when no enabled format has an ID; the error is logged and null is returned
            // instead of an exception.
            Debug.LogError("You should remove AdManager's ScriptableObject if you don't show ads.");
            return null;
        }

        /// <summary>
        /// callback を設定する。
        /// </summary>
        private void SetCallbacks()
        {
            // # Banner

            // AdObject の callback へ横断する。
            MoPubManager.OnAdLoadedEvent += (unitId, height) =>
            {
                // The banner height from MoPub is dropped; the base method marks the banner both
                // loaded and shown.
                EmitBannerLoadedEvent(unitId);
            };

            // AdObject の callback へ横断する。
            MoPubManager.OnAdClickedEvent += (unitId) =>
            {
                EmitBannerClickedEvent(unitId);
            };

            // AdObject の callback へ横断する。
            MoPubManager.OnAdFailedEvent += (unitId, error) =>
            {
                // The error text gets a "Failed:" prefix, and the base method also clears both
                // banner flags and calls this class's DestroyBanner.
                EmitBannerFailedEvent(unitId, "Failed:" + error);
            };

            // # Interstitial

            // AdObject の callback へ横断する。
            MoPubManager.OnInterstitialLoadedEvent += (unitId) =>
            {
                EmitInterstitialLoadedEvent(unitId);
            };

            // AdObject の callback へ横断する。
            MoPubManager.OnInterstitialShownEvent += (unitId) =>
            {
                EmitInterstitialShownEvent(unitId);
            };

            // AdObject の callback へ横断する。
            MoPubManager.OnInterstitialClickedEvent += (unitId) =>
            {
                EmitInterstitialClickedEvent(unitId);
            };

            // Interstitial は MoPub では Dismissed と聞いているので変換する。
            // AdObject の callback へ横断する。
            MoPubManager.OnInterstitialDismissedEvent += (unitId) =>
            {
                EmitInterstitialHiddenEvent(unitId);
            };

            // AdObject の callback へ横断する。
            MoPubManager.OnInterstitialFailedEvent += (unitId, error) =>
            {
                EmitInterstitialFailedEvent(unitId, "Failed:" + error);
            };

            // AdObject の callback へ横断する。
            MoPubManager.OnInterstitialExpiredEvent += (unitId) =>
            {
                // An expired interstitial is reported as a failure with the text "Expired", which
                // clears both flags so the ad reads as not loaded.
                EmitInterstitialFailedEvent(unitId, "Expired");
            };

            // # Reward-based video

            // AdObject の callback へ横断する。
            MoPubManager.OnRewardedVideoLoadedEvent += (unitId) =>
            {
                EmitRewardedAdLoadedEvent(unitId);
            };

            // AdObject の callback へ横断する。
            MoPubManager.OnRewardedVideoShownEvent += (unitId) =>
            {
                EmitRewardedAdShownEvent(unitId);
            };

            // AdObject の callback へ横断する。
            MoPubManager.OnRewardedVideoClickedEvent += (unitId) =>
            {
                EmitRewardedAdClickedEvent(unitId);
            };

            // AdObject の callback へ横断する。
            MoPubManager.OnRewardedVideoReceivedRewardEvent += (unitId, label, amount) =>
            {
                // MoPub's label and amount are packed into an AdReward for subscribers.
                EmitRewardedAdReceivedRewardEvent(unitId, new AdReward(label, amount));
            };

            // Reward-based video は MoPub では Closed と聞いているので変換する。
            // AdObject の callback へ横断する。
            MoPubManager.OnRewardedVideoClosedEvent += (unitId) =>
            {
                // A closed rewarded video is treated as hidden, which resets the loaded and shown
                // flags.
                EmitRewardedAdHiddenEvent(unitId);
            };

            // AdObject の callback へ横断する。
            MoPubManager.OnRewardedVideoFailedEvent += (unitId, error) =>
            {
                EmitRewardedAdFailedEvent(unitId, "Failed:" + error);
            };

            // AdObject の callback へ横断する。
            MoPubManager.OnRewardedVideoFailedToPlayEvent += (unitId, error) =>
            {
                // Playback failure and load failure reach the same failure event and differ only
                // in their "FailedToPlay:" and "Failed:" prefixes.
                EmitRewardedAdFailedEvent(unitId, "FailedToPlay:" + error);
            };

            // AdObject の callback へ横断する。
            MoPubManager.OnRewardedVideoExpiredEvent += (unitId) =>
            {
                EmitRewardedAdFailedEvent(unitId, "Expired");
            };
        }

        // ##################################################
        // ## Banner

        public override void InitBanner()
        {
            MoPubAndroid.LoadBannerPluginsForAdUnits(new string[] { BannerId });
        }

        public override void LoadBanner(AdPosition position)
        {
            var codePosition = ConvertToMopubAdPosition(position);
            // CreateBanner requests the banner and the loaded flag is then reset; it becomes true
            // again when MoPub's loaded event reaches EmitBannerLoadedEvent.
            MoPubAndroid.CreateBanner(BannerId, codePosition);

            IsBannerLoaded = false;
        }

        /// <summary>
        /// AdPosition から MoPubBase.AdPosition へ変換。
        /// </summary>
        private MoPubBase.AdPosition ConvertToMopubAdPosition(AdPosition position)
        {
            // Maps each shared position to the MoPub value of the same name; any other value falls
            // back to BottomCenter.
            switch (position)
            {
                case AdPosition.BottomCenter:
                    return MoPubBase.AdPosition.BottomCenter;
                case AdPosition.BottomLeft:
                    return MoPubBase.AdPosition.BottomLeft;
                case AdPosition.BottomRight:
                    return MoPubBase.AdPosition.BottomRight;
                case AdPosition.Centered:
                    return MoPubBase.AdPosition.Centered;
                case AdPosition.TopCenter:
                    return MoPubBase.AdPosition.TopCenter;
                case AdPosition.TopLeft:
                    return MoPubBase.AdPosition.TopLeft;
                case AdPosition.TopRight:
                    return MoPubBase.AdPosition.TopRight;
                default:
                    return MoPubBase.AdPosition.BottomCenter;
            }
        }

        public override void ShowBanner()
        {
            // The SDK is asked to show the banner in every case, but IsBannerShown is set here
            // only once the banner has loaded; before that, the loaded event sets it.
            MoPubAndroid.ShowBanner(BannerId, true);

            // 読み込み済みの場合は Shown へ遷移。
            if (IsBannerLoaded == true)
            {
                IsBannerShown = true;
            }
        }

        public override void HideBanner()
        {
            // Hiding clears only the shown flag; the banner stays loaded, and a later ShowBanner
            // sets IsBannerShown again.
            MoPubAndroid.ShowBanner(BannerId, false);
            IsBannerShown = false;
        }

        public override void DestroyBanner()
        {
            // A banner still pending load is destroyed too, so it cannot show up later.
            MoPubAndroid.DestroyBanner(BannerId);
            // 読み込み済みの場合のみ。
            if (IsBannerLoaded == true)
            {
                // The flags are reset only when the banner had loaded; after EmitBannerFailedEvent
                // they are already false, so this step is skipped then.
                IsBannerLoaded = false;
                IsBannerShown = false;
            }
        }

        // ##################################################
        // ## Interstitial

        public override void InitInterstitial()
        {
            MoPubAndroid.LoadInterstitialPluginsForAdUnits(new string[] { InterstitialId });
        }

        public override void LoadInterstitial()
        {
            MoPubAndroid.RequestInterstitialAd(InterstitialId, string.Empty, string.Empty);
        }

        public override void ShowInterstitial()
        {
            MoPubAndroid.ShowInterstitialAd(InterstitialId);
        }

        // ##################################################
        // ## Reward-based video

        public override void InitRewardedAd()
        {
            MoPubAndroid.LoadRewardedVideoPluginsForAdUnits(new string[] { RewardedVideoId });
        }

        public override void LoadRewardedAd()
        {
            MoPubAndroid.RequestRewardedVideo(RewardedVideoId);
        }

        public override void ShowRewardedAd()
        {
            MoPubAndroid.ShowRewardedVideo(RewardedVideoId);
        }

        /// <summary>
        /// ディープコピー
        /// </summary>
        /// <returns>クローン</returns>
        public MopubWaterfallAdMediation Clone()
        {
            // Keeps the current Type; the overload below lets a copy be labelled as another
            // mediation type such as MopubWaterfall2.
            return Clone(Type);
        }

        /// <summary>
        /// ディープコピー
        /// </summary>
        /// <returns>クローン</returns>
        public MopubWaterfallAdMediation Clone(AdMediationType type)
        {
            // Only the configuration fields are copied, so the new instance has no MoPubManager
            // handlers, no event subscribers and all flags false until its own InitSdk and Emit
            // calls run.
            return new MopubWaterfallAdMediation
            {
                Type = type,
                Platform = this.Platform,
                BannerId = this.BannerId,
                InterstitialId = this.InterstitialId,
                RewardedVideoId = this.RewardedVideoId
            };
        }
    }
}
