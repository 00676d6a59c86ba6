/*
 * Builds the default interstitial gate: a condition that holds once
 * GetTimeSpanFromLastInterstitial reaches 30 seconds, checked anew each time the condition is
 * asked.
 */
using System;

namespace HyperCasual.Ads.Conditions
{
    public static class DefaultConditionFactory
    {
        /// <summary>
        /// 前回の interstitial が閉じてからの最短間隔
        /// </summary>
        public static readonly TimeSpan MinIntervalToShowInterstitialAds = TimeSpan.FromSeconds(30);

        public static Condition CreateDefaultConditionToShowInterstitialAds()
        {
            return new Condition(() => SettingsObject<AdManager>.Instance.GetTimeSpanFromLastInterstitial() >= MinIntervalToShowInterstitialAds);
        }
    }
}
