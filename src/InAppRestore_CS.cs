using UnityEngine;

/// <summary>
/// Class to restore IAP
/// </summary>
public class InAppRestore_CS : MonoBehaviour {

    public GameObject buttonRestore;

    // Use this for initialization
    void Start () {

    }

    /// <summary>
    /// Used to restore IAP
    /// </summary>
    public void Restore(){
        // Throws if no InAppManager_CS has run Awake yet.
        InAppManager_CS.Instance.RestorePurchases();
    }
}
