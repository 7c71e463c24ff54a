using UnityEngine;

public class PlayerExplosionotation_CS : MonoBehaviour
{
    void Update()
    {
        // Spins the object about Z at 70 degrees per second, whatever the frame rate.
        transform.Rotate(0, 0, 70 * Time.deltaTime);
    }
}
