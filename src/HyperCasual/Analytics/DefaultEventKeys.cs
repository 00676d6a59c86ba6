/*
 * Shared analytics event names, parameter names and ready-made ad event keys. Each ad key pairs a
 * name of the form ad_<format>_<stage> with its parameter names. Banners have show and click;
 * interstitials and rewarded videos have not_loaded, start, click and end.
 */
namespace HyperCasual.Analytics
{
    /// <summary>
    /// 共通で送るイベントキー。広告イベントは広告キーを、報酬終了は報酬の有無も送る。
    /// </summary>
    public static class DefaultEventKeys
    {
        /// <summary>
        /// Plain name strings; this class builds no keys from them.
        /// </summary>
        public static class EventName
        {
            public const string UnlockAchievement = "unlock_achievement";
            public const string CompleteTutorial = "complete_tutorial";
        }

        /// <summary>
        /// AdKey and EarnedReward are the parameter names that the keys below use.
        /// </summary>
        public static class ParameterName
        {
            public const string StageName = "stage_name";
            public const string AchievementId = "achievement_id";
            public const string Success = "success";
            public const string Score = "score";
            public const string AdKey = "ad_key";
            public const string EarnedReward = "earned_reward";
        }

        /// <summary>
        /// Each of these keys takes one string, sent under ad_key.
        /// </summary>
        public static readonly EventKey<string> ShowBannerKey = new EventKey<string>("ad_banner_show", ParameterName.AdKey);
        public static readonly EventKey<string> ClickBannerKey = new EventKey<string>("ad_banner_click", ParameterName.AdKey);
        public static readonly EventKey<string> NotLoadedInterstitialAdKey = new EventKey<string>("ad_interstitial_not_loaded", ParameterName.AdKey);
        public static readonly EventKey<string> StartInterstitialAdKey = new EventKey<string>("ad_interstitial_start", ParameterName.AdKey);
        public static readonly EventKey<string> ClickInterstitialAdKey = new EventKey<string>("ad_interstitial_click", ParameterName.AdKey);
        public static readonly EventKey<string> EndInterstitialAdKey = new EventKey<string>("ad_interstitial_end", ParameterName.AdKey);
        public static readonly EventKey<string> NotLoadedRewardAdKey = new EventKey<string>("ad_reward_not_loaded", ParameterName.AdKey);
        public static readonly EventKey<string> StartRewardAdKey = new EventKey<string>("ad_reward_start", ParameterName.AdKey);
        public static readonly EventKey<string> ClickRewardAdKey = new EventKey<string>("ad_reward_click", ParameterName.AdKey);
        /// <summary>
        /// The only two-parameter key: the string ad key comes first, then the bool for
        /// earned_reward.
        /// </summary>
        public static readonly EventKey<string, bool> EndRewardAdKey = new EventKey<string, bool>("ad_reward_end", ParameterName.AdKey, ParameterName.EarnedReward);
    }
}
