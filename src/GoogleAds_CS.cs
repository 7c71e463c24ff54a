/*
 * Singleton that holds Google Mobile Ads state for interstitials and banners and persists across
 * scene loads. It keeps ad unit ids, an interval and a counter as fields. The interstitial load
 * callbacks record whether an interstitial is loaded, and the query methods report the stored
 * banner flags. Only the first instance survives; later copies destroy their whole game object.
 */
using System;
using GoogleMobileAds.Api;
using UnityEngine;

public class GoogleAds_CS : MonoBehaviour {
    private string ANDROID_INTERSTITIAL_AD_UNIT_ID = "YOUR_ANDROID_INTERSTITIAL_AD_UNIT_ID";
    private string IOS_INTERSTITIAL_AD_UNIT_ID = "YOUR_IOS_INTERSTITIAL_AD_UNIT_ID";

    private string ANDROID_BANNER_AD_UNIT_ID = "YOUR_ANDROID_BANNER_AD_UNIT_ID";
    private string IOS_BANNER_AD_UNIT_ID = "YOUR_IOS_BANNER_AD_UNIT_ID";

    private int interstitialInterval = 3;

    //Interstitial Members
    private bool interstitialInit = false;
    private bool interstitialLoaded = false;
    private InterstitialAd interstitial;
    private AdRequest request;
    private int interstitialCounter = 0;

    //Banner Members
    private bool isBannerOn = false;

    //Instance
    public static GoogleAds_CS instance;

    public static GoogleAds_CS Instance
    {
        get { return instance; }
    }

    private bool _blockInterstitial = false;

    void Awake()
    {
        // The first instance registers itself, and DontDestroyOnLoad on the component keeps its
        // object alive across scenes.
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(this);
        }
        else
        {
            Destroy(this.gameObject);
            return;
        }
    }

    void Start()
    {
    }

    public void ShowInterstitial()
    {
    }

    /// <summary>
    /// Sets the flag only; no code in this class clears it.
    /// </summary>
    public void BlockInterstitial() { _blockInterstitial = true; }
    #region Interstitial

    private void InitInterstitial()
    {
    }

    void Interstitial_OnAdLoaded(object sender, EventArgs e)
    {
        // Set by the two load callbacks: true on a load, false on a failed load.
        interstitialLoaded = true;
    }

    void Interstitial_OnAdFailedToLoad(object sender, AdFailedToLoadEventArgs e)
    {
        interstitialLoaded = false;
    }

    void Interstitial_OnAdClosed(object sender, EventArgs e)
    {
    }

    void Interstitial_OnAdOpening(object sender, EventArgs e)
    {
    }

    #endregion

    #region Banner

    private BannerView bannerView;
    private bool bannerLoaded = false;

    void SetupBanner()
    {
    }

    void RequestBanner()
    {
    }

    void BannerView_OnAdLoaded(object sender, EventArgs e)
    {
    }

    void BannerView_OnAdFailedToLoad(object sender, AdFailedToLoadEventArgs e)
    {
    }

    void BannerView_OnAdOpening(object sender, EventArgs e)
    {
    }

    public bool IsBannerAvailable()
    {
        // Reports the stored flag without issuing any request.
        return bannerLoaded;
    }

    public bool ShowBanner()
    {
        // Returns false in every case.
        return false;
    }

    public void BannerHide()
    {
    }

    #endregion

    #region Helpers

    public bool bannerShowing()
    {
        return isBannerOn;
    }

    #endregion
}
