/*
 * A serializable record of four packed coordinates, with no behaviour of its own.
 */
using System;

[Serializable]
public class LedgeGraph
{
    public PackedCoordinate origin;
    public PackedCoordinate destination;
    public PackedCoordinate scan;
    public PackedCoordinate antiscan;
}
