/*
 * Sets up the main camera and drives a bloom flash on player death. Start enables HDR settings,
 * shrinks the orthographic size outside the map, and subscribes OnDeath to whichever level
 * controller exists and OnPlay to the game controller. It also records the bloom's starting
 * intensity and threshold from the PostProcessVolume profile. OnDeath tweens the bloom up and back
 * on unscaled time, OnPlay restores the starting values, and OnDestroy removes the handlers.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.Rendering;
using UnityEngine.Rendering.PostProcessing;

public class Camera_CS : MonoBehaviour
{
    float _bloomStartIntensity;
    float _bloomStartThreshold;

    Camera _camera;
    Bloom _bloom;

    void Awake()
    {
        _camera = GetComponent<Camera>();
        _camera.allowHDR = true;
    }

    void Start()
    {
        if (!GameController_CS.Instance.IsMap)
        {
            _camera.orthographicSize = 4.4f;
        }

        // Only one death source is used, and the normal level controller wins if both exist.
        if (InGameLevelController_CS.Instance != null)
        {
            InGameLevelController_CS.Instance.OnPlayerDeath += OnDeath;
        }
        else if (BossRushGameController_CS.Instance != null)
        {
            BossRushGameController_CS.Instance.OnPlayerDeath += OnDeath;
        }

        GameController_CS.Instance.OnPlay += OnPlay;

        gameObject.GetComponent<PostProcessVolume>().profile.TryGetSettings(out _bloom);
        // Without a Bloom override in the profile, OnDeath and OnPlay do nothing.
        if (_bloom != null)
        {
            _bloom.active = true;
            _bloom.threshold.overrideState = true;
            _bloom.intensity.overrideState = true;
            _bloom.enabled.overrideState = true;
            _bloom.enabled.value = true;

            // The parameters convert implicitly to their float values, and these values are the
            // baseline that OnPlay restores.
            _bloomStartIntensity = _bloom.intensity;
            _bloomStartThreshold = _bloom.threshold;
        }
    }
    void OnDeath()
    {
        if (_bloom != null)
        {
            // Resetting to the baseline first makes a repeated death flash start from the same
            // values.
            _bloom.threshold.value = _bloomStartThreshold;
            _bloom.intensity.value = _bloomStartIntensity;
            // Threshold rises to 0.9 over 0.5 s and returns; intensity rises to 25 over 0.4 s and
            // returns. Both run on unscaled time, so a paused time scale does not freeze them.
            DOTween.To(() => _bloom.threshold.value, v => _bloom.threshold.value = v, .9f, .5f).SetLoops(2, LoopType.Yoyo).SetUpdate(true);
            DOTween.To(() => _bloom.intensity.value, v => _bloom.intensity.value = v, 25, .4f).SetLoops(2, LoopType.Yoyo).SetUpdate(true);
        }
    }

    void OnPlay()
    {
        if (_bloom == null)
            return;

        _bloom.threshold.value = _bloomStartThreshold;
        _bloom.intensity.value = _bloomStartIntensity;
    }

    void OnDestroy()
    {
        // This mirrors Start's choice, so the handler is removed from the same controller it was
        // added to.
        if (InGameLevelController_CS.Instance != null)
        {
            InGameLevelController_CS.Instance.OnPlayerDeath -= OnDeath;
        }
        else if (BossRushGameController_CS.Instance != null)
        {
            BossRushGameController_CS.Instance.OnPlayerDeath -= OnDeath;
        }
        GameController_CS.Instance.OnPlay -= OnPlay;
    }
}
