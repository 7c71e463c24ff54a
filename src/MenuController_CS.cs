/// <summary>
/// Class with no members.
/// </summary>
public class MenuController_CS
{
}
