/*
 * The ad mediation setups the ad code can choose between, three options.
 */
namespace HyperCasual.Ads
{
    public enum AdMediationType
    {
        MopubWaterfall,
        MopubWaterfall2,
        ApplovinMax,
    }
}
