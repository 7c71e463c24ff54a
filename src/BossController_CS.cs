using System;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// Level boss: flies in from above, sways sideways while its attacks take turns, loses life to
/// bullets and the griffon, and on death launches the end-level coins and ends the level.
/// </summary>
public class BossController_CS : MonoBehaviour
{
    public Action<int> OnHit;

    public Rigidbody2D body;
    public SpriteRenderer sprite;
    public GameObject explosion;
    public Transform energyBar;
    public EnemyBullet_CS enemyBullets;
    public int score = 1000;
    [SerializeField] private int _world;

    protected bool _isInitialized;
    protected EndLevelCoins_CS endLevelCoins;
    protected long _life;
    protected long _hits;
    protected bool death;
    protected bool coinsShooted;
    protected Transform bossBulletsContainer;

    private InGameLevelController_CS _controller;
    private BossAttack_CS[] _attacks;
    private BossHitParticlesPooling_CS _hitParticles;
    private System.Random _random;
    private bool _shooting;
    private Camera _camera;

    public int World { get { return _world; } }
    public long HP { get { return Math.Max(0, _life - _hits); } }

    public void SetController(InGameLevelController_CS controller) { _controller = controller; }
    public void SetScore(int value) { score = value; }

    public float BossLife()
    {
        return 1f - (float)_hits / _life;
    }

    public virtual void Initialize()
    {
        if (_isInitialized)
            return;
        _isInitialized = true;

        endLevelCoins = GameObject.Find("EndLevelCoins").GetComponent<EndLevelCoins_CS>();
        endLevelCoins.InstantiateEndLevelCoins(Array.ConvertAll(GameController_CS.Instance.Data.coins, c => c.gameObject));

        // Life grows with the level difficulty: energy 60 at difficulty 3 gives 240.
        _life = GameController_CS.Instance.Data.bossEnergy * (1 + _controller.GetDifficulty());
        _hits = 0;
        BaseInit(_controller.ActualLevel);
    }

    /// <summary>
    /// The seed fixes the order of the attacks, so the same fight repeats the same pattern.
    /// </summary>
    protected void BaseInit(int seed)
    {
        _camera = Camera.main;
        _random = new System.Random(seed);
        _hitParticles = gameObject.AddComponent<BossHitParticlesPooling_CS>();

        bossBulletsContainer = new GameObject("BossBullets").transform;
        bossBulletsContainer.SetParent(transform.parent);

        BossAttack_CS[] prefabs = GameController_CS.Instance.Data.bossAttaks;
        _attacks = new BossAttack_CS[prefabs.Length];
        for (int i = 0; i < prefabs.Length; i++)
        {
            _attacks[i] = Instantiate(prefabs[i], transform);
            _attacks[i].transform.localPosition = Vector3.zero;
            _attacks[i].Initialize(enemyBullets, bossBulletsContainer);
        }

        energyBar.localScale = new Vector3(BossLife(), energyBar.localScale.y, energyBar.localScale.z);

        Vector3 target = _camera.ViewportToWorldPoint(new Vector3(.5f, .75f, 0));
        target.z = 0;
        transform.DOMove(target, 3f).OnComplete(() =>
        {
            Sway(1);
            StartShooting();
        });
    }

    private void Sway(int direction)
    {
        float x = _camera.ViewportToWorldPoint(new Vector3(.5f + .3f * direction, 0, 0)).x;
        transform.DOMoveX(x, 2.5f).SetEase(Ease.InOutSine).OnComplete(() => Sway(-direction));
    }

    public void StartShooting()
    {
        _shooting = true;
        NextAttack();
    }

    public void StopShooting()
    {
        _shooting = false;
        foreach (BossAttack_CS attack in _attacks)
            attack.StopShooting();
    }

    private void NextAttack()
    {
        if (_shooting && !death)
            _attacks[_random.Next(_attacks.Length)].Shoot(NextAttack);
    }

    protected virtual int GetGriffinDamage()
    {
        return (int)(_life * .15f);
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (!_isInitialized || death)
            return;

        int damage;
        if (other.gameObject.layer == LayerMask.NameToLayer("Bullet"))
        {
            damage = Mathf.CeilToInt(other.GetComponent<PlayerBullet_CS>().GetDamage() * GameController_CS.Instance.PowerMultiplier);
            _hitParticles.ActivateBossHitParticle(other.transform.position);
        }
        else if (other.gameObject.layer == LayerMask.NameToLayer("Griffon"))
        {
            damage = GetGriffinDamage();
        }
        else
        {
            return;
        }

        SFXManagerVeltenor_CS.Instance.EnemyHit();
        _hits += damage;
        if (OnHit != null)
            OnHit(damage);
        CheckDeath();
    }

    protected virtual void CheckDeath()
    {
        if (death)
            return;

        if (_hits >= _life)
        {
            death = true;
            StopShooting();

            if (explosion != null)
                Instantiate(explosion, transform.position, explosion.transform.rotation).SetActive(true);

            if (Player_CS.Instance != null)
                Player_CS.Instance.StartShooting(false);

            if (!coinsShooted)
            {
                coinsShooted = true;
                endLevelCoins.EnableCoins(transform.position);
            }

            SFXManagerVeltenor_CS.Instance.BossDeath();
            _controller.BossDeath(score);

            transform.DOKill();
            Destroy(bossBulletsContainer.gameObject);
            Destroy(gameObject);
        }
        else
        {
            energyBar.localScale = new Vector3(BossLife(), energyBar.localScale.y, energyBar.localScale.z);
        }
    }
}
