namespace HyperCasual.Ads
{
    /// <summary>
    /// 広告視聴報酬
    /// </summary>
    public class AdReward
    {
        /// <summary>
        /// Label and amount are passed on from the SDK reward callback as received.
        /// </summary>
        public AdReward(string label, float amount)
        {
            Label = label;
            Amount = amount;
        }

        /// <summary>
        /// 報酬名
        /// </summary>
        public string Label { get; private set; }

        /// <summary>
        /// 報酬数
        /// </summary>
        public float Amount { get; private set; }
    }
}
