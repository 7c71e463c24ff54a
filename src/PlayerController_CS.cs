/// <summary>
/// Class with no members.
/// </summary>
public class PlayerController_CS
{
}
