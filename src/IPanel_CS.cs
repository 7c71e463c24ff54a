/// <summary>
/// Interface with no members.
/// </summary>
public interface IPanel_CS
{
}
