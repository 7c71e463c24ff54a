/*
 * Each time the object is enabled it restarts its particle effect, then deactivates itself after
 * half a second, which stops the particles.
 */
using UnityEngine;

public class BossHitParticle_CS : MonoBehaviour
{
    [SerializeField] private ParticleSystem _particleSystem;
    
    private void OnEnable()
    {
        // Clearing first removes particles left from an earlier activation before the effect plays
        // again.
        _particleSystem.Clear();
        _particleSystem.Play();
        Invoke(nameof(Disable), 0.5f);
    }

    private void OnDisable()
    {
        _particleSystem.Stop();
    }
    
    private void Disable()
    {
        gameObject.SetActive(false);
    }
}
