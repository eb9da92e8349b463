/// <summary>
/// Marker interface with no members, so implementing it adds no required methods.
/// </summary>
public interface IHudInventory
{
}
