/*
 * A start-menu button that starts the game when clicked, or explodes when the game controller
 * raises OnPlay. Exploding hides the button, plays a sound and plays an explosion effect. While
 * selected, the button plays particles, pulses a glow image and stretches a ray. When deselected,
 * it stops those and starts a self-restarting coroutine that idles the glow.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using DG.Tweening;

public class StartButton_CS : MonoBehaviour, ISelectHandler, IDeselectHandler {
    [SerializeField] PanelStartController_CS _panelStart;
    [SerializeField] ParticleSystem _particles;
    [SerializeField] ParticleSystem _explosionOnPlay;
    [SerializeField] Image _glow;
    [SerializeField] Transform ray;

    Vector3 _startScale;

    // the button called this method (OnClick)
    public void OnButtonClick() {

        _panelStart.StartGame();

        Explode();
    }

    void Explode() {
        SFXManagerVeltenor_CS.Instance.StartButton();

        gameObject.SetActive(false);

        _explosionOnPlay.Play();
    }

    void Awake() {
        // The ray's starting X scale is the base that OnSelect resets to and pulses down to 90%
        // of, e.g. 2 to 1.8.
        _startScale = ray.localScale;

        _explosionOnPlay.Stop();

        GameController_CS.Instance.OnPlay += Explode;

    }

    public void Show() {
        gameObject.SetActive(true);

        _explosionOnPlay.Stop();
    }

    public void Hide() {
        gameObject.SetActive(false);
    }

    public void OnSelect(BaseEventData eventData) {
        SFXManagerVeltenor_CS.Instance.ButtonSelection();

        _particles.Play();


        // Killing running tweens first keeps the deselected fade loop from fighting the new one.
        _glow.DOKill();
        // The zero-length fade sets full opacity at once, then a 0.3 s yoyo swings between 1 and
        // 0.5 forever.
        _glow.DOFade(1, 0).OnComplete(() => {
            _glow.DOFade(0.5F, 0.3f).SetLoops(-1, LoopType.Yoyo);
        });


        // Killing these transform tweens also stalls any running ScalePeriodicallyRoutine, because
        // its completion callback never fires.
        _glow.transform.DOKill();
        _glow.transform.localScale = Vector3.one;
        _glow.transform.DOScale(1.2f, 0.3f).SetLoops(-1, LoopType.Yoyo);

        //ray
        ray.gameObject.SetActive(true);
        ray.DOKill();
        ray.DOScaleX(_startScale.x, 0).OnComplete(() => {
            ray.DOScaleX(_startScale.x * 0.9f, 0.3f).SetLoops(-1, LoopType.Yoyo);
        });
    }

    public void OnDeselect(BaseEventData eventData) {
        _particles.Stop();
        _particles.Clear();

        ScalePeriodically();

        ray.gameObject.SetActive(false);
        ray.DOKill();
    }

    void ScalePeriodically() {
        // Stopping by name before starting keeps one copy running.
        StopCoroutine("ScalePeriodicallyRoutine");
        StartCoroutine("ScalePeriodicallyRoutine");

        _glow.DOKill();
        _glow.DOFade(0.3F, 0).OnComplete(() => {
            _glow.DOFade(0, 0.5f).SetLoops(-1, LoopType.Yoyo);
        });
    }

    IEnumerator ScalePeriodicallyRoutine() {
        bool end = false;

        _glow.transform.DOKill();
        _glow.transform.localScale = Vector3.one;
        // Scaling from 1 to 1 acts as a 3-second wait, then four 0.2 s yoyo loops make two pulses
        // before end is set.
        _glow.transform.DOScale(1, 3).OnComplete(() => {
            _glow.transform.DOScale(1.2f, 0.2f).SetLoops(4, LoopType.Yoyo).OnComplete(() => {
                end = true;
            });
        });

        yield return new WaitWhile(() => !end);

        StopCoroutine("ScalePeriodicallyRoutine");
        StartCoroutine("ScalePeriodicallyRoutine");
    }

    void OnDestroy() {
        GameController_CS.Instance.OnPlay -= Explode;
    }

}
