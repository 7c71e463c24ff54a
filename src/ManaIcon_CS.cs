/*
 * Draws one mana drop by animating its fill image between 0 and 1, and can fade the icon to half
 * or full opacity. Only SetFill plays the bubble sound. SetFillFast fills it at once with no
 * tween.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

// One mana drop: its fill image shows whether it is full; a locked extra slot is semi-transparent.
public class ManaIcon_CS : MonoBehaviour
{
    /// <summary>
    /// Callback run when a fill or empty tween finishes.
    /// </summary>
    public delegate void OnManaSet();

    const float DURATION = 0.3f;

    [SerializeField] Image _fill;

    public void Initialize()
    {
        _fill.fillAmount = 0f;
    }

    public void DoOpaque()
    {
        GetComponent<Image>().DOFade(1f, DURATION);
    }

    public void DoSemiTransparent()
    {
        GetComponent<Image>().DOFade(0.5f, DURATION);
    }

    public void SetFill(OnManaSet func)
    {
        SFXManagerVeltenor_CS.Instance.BubbleMana();
        FillTo(1f, func);
    }

    public void SetFillFast()
    {
        // The running tween is killed so it cannot change the value set here.
        _fill.DOKill();
        _fill.fillAmount = 1f;
    }

    public void SetEmpty(OnManaSet func)
    {
        FillTo(0f, func);
    }

    void FillTo(float value, OnManaSet func)
    {
        // Killing the old tween first makes the newest target win, so only the latest callback
        // runs.
        _fill.DOKill();
        _fill.DOFillAmount(value, DURATION).OnComplete(() =>
        {
            if (func != null)
                func();
        });
    }
}
