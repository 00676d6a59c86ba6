namespace HyperCasual.Analytics
{
    /// <summary>
    /// 分析サービスへの接続
    /// </summary>
    public class AnalyticsServices
    {
        const string TenjinApiKey = "YOUR_TENJIN_API_KEY";

        static AnalyticsServices instance;
        public static AnalyticsServices Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new AnalyticsServices();
                }
                return instance;
            }
        }

        AnalyticsServices()
        {
            this.TenjinService = new BaseTenjin(TenjinApiKey);
        }

        public BaseTenjin TenjinService { get; private set; }
    }
}
