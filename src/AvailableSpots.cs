using System;

/// <summary>
/// The free neighbouring spots around a ledge; a diagonal holds both of its orthogonal bits.
/// </summary>
[Flags]
public enum AvailableSpots
{
    None = 0,
    North = 1,
    East = 2,
    South = 4,
    West = 8,
    NE = North | East,
    NW = North | West,
    SE = South | East,
    SW = South | West
}
