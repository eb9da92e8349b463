/// <summary>
/// A compass heading named in a movement test step (Unknown when the heading is between them).
/// </summary>
public enum Directions
{
    North,
    East,
    South,
    West,
    Unknown
}
