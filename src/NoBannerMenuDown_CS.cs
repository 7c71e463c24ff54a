using System;
using UnityEngine;

// With no ad banner under it, the menu moves down into the banner's space and tells the panels
// above to grow.
public class NoBannerMenuDown_CS : MonoBehaviour
{
    public Action OnBannerHide;

    public int bannerHeight;
    public int noBannerHeight;

    void Start()
    {
        if (GoogleAds_CS.Instance.bannerShowing())
            return;

        RectTransform rect = (RectTransform)transform;
        rect.anchoredPosition -= new Vector2(0, bannerHeight - noBannerHeight);

        if (OnBannerHide != null)
            OnBannerHide();
    }
}
