/*
 * Passes events unchanged to Unity Analytics custom events, building a name-to-value dictionary
 * from the key's parameter names; CreateDefault accepts every event.
 */
using System.Collections.Generic;
using UnityEngine.Analytics;

namespace HyperCasual.Analytics.Adapters
{
    /// <summary>
    /// Unity分析工具适配器
    /// 发送命名和参数不加换算的原样发送适配器
    /// </summary>
    public class UnityAnalyticsAdapter : FilteredAnalyticsAdapter
    {
        public UnityAnalyticsAdapter() { }

        /// <summary>
        /// 创建带标准过滤器的Unity分析工具适配器。
        /// </summary>
        public static UnityAnalyticsAdapter CreateDefault()
        {
            var adapter = new UnityAnalyticsAdapter();
            adapter.AddFilter(
                new AllFilter()
            );
            return adapter;
        }

        /// <summary>
        /// 将 Event 原封不动地发送到 Unity Analytics（发送）
        /// </summary>
        /// <param name="eventKey">发送的事件</param>
        /// <param name="parameters">参数</param>
        protected override void Send(IEventKey eventKey, object[] parameters)
        {
            if (parameters.Length == 0)
            {
                // Events with no values use the overload without a dictionary.
                UnityEngine.Analytics.Analytics.CustomEvent(eventKey.EventName);
            }
            else
            {
                var param = CreateParameters(eventKey, parameters);
                UnityEngine.Analytics.Analytics.CustomEvent(eventKey.EventName, param);
            }
        }

        /// <summary>
        /// 创建Parameter。
        /// </summary>
        /// <param name="eventKey">event key</param>
        /// <param name="parameters">参数</param>
        /// <returns>参数表</returns>
        private Dictionary<string, object> CreateParameters(IEventKey eventKey, object[] parameters)
        {
            // The loop runs to the key's ParameterCount rather than parameters.Length, so the
            // array must hold at least that many values. The capacity is preset to that count, and
            // a repeated name keeps its last value.
            var param = new Dictionary<string, object>(eventKey.ParameterCount);
            for (int i = 0; i < eventKey.ParameterCount; i++)
            {
                param[eventKey.ParameterNames[i]] = parameters[i];
            }
            return param;
        }
    }
}
