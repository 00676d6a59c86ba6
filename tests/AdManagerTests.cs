using System.Linq;
using HyperCasual.Ads;
using HyperCasual.Ads.Conditions;
using HyperCasual.Consent;
using HyperCasual.Store.Purchase;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

namespace Tests
{
    public class AdManagerTests
    {
        readonly AdManager ads;
        readonly GameObject dialog;
        readonly ConsentManager consent;

        public AdManagerTests()
        {
            Scene.Reset();
            this.ads = AdManager.Instance;
            this.dialog = new GameObject("ConsentDialog");
            this.dialog.SetActive(false);
            var manager = new GameObject("ConsentManager");
            // The object stays inactive while the dialog field is set, so any Awake of
            // ConsentManager runs only on SetActive(true), with the dialog already in place.
            manager.SetActive(false);
            this.consent = manager.AddComponent<ConsentManager>();
            Host.Set(this.consent, "dialog", this.dialog);
            manager.SetActive(true);
        }

        /// <summary>
        /// Consent comes before the Init calls; the step then runs Start on the new behaviours
        /// before their first Update, and then advances coroutines.
        /// </summary>
        void Start()
        {
            this.consent.Decide(true);
            this.ads.Init();
            this.ads.InitAdMediation();
            this.ads.InitAdUnits();
            Host.Step(0.02f);
        }

        [Fact]
        public void ABannerIsShownAtTheGivenPositionThenHiddenShownAgainAndDestroyed()
        {
            Start();
            bool shown = false;
            this.ads.ShowBanner(AdPosition.TopLeft, () => shown = true);
            Host.Step(0.02f);

            Assert.True(shown);
            Assert.True(this.ads.IsBannerShown);
            Assert.Equal("YOUR_MOPUB_DEMO_BANNER_ID_ANDROID", MoPubManager.BannerOnScreen);
            Assert.Equal(MoPubBase.AdPosition.TopLeft, MoPubManager.BannerPosition);
            this.ads.HideBanner();
            Assert.False(this.ads.IsBannerShown);
            Assert.Null(MoPubManager.BannerOnScreen);
            this.ads.ShowBanner();
            Host.Step(0.02f);
            Assert.Equal("YOUR_MOPUB_DEMO_BANNER_ID_ANDROID", MoPubManager.BannerOnScreen);
            this.ads.DestroyBanner();
            Assert.False(this.ads.IsBannerShown);
            Assert.Null(MoPubManager.BannerOnScreen);
        }

        [Fact]
        public void AnInterstitialIsShownThenRefusedWithinTheInterval()
        {
            Start();
            bool closed = false;
            this.ads.ShowInterstitial(() => closed = true);
            MoPubManager.TapAdOnScreen();
            MoPubManager.TapAdOnScreen();
            // 1.2 s at 1/60 s per frame is RoundToInt(72) = 72 frames, enough for the close
            // callback to have run.
            Host.Run(1.2f);

            Assert.True(closed);
            // Less than MinIntervalToShowInterstitialAds has passed since the first interstitial,
            // so the second request is refused with SkippedByConditionToShow even though one is
            // loaded.
            Assert.True(this.ads.GetTimeSpanFromLastInterstitial() < DefaultConditionFactory.MinIntervalToShowInterstitialAds);
            Assert.True(this.ads.IsInterstitialLoaded());
            AdManager.Error error = AdManager.Error.None;
            this.ads.ShowInterstitial(null, e => error = e);
            Assert.Equal(AdManager.Error.SkippedByConditionToShow, error);
            // This test calls no ShowBanner, so the banner event comes from the setup in Start;
            // the refused request records no event.
            Assert.Equal(new[] { "ad_banner_show", "ad_interstitial_start", "ad_interstitial_click", "ad_interstitial_end" }, Scene.FirebaseEventNames());
        }

        [Fact]
        public void ARewardedVideoPaysItsRewardAndIsSkippedByUserWhenClosedEarly()
        {
            Start();
            AdReward reward = null;
            this.ads.ShowRewardBasedVideo(r => reward = r);
            Host.Run(2.2f);
            AdManager.Error error = AdManager.Error.None;
            // The flag makes the next video close early, so its reward callback must not run and
            // SkippedByUser is reported instead.
            MoPubManager.ClosesNextVideoEarly = true;
            this.ads.ShowRewardBasedVideo(r => Assert.Fail("paid"), e => error = e);
            Host.Run(2.2f);

            Assert.Equal("coin", reward.Label);
            Assert.Equal(1f, reward.Amount);
            Assert.Equal(AdManager.Error.SkippedByUser, error);
            var ends = Firebase.Analytics.FirebaseAnalytics.Received.Where(e => e.Key == "ad_reward_end")
                .Select(e => e.Value[1].Value).ToArray();
            // Parameter 1 of each ad_reward_end event is 1L for the paid view and 0L for the early
            // close.
            Assert.Equal(new object[] { 1L, 0L }, ends);
        }

        [Fact]
        public void RefusalsComeInTheirOrder()
        {
            // Start is not called here, so consent is undecided and the ad units are
            // uninitialised; each change below clears one refusal so that the next one shows.
            var errors = new System.Collections.Generic.List<AdManager.Error>();
            this.ads.Init();
            this.ads.InitAdMediation();
            // Host.Set writes the serialized isAvailable field as loading a scene would; while it
            // is false, NotAvailable is reported first.
            Host.Set(this.ads, "isAvailable", false);
            this.ads.ShowBanner(null, errors.Add);
            Host.Set(this.ads, "isAvailable", true);
            this.ads.ShowBanner(null, errors.Add);
            Assert.True(this.dialog.activeSelf);
            this.consent.Decide(true);
            Host.Set(this.ads, "unityProductIdsForStopLoadingBanner", new[] { "noads" });
            Assert.False(PurchaseManager.Instance.HasProduct("noads"));
            // A receipt for a product listed in unityProductIdsForStopLoadingBanner gives
            // SkippedByProduct. Once the receipt is removed, NotInitedYet follows, because
            // InitAdUnits has not run yet.
            AppStore.GiveReceipt("noads");
            this.ads.ShowBanner(null, errors.Add);
            AppStore.RemoveReceipts();
            this.ads.ShowBanner(null, errors.Add);
            Application.internetReachability = NetworkReachability.NotReachable;
            // Units are initialised offline. The always-false condition then refuses the banner,
            // and the interstitial is refused for the missing connection.
            this.ads.InitAdUnits();
            this.ads.SetConditionToShow("default_banner", new Condition(() => false));
            this.ads.ShowBanner(null, errors.Add);
            this.ads.ShowInterstitialWithKey("level_end", null, errors.Add);
            Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            // Back online but with no frame stepped, the interstitial is still unloaded, giving
            // NotLoadedYet and the only Firebase event of this test.
            this.ads.ShowInterstitialWithKey("level_end", null, errors.Add);

            Assert.Equal(new[]
            {
                AdManager.Error.NotAvailable,
                AdManager.Error.NotDecidedConsent,
                AdManager.Error.SkippedByProduct,
                AdManager.Error.NotInitedYet,
                AdManager.Error.SkippedByConditionToShow,
                AdManager.Error.NotInternetReachable,
                AdManager.Error.NotLoadedYet,
            }, errors);
            Assert.False(this.dialog.activeSelf);
            Assert.Equal(new[] { "ad_interstitial_not_loaded" }, Scene.FirebaseEventNames());
        }

        [Fact]
        public void AFailedLoadIsRequestedAgainAfterTheInterval()
        {
            Application.internetReachability = NetworkReachability.NotReachable;
            Start();
            Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            // Start, its step included, runs with no connection, so the first loads fail. At 0.02
            // + 0.05 = 0.07 s the reload has not come; by 0.13 s both ads are loaded.
            Host.Step(0.05f);

            Assert.False(this.ads.IsInterstitialLoaded());
            Host.Step(0.06f);
            Assert.True(this.ads.IsInterstitialLoaded());
            Assert.True(this.ads.IsRewardBasedVideoLoaded());
        }

        [Fact]
        public void TheBannerIsLoadedAgainWhenTheScreenTurns()
        {
            // With AutoRotation, turning the screen to 1920 by 1080 shows the banner again within
            // 0.1 s (6 frames), recording a second ad_banner_show.
            Screen.orientation = ScreenOrientation.AutoRotation;
            Start();
            Host.Step(0.02f);
            Screen.width = 1920;
            Screen.height = 1080;
            Host.Run(0.1f);

            Assert.Equal(new[] { "ad_banner_show", "ad_banner_show" }, Scene.FirebaseEventNames());
            Assert.True(this.ads.IsBannerShown);
        }

        [Fact]
        public void MediationTypeSpellingsAndFallback()
        {
            // Case, spaces, underscores and hyphens do not change the result, and admob gives the
            // MopubWaterfall fallback.
            Assert.Equal(AdMediationType.MopubWaterfall2, "Mopub_Waterfall 2".ConvertToAdMediationType());
            Assert.Equal(AdMediationType.ApplovinMax, "applovin-MAX".ConvertToAdMediationType());
            Assert.Equal(AdMediationType.MopubWaterfall, "MOPUBWATERFALL".ConvertToAdMediationType());
            Assert.Equal(AdMediationType.MopubWaterfall, "admob".ConvertToAdMediationType());
        }
    }
}
