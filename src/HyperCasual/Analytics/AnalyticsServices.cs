/*
 * Keeps one BaseTenjin service, created with the class's fixed key when the static Instance
 * initializes; TenjinService can only be set from inside the class.
 */
namespace HyperCasual.Analytics
{
    /// <summary>
    /// 分析サービスへの接続
    /// </summary>
    public class AnalyticsServices
    {
        const string TenjinApiKey = "YOUR_TENJIN_API_KEY";

        public static AnalyticsServices Instance { get; } = new AnalyticsServices();

        AnalyticsServices()
        {
            this.TenjinService = new BaseTenjin(TenjinApiKey);
        }

        public BaseTenjin TenjinService { get; private set; }
    }
}
