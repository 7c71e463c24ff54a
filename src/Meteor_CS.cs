using UnityEngine;

/// <summary>
/// Falls straight down from the top of the screen; bullets cannot stop it, and it is gone on
/// reaching the floor.
/// </summary>
public class Meteor_CS : MonoBehaviour
{
    [SerializeField] private float _velocity = 7f;
    public Rigidbody2D body;

    void Start()
    {
        body.velocity = Vector2.down * _velocity;
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.layer == LayerMask.NameToLayer("Floor"))
            Destroy(gameObject);
    }
}
