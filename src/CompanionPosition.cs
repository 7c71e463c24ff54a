public enum CompanionPosition
{
    None,
    Left,
    Right
}
