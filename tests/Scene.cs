/*
 * Resets the static state that every test reads, so each test starts alike. Test parallelization
 * is turned off for the assembly because all tests share these statics and would otherwise clear
 * each other's recorded events.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// Puts the stand-ins back to a fresh start of the app on an Android development build.
    /// </summary>
    public static class Scene
    {
        public static void Reset()
        {
            Host.UnloadScene();
            MoPubManager.Reset();
            UnityEngine.Purchasing.AppStore.RemoveReceipts();
            Object.Destroy(HyperCasual.Ads.AdManager.Instance);
            PlayerPrefs.DeleteAll();
            // The screen starts portrait at 1080x1920 and 420 dpi. SkinScreenTests changes dpi and
            // height before Start for its banner-area cases.
            Application.platform = RuntimePlatform.Android;
            Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            Debug.isDebugBuild = true;
            Screen.orientation = ScreenOrientation.Portrait;
            Screen.width = 1080;
            Screen.height = 1920;
            Screen.dpi = 420f;
            Facebook.Unity.FB.Received.Clear();
            Firebase.Analytics.FirebaseAnalytics.Received.Clear();
            UnityEngine.Analytics.Analytics.Received.Clear();
            HyperCasual.Analytics.AnalyticsServices.Instance.TenjinService.Received.Clear();
        }

        /// <summary>
        /// Names of the recorded Firebase events, in recorded order, so a test can compare the
        /// whole list at once.
        /// </summary>
        public static List<string> FirebaseEventNames()
        {
            return Firebase.Analytics.FirebaseAnalytics.Received.ConvertAll(e => e.Key);
        }
    }
}
