/*
 * Boss attack that shows a container and spawns every thunder prefab in array order, one every 0.5
 * s.
 */
using UnityEngine;

public class BossAir_CS : MonoBehaviour {
    public GameObject[] thunders;
    public GameObject container;

    private int iCounter;
    private int _thunderCounter;
    private Camera _camera;

    private void Awake() {
        _camera = Camera.main;
    }

    public void StartAir() {
        _thunderCounter = 0;
        container.SetActive(true);        
        // Schedules one ActivateThunder per array entry at 0, 0.5, 1.0 s and so on; each call
        // takes the next index from _thunderCounter, which StartAir resets to 0.
        for (iCounter = 0; iCounter < thunders.Length; iCounter++)
            Invoke("ActivateThunder", iCounter * 0.5f);
    }

    void ActivateThunder() {
        GameObject areaThunder = Instantiate(thunders[_thunderCounter]);

        areaThunder.SetActive(true);

        _thunderCounter++;
    }

    /// <summary>
    /// Only hides the container; thunders already spawned are separate objects and stay.
    /// </summary>
    public void StopAir() {
        container.SetActive(false);
    }
}
