using HyperCasual.Analytics;

namespace HyperCasual
{
    /// <summary>
    /// ゲーム内で手に入れたアイテムを分析イベントとして送る。
    /// </summary>
    public class InGameItemLogger
    {
        static readonly EventKey<string> GetSkinKey = new EventKey<string>("get_skin", "skin_id");

        static InGameItemLogger instance;
        public static InGameItemLogger Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new InGameItemLogger();
                }
                return instance;
            }
        }

        public void GetSkin(string skinKey)
        {
            AnalyticsManager.Instance.SendEvent(GetSkinKey, skinKey);
        }
    }
}
