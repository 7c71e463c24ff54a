/*
 * Gives a dropped powerup a random upward launch and removes it when it reaches the floor or the
 * player. Touching the player also spawns the explosion and plays the powerup sound.
 */
using UnityEngine;

public class Powerup_CS : MonoBehaviour {
	public PowerupTypes type;
    public Rigidbody2D body;
    public GameObject explosion;

	private float startVspeed = 1.5f;
	private float velcity= 4F;
    private Player_CS player;

    public int value = 1;
    // Use this for initialization
    void Start () {

        player = Player_CS.Instance;
        
        if(player != null) {
            // With a player present, a pickup left of its parent's origin drifts right and one on
            // the right drifts left; e.g. local x -0.3 gets x velocity in [0, 1.5] and y velocity
            // in [1, 2].
            if(transform.localPosition.x < 0) {
                body.velocity = new Vector2(UnityEngine.Random.Range(0f,startVspeed),UnityEngine.Random.Range(1f,2f));
            } else {
                body.velocity = new Vector2(UnityEngine.Random.Range(-startVspeed,0f),UnityEngine.Random.Range(1f,2f));
            }
        } else {
            // Without a player, the horizontal direction is random either way.
            body.velocity = new Vector2(UnityEngine.Random.Range(-startVspeed,startVspeed),UnityEngine.Random.Range(1f,2f));
        }
    }
    

    void OnTriggerEnter2D(Collider2D other) {

        if(other.gameObject.layer == LayerMask.NameToLayer("Floor")) {

            Destroy(gameObject);
        }
        else if(other.gameObject.layer == LayerMask.NameToLayer("Player")) {

            GameObject explosionInstance = Instantiate(explosion, transform.position, explosion.transform.rotation);
            explosionInstance.SetActive(true);

            SFXManagerVeltenor_CS.Instance.PowerUp();
            Destroy(gameObject);
        }
    }
}
