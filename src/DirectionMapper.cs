/// <summary>
/// Turns a Minecraft facing value into an engine BlockDirection in two steps. Each instance holds
/// which raw value means north, south, east and west. CanonicalDirectionFor matches the raw value
/// against them in the order north, east, south, west. BlockDirectionFor then maps the compass
/// point: north becomes Right, south Left, east Backward and west Forward. A value matching none
/// gives Invalid, which also ends as Forward. With values (3, 2, 0, 1), raw 1 is west and yields
/// Forward.
/// </summary>
public class DirectionMapper
{
    private readonly int north;
    private readonly int south;
    private readonly int east;
    private readonly int west;

    public DirectionMapper(int _valueForNorth, int _valueForSouth, int _valueForEast, int _valueForWest)
    {
        this.north = _valueForNorth;
        this.south = _valueForSouth;
        this.east = _valueForEast;
        this.west = _valueForWest;
    }

    public CompassDirection CanonicalDirectionFor(int direction)
    {
        return CanonicalDirectionFor(direction, north, south, east, west);
    }

    public static CompassDirection CanonicalDirectionFor(int _valueForCheck, int _valueForNorth, int _valueForSouth, int _valueForEast, int _valueForWest)
    {
        if (_valueForCheck == _valueForNorth)
            return CompassDirection.North;
        if (_valueForCheck == _valueForEast)
            return CompassDirection.East;
        if (_valueForCheck == _valueForSouth)
            return CompassDirection.South;
        if (_valueForCheck == _valueForWest)
            return CompassDirection.West;

        return CompassDirection.Invalid;
    }

    public static BlockDirection BlockDirectionFor(CompassDirection dir)
    {
        switch (dir)
        {
            case CompassDirection.North:
                return BlockDirection.Right;

            case CompassDirection.South:
                return BlockDirection.Left;

            case CompassDirection.East:
                return BlockDirection.Backward;

            case CompassDirection.West:
                return BlockDirection.Forward;
        }

        return BlockDirection.Forward;
    }

    public BlockDirection MapMinecraftDirectionToBlockDirection(int _value)
    {
        return BlockDirectionFor(this.CanonicalDirectionFor(_value));
    }
}
