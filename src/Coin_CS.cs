using UnityEngine;

/// <summary>
/// A coin bursts out, then drifts down; with the magnet it flies to the player. The player adds its
/// value on contact. Coins vanish after a while unless set not to (the end-level coins).
/// </summary>
public class Coin_CS : MonoBehaviour
{
    private const float FALL_ACCELERATION = 4f;
    private const float MAX_FALL_SPEED = 2.5f;
    private const float MAGNET_SPEED = 9f;

    public int value = 1;
    public Rigidbody2D body;
    [SerializeField] private float _lifeTime = 6f;

    private bool _dontDestroy;

    public void SetDontDestroy(bool dontDestroy)
    {
        _dontDestroy = dontDestroy;
    }

    void Start()
    {
        body.velocity = new Vector2(Random.Range(-1.5f, 1.5f), Random.Range(1f, 3f));
        if (!_dontDestroy)
            Destroy(gameObject, _lifeTime);
    }

    void Update()
    {
        Player_CS player = Player_CS.Instance;
        if (player != null && player.IsMagnetActive && player.IsPlayerAlive)
        {
            body.velocity = (player.transform.position - transform.position).normalized * MAGNET_SPEED;
        }
        else
        {
            Vector2 v = body.velocity;
            v.x = Mathf.MoveTowards(v.x, 0, Time.deltaTime);
            v.y = Mathf.Max(v.y - FALL_ACCELERATION * Time.deltaTime, -MAX_FALL_SPEED);
            body.velocity = v;
        }
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.layer == LayerMask.NameToLayer("Player") || other.gameObject.layer == LayerMask.NameToLayer("Floor"))
            Destroy(gameObject);
    }
}
