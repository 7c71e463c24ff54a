using DG.Tweening;
using UnityEngine;

/// <summary>
/// The light flash of a teleport: shows at once and fades out.
/// </summary>
public class LightBender : MonoBehaviour
{
    [SerializeField] private float _duration = .3f;
    private SpriteRenderer _renderer;

    void Awake()
    {
        _renderer = GetComponent<SpriteRenderer>();
        _renderer.color = Color.clear;
    }

    public void Play()
    {
        _renderer.DOKill();
        _renderer.color = Color.white;
        _renderer.DOFade(0f, _duration);
    }
}
