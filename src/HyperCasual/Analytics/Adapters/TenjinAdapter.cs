/*
 * Sends only an event's name to the Tenjin service, plus its main value as a string when it has
 * values. The default instance accepts three event names, while the key constructor accepts
 * exactly the listed keys.
 */
using System.Collections.Generic;

namespace HyperCasual.Analytics.Adapters
{
    /// <summary>
    /// Tenjin分析工具适配器
    /// 发送事件名和主参数的适配器
    /// </summary>
    public class TenjinAdapter : FilteredAnalyticsAdapter
    {
        public TenjinAdapter() { }

        /// <summary>
        /// 生成器
        /// </summary>
        /// <param name="acceptKeys">target event</param>
        public TenjinAdapter(params IEventKey[] acceptKeys)
        {
            // Keys are matched by equality, not by name.
            AddFilter(new EventKeyListFilter(acceptKeys));
        }

        /// <summary>
        /// 創建標準過濾器的Tenjin分析工具的適配器。
        /// </summary>
        public static TenjinAdapter CreateDefault()
        {
            EventNameFilter eventNameFilter = new EventNameFilter(new HashSet<string>{
                "post_best_score",//高分记录
                DefaultEventKeys.EventName.UnlockAchievement,//获得成就
                "stage_first_end"});//第一关结束
            var adapter = new TenjinAdapter();
            adapter.AddFilter(eventNameFilter);
            return adapter;
        }

        /// <summary>
        /// 向Tenjin发送event
        /// </summary>
        /// <param name="eventKey">发送的Event</param>
        /// <param name="parameters">参数</param>
        protected override void Send(IEventKey eventKey, object[] parameters)
        {
            // The Tenjin service is looked up on every send rather than stored.
            BaseTenjin tj = HyperCasual.Analytics.AnalyticsServices.Instance.TenjinService;

            if (parameters.Length > 0)
            {
                // Other values are dropped; with MainParamIndex 1 and values ("stage1", 120), only
                // "120" is sent.
                tj.SendEvent(eventKey.EventName, parameters[eventKey.MainParamIndex].ToString());
            }
            else //零参数时
            {
                tj.SendEvent(eventKey.EventName);
            }
        }
    }
}
