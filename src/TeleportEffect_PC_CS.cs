/*
 * Plays a teleport effect each time the player's OnTeleport event fires. A particle point with a
 * trail flies from the start to the end position, then keeps following the player. Meanwhile a
 * light effect plays, a stretching shadow is left at the start, and a short chromatic aberration
 * pulse runs. The shadow sprite tracks the current hero through the hero manager's event.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.Rendering;
using UnityEngine.Rendering.PostProcessing;

public class TeleportEffect_PC_CS : MonoBehaviour
{

    private const float ANIMA_DURATION = .1f;

    [SerializeField]
    private ParticleSystem _spawnPoint;
    [SerializeField]
    private LightBender _lightBlender;
    [SerializeField]
    private SpriteRenderer _shadow;

    private ParticleSystem _particles;
    private TrailRenderer _trail;
    private Player_CS _player;
    private GameObject _heroShadow;
    private bool _followPlayer;


    private void Awake()
    {
        _followPlayer = false;
        _particles = GetComponent<ParticleSystem>();
        _trail = _spawnPoint.GetComponent<TrailRenderer>();
        _player = Player_CS.Instance;
        _player.OnTeleport += OnTeleport;
        // Detaching from the parent keeps the effect in world space, so it does not move with
        // whatever object it was placed under.
        transform.parent = null;
        _particles.Stop();
        _spawnPoint.Stop();
        _shadow.gameObject.SetActive(false);
        GameController_CS.Instance.heroManager.OnSetHero += ChangeShadow;
        ChangeShadow(GameController_CS.Instance.heroManager.CurrentHero);
    }

    private void ChangeShadow(Hero_CS h)
    {
        _shadow.sprite = h.teleportShadow;
    }

    public void Activate(Vector3 start, Vector3 end)
    {
        // Repeated teleports restart the 0.3 s shutdown timer instead of letting an earlier one
        // stop the new burst.
        CancelInvoke("Deactivate");
        Invoke("Deactivate", 0.3f);
        _followPlayer = false;
        _particles.Stop();
        _spawnPoint.Stop();
        _particles.Play();
        _spawnPoint.Play();
        _trail.DOKill();
        _trail.time = .5f;
        // Trail length drops from 0.5 s to 0 over 0.3 s, matching the Deactivate delay.
        _trail.DOTime(0, 0.3f);

        _spawnPoint.transform.position = start;

        _spawnPoint.transform.DOKill();
        // After the 0.1 s flight, Update pins the point to the player. Deactivate leaves
        // _followPlayer set, so following lasts until the next Activate.
        _spawnPoint.transform.DOMove(end, ANIMA_DURATION).OnComplete(
            () =>
            {
                _followPlayer = true;
            });
        _lightBlender.Play();
        SpawnShadow(start);
        Camera.main.GetComponent<PostProcessVolume>().profile.TryGetSettings(out ChromaticAberration chromatic);
        if(chromatic != null)
        {
            chromatic.active = true;
            chromatic.intensity.overrideState = true;
            chromatic.intensity.value = 0;
            chromatic.enabled.overrideState = true;
            chromatic.enabled.value = true;
            chromatic.intensity.overrideState = true;
            // Intensity rises from 0 to 0.5 in 0.15 s, then yoyos back to 0, for 0.3 s in all.
            // SetUpdate(true) keeps the pulse running while time is paused or scaled.
            DOTween.To(() => { return chromatic.intensity.value; }, v => chromatic.intensity.value = v, .5f, .15f).SetLoops(2, LoopType.Yoyo).SetUpdate(true);
        }
        SFXManagerVeltenor_CS.Instance.Teleport();
    }

    private void Deactivate()
    {
        _particles.Stop();
        _spawnPoint.Stop();
        _spawnPoint.transform.DOKill();
    }

    private void Update()
    {
        if(_followPlayer)
            _spawnPoint.transform.position = Player_CS.Instance.transform.position;
    }

    void OnTeleport(Vector3 start, Vector3 end)
    {
        Activate(start, end);
    }

    /// <summary>
    /// Copies the hidden shadow template. It fades in over 0.3 s and widens 2.4× in 0.15 s. Its
    /// width then shrinks to 0 from 0.2 to 0.4 s, and its height stretches 2.8× from 0.25 to 0.45
    /// s. The copy is destroyed after 2 s.
    /// </summary>
    void SpawnShadow(Vector3 position)
    {
        SpriteRenderer s = Instantiate(_shadow);
        s.color = new Color(1, 1, 1, 0);
        s.transform.position = position;
        s.gameObject.SetActive(true);
        s.DOColor(Color.white, 0.3f).SetEase(Ease.InQuad);
        s.transform.DOScaleX(s.transform.localScale.x * 2.4f, 0.15f);
        s.transform.DOScaleX(0, 0.2f).SetDelay(0.2f);
        s.transform.DOScaleY(s.transform.localScale.y * 2.8f, 0.2f).SetDelay(.25f);
        Destroy(s.gameObject, 2);
    }

    private void OnDestroy()
    {
        _player.OnTeleport -= OnTeleport;
        GameController_CS.Instance.heroManager.OnSetHero -= ChangeShadow;
    }


}
