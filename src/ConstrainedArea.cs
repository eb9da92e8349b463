/*
 * A rectangle on the x-z grid with byte bounds; Contains tests a point inclusively, so maxX and
 * maxZ lie inside.
 */
using UnityEngine;

public struct ConstrainedArea
{
    public byte minX;
    public byte minZ;
    public byte maxX;
    public byte maxZ;

    public ConstrainedArea(int _minX, int _minZ, int _maxX, int _maxZ)
    {
        minX = (byte)_minX;
        minZ = (byte)_minZ;
        maxX = (byte)_maxX;
        maxZ = (byte)_maxZ;
    }

    public bool Contains(int x, int z)
    {
        return (x >= minX) && (z >= minZ) && (x <= maxX) && (z <= maxZ);
    }
}
