using UnityEngine;

[CreateAssetMenu(menuName = "GameConfig", fileName = "GameConfig")]
public class GameConfig_ScriptableObject : ScriptableObject
{
    //General rule
    public int bossEnergy;
    public Material[] worlds;

    //Chest rules
    public int baseChest;  //base per la formula all'apertura
    public int upgradeLevels;
    /// <summary>
    /// The per-type arrays are meant to be indexed by chest type, so they should stay the same
    /// length.
    /// </summary>
    public int[] chestTypeTimeToOpen;
    public float[] chestTypeMoltiplicator;

    //Powerup time
    public int minutesPowerup;

    //Rewards - late game
    public float[] rewardSteps;

    //Enemies
    public Enemy_1_CS[] enemies;
    public Meteor_CS[] meteors;
    public Bomb_CS[] bombs;

    //Boss
    public BossController_CS[] bosses;
    public BossAttack_CS[] bossAttaks;

    //items
    public Coin_CS[] coins;
    public Powerup_CS[] powerups;

    //VFX
    public GameObject enemyExplosion;
}
