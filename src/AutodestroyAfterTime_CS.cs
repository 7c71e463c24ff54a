using UnityEngine;

/// <summary>
/// Destroys its GameObject time seconds after Start.
/// </summary>
public class AutodestroyAfterTime_CS : MonoBehaviour {

    public float time;
	// Use this for initialization
	void Start () {
        Invoke("Autodestroy", time);
    }
	
	// Update is called once per frame
	void Update () {
	    
	}

    void Autodestroy() {
        Destroy(this.gameObject);
    }
}
