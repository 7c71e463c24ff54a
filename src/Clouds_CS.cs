using DG.Tweening;
using UnityEngine;

/// <summary>
/// Clouds that cover the screen while the endless mode changes world, then clear.
/// </summary>
public class Clouds_CS : MonoBehaviour
{
    [SerializeField] private float _coverTime = 1.5f;
    [SerializeField] private float _clearDelay = 1f;
    private CanvasGroup _canvasGroup;

    void Awake()
    {
        _canvasGroup = GetComponent<CanvasGroup>();
        _canvasGroup.alpha = 0f;
    }

    /// <summary>
    /// Returns the seconds until the screen is covered.
    /// </summary>
    public float ItSCloudy()
    {
        _canvasGroup.DOKill();
        _canvasGroup.DOFade(1f, _coverTime).OnComplete(() => _canvasGroup.DOFade(0f, _coverTime).SetDelay(_clearDelay));
        return _coverTime;
    }
}
