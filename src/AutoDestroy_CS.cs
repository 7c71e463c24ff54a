using UnityEngine;

/// <summary>
/// Destroys its GameObject destroyTime seconds after Start.
/// </summary>
public class AutoDestroy_CS : MonoBehaviour {
    public float destroyTime;

    // Use this for initialization
    void Start() {
        // A zero or negative time makes the destroy happen on the next invoke check.
        Invoke("DestroyGameObject", destroyTime);
    }

    // Update is called once per frame
    void Update() {

    }

    void DestroyGameObject() {
        Destroy(gameObject);
    }
}
