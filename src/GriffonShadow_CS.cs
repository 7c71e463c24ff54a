/*
 * Pulses the griffon's shadow sprite during a flight: it is shown, its alpha flashes and its scale
 * swells without end until StopGlow hides it and kills both tweens.
 */
using UnityEngine;
using DG.Tweening;

public class GriffonShadow_CS : MonoBehaviour
{
    private bool _isGlowing;
    private SpriteRenderer _shadow;

    void Awake()
    {
        _shadow = GetComponent<SpriteRenderer>();
    }

    public void StartGlow()
    {
        if (!_isGlowing)
        {
            _isGlowing = true;
            _shadow.enabled = true;
            // Starts at 0.9 scale; the loop then scales this same transform to 1.1 and back every
            // 0.5 s.
            _shadow.transform.localScale = Vector3.one * .9f;
            _shadow.color = Color.white;

            _shadow.DOFade(0f, .5f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.Flash);
            transform.DOScale(Vector3.one * 1.1f, .5f).SetLoops(-1, LoopType.Yoyo);
        }
    }

    public void StopGlow()
    {
        _shadow.enabled = false;
        _isGlowing = false;
        _shadow.DOKill();
        transform.DOKill();
    }
}
