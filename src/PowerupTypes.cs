/// <summary>
/// Power-up kinds: Enemy_1_CS drops PowerUpBullet, or BulletDouble once bullets are at their
/// maximum.
/// </summary>
public enum PowerupTypes
{
    PowerUpBullet,
    Magnet,
    BulletDouble,
    Shield
}
