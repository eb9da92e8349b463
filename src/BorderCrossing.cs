/*
 * Serializable record of one crossing between an origin and a destination coordinate, with a
 * directionality and an availability flag that starts true; the text form prints all four fields.
 */
using System;
using UnityEngine;

[Serializable]
public class BorderCrossing : ManagedArrayElement<BorderCrossing>
{
    public PackedCoordinate origin;
    public PackedCoordinate destination;
    public Directionality directionality;
    public bool availableFlag = true;



    public BorderCrossing()
	{
	}

    public override string ToString()
    {
        return string.Format("[BorderCrossing from {0} - to {1}; dir {2}, avail {3}]", origin, destination, directionality, availableFlag);
    }

    /// <summary>
    /// Equals is not overridden in this class, so this compares references.
    /// </summary>
    public bool ManagedArrayEquals(BorderCrossing _other)
    {
        return Equals(_other);
    }
}
