/*
 * Parses a configured network name into AdMediationType by normalizing it and comparing it with
 * the lower-cased enum names; any unmatched text falls back to MopubWaterfall.
 */
namespace HyperCasual.Ads
{
    public static class AdMediationTypeConverter
    {
        /// <summary>
        /// 文字列から広告ネットワークの列挙型への変換。
        /// 想定外は MopubWaterfall として変換する。
        /// </summary>
        /// <returns>変換結果</returns>
        public static AdMediationType ConvertToAdMediationType(this string str)
        {
            // Lower-cases the text and drops spaces, underscores and hyphens, so "Applovin_Max"
            // becomes "applovinmax" and matches ApplovinMax; a null string throws.
            str = str.ToLower().Replace(" ", string.Empty).Replace("_", string.Empty).Replace("-", string.Empty);

            if (str == AdMediationType.MopubWaterfall.ToString().ToLower())
            {
                return AdMediationType.MopubWaterfall;
            }
            else if (str == AdMediationType.MopubWaterfall2.ToString().ToLower())
            {
                return AdMediationType.MopubWaterfall2;
            }
            else if (str == AdMediationType.ApplovinMax.ToString().ToLower())
            {
                return AdMediationType.ApplovinMax;
            }
            else
            {
                return AdMediationType.MopubWaterfall;  // default
            }
        }
    }
}
