/*
 * Writes every event to the Unity log with no filtering and always reports it as sent.
 */
using System.Text;
using UnityEngine;

namespace HyperCasual.Analytics.Adapters
{
    /// <summary>
    /// Unity的Debug.Log分析工具适配器
    /// 发送命名和参数不加换算的原样发送适配器
    /// </summary>
    public class UnityLogAnalyticsAdapter : AnalyticsAdapter
    {
        public UnityLogAnalyticsAdapter() { }

        /// <summary>
        /// 将 event 原貌输出到 Unity 的日志。
        /// </summary>
        /// <param name="eventKey">发送的事件</param>
        /// <param name="parameters">配置</param>
        protected internal override bool _SendEvent(IEventKey eventKey, object[] parameters)
        {
            var buf = new StringBuilder();
            buf.AppendFormat("AnalyticsEvent:{0}", eventKey.EventName);
            // Each value is appended as name=value after a comma, e.g. "AnalyticsEvent:stage_end,
            // stage=3, success=True" for two values.
            for (int i = 0; i < parameters.Length; i++)
            {
                buf.Append(", ");
                buf.AppendFormat("{0}={1}", eventKey.ParameterNames[i], parameters[i]);
            }
            Debug.Log(buf.ToString());
            return true;
        }
    }
}
