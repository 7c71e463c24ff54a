/*
 * Asset holding shared sprites, bullet prefabs and particle systems. CompanionsManager_CS uses
 * twice the length of bullets as its upgrade cap.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Resouces", menuName = "ResourcesConfig")]
public class Resources_ScriptableObject : ScriptableObject
{
    /// <summary>
    /// Each chest property returns the last sprite of its array, so an empty array throws
    /// IndexOutOfRangeException.
    /// </summary>
    public Sprite BronzeChest
    {
        get {
            return _bronzeChests[_bronzeChests.Length - 1];
        }
    }

    public Sprite SilverChest
    {
        get
        {
            return _silverChests[_silverChests.Length - 1];
        }
    }

    public Sprite GoldChest
    {
        get
        {
            return _goldChests[_goldChests.Length - 1];
        }
    }

    public GameObject[] bulletWaves;
    public PlayerBullet_CS[] bullets;

    //chest
    public Sprite[] _bronzeChests;
    public Sprite[] _silverChests;
    public Sprite[] _goldChests;

    //Particles
    public ParticleSystem moneyParticles;
    public ParticleSystem moneyParticlesUnscaledTime;
    public ParticleSystem magnetParticles;
    public ParticleSystem griffinParticles;
    public ParticleSystem shieldParticles;
    public ParticleSystem manaParticles;
}
