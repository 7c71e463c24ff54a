/*
 * Banner that fades in when shown, scrolls its two images upward in step, and hides itself after 3
 * s. The component stays disabled while hidden, so Update, and with it the scroll and the timer,
 * runs only between Show and Stop.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class BossAlert_CS : MonoBehaviour {

    private CanvasGroup canvasGroup;
    [SerializeField] private RawImage _leftImage = null;
    [SerializeField] private RawImage _rightImage = null;

    void Awake() {
        canvasGroup = GetComponent<CanvasGroup>();
        canvasGroup.alpha = 0f;
        this.enabled = false;
    }

    public void Show() {
        // Resetting the timer lets a second Show during display run a full 3 s again.
        _delta = 0f;
        this.enabled = true;
        canvasGroup.DOKill();
        canvasGroup.DOFade(1f, 1f);
    }

    public void Stop() {
        this.enabled = false;
        canvasGroup.DOKill();
        canvasGroup.DOFade(0f, 0.5f);
    }

    float _delta;

    void Update() {
        _delta += Time.deltaTime;

        Rect uvs = _leftImage.uvRect;
        // Scrolls the texture by one eighth of its height per second; the right image copies the
        // left one's rect so both stay aligned.
        uvs.y += Time.deltaTime / 8f;
        _leftImage.uvRect = uvs;

        _rightImage.uvRect = uvs;

        if (_delta > 3f) {
            Stop();
        }
    }
}
