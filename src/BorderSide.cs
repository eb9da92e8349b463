/// <summary>
/// The side of a cluster a border lies on; the four sides are 1..4 so they can be walked by cast.
/// </summary>
public enum BorderSide
{
    Unknown = 0,
    East = 1,
    West = 2,
    North = 3,
    South = 4
}
