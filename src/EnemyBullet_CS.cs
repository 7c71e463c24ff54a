using UnityEngine;

/// <summary>
/// Boss bullet: flies straight down and is gone on reaching the floor or hitting the player or the
/// shield.
/// </summary>
public class EnemyBullet_CS : MonoBehaviour
{
    [SerializeField] private float _velocity = 4f;
    public Rigidbody2D body;

    void Start()
    {
        body.velocity = Vector2.down * _velocity;
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        int layer = other.gameObject.layer;
        if (layer == LayerMask.NameToLayer("Floor") || layer == LayerMask.NameToLayer("Player") || layer == LayerMask.NameToLayer("Shield"))
            Destroy(gameObject);
    }
}
