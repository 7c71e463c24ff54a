/*
 * Asset that holds the boss rush power-ups, their spawn time and spawn probability.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "BossRushConfig", fileName = "BossRushConfig")]
public class BossRushConfig_SriptableObject : ScriptableObject
{
    public Powerup_CS[] powerups;
    public float powerupSpawnTime;
    public float powerupProbability;
}
