/*
 * Screen anchors for placing a banner: bottom, centred or top spots.
 */
namespace HyperCasual.Ads
{
    public enum AdPosition
    {
        BottomCenter,
        BottomLeft,
        BottomRight,
        Centered,
        TopCenter,
        TopLeft,
        TopRight,
    }
}
