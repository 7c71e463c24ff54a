using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Reuses the hit particles of a boss: a spent one (inactive again) is moved to the new hit.
/// </summary>
public class BossHitParticlesPooling_CS : MonoBehaviour
{
    private const string PARTICLE_PATH = "BossHitParticle";
    private readonly List<BossHitParticle_CS> _pool = new List<BossHitParticle_CS>();

    public void ActivateBossHitParticle(Vector3 position)
    {
        BossHitParticle_CS particle = _pool.Find(p => !p.gameObject.activeSelf);
        if (particle == null)
        {
            particle = Instantiate(Resources.Load<BossHitParticle_CS>(PARTICLE_PATH), transform);
            _pool.Add(particle);
        }
        particle.transform.position = position;
        particle.gameObject.SetActive(true);
    }
}
