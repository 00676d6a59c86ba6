/*
 * Sends events to Facebook app events after renaming them. Event and parameter names are mapped to
 * Facebook names where a mapping exists, bools become 1 or 0, a score parameter becomes the value
 * to sum, and rate events get a maximum rating of 5. Filtering happens in the base class, and
 * CreateDefault accepts every event.
 */
using System.Collections.Generic;
using Facebook.Unity;

namespace HyperCasual.Analytics.Adapters
{
    /// <summary>
    /// Facebook分析工具适配器
    /// 発送する Event名と Parameter を変換して発送する。
    /// </summary>
    public class FacebookAnalyticsAdapter : FilteredAnalyticsAdapter
    {
        // event 名前置换表
        private static readonly Dictionary<string, string> EventNameMap = new Dictionary<string, string>{
			{"stage_first_end", "fb_mobile_level_achieved"},
			{"post_rate_score", "fb_mobile_rate"},
			{DefaultEventKeys.EventName.UnlockAchievement, "fb_mobile_achievement_unlocked"},
			{DefaultEventKeys.EventName.CompleteTutorial, "fb_mobile_tutorial_completion"}
		};

        // 参数名称交换表
        private static readonly Dictionary<string, string> ParameterNameMap = new Dictionary<string, string>{
			{DefaultEventKeys.ParameterName.StageName, "fb_level"},
			{"skin_id", "fb_content_id"},
			{DefaultEventKeys.ParameterName.AchievementId, "fb_content_id"},
			{DefaultEventKeys.ParameterName.Success, "fb_success"},
		};

        // 作为合计值发送的参数
        private static readonly HashSet<string> ParamToSum = new HashSet<string>{
			DefaultEventKeys.ParameterName.Score
		};

        public FacebookAnalyticsAdapter() { }

        /// <summary>
        /// 带标准过滤器的FacebookAnalyticsAdapter。
        /// </summary>
        public static FacebookAnalyticsAdapter CreateDefault()
        {
            var adapter = new FacebookAnalyticsAdapter();
            adapter.AddFilter(
                new AllFilter()
            );
            return adapter;
        }

        /// <summary>
        /// 名称的转换。
        /// </summary>
        private string MapName(Dictionary<string, string> map, string origin)
        {
            // Names without an entry pass through unchanged.
            if (map.ContainsKey(origin))
            {
                return map[origin];
            }
            else
            {
                return origin;
            }
        }

        /// <summary>
        /// 将 event 转换后发送到 Facebook。
        /// - イベント名の変換
        /// - パラメータ名の変換
        /// - 数値集計の変換
        /// - bool型の数値化変換
        /// </summary>
        /// <param name="eventKey">發送的事件</param>
        /// <param name="parameters">参数</param>
        protected override void Send(IEventKey eventKey, object[] parameters)
        {
            string eventName = MapName(EventNameMap, eventKey.EventName);

            float? valueToSum = null;
            var param = new Dictionary<string, object>();
            for (int i = 0; i < parameters.Length; i++)
            {
                // Parameter names come from the key by position, so the key must list at least as
                // many names as there are values.
                string key = eventKey.ParameterNames[i];
                object parameter = parameters[i];

                // parameters替换
                if (parameter is bool)
                {
                    // A bool true under the Success name is sent as fb_success = 1.
                    param[MapName(ParameterNameMap, key)] = ((bool)parameter) ? 1 : 0;
                }
                else
                {
                    // The indexer overwrites rather than throwing, so if skin_id and the
                    // achievement ID both appeared in one event, the later one would fill
                    // fb_content_id.
                    param[MapName(ParameterNameMap, key)] = parameter;
                }

                // 合计值
                if (ParamToSum.Contains(key))
                {
                    if (parameter is int)
                    {
                        valueToSum = (float)((int)parameter);
                    }
                    else if (parameter is float)
                    {
                        valueToSum = (float)parameter;
                    }
                    else if (parameter is long)
                    {
                        valueToSum = (float)((long)parameter);
                    }
                }
            }

            // 评价事件附加最大评价值
            if (eventName == "fb_mobile_rate")
            {
                param.Add("fb_max_rating_value", 5);
            }

            // send event
            if (param.Count == 0)
            {
                FB.LogAppEvent(eventName);
            }
            else
            {
                FB.LogAppEvent(eventName, valueToSum, param);
            }
        }
    }
}
