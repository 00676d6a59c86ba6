/*
 * Sends a get_skin analytics event, with the skin id as its only parameter, through one shared
 * instance and AnalyticsManager.
 */
using HyperCasual.Analytics;

namespace HyperCasual
{
    /// <summary>
    /// ゲーム内で手に入れたアイテムを分析イベントとして送る。
    /// </summary>
    public class InGameItemLogger
    {
        static readonly EventKey<string> GetSkinKey = new EventKey<string>("get_skin", "skin_id");

        public static InGameItemLogger Instance { get; } = new InGameItemLogger();

        public void GetSkin(string skinKey)
        {
            AnalyticsManager.Instance.SendEvent(GetSkinKey, skinKey);
        }
    }
}
