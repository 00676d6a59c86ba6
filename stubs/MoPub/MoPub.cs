// Stand-in for the MoPub SDK: it does an ad network's work on this machine, with no network. Unit
// ids become known through the Load...PluginsForAdUnits calls; a request for an empty or unknown
// unit, or one made while the device is offline, fails, any other loads; a banner is answered on a
// later frame (none once it is destroyed), the other requests at once. A full-screen ad stays on
// the screen for a few seconds of game time, stepped by MoPubManager's Update. It prints one line
// for each ad it puts on the screen or takes off. RewardLabel, RewardAmount, TapAdOnScreen and
// ClosesNextVideoEarly play the dashboard's and the device user's parts.
using System;
using System.Collections.Generic;
using UnityEngine;

public class MoPubBase
{
    public enum AdPosition
    {
        TopLeft,
        TopCenter,
        TopRight,
        Centered,
        BottomLeft,
        BottomCenter,
        BottomRight,
    }

    public class SdkConfiguration
    {
        public string AdUnitId;
    }
}

public class MoPubAndroid : MoPubBase
{
    public static void EnableLocationSupport(bool shouldUseLocation)
    {
    }

    public static void InitializeSdk(SdkConfiguration config)
    {
        if (UnityEngine.Object.FindObjectOfType<MoPubManager>() == null)
        {
            new GameObject("MoPubManager").AddComponent<MoPubManager>();
        }
    }

    public static void LoadBannerPluginsForAdUnits(string[] adUnitIds)
    {
        MoPubManager.knownUnits.UnionWith(adUnitIds);
    }

    public static void LoadInterstitialPluginsForAdUnits(string[] adUnitIds)
    {
        MoPubManager.knownUnits.UnionWith(adUnitIds);
    }

    public static void LoadRewardedVideoPluginsForAdUnits(string[] adUnitIds)
    {
        MoPubManager.knownUnits.UnionWith(adUnitIds);
    }

    /// <summary>
    /// The answer, loaded or failed, comes on a later frame from MoPubManager's Update.
    /// </summary>
    public static void CreateBanner(string adUnitId, AdPosition position)
    {
        MoPubManager.bannerRequestFrame = Time.frameCount;
        MoPubManager.bannerAnswer = () =>
        {
            string error = MoPubManager.RequestError(adUnitId);
            if (error != null)
            {
                MoPubManager.OnAdFailedEvent?.Invoke(adUnitId, error);
                return;
            }
            MoPubManager.banner = adUnitId;
            MoPubManager.BannerPosition = position;
            MoPubManager.bannerVisible = true;
            Console.WriteLine("MoPub: banner " + adUnitId + " shown at " + position);
            MoPubManager.OnAdLoadedEvent?.Invoke(adUnitId, MoPubManager.BannerHeight);
        };
    }

    public static void ShowBanner(string adUnitId, bool shouldShow)
    {
        if (MoPubManager.banner == adUnitId && MoPubManager.bannerVisible != shouldShow)
        {
            MoPubManager.bannerVisible = shouldShow;
            Console.WriteLine("MoPub: banner " + adUnitId + (shouldShow ? " shown" : " hidden"));
        }
    }

    public static void DestroyBanner(string adUnitId)
    {
        MoPubManager.bannerAnswer = null;
        if (MoPubManager.banner == adUnitId)
        {
            ShowBanner(adUnitId, false);
            MoPubManager.banner = null;
        }
    }

    public static void RequestInterstitialAd(string adUnitId, string keywords = "", string userDataKeywords = "")
    {
        MoPubManager.Request(adUnitId, MoPubManager.OnInterstitialLoadedEvent, MoPubManager.OnInterstitialFailedEvent);
    }

    public static void ShowInterstitialAd(string adUnitId)
    {
        MoPubManager.Show(adUnitId, false, MoPubManager.OnInterstitialShownEvent, MoPubManager.OnInterstitialFailedEvent);
    }

    public static void RequestRewardedVideo(string adUnitId)
    {
        MoPubManager.Request(adUnitId, MoPubManager.OnRewardedVideoLoadedEvent, MoPubManager.OnRewardedVideoFailedEvent);
    }

    public static void ShowRewardedVideo(string adUnitId)
    {
        MoPubManager.Show(adUnitId, true, MoPubManager.OnRewardedVideoShownEvent, MoPubManager.OnRewardedVideoFailedToPlayEvent);
    }
}

public class MoPubManager : MonoBehaviour
{
    public const float BannerHeight = 50f;
    public const float InterstitialSeconds = 1f;
    public const float RewardedVideoSeconds = 2f;

    public static string RewardLabel = "coin";
    public static float RewardAmount = 1f;
    public static bool ClosesNextVideoEarly;

    internal static readonly HashSet<string> knownUnits = new HashSet<string>();
    static readonly HashSet<string> loadedUnits = new HashSet<string>();
    internal static string banner;
    internal static bool bannerVisible;
    internal static Action bannerAnswer;
    internal static int bannerRequestFrame;
    static string fullScreenAd;
    static bool isVideo;
    static bool closesEarly;
    static float endsAt;

    public static Action<string, float> OnAdLoadedEvent;
    public static Action<string> OnAdClickedEvent;
    public static Action<string, string> OnAdFailedEvent;
    public static Action<string> OnInterstitialLoadedEvent;
    public static Action<string> OnInterstitialShownEvent;
    public static Action<string> OnInterstitialClickedEvent;
    public static Action<string> OnInterstitialDismissedEvent;
    public static Action<string, string> OnInterstitialFailedEvent;
    public static Action<string> OnInterstitialExpiredEvent;
    public static Action<string> OnRewardedVideoLoadedEvent;
    public static Action<string> OnRewardedVideoShownEvent;
    public static Action<string> OnRewardedVideoClickedEvent;
    public static Action<string, string, float> OnRewardedVideoReceivedRewardEvent;
    public static Action<string> OnRewardedVideoClosedEvent;
    public static Action<string, string> OnRewardedVideoFailedEvent;
    public static Action<string, string> OnRewardedVideoFailedToPlayEvent;
    public static Action<string> OnRewardedVideoExpiredEvent;

    /// <summary>
    /// Whether the banner is on the screen, and which.
    /// </summary>
    public static string BannerOnScreen
    {
        get { return bannerVisible ? banner : null; }
    }

    public static MoPubBase.AdPosition BannerPosition { get; internal set; }

    internal static string RequestError(string adUnitId)
    {
        if (string.IsNullOrEmpty(adUnitId) || !knownUnits.Contains(adUnitId))
        {
            return "unknown ad unit '" + adUnitId + "'";
        }
        return Application.internetReachability == NetworkReachability.NotReachable ? "no connection" : null;
    }

    internal static void Request(string adUnitId, Action<string> onLoaded, Action<string, string> onFailed)
    {
        string error = RequestError(adUnitId);
        if (error != null)
        {
            onFailed?.Invoke(adUnitId, error);
            return;
        }
        loadedUnits.Add(adUnitId);
        onLoaded?.Invoke(adUnitId);
    }

    /// <summary>
    /// Puts a loaded full-screen ad on the screen until its time is up.
    /// </summary>
    internal static void Show(string adUnitId, bool video, Action<string> onShown, Action<string, string> onFailed)
    {
        if (!loadedUnits.Remove(adUnitId))
        {
            onFailed?.Invoke(adUnitId, "not loaded");
            return;
        }
        fullScreenAd = adUnitId;
        isVideo = video;
        closesEarly = video && ClosesNextVideoEarly;
        ClosesNextVideoEarly = false;
        float seconds = video ? RewardedVideoSeconds : InterstitialSeconds;
        endsAt = Time.time + (closesEarly ? seconds / 2f : seconds);
        Console.WriteLine("MoPub: " + (video ? "rewarded video " : "interstitial ") + adUnitId + " on screen");
        onShown?.Invoke(adUnitId);
    }

    /// <summary>
    /// The device user taps the ad on the screen: the full-screen ad if one is up, else the banner.
    /// </summary>
    public static bool TapAdOnScreen()
    {
        if (fullScreenAd != null)
        {
            (isVideo ? OnRewardedVideoClickedEvent : OnInterstitialClickedEvent)?.Invoke(fullScreenAd);
            return true;
        }
        if (BannerOnScreen != null)
        {
            OnAdClickedEvent?.Invoke(banner);
            return true;
        }
        return false;
    }

    void Update()
    {
        var answer = bannerAnswer;
        if (answer != null && Time.frameCount > bannerRequestFrame)
        {
            bannerAnswer = null;
            answer();
        }
        if (fullScreenAd == null || Time.time < endsAt)
        {
            return;
        }
        string adUnitId = fullScreenAd;
        fullScreenAd = null;
        Console.WriteLine("MoPub: " + (isVideo ? "rewarded video " : "interstitial ") + adUnitId + " closed" + (closesEarly ? " before its end" : ""));
        if (!isVideo)
        {
            OnInterstitialDismissedEvent?.Invoke(adUnitId);
            return;
        }
        if (!closesEarly)
        {
            OnRewardedVideoReceivedRewardEvent?.Invoke(adUnitId, RewardLabel, RewardAmount);
        }
        OnRewardedVideoClosedEvent?.Invoke(adUnitId);
    }

    /// <summary>
    /// What a fresh start of the app gives: no handlers, no units, nothing loaded or on the screen.
    /// </summary>
    public static void Reset()
    {
        foreach (var field in typeof(MoPubManager).GetFields())
        {
            if (field.Name.StartsWith("On"))
            {
                field.SetValue(null, null);
            }
        }
        knownUnits.Clear();
        loadedUnits.Clear();
        banner = null;
        bannerVisible = false;
        bannerAnswer = null;
        fullScreenAd = null;
        ClosesNextVideoEarly = false;
    }
}
