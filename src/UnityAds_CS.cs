using System;
using UnityEngine;
using UnityEngine.Advertisements;

/// <summary>
/// Plays rewarded videos through Unity Ads and hands each result back to whoever asked for it.
/// </summary>
public class UnityAds_CS : MonoBehaviour
{
    const string REWARDED_PLACEMENT = "rewardedVideo";

    static UnityAds_CS _instance;

    // Raised on each check with the video readiness, so a button made since learns it too.
    public Action<bool> OnVideoCheck;
    public Action<bool> OnVideoShieldResult;
    public Action<bool> OnVideoMagnetResult;
    public Action<bool> OnVideoGriffinResult;

    public static UnityAds_CS Instance
    {
        get { return _instance; }
    }

    void Awake()
    {
        if (_instance == null)
        {
            _instance = this;
            DontDestroyOnLoad(this);
        }
        else
        {
            Destroy(this.gameObject);
        }
    }

    void Start()
    {
        InvokeRepeating("CheckVideo", 0f, 1f);
    }

    void CheckVideo()
    {
        if (OnVideoCheck != null)
            OnVideoCheck(isReady());
    }

    public bool isReady()
    {
        return Advertisement.IsReady(REWARDED_PLACEMENT);
    }

    // Each Play method returns whether the video started; the result comes later.
    public bool PlayVideoAdd2Mana(Add2ManaButton_CS button)
    {
        return PlayVideo(result => button.OnAdd2ManaCallback(result));
    }

    public bool PlayVideoCoinsMultiplier(PanelEndController_CS panel)
    {
        return PlayVideo(result => panel.VideoCoinsMultiplierCallback(result == ShowResult.Finished));
    }

    public bool PlayVideoShield()
    {
        return PlayVideo(result =>
        {
            if (OnVideoShieldResult != null)
                OnVideoShieldResult(result == ShowResult.Finished);
        });
    }

    public bool PlayVideoMagnet()
    {
        return PlayVideo(result =>
        {
            if (OnVideoMagnetResult != null)
                OnVideoMagnetResult(result == ShowResult.Finished);
        });
    }

    public bool PlayVideoGriffin()
    {
        return PlayVideo(result =>
        {
            if (OnVideoGriffinResult != null)
                OnVideoGriffinResult(result == ShowResult.Finished);
        });
    }

    bool PlayVideo(Action<ShowResult> callback)
    {
        if (!isReady())
            return false;
        ShowOptions options = new ShowOptions();
        options.resultCallback = callback;
        Advertisement.Show(REWARDED_PLACEMENT, options);
        return true;
    }
}
