/*
 * A player projectile that gets a fixed velocity once at start and removes itself when it touches
 * the Roof, Floor, Enemy or Bomb layers. It carries an integer damage that other code reads or
 * scales.
 */
using UnityEngine;

public class PlayerBullet_CS : MonoBehaviour
{
    public int damage = 1;
    public float velocity_x;
    public float velocity_y = 7f;
    public GameObject explosion;
    public Rigidbody2D body;
    

    void Start()
    {
        // The velocity is applied only here, so changing velocity_x or velocity_y later has no
        // effect on a bullet already in flight.
        body.velocity = new Vector2(velocity_x, velocity_y);
    }

    public int GetDamage()
    {
        return damage;
    }


    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.layer == LayerMask.NameToLayer("Roof") || other.gameObject.layer == LayerMask.NameToLayer("Floor"))
        {
            Destroy(gameObject);
        }
        else if (other.gameObject.layer == LayerMask.NameToLayer("Enemy") || other.gameObject.layer == LayerMask.NameToLayer("Bomb"))
        {
            Destroy(gameObject);
        }
    }

    public void MultiplyPower(float m)
    {
        // Rounds up, so a scaled result is never fractional: damage 1 times 1.5 gives 2, and 3
        // times 0.5 gives 2.
        damage = Mathf.CeilToInt(damage * m);
    }
}
