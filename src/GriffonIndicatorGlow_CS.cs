/*
 * Animates an Image as a glow: a steady pulsing glow while the griffon is ready, a fade-out when
 * stopped, and a brief flash when charge arrives.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class GriffonIndicatorGlow_CS : MonoBehaviour
{
    private bool _isGlowing;
    private Image _glow;

    void Awake()
    {
        _glow = GetComponent<Image>();
    }

    public void StartGlow()
    {
        if (!_isGlowing)
        {
            _isGlowing = true;
            _glow.DOKill();
            _glow.transform.DOKill();

            _glow.color = new Color(1, 1, 1, .2f);
            _glow.transform.localScale = Vector3.one;

            // Four yoyo loops of 0.15 s give two swells to 1.3 times size over 0.6 s, ending back
            // at normal scale. The alpha pulse between 0.2 and 1 repeats without end until
            // StopGlow kills it.
            _glow.transform.DOScale(Vector3.one * 1.3f, .15f).SetLoops(4, LoopType.Yoyo);
            _glow.DOFade(1f, .8f).SetLoops(-1, LoopType.Yoyo);
        }
    }

    public void StopGlow()
    {
        _isGlowing = false;
        _glow.DOKill();
        _glow.transform.DOKill();

        _glow.DOFade(0, .5f);
        _glow.transform.DOScale(Vector3.one, .2f);
    }

    public void QuickGlow()
    {
        // Skipped while the steady glow runs, so it does not override it; otherwise alpha goes
        // from 0 to 1 and back over 0.2 s.
        if (!_isGlowing)
        {
            _glow.color = new Color(1, 1, 1, 0);
            _glow.transform.localScale = Vector3.one;
            _glow.DOFade(1f, .1f).SetLoops(2, LoopType.Yoyo);
        }
    }
}
