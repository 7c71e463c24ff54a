// Stand-in for the Google Mobile Ads plugin: banners and interstitials that do nothing.
using System;

namespace GoogleMobileAds.Api
{
    public class AdRequest { }
    public class InterstitialAd { }
    public class BannerView { }
    public class AdFailedToLoadEventArgs : EventArgs { public string Message { get; set; } }
}
