/// <summary>
/// Where a chest was obtained.
/// </summary>
public enum ChestOrigin
{
    Match,
    Free,
    Quest,
    Store
}
