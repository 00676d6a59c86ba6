/*
 * On Start, sets the banner's height from screen height and density, then hides it when the
 * purchase manager reports the no-ads product as owned.
 */
using HyperCasual;
using HyperCasual.Store.Purchase;
using UnityEngine;

public class BannerArea : Dralavel.ImageParts
{
    void Start()
    {
        var rt = transform as RectTransform;
        // Only the height changes; the existing width is kept.
        rt.sizeDelta = new Vector2(rt.sizeDelta.x, CalcBannerHeight());

        if (PurchaseManager.Instance.HasProduct("trafficrun-noads"))
        {
            this.Hide();
        }
    }

    float CalcBannerHeight()
    {
        float height = 145f;
        // rate is density relative to 160 dpi, kept fractional. An unknown dpi (0) counts as 160.
        float rate = (Screen.dpi > 0f ? Screen.dpi : 160f) / 160f;
        // Thresholds scale with density, e.g. dpi 320 gives rate 2, so a 1000-pixel screen falls
        // under 1440 and gets height 100.
        if (Screen.height <= 400 * rate)
        {
            height = 32 * rate;
        }
        else if (Screen.height <= 720 * rate)
        {
            height = 50 * rate;
        }
        else
        {
            height = 90 * rate;
        }
        return height;
    }
}
