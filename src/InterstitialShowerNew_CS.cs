/*
 * On Start, shows an interstitial when the launcher's getFirst() is false, its counter has reached
 * 40 and blockAds is 0, resetting the counter first.
 */
using UnityEngine;

public class InterstitialShowerNew_CS : MonoBehaviour
{
    bool started = false;
    void Start()
    {
        if (!started && !InterstitialBannerLauncher_CS.Instance.getFirst() && (InterstitialBannerLauncher_CS.Instance.getCounter() >= 40
            && MyPlayerPrefs_CS.GetInt("blockAds") == 0))
        {
            InterstitialBannerLauncher_CS.Instance.resetCounter();
            GoogleAds_CS.Instance.ShowInterstitial();
        }
        started = true;
    }
}
