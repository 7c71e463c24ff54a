/*
 * Rank badge that celebrates a boss defeat. The defeat event arms it, and the next time the
 * rewards bar finishes filling, the badge moves to the centre of the parent canvas, grows, plays
 * particles and shows the next rank. It then returns to its place and raises OnCoccardaShowed.
 * Sorting is overridden while it is in front and released once it has shrunk back.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class Coccarda_CS : MonoBehaviour
{
    const float DURATION = 0.5f;

    public System.Action OnCoccardaShowed;

    [SerializeField] BossRushRewardsBar_CS _reward;
    [SerializeField] Text _rank;

    ParticleSystem _particles;
    Transform _parent;
    Transform _parentCanvas;
    Vector3 _startPosition;
    Vector3 _startSize;
    Renderer _particleRenderer;
    Canvas _canvas;
    bool _needShow;

    void Awake()
    {
        GameController_CS.Instance.OnBossRushDefeated += SetNeedShow;
        _reward.OnFillComplete += Zoom;
        _particles = GetComponentInChildren<ParticleSystem>();
        _parent = transform.parent;
        _parentCanvas = GetComponentInParent<Canvas>().transform;
        _canvas = GetComponent<Canvas>();
        _particleRenderer = _particles.GetComponent<Renderer>();
    }

    void SetNeedShow()
    {
        _needShow = true;
    }

    public void Zoom()
    {
        _startPosition = transform.position;
        _startSize = transform.localScale;

        // Only runs once after each defeat event; the start position and size are still recorded
        // on every call.
        if (_needShow)
        {  // Set canvas in front            
            _needShow = false;

            _canvas.overrideSorting = true;            
            _canvas.sortingLayerName = "UI";
            _canvas.sortingOrder = 12;
            _particleRenderer.sortingLayerName = "UI";
            _particleRenderer.sortingOrder = 10;

            // Passing false keeps its local position and scale unchanged under the new parent.
            transform.SetParent(_parentCanvas, false);
            // Both tweens and the sound wait 2 seconds, so the movement and the key-fly sound
            // start together.
            transform.DOMove(Vector3.zero, DURATION).SetDelay(2);
            transform.DOScale(_startSize * 4, DURATION).SetDelay(2).OnComplete(UnZoom);
            Invoke("PlaySound", 2f);
        }
    }

    void PlaySound()
    {
        SFXManagerVeltenor_CS.Instance.KeyFly();
    }

    void UnZoom()
    {
        _particles.Play();
        SFXManagerVeltenor_CS.Instance.Yeeee();
        // Shows BossRushRank + 2, one above the value the panel's SetPanel displays.
        SetRank(GameController_CS.Instance.BossRushRank + 2);
        // Eight yoyo loops of 0.2 s pulse the badge 40% larger and back four times before it
        // returns.
        transform.DOScale(transform.localScale * 1.4f, 0.2f).SetLoops(8, LoopType.Yoyo).OnComplete(() =>
        {
            transform.SetParent(_parent, false);
            transform.DOMove(_startPosition, DURATION);
            transform.DOScale(_startSize, DURATION).OnComplete(() => _canvas.overrideSorting = false);
            if (OnCoccardaShowed != null) OnCoccardaShowed();            
        });
    }

    public void SetRank(int r)
    {
        _rank.text = r.ToString();
    }

    void OnDestroy()
    {
        GameController_CS.Instance.OnBossRushDefeated -= SetNeedShow;
        _reward.OnFillComplete -= Zoom;
    }
}
