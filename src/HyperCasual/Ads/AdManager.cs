/*
 * Shows banner, interstitial and rewarded video ads through one mediation object, picked once by
 * running platform and configured mediation type. The call order matters: Init registers default
 * show conditions, InitAdMediation picks the mediation, subscribes to its events and starts its
 * SDK, and only then can InitAdUnits set up and preload the ad units. Each show request runs a
 * chain of gates that ends in an Error value, stores the request's key and callbacks in fields,
 * and asks the mediation to act. Mediation events are queued onto MainThreadActionContainer; there
 * callbacks fire once, analytics are sent, state is cleared and a reload is scheduled.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

using HyperCasual.Store.Purchase;

namespace HyperCasual.Ads
{
    /// <summary>
    /// Serialized fields are inspector settings; fields marked NonSerialized hold runtime state
    /// that is never saved with the asset.
    /// </summary>
    public class AdManager : SettingsObject<AdManager>, IInitializable
    {
        /// <summary>
        /// Matched together with Application.platform in SetAdMediation. The choice is made only
        /// once, so calling SetMediationType after InitAdMediation does not change the active
        /// mediation.
        /// </summary>
        [SerializeField]
        AdMediationType mediationType;
        public AdMediationType MediationType
        {
            get
            {
                return this.mediationType;
            }
        }
        public void SetMediationType(AdMediationType type)
        {
            this.mediationType = type;
        }




        /// <summary>
        /// Master switch: when false, every show path fails with Error.NotAvailable before any
        /// other check runs.
        /// </summary>
        [SerializeField]
        bool isAvailable = true;
        public bool IsAvailable
        {
            get
            {
                return this.isAvailable;
            }
        }




        /// <summary>
        /// Delay before an interstitial or rewarded ad is loaded again after it fails or is closed;
        /// the default is 0.1 seconds.
        /// </summary>
        [SerializeField]
        UnityTimeSpan intervalToRerequest = UnityTimeSpan.CreateFromTotalSeconds(0.1f);
        /// <summary>
        /// When true, Init registers the default interstitial condition under
        /// DefaultInterstitialAdKey.
        /// </summary>
        [SerializeField]
        bool setsDefaultConditions = true;
        /// <summary>
        /// Maps a request key to the condition that must hold before that ad shows; a key with no
        /// entry always passes ShouldShowAd.
        /// </summary>
        [NonSerialized]
        Dictionary<string, Conditions.Condition> conditionsToShow = new Dictionary<string, Conditions.Condition>();

        /// <summary>
        /// Inspector-filled IDs for MopubWaterfall, used in release builds and in development
        /// builds whose mode is SameAsRelease.
        /// </summary>
        [Header("MoPub")]
        [SerializeField]
        MopubWaterfallAdMediation mopubAdIdsForAndroid = new MopubWaterfallAdMediation()
        {
            Type = AdMediationType.MopubWaterfall,
            Platform = RuntimePlatform.Android,
        };
        [SerializeField]
        MopubWaterfallAdMediation mopubAdIdsForIos = new MopubWaterfallAdMediation()
        {
            Type = AdMediationType.MopubWaterfall,
            Platform = RuntimePlatform.IPhonePlayer,
        };
        /// <summary>
        /// Development-build demo set for MopubWaterfall; SetAdMediation also clones it with type
        /// MopubWaterfall2, so that type gets demo IDs as well.
        /// </summary>
        readonly MopubWaterfallAdMediation DemoMopubAdIdsForAndroid = new MopubWaterfallAdMediation()
        {
            Type = AdMediationType.MopubWaterfall,
            Platform = RuntimePlatform.Android,
            BannerId = "YOUR_MOPUB_DEMO_BANNER_ID_ANDROID",
            InterstitialId = "YOUR_MOPUB_DEMO_INTERSTITIAL_ID_ANDROID",
            RewardedVideoId = "YOUR_MOPUB_DEMO_REWARDED_VIDEO_ID_ANDROID",
        };
        readonly MopubWaterfallAdMediation DemoMopubAdIdsForIos = new MopubWaterfallAdMediation()
        {
            Type = AdMediationType.MopubWaterfall,
            Platform = RuntimePlatform.IPhonePlayer,
            BannerId = "YOUR_MOPUB_DEMO_BANNER_ID_IOS",
            InterstitialId = "YOUR_MOPUB_DEMO_INTERSTITIAL_ID_IOS",
            RewardedVideoId = "YOUR_MOPUB_DEMO_REWARDED_VIDEO_ID_IOS",
        };
        readonly MopubWaterfallAdMediation TestMopubAdIdsForAndroid = new MopubWaterfallAdMediation()
        {
            Type = AdMediationType.MopubWaterfall,
            Platform = RuntimePlatform.Android,
            BannerId = "YOUR_MOPUB_TEST_BANNER_ID_ANDROID",
            InterstitialId = "YOUR_MOPUB_TEST_INTERSTITIAL_ID_ANDROID",
            RewardedVideoId = "YOUR_MOPUB_TEST_REWARDED_VIDEO_ID_ANDROID",
        };
        readonly MopubWaterfallAdMediation TestMopubAdIdsForIos = new MopubWaterfallAdMediation()
        {
            Type = AdMediationType.MopubWaterfall,
            Platform = RuntimePlatform.IPhonePlayer,
            BannerId = "YOUR_MOPUB_TEST_BANNER_ID_IOS",
            InterstitialId = "YOUR_MOPUB_TEST_INTERSTITIAL_ID_IOS",
            RewardedVideoId = "YOUR_MOPUB_TEST_REWARDED_VIDEO_ID_IOS",
        };




        /// <summary>
        /// Inspector-filled IDs for MopubWaterfall2; only non-demo selection reads these.
        /// </summary>
        [Header("MoPub2")]
        [SerializeField]
        MopubWaterfallAdMediation mopub2AdIdsForAndroid = new MopubWaterfallAdMediation()
        {
            Type = AdMediationType.MopubWaterfall2,
            Platform = RuntimePlatform.Android,
        };
        [SerializeField]
        MopubWaterfallAdMediation mopub2AdIdsForIos = new MopubWaterfallAdMediation()
        {
            Type = AdMediationType.MopubWaterfall2,
            Platform = RuntimePlatform.IPhonePlayer,
        };




        public const string AppLovinSdkKey = "YOUR_APPLOVIN_SDK_KEY";
        /// <summary>
        /// Inspector-filled IDs for ApplovinMax, used outside demo mode.
        /// </summary>
        [Header("Max")]
        [SerializeField]
        ApplovinMaxAdMediation maxAdIdsForAndroid = new ApplovinMaxAdMediation()
        {
            Type = AdMediationType.ApplovinMax,
            Platform = RuntimePlatform.Android,
        };
        [SerializeField]
        ApplovinMaxAdMediation maxAdIdsForIos = new ApplovinMaxAdMediation()
        {
            Type = AdMediationType.ApplovinMax,
            Platform = RuntimePlatform.IPhonePlayer,
        };
        /// <summary>
        /// Serves as the ApplovinMax entry in the demo-mode candidate list.
        /// </summary>
        readonly ApplovinMaxAdMediation TestMaxAdIdsForAndroid = new ApplovinMaxAdMediation()
        {
            Type = AdMediationType.ApplovinMax,
            Platform = RuntimePlatform.Android,
            BannerId = "YOUR_MAX_TEST_BANNER_ID_ANDROID",
            InterstitialId = "YOUR_MAX_TEST_INTERSTITIAL_ID_ANDROID",
            RewardedVideoId = "YOUR_MAX_TEST_REWARDED_VIDEO_ID_ANDROID",
        };
        readonly ApplovinMaxAdMediation TestMaxAdIdsForIos = new ApplovinMaxAdMediation()
        {
            Type = AdMediationType.ApplovinMax,
            Platform = RuntimePlatform.IPhonePlayer,
            BannerId = "YOUR_MAX_TEST_BANNER_ID_IOS",
            InterstitialId = "YOUR_MAX_TEST_INTERSTITIAL_ID_IOS",
            RewardedVideoId = "YOUR_MAX_TEST_REWARDED_VIDEO_ID_IOS",
        };




        /// <summary>
        /// The single active mediation. It is null until InitAdMediation; IsBannerShown and the
        /// Is...Loaded checks guard against null, while the other calls expect it to be set.
        /// </summary>
        [NonSerialized]
        AdMediation adMediation;




        [Header("Banner")]
        [SerializeField]
        bool usesBanner = true;
        public bool UsesBanner
        {
            get
            {
                return this.usesBanner;
            }
        }
        /// <summary>
        /// When true, InitAdUnits asks for the default banner as soon as the units are ready.
        /// </summary>
        [SerializeField]
        bool showsBannerOnOpen = true;
        /// <summary>
        /// Starts as the inspector default, but every banner request that passes the gates
        /// overwrites it. Later ShowBanner calls without a position and orientation-change reloads
        /// then reuse the last position.
        /// </summary>
        [SerializeField]
        AdPosition bannerPosition = AdPosition.BottomCenter;
        /// <summary>
        /// If PurchaseManager exists and reports any of these products, banner requests fail with
        /// SkippedByProduct.
        /// </summary>
        [SerializeField]
        string[] unityProductIdsForStopLoadingBanner;
        /// <summary>
        /// Key of the last accepted banner request, attached to the show and click analytics
        /// events.
        /// </summary>
        [NonSerialized]
        string bannerKey;
        const string DefaultBannerAdKey = "default_banner";
        /// <summary>
        /// Pending banner callbacks, cleared once the load succeeds or fails, so each one fires at
        /// most once.
        /// </summary>
        [NonSerialized]
        Action onSuccessBanner;
        [NonSerialized]
        Action<Error> onFailureBanner;




        [Header("Interstitial")]
        [SerializeField]
        bool usesInterstitial = true;
        public bool UsesInterstitial
        {
            get
            {
                return this.usesInterstitial;
            }
        }
        /// <summary>
        /// Besides failing show requests, owning any of these products also skips the interstitial
        /// preload in InitAdUnits.
        /// </summary>
        [SerializeField]
        string[] unityProductIdsForStopLoadingInterstitial;
        [NonSerialized]
        string interstitialKey;
        const string DefaultInterstitialAdKey = "default_interstitial";
        /// <summary>
        /// Only a success callback is kept for interstitials. Failures are reported only through
        /// the synchronous gate result in _ShowInterstitial.
        /// </summary>
        [NonSerialized]
        Action onSuccessInterstitial;
        /// <summary>
        /// Reset when an interstitial is shown, so at most one click event is sent per showing.
        /// </summary>
        [NonSerialized]
        bool isInterstitialClicked;




        [Header("Reward Based Video")]
        [SerializeField]
        bool usesRewardBasedVideo = true;
        public bool UsesRewardBasedVideo
        {
            get
            {
                return this.usesRewardBasedVideo;
            }
        }
        /// <summary>
        /// Works like the interstitial list: it blocks rewarded requests and the rewarded preload.
        /// </summary>
        [SerializeField]
        string[] unityProductIdsForStopLoadingRewardBasedVideo;
        [NonSerialized]
        string rewardKey;
        const string DefaultRewardBasedVideoAdKey = "default_reward";
        /// <summary>
        /// Pending rewarded callbacks; OnRewardedAdHidden invokes one of them and then clears both.
        /// </summary>
        [NonSerialized]
        Action<AdReward> onSuccessRewardBasedVideo;
        [NonSerialized]
        Action<Error> onFailureRewardBasedVideo;
        /// <summary>
        /// Set by the reward event and read when the ad closes; being non-null there is what makes
        /// the view count as earned.
        /// </summary>
        [NonSerialized]
        AdReward reward;
        /// <summary>
        /// Reset on each rewarded show so only the first click sends analytics.
        /// </summary>
        [NonSerialized]
        bool isRewardBasedVideoClicked;




        [Header("AdMob")]
        [SerializeField]
        string admobAppIdForAndroid = "YOUR_ADMOB_APP_ID_ANDROID";
        /// <summary>
        /// Exposed read-only; nothing in this class reads the app IDs.
        /// </summary>
        public string AdmobAppIdForAndroid
        {
            get
            {
                return this.admobAppIdForAndroid;
            }
        }
        const string AdmobDemoIdForAndroid = "YOUR_ADMOB_APP_ID_ANDROID";
        [SerializeField]
        string admobAppIdForIos = "YOUR_ADMOB_APP_ID_IOS";
        public string AdmobAppIdForIos
        {
            get
            {
                return this.admobAppIdForIos;
            }
        }
        const string AdmobDemoIdForIos = "YOUR_ADMOB_APP_ID_IOS";




        [Header("Debug")]
        [SerializeField]
        bool showsDebugLog;
        /// <summary>
        /// Read only when Debug.isDebugBuild is true. Demo picks from the built-in demo and test
        /// sets; SameAsRelease uses the inspector IDs. Release builds always use the inspector IDs.
        /// </summary>
        [SerializeField]
        AdMode modeInDevelopmentBuild = AdMode.Demo;
        enum AdMode { Demo, SameAsRelease }




        /// <summary>
        /// Set to true before the mediation is chosen, so any second call to InitAdMediation
        /// returns at once.
        /// </summary>
        public bool IsInitedAdMediation
        {
            get;
            private set;
        }
        /// <summary>
        /// Set at the end of InitAdUnits; every show path fails with NotInitedYet until then.
        /// </summary>
        public bool IsInitedAdUnits
        {
            get;
            private set;
        }
        /// <summary>
        /// Stays at DateTime.MinValue until the first interstitial closes, so
        /// GetTimeSpanFromLastInterstitial returns a very large span before that.
        /// </summary>
        [NonSerialized]
        DateTime datetimeOnLastInterstitial = DateTime.MinValue;
        /// <summary>
        /// Holds the user's total game count at the moment the last interstitial closed; 0 before
        /// the first one.
        /// </summary>
        [NonSerialized]
        int totalGamesOnLastInterstitial;
        /// <summary>
        /// Updated only when a reward was earned and a success callback was registered.
        /// </summary>
        [NonSerialized]
        DateTime datetimeOnLastRewardSuccess = DateTime.MinValue;




        /// <summary>
        /// A null or empty key, or a key with no registered condition, passes. Otherwise the result
        /// is the condition's IsSatisfied. After default Init, "default_interstitial" is evaluated
        /// by the default condition, while "default_banner" has none and always passes.
        /// </summary>
        public bool ShouldShowAd(string key)
        {
            if (string.IsNullOrEmpty(key))
            {
                return true;
            }

            if (!this.conditionsToShow.ContainsKey(key))
            {
                return true;
            }
            return this.conditionsToShow[key].IsSatisfied();
        }
        /// <summary>
        /// A null condition or an empty key is ignored without any error. A valid key replaces any
        /// condition already stored under it, including the default one.
        /// </summary>
        public void SetConditionToShow(string key, Conditions.Condition condition)
        {
            SetConditionToShow(key, condition, false);
        }
        void SetConditionToShow(string key, Conditions.Condition condition, bool isInternal)
        {
            if (condition == null)
            {
                return;
            }
            if (string.IsNullOrEmpty(key))
            {
                return;
            }

            this.conditionsToShow[key] = condition;
        }
        /// <summary>
        /// Uses local DateTime.Now, matching how the timestamp is recorded in OnInterstitialHidden.
        /// </summary>
        public TimeSpan GetTimeSpanFromLastInterstitial()
        {
            return DateTime.Now - this.datetimeOnLastInterstitial;
        }
        public int GetTotalGamesOnLastInterstitial()
        {
            return this.totalGamesOnLastInterstitial;
        }
        public TimeSpan GetTimeSpanFromLastRewardSuccess()
        {
            return DateTime.Now - this.datetimeOnLastRewardSuccess;
        }




        #region Initialization
        /// <summary>
        /// Guarded by IsInitialized, so repeated calls do nothing. It only resets the two stage
        /// flags and registers conditions, and it does not touch the mediation SDK.
        /// </summary>
        public void Init()
        {
            if (this.IsInitialized)
            {
                return;
            }
            this.IsInitialized = true;
            this.IsInitedAdMediation = false;
            this.IsInitedAdUnits = false;

            if (this.setsDefaultConditions)
            {
                SetDefaultConditions();
            }
        }
        void SetDefaultConditions()
        {
            SetConditionToShow(DefaultInterstitialAdKey, Conditions.DefaultConditionFactory.CreateDefaultConditionToShowInterstitialAds(), true);
        }
        /// <summary>
        /// SetAdMediation must assign adMediation before SetSdkCallbacks subscribes to it.
        /// Subscribing before InitSdk means events raised during SDK startup already reach the
        /// handlers.
        /// </summary>
        public void InitAdMediation()
        {
            if (this.IsInitedAdMediation)
            {
                return;
            }
            this.IsInitedAdMediation = true;

            SetAdMediation();

            SetSdkCallbacks();
            this.adMediation.InitSdk();
        }
        /// <summary> Caution MonoBehaviour will not created by normal constructing, Must Init it after start scene. </summary>
        public void InitAdUnits()
        {
            // Unlike InitAdMediation, the flag is set only after all units are set up, and this
            // method calls adMediation directly, so InitAdMediation must have run first.
            if (this.IsInitedAdUnits)
            {
                return;
            }

            // The event handlers queue their work onto MainThreadActionContainer.Instance, so the
            // container must exist before any load can raise an event.
            MainThreadActionContainer.CreateInstance();

            if (this.usesBanner)
            {
                this.adMediation.InitBanner();
            }

            if (this.usesInterstitial)
            {
                this.adMediation.InitInterstitial();

                // Preloading is skipped only when PurchaseManager exists and the user owns a
                // listed product; without a PurchaseManager the ad always loads.
                if (!PurchaseManager.Exists() || !PurchaseManager.Instance.HasAnyOfProduct(this.unityProductIdsForStopLoadingInterstitial))
                {
                    this.adMediation.LoadInterstitial();
                }
            }

            if (this.usesRewardBasedVideo)
            {
                this.adMediation.InitRewardedAd();

                if (!PurchaseManager.Exists() || !PurchaseManager.Instance.HasAnyOfProduct(this.unityProductIdsForStopLoadingRewardBasedVideo))
                {
                    this.adMediation.LoadRewardedAd();
                }
            }

            // Set before the banner-on-open request so that _ShowBanner gets past its NotInitedYet
            // gate.
            this.IsInitedAdUnits = true;
            if (this.usesBanner)
            {
                if (this.showsBannerOnOpen)
                {
                    // No callbacks are passed, so if a gate fails here (for example, consent not
                    // yet decided) nothing is reported.
                    this._ShowBanner(DefaultBannerAdKey, this.bannerPosition, null, null);
                }

                // On rotatable apps, a shown banner is requested again with the stored callbacks.
                // Those are normally null by then, because the load handlers clear them.
                if (ApplicationStatusDetector.IsOrientationRotatable())
                {
                    SingletonMonoBehaviour<ApplicationStatusDetector>.Instance.OnChangeOrientation.AddListener((_) =>
                    {
                        if (this.IsBannerShown)
                        {
                            this._ShowBanner(DefaultBannerAdKey, this.bannerPosition, this.onSuccessBanner, this.onFailureBanner);
                        }
                    });
                }
            }
        }

        /// <summary>
        /// Filters the candidate list by platform and then by type, and keeps the first match. For
        /// example, on Android with ApplovinMax in a release build it picks maxAdIdsForAndroid. In
        /// the editor, Application.platform is an editor platform, so nothing matches and the
        /// fallback is used.
        /// </summary>
        void SetAdMediation()
        {
            var currentPlatform = Application.platform;
            if (Debug.isDebugBuild && this.modeInDevelopmentBuild == AdMode.Demo)
            {
                // Clone keeps the demo IDs and platform but changes the type, so the
                // MopubWaterfall2 type has its own demo entries.
                var serTestIds = new List<AdMediation>
                {
                    this.DemoMopubAdIdsForAndroid,
                    this.DemoMopubAdIdsForIos,
                    this.DemoMopubAdIdsForAndroid.Clone(AdMediationType.MopubWaterfall2),
                    this.DemoMopubAdIdsForIos.Clone(AdMediationType.MopubWaterfall2),
                    this.TestMaxAdIdsForAndroid,
                    this.TestMaxAdIdsForIos,
                 };
                this.adMediation = serTestIds.Where((id) =>
                {
                    if (id.Platform != currentPlatform)
                    {
                        return false;
                    }

                    if (id.Type != this.mediationType)
                    {
                        return false;
                    }

                    return true; // current platform && current adId type
                }).FirstOrDefault();
            }
            else
            {
                var serIds = new List<AdMediation>
                {
                    this.mopubAdIdsForAndroid,
                    this.mopubAdIdsForIos,
                    this.mopub2AdIdsForAndroid,
                    this.mopub2AdIdsForIos,
                    this.maxAdIdsForAndroid,
                    this.maxAdIdsForIos,
                 };
                this.adMediation = serIds.Where((id) =>
                {
                    if (id.Platform != currentPlatform)
                    {
                        return false;
                    }

                    if (id.Type != this.mediationType)
                    {
                        return false;
                    }

                    return true;
                     // current platform && current adId type
                }).FirstOrDefault();
            }

            // If no entry matched, the mismatch is logged and adMediation is set to
            // UnexpectedAdIds. It is never left null, so later calls act on that object.
            if (this.adMediation == null)
            {
                Debug.LogError("You must set valid ids.");
                this.adMediation = this.UnexpectedAdIds;
            }
        }
        class UnexpectedAdMediation : AdMediation
        {
        }
        readonly UnexpectedAdMediation UnexpectedAdIds = new UnexpectedAdMediation()
        {
            BannerId = "unexpected",
            InterstitialId = "unexpected",
            RewardedVideoId = "unexpected",
        };
        /// <summary>
        /// Runs only once, because InitAdMediation is guarded; each handler is therefore subscribed
        /// a single time and events never fire twice.
        /// </summary>
        void SetSdkCallbacks()
        {
            this.adMediation.OnBannerLoaded += this.OnBannerLoaded;
            this.adMediation.OnBannerClicked += this.OnBannerClicked;
            this.adMediation.OnBannerFailed += this.OnBannerFailed;

            this.adMediation.OnInterstitialLoaded += this.OnInterstitialLoaded;
            this.adMediation.OnInterstitialShown += this.OnInterstitialShown;
            this.adMediation.OnInterstitialClicked += this.OnInterstitialClicked;
            this.adMediation.OnInterstitialHidden += this.OnInterstitialHidden;
            this.adMediation.OnInterstitialFailed += this.OnInterstitialFailed;

            this.adMediation.OnRewardedAdLoaded += this.OnRewardedAdLoaded;
            this.adMediation.OnRewardedAdShown += this.OnRewardedAdShown;
            this.adMediation.OnRewardedAdClicked += this.OnRewardedAdClicked;
            this.adMediation.OnRewardedAdHidden += this.OnRewardedAdHidden;
            this.adMediation.OnRewardedAdReceivedReward += this.OnRewardedAdReceivedReward;
            this.adMediation.OnRewardedAdFailed += this.OnRewardedAdFailed;
        }
        #endregion




        #region Banner
        /// <summary>
        /// The explicit interface implementation simply forwards to IsInitialized.
        /// </summary>
        bool IInitializable.IsInitialized
        {
            get
            {
                return this.IsInitialized;
            }
        }
        /// <summary>
        /// Returns false before InitAdMediation; after that it reports the mediation's own state.
        /// </summary>
        public bool IsBannerShown
        {
            get
            {
                return this.adMediation != null && this.adMediation.IsBannerShown;
            }
        }

        /// <summary>
        /// Uses the default key and whatever position was stored last.
        /// </summary>
        public void ShowBanner(Action onSuccess = null, Action<Error> onFailure = null)
        {
            this._ShowBanner(DefaultBannerAdKey, this.bannerPosition, onSuccess, onFailure);
        }
        public void ShowBanner(AdPosition position, Action onSuccess = null, Action<Error> onFailure = null)
        {
            this._ShowBanner(DefaultBannerAdKey, position, onSuccess, onFailure);
        }
        /// <summary>
        /// The gates run in this order: availability, consent, owned product, unit init, show
        /// condition. Each failure invokes onFailure synchronously and returns. Only when all pass
        /// are the key, callbacks and position stored; the banner is actually shown later, in
        /// OnBannerLoaded.
        /// </summary>
        void _ShowBanner(string key, AdPosition position, Action onSuccess, Action<Error> onFailure)
        {
            if (!this.isAvailable || !this.usesBanner)
            {
                onFailure?.Invoke(Error.NotAvailable);
                return;
            }

            // Starts consent initialization so that a later request can get past this gate.
            if (!Consent.ConsentManager.Instance.IsDecided)
            {
                onFailure?.Invoke(Error.NotDecidedConsent);

                Consent.ConsentManager.Instance.Init();
                return;
            }

            if (PurchaseManager.Exists() && PurchaseManager.Instance.HasAnyOfProduct(this.unityProductIdsForStopLoadingBanner))
            {
                onFailure?.Invoke(Error.SkippedByProduct);
                return;
            }

            if (!this.IsInitedAdUnits)
            {
                onFailure?.Invoke(Error.NotInitedYet);
                return;
            }

            if (!this.ShouldShowAd(key))
            {
                onFailure?.Invoke(Error.SkippedByConditionToShow);
                return;
            }

            // A new request made before the previous one finishes loading replaces its callbacks,
            // so only the latest caller hears the result.
            this.bannerKey = key;
            this.onSuccessBanner = onSuccess;
            this.onFailureBanner = onFailure;
            this.bannerPosition = position;
            this.adMediation.LoadBanner(this.bannerPosition);
        }
        public void HideBanner()
        {
            this.adMediation.HideBanner();
        }
        public void DestroyBanner()
        {
            this.adMediation.DestroyBanner();
        }

        /// <summary>
        /// The show, the analytics event and the success callback all run from the main-thread
        /// queue. Both callbacks are cleared afterwards, so reloads caused by rotation stay silent.
        /// </summary>
        void OnBannerLoaded(string adUnitId)
        {
            this.ShowLog("OnBannerLoaded: " + adUnitId);

            MainThreadActionContainer.Instance.AddActionOnUpdate(() =>
            {
                this.adMediation.ShowBanner();

                Analytics.AnalyticsManager.Instance.SendEvent<string>(Analytics.DefaultEventKeys.ShowBannerKey, this.bannerKey);

                this.onSuccessBanner?.Invoke();
                this.onSuccessBanner = null;
                this.onFailureBanner = null;
            });
        }

        /// <summary>
        /// Reports FailedToLoad to the pending caller. Unlike interstitial and rewarded ads, a
        /// failed banner is not reloaded automatically.
        /// </summary>
        void OnBannerFailed(string adUnitId, string error)
        {
            this.ShowLog("OnBannerFailed: " + adUnitId + " error: " + error);

            MainThreadActionContainer.Instance.AddActionOnUpdate(() =>
            {
                this.onFailureBanner?.Invoke(Error.FailedToLoad);
                this.onSuccessBanner = null;
                this.onFailureBanner = null;
            });
        }

        /// <summary>
        /// Tags the click with the key of the last accepted banner request.
        /// </summary>
        void OnBannerClicked(string adUnitId)
        {
            this.ShowLog("OnBannerClicked: " + adUnitId);

            MainThreadActionContainer.Instance.AddActionOnUpdate(() =>
            {
                Analytics.AnalyticsManager.Instance.SendEvent<string>(Analytics.DefaultEventKeys.ClickBannerKey, this.bannerKey);
            });
        }
        #endregion




        #region Interstitial
        /// <summary>
        /// False before InitAdMediation, which lets callers poll readiness safely.
        /// </summary>
        public bool IsInterstitialLoaded()
        {
            return this.adMediation != null && this.adMediation.IsInterstitialLoaded;
        }
        public void ShowInterstitial(Action onSuccess = null, Action<Error> onFailure = null)
        {
            this._ShowInterstitial(DefaultInterstitialAdKey, onSuccess, onFailure);
        }
        /// <summary>
        /// Uses EnsureCanShowInterstitial as its gate; only the NotLoadedYet result also sends an
        /// analytics event. The stored success callback fires when the ad closes, not when it
        /// opens.
        /// </summary>
        void _ShowInterstitial(string key, Action onSuccess, Action<Error> onFailure)
        {
            Error ret = this.EnsureCanShowInterstitial(key);
            if (ret != Error.None)
            {
                onFailure?.Invoke(ret);

                if (ret == Error.NotLoadedYet)
                {
                    Analytics.AnalyticsManager.Instance.SendEvent<string>(Analytics.DefaultEventKeys.NotLoadedInterstitialAdKey, key);
                }
                return;
            }

            this.interstitialKey = key;
            this.onSuccessInterstitial = onSuccess;
            this.adMediation.ShowInterstitial();
        }
        /// <summary>
        /// Lets callers check readiness with the default key. If consent is undecided, the check
        /// also starts consent initialization.
        /// </summary>
        public Error EnsureCanShowInterstitial()
        {
            return this.EnsureCanShowInterstitial(DefaultInterstitialAdKey);
        }
        /// <summary>
        /// The show condition is checked before unit init, unlike the banner gate order.
        /// Reachability is checked only when nothing is loaded: not loaded while offline gives
        /// NotInternetReachable, and not loaded while online gives NotLoadedYet.
        /// </summary>
        Error EnsureCanShowInterstitial(string key)
        {
            if (!this.isAvailable || !this.usesInterstitial)
            {
                return Error.NotAvailable;
            }

            if (!Consent.ConsentManager.Instance.IsDecided)
            {
                Consent.ConsentManager.Instance.Init();
                return Error.NotDecidedConsent;
            }

            if (PurchaseManager.Exists() && PurchaseManager.Instance.HasAnyOfProduct(this.unityProductIdsForStopLoadingInterstitial))
            {
                return Error.SkippedByProduct;
            }

            if (!this.ShouldShowAd(key))
            {
                return Error.SkippedByConditionToShow;
            }

            if (!this.IsInitedAdUnits)
            {
                return Error.NotInitedYet;
            }

            if (!this.IsInterstitialLoaded())
            {
                if (Application.internetReachability == NetworkReachability.NotReachable)
                {
                    return Error.NotInternetReachable;
                }

                return Error.NotLoadedYet;
            }

            return Error.None;
        }

        /// <summary>
        /// Only logged; readiness is read through IsInterstitialLoaded when a show is requested.
        /// </summary>
        void OnInterstitialLoaded(string adUnitId)
        {
            this.ShowLog("OnInterstitialLoaded: " + adUnitId);
        }

        /// <summary>
        /// Every failure schedules another load after intervalToRerequest, so loading keeps
        /// retrying for as long as failures continue.
        /// </summary>
        void OnInterstitialFailed(string adUnitId, string error)
        {
            this.ShowLog("OnInterstitialFailed: " + adUnitId + " error: " + error);
            MainThreadActionContainer.Instance.AddActionOnUpdate(() =>
            {
                Debug.LogWarning(error);

                SingletonMonoBehaviour<ApplicationStatusDetector>.Instance.DoAfterSeconds(this.intervalToRerequest.ToTotalSeconds(), () =>
                {
                    this.adMediation.LoadInterstitial();
                });
            });
        }

        /// <summary>
        /// The click flag is reset right away rather than through the queue, so it is cleared
        /// before any click work queued later runs.
        /// </summary>
        void OnInterstitialShown(string adUnitId)
        {
            this.ShowLog("OnInterstitialShown: " + adUnitId);

            this.isInterstitialClicked = false;
            MainThreadActionContainer.Instance.AddActionOnUpdate(() =>
            {
                Analytics.AnalyticsManager.Instance.SendEvent<string>(Analytics.DefaultEventKeys.StartInterstitialAdKey, this.interstitialKey);
            });
        }

        /// <summary>
        /// The flag is checked and set on the main thread, so repeated click events for one showing
        /// send a single analytics event.
        /// </summary>
        void OnInterstitialClicked(string adUnitId)
        {
            this.ShowLog("OnInterstitialClicked: " + adUnitId);
            MainThreadActionContainer.Instance.AddActionOnUpdate(() =>
            {
                if (this.isInterstitialClicked)
                {
                    return;
                }
                this.isInterstitialClicked = true;

                Analytics.AnalyticsManager.Instance.SendEvent<string>(Analytics.DefaultEventKeys.ClickInterstitialAdKey, this.interstitialKey);
            });
        }

        /// <summary>
        /// The time and game count are recorded before the success callback runs, so the callback
        /// sees fresh values from the getter methods. The next interstitial is then preloaded.
        /// </summary>
        void OnInterstitialHidden(string adUnitId)
        {
            this.ShowLog("OnInterstitialHidden: " + adUnitId);
            MainThreadActionContainer.Instance.AddActionOnUpdate(() =>
            {
                this.datetimeOnLastInterstitial = DateTime.Now;
                this.totalGamesOnLastInterstitial = User.UserDataManager.Instance.GetTotalGames();

                Analytics.AnalyticsManager.Instance.SendEvent<string>(Analytics.DefaultEventKeys.EndInterstitialAdKey, this.interstitialKey);

                this.onSuccessInterstitial?.Invoke();
                this.onSuccessInterstitial = null;

                SingletonMonoBehaviour<ApplicationStatusDetector>.Instance.DoAfterSeconds(this.intervalToRerequest.ToTotalSeconds(), () =>
                {
                    this.adMediation.LoadInterstitial();
                });
            });
        }
        #endregion




        #region Reward Based Video
        /// <summary>
        /// False before InitAdMediation.
        /// </summary>
        public bool IsRewardBasedVideoLoaded()
        {
            return this.adMediation != null && this.adMediation.IsRewardedAdLoaded;
        }
        /// <summary> Must call in main thread </summary>
        public void ShowRewardBasedVideo(Action<AdReward> onSuccess = null, Action<Error> onFailure = null)
        {
            this._ShowRewardBasedVideo(DefaultRewardBasedVideoAdKey, onSuccess, onFailure);
        }

        /// <summary>
        /// The gate order matches EnsureCanShowInterstitial. The not-loaded branch reports anything
        /// only when onFailure is non-null: with a null callback, a not-loaded ad returns silently
        /// and no NotLoadedRewardAdKey event is sent.
        /// </summary>
        void _ShowRewardBasedVideo(string key, Action<AdReward> onSuccess, Action<Error> onFailure)
        {
            if (!this.isAvailable || !this.usesRewardBasedVideo)
            {
                onFailure?.Invoke(Error.NotAvailable);
                return;
            }

            if (!Consent.ConsentManager.Instance.IsDecided)
            {
                onFailure?.Invoke(Error.NotDecidedConsent);

                Consent.ConsentManager.Instance.Init();
                return;
            }

            if (PurchaseManager.Exists() && PurchaseManager.Instance.HasAnyOfProduct(this.unityProductIdsForStopLoadingRewardBasedVideo))
            {
                onFailure?.Invoke(Error.SkippedByProduct);
                return;
            }

            if (!this.ShouldShowAd(key))
            {
                onFailure?.Invoke(Error.SkippedByConditionToShow);
                return;
            }

            if (!this.IsInitedAdUnits)
            {
                onFailure?.Invoke(Error.NotInitedYet);
                return;
            }

            if (!this.IsRewardBasedVideoLoaded())
            {
                if (onFailure != null)
                {
                    if (Application.internetReachability == NetworkReachability.NotReachable)
                    {
                        onFailure.Invoke(Error.NotInternetReachable);
                    }
                    else
                    {
                        Analytics.AnalyticsManager.Instance.SendEvent<string>(Analytics.DefaultEventKeys.NotLoadedRewardAdKey, key);
                        onFailure.Invoke(Error.NotLoadedYet);
                    }
                }
                return;
            }

            // The outcome is delivered later by OnRewardedAdHidden, which picks the success or
            // failure callback depending on whether a reward arrived.
            this.rewardKey = key;
            this.onSuccessRewardBasedVideo = onSuccess;
            this.onFailureRewardBasedVideo = onFailure;
            this.adMediation.ShowRewardedAd();
        }

        void OnRewardedAdLoaded(string adUnitId)
        {
            this.ShowLog("OnRewardedAdLoaded: " + adUnitId);
        }

        /// <summary>
        /// Retries the rewarded load after intervalToRerequest on every failure, just as the
        /// interstitial path does.
        /// </summary>
        void OnRewardedAdFailed(string adUnitId, string error)
        {
            this.ShowLog("OnRewardedAdFailed: " + adUnitId + " error: " + error);

            MainThreadActionContainer.Instance.AddActionOnUpdate(() =>
            {
                Debug.LogWarning(error);

                SingletonMonoBehaviour<ApplicationStatusDetector>.Instance.DoAfterSeconds(this.intervalToRerequest.ToTotalSeconds(), () =>
                {
                    this.adMediation.LoadRewardedAd();
                });
            });
        }

        /// <summary>
        /// Cleared immediately so that the first click of this showing is counted.
        /// </summary>
        void OnRewardedAdShown(string adUnitId)
        {
            this.ShowLog("OnRewardedAdShown: " + adUnitId);

            this.isRewardBasedVideoClicked = false;
            MainThreadActionContainer.Instance.AddActionOnUpdate(() =>
            {
                Analytics.AnalyticsManager.Instance.SendEvent<string>(Analytics.DefaultEventKeys.StartRewardAdKey, this.rewardKey);
            });
        }

        /// <summary>
        /// Duplicate click events within one showing are dropped on the main thread.
        /// </summary>
        void OnRewardedAdClicked(string adUnitId)
        {
            this.ShowLog("OnRewardedAdClicked: " + adUnitId);
            MainThreadActionContainer.Instance.AddActionOnUpdate(() =>
            {
                if (this.isRewardBasedVideoClicked)
                {
                    return;
                }
                this.isRewardBasedVideoClicked = true;

                Analytics.AnalyticsManager.Instance.SendEvent<string>(Analytics.DefaultEventKeys.ClickRewardAdKey, this.rewardKey);
            });
        }

        /// <summary>
        /// Not queued, because it only stores the reward for OnRewardedAdHidden; reward.Label and
        /// reward.Amount are read for the log.
        /// </summary>
        void OnRewardedAdReceivedReward(string adUnitId, AdReward reward)
        {
            this.reward = reward;
            this.ShowLog("OnRewardedAdReceivedReward: " + adUnitId +
                " label:" + reward.Label +
                " amount:" + reward.Amount);
        }

        /// <summary>
        /// With a stored reward, the view counts as earned and the success callback receives it;
        /// without one, the failure callback gets SkippedByUser. Example: the user closes the ad
        /// early, no reward event arrives, and analytics records false. Both callbacks are cleared
        /// and the next ad is preloaded.
        /// </summary>
        void OnRewardedAdHidden(string adUnitId)
        {
            this.ShowLog("OnRewardedAdHidden: " + adUnitId);
            MainThreadActionContainer.Instance.AddActionOnUpdate(() =>
            {
                var userEarnedReward = false;

                if (this.reward != null)
                {
                    userEarnedReward = true;
                    // An earned reward with no success callback is still reported as earned to
                    // analytics, but the reward timestamp stays unchanged.
                    if (this.onSuccessRewardBasedVideo != null)
                    {
                        this.datetimeOnLastRewardSuccess = DateTime.Now;
                        this.onSuccessRewardBasedVideo.Invoke(this.reward);
                    }

                    this.reward = null;
                }
                else if (this.onFailureRewardBasedVideo != null)
                {
                    this.onFailureRewardBasedVideo.Invoke(Error.SkippedByUser);
                }

                Analytics.AnalyticsManager.Instance.SendEvent<string, bool>(Analytics.DefaultEventKeys.EndRewardAdKey, this.rewardKey, userEarnedReward);

                this.onSuccessRewardBasedVideo = null;
                this.onFailureRewardBasedVideo = null;

                SingletonMonoBehaviour<ApplicationStatusDetector>.Instance.DoAfterSeconds(this.intervalToRerequest.ToTotalSeconds(), () =>
                {
                    this.adMediation.LoadRewardedAd();
                });
            });
        }
        #endregion




        #region Mixed Sources
        /// <summary>
        /// These keyed variants let callers register their own condition through SetConditionToShow
        /// and tag analytics with their own key.
        /// </summary>
        public void ShowBannerWithKey(string key, Action onSuccess, Action<Error> onFailure)
        {
            this._ShowBanner(key, this.bannerPosition, onSuccess, onFailure);
        }
        public void ShowBannerWithKey(string key, AdPosition position, Action onSuccess, Action<Error> onFailure)
        {
            this._ShowBanner(key, position, onSuccess, onFailure);
        }
        public void ShowInterstitialWithKey(string key, Action onSuccess, Action<Error> onFailure)
        {
            this._ShowInterstitial(key, onSuccess, onFailure);
        }
        public void ShowRewardBasedVideoWithKey(string key, Action<AdReward> onSuccess, Action<Error> onFailure)
        {
            this._ShowRewardBasedVideo(key, onSuccess, onFailure);
        }
        #endregion




        #region Debug
        /// <summary>
        /// Output needs both showsDebugLog and either a debug build or the editor.
        /// </summary>
        void ShowLog(string message)
        {
            if (!this.showsDebugLog)
            {
                return;
            }

            // After build finished, Debug.isDebugBuild is false. So you can't log just only design in editor like if (Debug.isDebugBuild || Application.isEditor). 
            if (!Debug.isDebugBuild && !Application.isEditor)
            {
                return;
            }

            Debug.Log(message);
        }
        #endregion




        /// <summary>
        /// None is returned only by EnsureCanShowInterstitial when every gate passes. FailedToLoad
        /// comes only from banner loads, and SkippedByUser only from a closed rewarded ad.
        /// </summary>
        public enum Error
        {
            None,
            NotAvailable,
            NotDecidedConsent,
            NotInternetReachable,
            NotInitedYet,
            FailedToLoad,
            NotLoadedYet,
            SkippedByUser,
            SkippedByProduct,
            SkippedByConditionToShow,
        }
    }
}
