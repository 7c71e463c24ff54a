/// <summary>
/// Row type of the requests list that adds no members.
/// </summary>
public class FB_AskedManaRow_CS : FB_GiftRow_CS
{
}
