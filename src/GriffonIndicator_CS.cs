/*
 * Shows griffon charge as a fill bar driven by GriffonManager_CS events. A charge increase sets
 * the fill to the level ratio, readiness fills the bar and starts glowing and pulsing, and a reset
 * returns everything to empty. The subscriptions are made in Start and dropped on destroy.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class GriffonIndicator_CS : MonoBehaviour
{
    public Image fillBar;

    private GriffonIndicatorGlow_CS griffonIndicatorGlow;

    void Awake()
    {
        griffonIndicatorGlow = GetComponentInChildren<GriffonIndicatorGlow_CS>();
    }

    void Start()
    {
        GriffonManager_CS.Instance.OnLevelIncrease += IncreaseFill;
        GriffonManager_CS.Instance.OnReset += Reset;
        GriffonManager_CS.Instance.OnGriffonReady += FillAndStartGlowing;
        // Covers a griffon that became ready before these subscriptions were made.
        CheckStateOnStart();
    }

    void CheckStateOnStart()
    {
        if (GriffonManager_CS.Instance.IsGriffonReady)
        {
            FillAndStartGlowing();
        }
    }

    void IncreaseFill()
    {
        // Ignored while dead or ready, so the full bar is not overwritten; e.g. level 22.5 of 45
        // gives a fill of 0.5.
        if (GameController_CS.Instance.IsDeath || GriffonManager_CS.Instance.IsGriffonReady) return;

        float percentage = GriffonManager_CS.Instance.GetLevelPercentage();
        fillBar.fillAmount = percentage;
    }

    void FillAndStartGlowing()
    {
        griffonIndicatorGlow.StartGlow();
        fillBar.fillAmount = 1;
        // Pulses without end; Reset kills the pulse and scales back to 1.
        transform.DOScale(Vector3.one * 1.2f, .5f).SetLoops(-1, LoopType.Yoyo);
    }

    void Reset()
    {
        transform.DOKill();
        transform.DOScale(Vector3.one, .5f);
        fillBar.fillAmount = 0;
        griffonIndicatorGlow.StopGlow();
    }

    void OnDestroy()
    {
        GriffonManager_CS.Instance.OnLevelIncrease -= IncreaseFill;
        GriffonManager_CS.Instance.OnReset -= Reset;
        GriffonManager_CS.Instance.OnGriffonReady -= FillAndStartGlowing;
    }
}
