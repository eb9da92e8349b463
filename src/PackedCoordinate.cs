/*
 * Stores a block position as four bytes (x, y, z, extra) and can combine them into one uint with x
 * in the highest byte. Equality and hashing go through that uint, so all four bytes count, extra
 * included.
 */
using System;
using UnityEngine;

/* this struct packs a block position into a 32bit value:
 * [ x (8 bits) | y (8 bits) | z (8 bits) | extra (8 bits) ]
 * a nonzero extra byte marks the coordinate as invalid
 */

[Serializable]
public struct PackedCoordinate : ManagedArrayElement<PackedCoordinate>
{
    public byte x;
    public byte y;
    public byte z;
    public byte extra;

    /// <summary>
    /// Each cast keeps only the low 8 bits: −1 becomes 255 and 300 becomes 44.
    /// </summary>
    public PackedCoordinate(int x, int y, int z, int extra = 0)
    {
        this.x = (byte)x; 
        this.y = (byte)y; 
        this.z = (byte)z;
        this.extra = (byte)extra;
    }

    /// <summary>
    /// Components are floored before the cast, so (2.9, −0.1, 4) becomes (2, −1, 4), and the y byte
    /// is then 255.
    /// </summary>
    public PackedCoordinate(Vector3 v) : this(Mathf.FloorToInt(v.x), Mathf.FloorToInt(v.y), Mathf.FloorToInt(v.z), 0)
    {

    }

    public PackedCoordinate(Vector3i v) : this(v.x, v.y, v.z, 0)
    {
    }

    public uint coordinate
    {
        get
        {
            // Example: (1, 2, 3, 0) packs to 0x01020300.
            return (UInt32)((this.x << 24) |
                            (this.y << 16) |
                            (this.z <<  8) |
                            (this.extra   )    );
        }

        set
        {
            this.x =        (byte)(value >> 24 & 0xFF);
            this.y =        (byte)(value >> 16 & 0xFF);
            this.z =        (byte)(value >>  8 & 0xFF);
            this.extra =    (byte)(value >>  0 & 0xFF);
        }
    }

    public bool Equals(PackedCoordinate other)
    {
        return coordinate == other.coordinate;
    }

    public override bool Equals(System.Object obj)
    {
        // Only boxed PackedCoordinates can be equal; values of any other type give false.
        if (obj == null || this.GetType() != obj.GetType()) return false;            
        return Equals((PackedCoordinate)obj);
    }

    public override int GetHashCode()
    {
        return this.coordinate.GetHashCode();
    }

    public static bool operator ==(PackedCoordinate c1, PackedCoordinate c2)
    {
        return c1.Equals(c2);
    }

    public static bool operator !=(PackedCoordinate c1, PackedCoordinate c2)
    {
        return !c1.Equals(c2);
    }

    public Vector3 ToVector3()
    {
        return new Vector3(x, y, z);
    }
      
    public Vector3 ToVector3MidBlock()
    {
        // Centres the point on x and z only; y stays at the block's base.
        return new Vector3(x + 0.5f, y, z + 0.5f);
    }

    public Vector3i ToVector3i()
    {
        return new Vector3i(x, y, z);
    }

    public override string ToString()
    {
        return string.Format("<{0}, {1}, {2}, ({3})>", x, y, z, extra);
    }

    public bool IsValid()
    {
        return extra == 0;
    }

    public bool IsInvalid()
    {
        return !IsValid();
    }

    public void Invalidate()
    {
        // Keeps x, y and z, so an invalidated coordinate equals InvalidCoordinate only when x, y
        // and z are all 0.
        extra = 1;
    }

    private static PackedCoordinate Invalid = new PackedCoordinate(0,0,0,1);

    public static PackedCoordinate InvalidCoordinate
    {
        get { return Invalid; }
    }

    public bool ManagedArrayEquals(PackedCoordinate _other)
    {
        return Equals(_other);
    }

    public int SquaredDistanceTo(PackedCoordinate _other)
    {
        if(IsInvalid() || _other.IsInvalid())
        {
            // Invalid coordinates report the largest distance, so nearest-point searches rank them
            // last.
            return int.MaxValue;
        }
        // The differences are taken as ints, so they don't wrap; the largest result is 3 × 255² =
        // 195075.
        int xDiff = x - _other.x;
        int yDiff = y - _other.y;
        int zDiff = z - _other.z;
        
        return xDiff * xDiff + yDiff * yDiff + zDiff * zDiff;
    }
}
