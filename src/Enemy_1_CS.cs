/*
 * Enemies are reset with Init, which clears the hit count and flags and then calls SetBehaviour;
 * by default that sends the enemy down at a constant speed. Every trigger contact adds to hits,
 * and CheckDeath compares hits with _life. When hits reach _life, the kill is paid out once: an
 * explosion, a random coin, score, griffon particle and charge, and a chance of a power-up.
 * Reaching the floor instead ends the combo and removes the enemy's parent with no reward.
 * Subclasses can change the movement, score, power-up drop and contact handling through the
 * virtual members.
 */
using UnityEngine;

/// <summary>
/// Wave enemy: falls down the screen, takes damage from bullets, bombs and the griffon, and on death
/// gives score, a coin, griffon charge and sometimes a power-up.
/// </summary>
public class Enemy_1_CS : MonoBehaviour
{
    /// <summary>
    /// A percentage: Random.Range(0f, 100f) must fall below 3, so each kill has about a 3 in 100
    /// chance of a power-up.
    /// </summary>
    private const float POWERUP_PROBABILITY = 3f;
    /// <summary>
    /// Charge added to the griffon level for each kill.
    /// </summary>
    private const float GRIFFON_CHARGE = 1f;

    [SerializeField] protected int _life = 1;
    [SerializeField] private float _velocity = 1.5f;
    public int score = 10;
    public Rigidbody2D body;

    /// <summary>
    /// Damage taken since Init; the enemy dies once this reaches _life.
    /// </summary>
    protected int hits;
    protected bool powerupShooted;
    /// <summary>
    /// Destroy only takes effect at the end of the frame, so two contacts in one frame could both
    /// reach CheckDeath; this flag makes the payout happen once.
    /// </summary>
    private bool _dead;

    public void Init()
    {
        hits = 0;
        powerupShooted = false;
        _dead = false;
        SetBehaviour();
    }

    protected virtual void SetBehaviour()
    {
        body.velocity = Vector2.down * _velocity;
    }

    public int GetLife() { return _life; }
    public void SetLife(int life) { _life = life; }
    public virtual int GetScore() { return score; }
    public void SetScore(int value) { score = value; }

    protected virtual void OnTriggerEnter2D(Collider2D other)
    {
        int layer = other.gameObject.layer;
        if (layer == LayerMask.NameToLayer("Bullet"))
        {
            SFXManagerVeltenor_CS.Instance.EnemyHit();
            // Bullet damage is scaled by the power multiplier and rounded up, so a damage of 1
            // with a multiplier of 1.5 adds 2 hits.
            hits += Mathf.CeilToInt(other.GetComponent<PlayerBullet_CS>().GetDamage() * GameController_CS.Instance.PowerMultiplier);
        }
        else if (layer == LayerMask.NameToLayer("BombExplosion") || layer == LayerMask.NameToLayer("Griffon") || layer == LayerMask.NameToLayer("Shield"))
        {
            // Adding the full life guarantees hits >= _life, so these hits kill at once whatever
            // damage came before.
            hits += _life;
        }
        else if (layer == LayerMask.NameToLayer("Floor"))
        {
            // An enemy that gets past the player ends the combo and takes its whole wave with it.
            InGameLevelController_CS.Instance.StopCombo();
            // The enemy must have a parent, because the whole parent object is destroyed.
            Destroy(transform.parent.gameObject);
            // Returning here skips CheckDeath, so a floor hit gives no score, coin or charge.
            return;
        }
        CheckDeath();
    }

    protected void CheckDeath()
    {
        if (_dead || hits < _life)
            return;
        _dead = true;

        GameConfig_ScriptableObject data = GameController_CS.Instance.Data;
        GameObject explosion = Instantiate(data.enemyExplosion, transform.position, Quaternion.identity);
        explosion.SetActive(true);
        SFXManagerVeltenor_CS.Instance.EnemyExplosion();

        // Random.Range with int bounds excludes the upper bound, so any coin prefab can be picked;
        // data.coins must not be empty.
        Coin_CS coin = Instantiate(data.coins[Random.Range(0, data.coins.Length)], transform.position, Quaternion.identity);
        coin.gameObject.SetActive(true);

        Player_CS.Instance.AddScore(score);
        GriffonManager_CS.Instance.SpawnParticle(transform.position);
        GriffonManager_CS.Instance.IncreaseLevel(GRIFFON_CHARGE);

        SpawnPowerUp();
        Destroy(gameObject);
    }

    protected virtual void SpawnPowerUp()
    {
        // powerupShooted allows at most one power-up per Init, even if SpawnPowerUp is called
        // again.
        if (powerupShooted || Random.Range(0f, 100f) >= POWERUP_PROBABILITY)
            return;
        powerupShooted = true;
        // Once bullets are at their maximum, the drop is BulletDouble instead of another
        // PowerUpBullet.
        PowerupTypes type = GameController_CS.Instance.IsBulletsMax() ? PowerupTypes.BulletDouble : PowerupTypes.PowerUpBullet;
        Powerup_CS powerup = Instantiate(Player_CS.Instance.PowerupManager.GetPowerupPrefabOfType(type), transform.position, Quaternion.identity);
        powerup.gameObject.SetActive(true);
    }
}
