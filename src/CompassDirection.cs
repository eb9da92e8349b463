/// <summary>
/// A facing as a source format names it, before it becomes a BlockDirection.
/// </summary>
public enum CompassDirection
{
    North,
    South,
    East,
    West,
    Invalid
}
