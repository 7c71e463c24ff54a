/*
 * Flies a charge particle to the griffon indicator in 0.8 s, then flashes the indicator and
 * destroys itself.
 */
using UnityEngine;
using DG.Tweening;

public class GriffonParticle : MonoBehaviour
{
    [SerializeField]
    private Transform _effectsContainer;

    private float _duration = .8f;

    void Start()
    {
        transform.DOMove(GriffonManager_CS.Instance.IndicatorPosition, _duration).SetEase(Ease.InSine).OnComplete(OnAnimationComplete);

        // The effects sway 1 unit to a random side and back over the same total time.
        _effectsContainer.transform.DOLocalMoveX(Random.value > .5f ? -1 : 1, _duration / 2).SetLoops(2, LoopType.Yoyo);
    }

    void OnAnimationComplete()
    {
        GriffonManager_CS.Instance.QuickGlow();
        Destroy(gameObject);
    }
}
