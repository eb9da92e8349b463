using UnityEngine;

/// <summary>
/// Stores y-value and whether it is part of a border.
/// </summary>
public struct Ledge
{
    public int y;
    public bool partOfBorder;

    public Ledge(int _y)
    {
        y = _y;
        partOfBorder = false;
    }

    /// <summary>
    /// Only y takes part in equality and hashing, so partOfBorder does not change it.
    /// </summary>
    public override bool Equals(object obj)
    {
        if (!(obj is Ledge))
        {
            return false;
        }
        Ledge other = (Ledge)obj;
        return y == other.y;
    }

    public override int GetHashCode()
    {
        return y.GetHashCode();
    }
}
