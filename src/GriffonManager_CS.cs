/*
 * Singleton that accumulates griffon charge, marks the griffon ready once charge passes the
 * maximum, and lets it be invoked. Charge comes from IncreaseLevel, scaled by the game's griffin
 * multiplier, and is ignored while the griffon flies; equipping the griffin power-up makes it
 * ready directly. Events tell the indicator and the invoke button about charge, readiness and
 * reset. Reset runs when a level completes and when the flight animation ends. Awake needs
 * Player_CS.Instance to exist.
 */
using System;
using UnityEngine;

public class GriffonManager_CS : MonoBehaviour
{
    public Action OnGriffonInvoke;
    public Action OnGriffonReady;
    public Action OnLevelIncrease;
    public Action OnReset;

    public GriffonButtonTimer_CS griffonButtonTimer;

    private static GriffonManager_CS _instance;

    private bool _isGriffonReady;

    [SerializeField]
    private Transform _indicator;

    [SerializeField]
    private float _maxLevel = 45;

    [SerializeField]
    GameObject _chargeParticle;

    private GriffonIndicatorGlow_CS _indicatorGlow;
    private float _level;
    private GriffonAnimationController_CS griffonAnimationController;


    public static GriffonManager_CS Instance
    {
        get { return _instance; }
    }

    public bool IsGriffonReady
    {
        get { return _isGriffonReady; }
    }

    public Vector3 IndicatorPosition
    {
        get { return _indicator.position; }
    }

    public float MaxLevel
    {
        get { return _maxLevel; }
    }


    void Awake()
    {
        // The last instance to run Awake becomes the singleton.
        _instance = this;
        _indicatorGlow = _indicator.GetComponentInChildren<GriffonIndicatorGlow_CS>();
        griffonAnimationController = GetComponentInChildren<GriffonAnimationController_CS>();
        Player_CS.Instance.PowerupManager.OnGriffinEquipped += SetReady;
    }

    void Start()
    {
        GameController_CS.Instance.OnLevelComplete += Reset;
        // Runs once per Start, multiplying the object's scale by 1.5.
        transform.localScale *= 1.5f;
    }

    public void IncreaseLevel(float value)
    {
        if (griffonAnimationController.IsMoving) return;

        // E.g. a value of 5 with a multiplier of 2 adds 10.
        _level += value * GameController_CS.Instance.GriffinMultiplier;

        // Raised before the threshold check, so listeners can briefly see a ratio above 1, e.g.
        // 50/45.
        if (OnLevelIncrease != null)
            OnLevelIncrease();

        // Strictly greater: a level exactly at the maximum (45 by default) is not ready yet.
        if (_level > _maxLevel)
        {
            SetReady();
        }
    }

    public void QuickGlow()
    {
        _indicatorGlow.QuickGlow();
    }

    public void SpawnParticle(Vector3 position)
    {
        // No charge particles are spawned once the griffon is ready.
        if (!IsGriffonReady)
        {
            Instantiate(_chargeParticle, position, Quaternion.identity);
        }
        
    }

    public float GetLevelPercentage()
    {
        // Level over maximum: 0 after Reset and 1 once ready.
        return _level / _maxLevel;
    }

    public void Reset()
    {
        _level = 0;
        _isGriffonReady = false;
        if (OnReset != null)
            OnReset();
    }

    public void GriffonInvoke()
    {
        // Ready stays true through the flight; Reset clears it when the animation completes.
        if (!IsGriffonReady) return;

        griffonAnimationController.StartAnimation();
        SFXManagerVeltenor_CS.Instance.GriffinInvoke();

        if(OnGriffonInvoke != null)
            OnGriffonInvoke();
    }

    public void SetReady()
    {
        if (!_isGriffonReady)
        {
            // Clamps charge to the maximum so the fill ratio reads exactly 1; runs once until
            // Reset clears the flag.
            _level = _maxLevel;
            _isGriffonReady = true;
            SFXManagerVeltenor_CS.Instance.GriffinReady();
            if (OnGriffonReady != null)
                OnGriffonReady();
        }
    }

    void OnDestroy()
    {
        GameController_CS.Instance.OnLevelComplete -= Reset;
        Player_CS.Instance.PowerupManager.OnGriffinEquipped -= SetReady;
    }
}
