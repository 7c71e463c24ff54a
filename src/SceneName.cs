/// <summary>
/// Names of the game's scenes.
/// </summary>
public enum SceneName
{
    Map,
    Levels,
    BossRush,
    Endless
}
