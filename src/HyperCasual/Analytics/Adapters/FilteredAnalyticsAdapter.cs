/*
 * Base for adapters that forward an event only when at least one registered filter accepts it;
 * subclasses supply Send, and _SendEvent applies the filters.
 */
using System.Collections.Generic;

namespace HyperCasual.Analytics.Adapters
{
    /// <summary>
    /// 用于筛选分析工具的适配器的基类
    /// </summary>
    public abstract class FilteredAnalyticsAdapter : AnalyticsAdapter
    {
        /// <summary>
        /// 将通过过滤器的事件发送到分析工具
        /// </summary>
        /// <param name="eventKey">发送的事件</param>
        /// <param name="parameters">parameters</param>
        protected abstract void Send(IEventKey eventKey, params object[] parameters);

        // 已登录的过滤器
        public List<EventKeyFilter> filters = new List<EventKeyFilter>();

        public FilteredAnalyticsAdapter() { }

        public FilteredAnalyticsAdapter(List<EventKeyFilter> filters)
        {
            // The list is used as given, so the caller and AddFilter share it.
            this.filters = filters;
        }

        /// <summary>
        /// 添加过滤器。
        /// </summary>
        /// <param name="filters">过滤器</param>
        public void AddFilter(params EventKeyFilter[] filters)
        {
            this.filters.AddRange(filters);
        }

        /// <summary>
        /// 将event发送到各分析工具。
        /// 统一调用 Send()
        /// </summary>
        /// <param name="eventKey">发送的事件</param>
        /// <param name="parameters">配置</param>
        protected internal override bool _SendEvent(IEventKey eventKey, object[] parameters)
        {
            // Filters are OR-ed: the first match sends once and returns true, and later filters
            // are not asked. An empty list sends nothing and returns false.
            foreach (var f in filters)
            {
                if (f.IsTargetEventKey(eventKey))
                {
                    Send(eventKey, parameters);
                    return true;
                }
            }
            return false;
        }
    }
}
