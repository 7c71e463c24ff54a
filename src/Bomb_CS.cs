/*
 * Falling bomb that is destroyed on touching the floor, counts bullet hits until it explodes, and
 * explodes at once on touching the griffon. Hits arriving within 0.05 s of the last counted hit
 * are ignored, so ten counted hits (life) are needed by default. A bomb set safe before exploding
 * tells its spawned BombExplosion_CS to be safe.
 */
using UnityEngine;

public class Bomb_CS : MonoBehaviour {

    private Rigidbody2D body;
    private SpriteRenderer sprite;

    private float HITS_DELTA = 0.05f;

    float velocityMin = -1f;
    float velocityMax = -2f;
    public GameObject explosion;

    public int life = 10;

    private int hits;
    private float _lastHit = -999;

    private bool _isSafe;

    // Use this for initialization
    void Start () {
        body = GetComponent<Rigidbody2D>();
        sprite = GetComponentInChildren<SpriteRenderer>();
        StartMove();
    }

    public void SetSafe() {
        _isSafe = true;
    }

    void StartMove() {
        // Both bounds are negative, so the bomb always falls at between 1 and 2 units per second.
        body.velocity = new Vector2(0f, Random.Range(velocityMin, velocityMax));
    }

    void OnTriggerEnter2D (Collider2D other) {
        if (other.gameObject.layer == LayerMask.NameToLayer("Floor")) {
            Destroy(gameObject);
        }
        else if (other.gameObject.layer == LayerMask.NameToLayer("Bullet")) {
            // The time gate stops several bullets touching in the same instant from each using up
            // a hit.
            if (Time.time - _lastHit > HITS_DELTA) {
                _lastHit = Time.time;
                hits++;
                if (hits >= life) {
                    Explode();
                }
                else {
                    SFXManagerVeltenor_CS.Instance.EnemyHit();
                    sprite.color = Color.red;
                    // Cancelling a pending restore restarts the 0.1 s red flash on every hit
                    // instead of ending it early.
                    if (IsInvoking("RestoreColor")) {
                        CancelInvoke("RestoreColor");
                    }
                    Invoke("RestoreColor", .1f);
                }
            }
        }
        else if (other.gameObject.layer == LayerMask.NameToLayer("Griffon")) {
            // A griffon hit is marked safe before Explode, because Explode reads the flag when it
            // spawns the explosion.
            SetSafe();
            Explode();
        }
    }

    public void Explode() {
        // Without an explosion prefab the bomb is only removed, with no effect or sound.
        if (explosion != null) {
            GameObject instantiatedExplosion = Instantiate(explosion, transform.position, explosion.transform.rotation);
            if (_isSafe) {
                instantiatedExplosion.GetComponent<BombExplosion_CS>().MakeSafe();
            }
            instantiatedExplosion.SetActive(true);
            SFXManagerVeltenor_CS.Instance.Bomb();
        }
        Destroy(gameObject);
    }

    void RestoreColor() {
        sprite.color = Color.white;
    }
}
