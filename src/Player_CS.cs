/*
 * Drives the player in the shooter as a scene singleton: it spawns the hero and companion visuals,
 * moves the player from Rewired input, fires bullet volleys on a timer and reacts to trigger
 * contacts. Awake records the start position and scale and subscribes to hero and companion
 * changes. Start derives the movement limits from the camera and builds the visuals. Each playing
 * frame, Update runs Shoot, then PcMoveControl, then times a picked-up magnet. OnTriggerEnter2D
 * routes contacts to Death, coin scoring or powerups. Death hides the object and hands off to the
 * level controller, and Reset or RestorePlayerOnPosition brings the player back, while the public
 * Actions tell listeners about powerups and teleports.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Rewired;
using DG.Tweening;

public class Player_CS : MonoBehaviour
{
    /// <summary>
    /// Set by the first Awake; a later instance destroys its own GameObject instead.
    /// </summary>
    private static Player_CS _instance;
    public static Player_CS Instance { get { return _instance; } }

    private const float NO_INPUT_HEIGHT = 70f;

    /// <summary>
    /// Frame time gathered by Shoot; a volley fires when it reaches shootInterval, so at most about
    /// nine volleys a second at 0.11 s.
    /// </summary>
    private float shootIntervalCounter;
    private float shootInterval = 0.11f;
    private float noInputHeight;
    /// <summary>
    /// Vertical offset above the player where its own bullets spawn.
    /// </summary>
    private float bulletHight = .5f;

    public Action OnShieldActivation;
    public Action OnShieldDeactivation;
    /// <summary>
    /// The float is a countdown length; ActivateMagnetShield passes 0 when the magnet is equipped
    /// through PowerupManager.
    /// </summary>
    public Action<float> OnMagnetActivation;
    public Action OnMagnetDeactivation;
    public Action<float> OnDoubleBulletsActivation;
    public Action OnDoubleBulletsDeactivation;
    /// <summary>
    /// Receives the position before and after the jump, in that order.
    /// </summary>
    public Action<Vector3, Vector3> OnTeleport;

    public Camera gameCamera;
    public GameObject playerExplosion;
    [SerializeField] Transform _companion_1_SpawnPoint;
    [SerializeField] Transform _companion_2_SpawnPoint;
    /// <summary>
    /// Live companion instances, parented to the spawn points; they are separate from the
    /// Companion_CS data that LeftCompanion and RightCompanion read.
    /// </summary>
    Transform _leftCompanion;
    Transform _rightCompanion;


    public InGameMessageManager_CS inGameMessageMenager;
    public GriffonInvokeButton_CS griffonButton;

    Button _pauseButton;



    /// <summary>
    /// Companion bullet prefabs, picked by half the companion upgrade level; BulletWaves is picked
    /// by bulletType.
    /// </summary>
    PlayerBullet_CS[] Bullets { get { return G_CS.ResoucesData.bullets; } }
    GameObject[] BulletWaves { get { return G_CS.ResoucesData.bulletWaves; } }
    GameController_CS GameController { get { return GameController_CS.Instance; } }

    bool _shooting = true;
    protected bool _isPlayerAlive = true;
    public bool IsPlayerAlive { get { return _isPlayerAlive; } }
    public bool IsMagnetActive { get { return _inGameMagnet; } }
    public bool IsShieldActive { get { return shield.IsActive; } }

    [SerializeField] protected Image _deathEffect;

    public GameObject magnetEffect;
    public Shield_CS shield;

    public SpriteRenderer magnetFieldEffect;
    public SpriteRenderer maghetFieldEffect_2;

    /// <summary>
    /// Step per frame for keyboard or joystick at full axis, not scaled by frame time; holding
    /// SpeedUp makes it 0.25 × 1.7 = 0.425 units.
    /// </summary>
    private float velocity = .25f;

    /// <summary>
    /// Index into BulletWaves; pickups raise it without bound and Shoot clamps it to the last wave.
    /// </summary>
    int bulletType;
    bool doubleBulletsActive;
    float doubleBulletsDuration = 5f;


    private float teletransportDistance = 3.2f;
    /// <summary>
    /// Seconds since the last teleport. It starts at MaxValue so the first teleport is allowed at
    /// once, and each teleport needs more than _teleportCooldown seconds since the one before.
    /// </summary>
    private float _lastTeleport = float.MaxValue;
    private float _teleportCooldown = 0.7f;

    /// <summary>
    /// While true, the first playing frame loads bulletType from GameController.Bullet; Reset(true)
    /// sets it again.
    /// </summary>
    protected bool firstStart = true;

    private float prevPosX;

    //POSICION Y ESCALA INICIAL DE LA FAIRY
    protected Vector3 _startFairyPosition;
    protected Vector3 _startHeroScale;
    public GameObject panelStart;

    /// <summary>
    /// Magnet from an in-game pickup; it expires after magnetDuration seconds unless the magnet is
    /// also equipped.
    /// </summary>
    private bool _inGameMagnet = false;
    float magnetTimer = 0;
    float magnetDuration = 10;

    private float difficulty = 0;

    GameObject _currentHeroPrefab;
    Companion_CS LeftCompanion { get { return GameController.companionsManager.LeftCompanion; } }
    Companion_CS RightCompanion { get { return GameController.companionsManager.RightCompanion; } }

    int fairy_level;
    int actualLevel;

    public PowerupManager_CS PowerupManager { get { return _powerupManager; } }
    protected PowerupManager_CS _powerupManager;

    protected Transform _heroSpriteTransform;

    protected Camera _camera;

    Player _player;
    /// <summary>
    /// Half-extents for clamping positions, as ± values around the origin.
    /// </summary>
    float _horizontalLimit;
    float _verticalLimit;

    public GameObject endFog;
    protected bool levelEnd = false;
    /// <summary>
    /// Set when a mouse press starts on the griffon button, so that holding the press does not drag
    /// the player until it is released.
    /// </summary>
    bool _invokeButtonClicked;

    bool _overUI;
    RectTransform griffonButtonRectTransform;

    void Awake()
    {
        if (_instance == null)
        {
            _instance = this;
        }
        else
        {
            Destroy(gameObject);
        }

        // Kept so mouse presses over the pause button can be ignored in PcMoveControl.
        _pauseButton = FindObjectOfType<PauseButton_CS>().GetComponent<Button>();

        // Runs before the start position is recorded, so every later restore keeps this 0.2
        // offset.
        if (GUI_Manager_CS.Instance.Is_18_19)
            transform.localPosition -= Vector3.up * 0.2f;

        _camera = Camera.main;

        _powerupManager = GetComponent<PowerupManager_CS>();
        // Must come before SetPowerUpOnStart in Start.
        _powerupManager.Initialize();

        // The position and scale that Reset, RestorePlayerOnPosition and the scale tweens return
        // to.
        _startFairyPosition = transform.position;
        _startHeroScale = transform.localScale;
        GameController_CS.Instance.heroManager.OnSetHero += OnSetHero;
        GameController_CS.Instance.companionsManager.OnSetCompanion += OnSetCompanion;
    }

    bool isOnInvokeGriffinButton;

    // Use this for initialization
    protected virtual void Start()
    {
        // For example, a top-right corner at (2.8, 5) gives limits of 2.66 and 4.75.
        Vector3 rightTopLimit = _camera.ViewportToWorldPoint(new Vector3(1, 1, 0));
        _horizontalLimit = rightTopLimit.x * 0.95f;
        _verticalLimit = rightTopLimit.y * 0.95f;

        _player = ReInput.players.GetPlayer(0);

        _powerupManager.SetPowerUpOnStart(this);
        GameController_CS.Instance.SetCoinsAfterBuy();

        GoogleAnalytics.Instance.LogScreen("MatchStart");

        // Endless yoyo pulses on both magnet field sprites, with slightly different sizes and
        // periods.
        magnetFieldEffect.transform.DOScale(.085f, .5f).SetLoops(-1, LoopType.Yoyo);
        maghetFieldEffect_2.transform.DOScale(.088f, .6f).SetLoops(-1, LoopType.Yoyo);
        // Must run before the first Update, which uses _heroSpriteTransform in both branches.
        SetHero();
        SetCompanions();

        griffonButtonRectTransform = griffonButton.GetComponent<RectTransform>();
    }

    /// <summary>
    /// Destroys any previous companion instances, then creates one under each spawn point whose
    /// slot in the companions manager is filled.
    /// </summary>
    public void SetCompanions()
    {
        if (_leftCompanion != null)
        {
            Destroy(_leftCompanion.gameObject);
        }

        if (_rightCompanion != null)
        {
            Destroy(_rightCompanion.gameObject);
        }

        if (GameController.companionsManager.LeftCompanion != null)
        {
            _leftCompanion = Instantiate(GameController.companionsManager.LeftCompanion.Prefab, _companion_1_SpawnPoint).transform;
        }
        if (GameController.companionsManager.RightCompanion != null)
        {
            _rightCompanion = Instantiate(GameController.companionsManager.RightCompanion.Prefab, _companion_2_SpawnPoint).transform;
        }

    }

    /// <summary>
    /// Replaces the hero visual child at the player's origin and caches its first SpriteRenderer
    /// transform, which is tilted during movement.
    /// </summary>
    public int SetHero()
    {
        if (_currentHeroPrefab != null)
        {
            Destroy(_currentHeroPrefab.gameObject);
        }

        _currentHeroPrefab = Instantiate(GameController_CS.Instance.heroManager.CurrentHero.playerPrefab, transform);
        _currentHeroPrefab.transform.localPosition = Vector3.zero;

        _heroSpriteTransform = _currentHeroPrefab.GetComponentInChildren<SpriteRenderer>().transform;
        return fairy_level;
    }

    /// <summary>
    /// Turns on the effects of powerups equipped through PowerupManager: the magnet visual and the
    /// shield.
    /// </summary>
    public void SetPlay()
    {
        if (Player_CS.Instance.PowerupManager.IsMagnetEquipped)
        {
            magnetEffect.SetActive(true);
        }
        if (Player_CS.Instance.PowerupManager.IsShieldEquipped)
        {
            shield.ActivateShield();
        }
    }

    public void StartShooting(bool shoot)
    {
        _shooting = shoot;
    }

    // Update is called once per frame
    void Update()
    {
        if (GameController_CS.Instance.IsPaused)
            return;

        if (GameController_CS.Instance.IsPlaying() && !levelEnd)
        {
        
            Shoot();
            PcMoveControl();

            // Only a pickup magnet is timed; an equipped magnet never expires here.
            if (!Player_CS.Instance.PowerupManager.IsMagnetEquipped && _inGameMagnet)
            {
                magnetTimer += Time.deltaTime;

                if (magnetTimer >= magnetDuration)
                {
                    _inGameMagnet = false;
                    magnetTimer = 0;
                    ActivateMagnetShield(false);
                }
            }

            if (firstStart)
            {
                firstStart = false;
                bulletType = GameController.Bullet;
            }
        }
		else
		{
            _heroSpriteTransform.transform.rotation = Quaternion.RotateTowards(_heroSpriteTransform.transform.rotation, Quaternion.identity, Time.deltaTime * 100);
        }
    }

    /// <summary>
    /// Picks the input scheme from the controller used last: keyboard or joystick move by axis, and
    /// mouse follows the pointer.
    /// </summary>
    void PcMoveControl()
    {
        ControllerType currentController = ReInput.controllers.GetLastActiveControllerType();
        if (currentController == ControllerType.Keyboard || currentController == ControllerType.Joystick)
        {
            float horizontalAxis = _player.GetAxisRaw("HorizontalAxis");
            float verticalAxis = _player.GetAxisRaw("VerticalAxis");

            bool speedUp;
            if (_player.GetButton("SpeedUp"))
                speedUp = true;
            else
                speedUp = false;


            // Example: full right axis with SpeedUp gives a target 0.425 units to the right. The
            // Lerp below closes about half of that gap per frame at 60 fps, since deltaTime × 30
            // is 0.5.
            Vector3 newEndPosition = transform.position + new Vector3(horizontalAxis, verticalAxis, 0) * velocity * (speedUp ? 1.7f : 1f);
            newEndPosition = new Vector3(Mathf.Clamp(newEndPosition.x, -_horizontalLimit, _horizontalLimit), Mathf.Clamp(newEndPosition.y, -_verticalLimit, _verticalLimit), 0);

            // Teleport inputs are checked in order: d-pad direction, left, right, then in-place.
            // Only the first that matches and is off cooldown acts.
            Vector3 dpadVector = new Vector3(_player.GetAxis("TeletransportH"), _player.GetAxis("TeletransportV"), 0);
            if (dpadVector.magnitude > 0.5f && _lastTeleport > _teleportCooldown)
            {
                newEndPosition += dpadVector.normalized * teletransportDistance;
                Teleport(newEndPosition);
            }
            else if (_player.GetButtonDown("TeletransportLeft") && _lastTeleport > _teleportCooldown)
            {
                newEndPosition.x -= teletransportDistance;
                Teleport(newEndPosition);
            }
            else if (_player.GetButtonDown("TeletransportRight") && _lastTeleport > _teleportCooldown)
            {
                newEndPosition.x += teletransportDistance;
                Teleport(newEndPosition);
            }
            else if (_player.GetButtonDown("TeletransportInPos") && _lastTeleport > _teleportCooldown)
            {
                // Jumps 3.2 units along the movement axis; with no axis input the normalized
                // vector is zero, so the player lands on the target.
                Vector3 teleportPos = newEndPosition + new Vector3(horizontalAxis, verticalAxis, 0).normalized * teletransportDistance;
                Teleport(teleportPos);
            }
            else
            {
                //DEFAULT MOVEMENT
                transform.position = Vector3.Lerp(transform.position, newEndPosition, Time.deltaTime * 30f);
                // Tilt angle is (current x − target x) × 100 degrees, so moving right turns the
                // sprite clockwise, at most 100 degrees per second.
                _heroSpriteTransform.transform.rotation = Quaternion.RotateTowards(_heroSpriteTransform.transform.rotation, Quaternion.Euler(0, 0, (transform.position.x - newEndPosition.x) * 100), 100 * Time.deltaTime);
            }
        }
        else if (currentController == ControllerType.Mouse)
        {
            // Presses over an interactable pause button skip all mouse movement, the Griffin check
            // and the cooldown clock for this frame.
            if (_pauseButton.interactable && RectTransformUtility.RectangleContainsScreenPoint((RectTransform)_pauseButton.transform, Input.mousePosition, _camera))
                return;
            //mouse can only touch and hold and drag, raw position is not needed
            Vector3 position = _camera.ScreenToWorldPoint(Input.mousePosition);
            position = new Vector3(Mathf.Clamp(position.x, -_horizontalLimit, _horizontalLimit),Mathf.Clamp(position.y, -_verticalLimit, _verticalLimit),0);

            // Tracks whether the pointer is over the griffon button only while that button is
            // visible.
            if (griffonButton.IsVisible)
            {
                if(RectTransformUtility.RectangleContainsScreenPoint(griffonButtonRectTransform, Input.mousePosition, _camera))
                {
                    isOnInvokeGriffinButton = true;
                }
                else
                {
                    isOnInvokeGriffinButton = false;
                }
            }
            else
            {
                isOnInvokeGriffinButton = false;
            }

            // Mouse teleports are limited by a distance over 2 units and a target below 70% of the
            // top limit, not by the cooldown.
            if (_player.GetButtonDown("TeletransportInPos") && isOnInvokeGriffinButton)
            {
                _invokeButtonClicked = true;
            }
            else if (_player.GetButtonDown("TeletransportInPos") && Vector3.Distance(position, transform.position) > 2f && position.y < _verticalLimit * 0.7f)
            {
                Teleport(position);
            }
            else if (_player.GetButton("TeletransportInPos") && !_invokeButtonClicked)
            {

                transform.position = Vector3.Lerp(transform.position, position, Time.deltaTime * 30f);
                _heroSpriteTransform.transform.rotation = Quaternion.RotateTowards(_heroSpriteTransform.transform.rotation, Quaternion.Euler(0, 0, (transform.position.x - position.x) * 100), 100 * Time.deltaTime);
            }
            else if (_player.GetButtonUp("TeletransportInPos") && _invokeButtonClicked)
            {
                _invokeButtonClicked = false;
            }
            else
            {
                _heroSpriteTransform.transform.rotation = Quaternion.RotateTowards(_heroSpriteTransform.transform.rotation, Quaternion.identity, Time.deltaTime * 100);
            }
        }

        // The Griffin input works with every controller type.
        if (_player.GetButtonDown("Griffin"))
        {
        griffonButton.InvokeGriffon();
        }


        // The cooldown clock advances only while PcMoveControl runs, so it stops while paused or
        // not playing.
        _lastTeleport += Time.deltaTime;
    }

    /// <summary>
    /// OnTeleport is raised before the move, so listeners still see the old position on the
    /// transform.
    /// </summary>
    void Teleport(Vector3 newPosition)
    {
        _lastTeleport = 0;
        if (OnTeleport != null)
        {
            OnTeleport.Invoke(transform.position, newPosition);
        }
        transform.position = newPosition;
        transform.rotation = Quaternion.identity;
    }

    private void UnlockVeltenor()
    {
        blockVeltenor = false;
    }

    bool blockVeltenor = false;

    /// <summary>
    /// Setting levelEnd stops shooting and movement in Update. The player tweens to a point near
    /// the bottom of the view over 2 s and then rises into the fog, while its scale goes to 0.85,
    /// 1.25 and 0.9 of the start scale over 0.7, 1.3 and 1.5 s.
    /// </summary>
    public void StartChangeLevel()
    {
        levelEnd = true;
        endFog.transform.localScale *= 1.2f;
        endFog.SetActive(true);
        endFog.transform.DOLocalMoveY(4, 3).SetEase(Ease.Linear);

        transform.DOLocalMove(_camera.ViewportToWorldPoint(new Vector3(0.5f, 0.2f, 10)), 2).SetEase(Ease.Linear).OnComplete(() =>
        {
                MovePlayerIntoTheFog();
        });

        transform.DOScale(_startHeroScale * 0.85f, .7f).OnComplete(() =>
           {
               transform.DOScale(_startHeroScale * 1.25f, 1.3f).SetEase(Ease.Linear).OnComplete(() =>
                {
                    transform.DOScale(_startHeroScale * 0.9f, 1.5f).SetEase(Ease.Linear);
                });
           }).SetEase(Ease.Linear);
    }

    /// <summary>
    /// Rises to local y 6 with an accelerating ease, then ends the level through
    /// InGameLevelController_CS.
    /// </summary>
    protected virtual void MovePlayerIntoTheFog()
    {
        transform.DOLocalMoveY(6, 2).SetEase(Ease.InCirc).OnComplete(() => OpenPanelEndVicory());
    }

    public void FlyHigh()
    {
        transform.DOScale(_startHeroScale * 1.3f, .7f);
    }

    public void FlyNormal()
    {
        transform.DOScale(_startHeroScale, .7f);
    }


    void OpenPanelEndVicory()
    {
        InGameLevelController_CS.Instance.EndLevel();
    }


    /// <summary>
    /// True once bulletType reaches the last wave index; with 4 waves, that is from 3 upward.
    /// </summary>
    public bool IsBulletsMax()
    {
        if (bulletType >= BulletWaves.Length - 1)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Runs each playing frame and fires at most once per shootInterval. The player fires one wave,
    /// or two 0.54 units apart with double bullets, and each present companion also fires.
    /// </summary>
    public void Shoot()
    {
        if (!_shooting)
            return;

        IsBulletsMax();
         
        shootIntervalCounter += Time.deltaTime;
 
        if (shootIntervalCounter >= shootInterval)
        {
            shootIntervalCounter = 0;
            
            // Clamped here because pickups can push bulletType past the end of the array.
            if (bulletType >= BulletWaves.Length)
            {
                bulletType = BulletWaves.Length - 1;
            }

            if (!doubleBulletsActive)
            {
                ShotABullet(BulletWaves[bulletType], new Vector2(transform.position.x, transform.position.y + bulletHight));
            }
            else
            {
                ShotABullet(BulletWaves[bulletType], new Vector2(transform.position.x - .27f, transform.position.y + bulletHight));
                ShotABullet(BulletWaves[bulletType], new Vector2(transform.position.x + .27f, transform.position.y+ bulletHight));
            }

            if (LeftCompanion != null)
            {
                int level = LeftCompanion.upgradeLevel;

                Vector2 bulletNewPosition = new Vector2(_leftCompanion.position.x, _leftCompanion.position.y + .5f);

                // Odd levels fire a pair 0.24 units apart, and each two levels step up the prefab.
                // Level 3 fires two of Bullets[1], and level 4 fires one of Bullets[2], capped at
                // the last prefab.
                var t = level % 2f;
                int index = (int)(level / 2f);
                if (index > Bullets.Length - 1)
                {
                    index = Bullets.Length - 1;
                }

                if (t != 0)
                {
                    ShotADragonBullet(Bullets[index], new Vector2(bulletNewPosition.x - .12f, bulletNewPosition.y), LeftCompanion.Power);
                    ShotADragonBullet(Bullets[index], new Vector2(bulletNewPosition.x + .12f, bulletNewPosition.y), LeftCompanion.Power);
                }
                else
                {
                    ShotADragonBullet(Bullets[index], bulletNewPosition, LeftCompanion.Power);
                }
            }
            if (RightCompanion != null)
            {
                int level = RightCompanion.upgradeLevel;

                Vector2 bulletNewPosition = new Vector2(_rightCompanion.position.x, _rightCompanion.position.y + .5f);

                var t = level % 2f;
                int index = (int)(level / 2f);
                if (index > Bullets.Length - 1)
                {
                    index = Bullets.Length - 1;
                }

                if (t != 0)
                {
                    ShotADragonBullet(Bullets[index], new Vector2(bulletNewPosition.x - .12f, bulletNewPosition.y), RightCompanion.Power);
                    ShotADragonBullet(Bullets[index], new Vector2(bulletNewPosition.x + .12f, bulletNewPosition.y), RightCompanion.Power);
                }
                else
                {
                    ShotADragonBullet(Bullets[index], bulletNewPosition, RightCompanion.Power);
                }
            }
        }
    }

    private void ShotABullet(GameObject aBulletRec, Vector2 position)
    {
        // Spawns a wave with the player's rotation and activates it, so inactive prefabs also
        // work.
        GameObject bullet = Instantiate(aBulletRec, position, transform.rotation);
        bullet.gameObject.SetActive(true);
    }

    /// <summary>
    /// Companion shots are scaled to 0.6. Damage is set on the new instance as ceil(damage ×
    /// companion power × DragonsMultiplier); for example, 1 × 1.5 × 1 gives 2.
    /// </summary>
    private void ShotADragonBullet(PlayerBullet_CS aBulletRec, Vector2 position, float multiplier)
    {
        PlayerBullet_CS bullet = Instantiate(aBulletRec, position, transform.rotation);
        bullet.transform.localScale = new Vector3(0.6f, 0.6f, 1);
        bullet.damage = Mathf.CeilToInt(bullet.damage * multiplier * GameController.DragonsMultiplier);
        bullet.gameObject.SetActive(true);
   
    }

    /// <summary>
    /// Toggles the magnet visual and flag and notifies listeners. An equipped magnet reports
    /// duration 0, and a pickup reports magnetDuration.
    /// </summary>
    public void ActivateMagnetShield(bool state)
    {
        magnetEffect.SetActive(state);
        _inGameMagnet = state;

        if (state)
        {
            if (OnMagnetActivation != null)
            {
                if (PowerupManager.IsMagnetEquipped)
                {
                    OnMagnetActivation(0);
                }
                else
                {
                    OnMagnetActivation(magnetDuration);
                }
            }
        }
        else
        {
            if (OnMagnetDeactivation != null)
            {
                OnMagnetDeactivation();
            }
        }
    }

    public void ActivateShield(bool state)
    {
        if (state)
        {
            shield.ActivateShield();

            if (OnShieldActivation != null)
            {
                OnShieldActivation();
            }
        }
        else
        {
            shield.DeactivateShield();

            if (OnShieldDeactivation != null)
            {
                OnShieldDeactivation();
            }
        }
    }

    /// <summary>
    /// Only sets the flag and notifies listeners; the timed shutoff is scheduled by the pickup
    /// handler.
    /// </summary>
    public void ActivateDoubleBullets(bool state)
    {
        doubleBulletsActive = state;

        if (state)
        {
            if (OnDoubleBulletsActivation != null)
            {
                OnDoubleBulletsActivation(doubleBulletsDuration);
            }
        }
        else
        {
            if (OnDoubleBulletsDeactivation != null)
            {
                OnDoubleBulletsDeactivation();
            }
        }
    }

    /// <summary>
    /// Ignored once the player is dead. An enemy contact is checked on its own, and the other
    /// layers form a chain where only one branch runs.
    /// </summary>
    void OnTriggerEnter2D(Collider2D other)
    {
        if(IsPlayerAlive)
		{
        //ENEMY
        if (other.gameObject.layer == LayerMask.NameToLayer("Enemy") || other.gameObject.layer == LayerMask.NameToLayer("EnemyBullet"))
        {
            Death();
        }

        //BOMBER ENEMY EXPLOSION
        if (other.gameObject.layer == LayerMask.NameToLayer("BombExplosion"))
        {
            BombExplosion_CS explosion = other.GetComponent<BombExplosion_CS>();
            // Explosions flagged IsSafe do not kill.
            if (!explosion.IsSafe)
            {
                Death();
            }
        }
        //BOMBER ENEMY BOMB
        else if (other.gameObject.layer == LayerMask.NameToLayer("Bomb"))
        {
            Bomb_CS bomb = other.GetComponent<Bomb_CS>();

            // The bomb explodes even when the shield then stops Death.
            bomb.Explode();

            Death();
        }
        //METOERITO
        else if (other.gameObject.layer == LayerMask.NameToLayer("Meteor"))
        {
            Meteor_CS meteor = other.GetComponent<Meteor_CS>();

            Death();
        }
        //MONEDA
        else if (other.gameObject.layer == LayerMask.NameToLayer("Coin"))
        {
            Coin_CS coin = other.GetComponent<Coin_CS>();

            int value = 0;
            // Coins are ceil(value × CoinsMultiplier), doubled when the DoubleBought pref is
            // nonzero. Example: value 3 at 1.2 gives 4, or 8 when doubled.
            if (MyPlayerPrefs_CS.GetInt("DoubleBought") == 0)
            {
                    value = Mathf.CeilToInt(coin.value * GameController_CS.Instance.CoinsMultiplier);
            }
            else
            {
                    value = Mathf.CeilToInt(coin.value * GameController_CS.Instance.CoinsMultiplier * 2f);
            }

            InGameLevelController_CS.Instance.AddMatchCoins(value);
            SFXManagerVeltenor_CS.Instance.Coin();
        }
        //POWERUPS
            else if (other.gameObject.layer == LayerMask.NameToLayer("PowerupDoubleBullets"))
            {
                ActivateDoubleBullets(true);

                // A pickup while a shutoff is already pending does not extend it; the first timer
                // ends double bullets.
                if (!IsInvoking("DoubleBulletsOff"))
                {
                    Invoke("DoubleBulletsOff", doubleBulletsDuration);
                }
            }
            else if (other.gameObject.layer == LayerMask.NameToLayer("PowerupBullet"))
            {
                bulletType++;
                SFXManagerVeltenor_CS.Instance.PowerUp();
                // The message shows the level counting from 1.
                inGameMessageMenager.ShowMessage("BULLETS", "LEVEL " + (bulletType + 1));
            }
            else if (other.gameObject.layer == LayerMask.NameToLayer("PowerupMagnet"))
            {
                SFXManagerVeltenor_CS.Instance.Magnet();
                ActivateMagnetShield(true);
                // Restarts the 10 s countdown for a repeated pickup.
                magnetTimer = 0;
                inGameMessageMenager.ShowMessage("Magnet","EQUIPPED");

            }
            else if (other.gameObject.layer == LayerMask.NameToLayer("PowerupShield"))
            {
                SFXManagerVeltenor_CS.Instance.Magnet();
                ActivateShield(true);
                inGameMessageMenager.ShowMessage("Shield", "EQUIPPED");
            }
        }
    }

    private void DoubleBulletsOff()
    {
        ActivateDoubleBullets(false);
    }

    /// <summary>
    /// The shield blocks death entirely. The red flash fades to 0.4 and back, ignoring time scale,
    /// and DOKill first stops any flash still running. The level controller is told before the
    /// object is deactivated.
    /// </summary>
    protected virtual void Death()
    {
        if (_isPlayerAlive && !IsShieldActive)
        {
            _isPlayerAlive = false;
            _camera.DOShakePosition(.15f, 1, 100, 120, true);
            GameObject explosion = Instantiate(playerExplosion, transform.position, playerExplosion.transform.rotation);
            explosion.SetActive(true);
            _deathEffect.DOKill();
            _deathEffect.enabled = true;
            _deathEffect.DOFade(.4f, .3f).SetLoops(2, LoopType.Yoyo).SetUpdate(true).OnComplete(() => _deathEffect.enabled = false);

            SFXManagerVeltenor_CS.Instance.Death();
            InGameLevelController_CS.Instance.PlayerDeathCheckContinue();
            gameObject.SetActive(false);

        }
    }

    /// <summary>
    /// Only restores position, sprite rotation, the death overlay and activity; unlike Reset it
    /// leaves _isPlayerAlive, levelEnd, shooting and powerups as they are.
    /// </summary>
    public void RestorePlayerOnPosition()
    {
        _deathEffect.color = new Color(1f, 1f, 1f, 0f);
        transform.position = _startFairyPosition;
        _heroSpriteTransform.transform.rotation = Quaternion.identity;
        gameObject.SetActive(true);
    }

    /// <summary>
    /// With resetBullets true, bulletType reloads from GameController on the next playing frame;
    /// with false, the current bullet level is kept.
    /// </summary>
    public void Reset(bool resetBullets)
    {
        firstStart = resetBullets;
        levelEnd = false;
        _deathEffect.color = new Color(1f, 1f, 1f, 0f);
        _shooting = true;
        _isPlayerAlive = true;
        transform.position = _startFairyPosition;
        gameObject.SetActive(true);
        _heroSpriteTransform.transform.rotation = Quaternion.identity;

        PowerupManager.SetPowerUpOnStart(this);
    }

    public void AddScore(int scoreToAdd)
    {
        InGameLevelController_CS.Instance.AddScore(scoreToAdd);
    }

    public void SetBulletIndex(int index)
    {
        bulletType = index;
    }

    public int GetBulletType()
    {
        return bulletType;
    }

    /// <summary>
    /// Sums the six bullet damages of the current wave and rounds up after scaling: a sum of 10 at
    /// 1.25 gives 13.
    /// </summary>
    public int GetBulletWaveDamageMultipled()
    {
        var bulletWave = BulletWaves[bulletType].GetComponent<PlayerBullets_CS>();
        var bulletWaveDamage = bulletWave.bullet_1_damage + bulletWave.bullet_2_damage + bulletWave.bullet_3_damage + bulletWave.bullet_4_damage + bulletWave.bullet_5_damage + bulletWave.bullet_6_damage;

        return Mathf.CeilToInt(bulletWaveDamage * GameController_CS.Instance.PowerMultiplier);
    }

    void OnSetHero(Hero_CS hero)
    {
        SetHero();
    }

    void OnSetCompanion()
    {
        SetCompanions();
    }

    public void SetInitialSize()
    {
        transform.DOScale(_startHeroScale, 2);
    }

    /// <summary>
    /// Removes the handlers added in Awake so the managers keep no reference to a destroyed player.
    /// </summary>
    void OnDestroy()
    {
        GameController_CS.Instance.heroManager.OnSetHero -= OnSetHero;
        GameController_CS.Instance.companionsManager.OnSetCompanion -= OnSetCompanion;
    }
}
