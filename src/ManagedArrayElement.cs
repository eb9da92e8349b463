using System;

/// <summary>
/// An element of a ManagedArray; structs implement it, so it is an interface.
/// </summary>
public interface ManagedArrayElement<T>
{
    bool ManagedArrayEquals(T other);
}

// ReSharper disable once InconsistentNaming
[System.Serializable]
public class ClusterManagedArray : ManagedArray<Cluster>
{

    public ClusterManagedArray(int _capacity)
        : base(_capacity)
    {
    }
}

[Serializable]
// ReSharper disable once InconsistentNaming
public class BorderNodeManagedArray : ManagedArray<BorderNode>
{
    public BorderNodeManagedArray(int _capacity)
        : base(_capacity)
    {

    }

    /// <summary>
    /// Equivalent to Clone: copies count and makes a shallow copy of the buffer.
    /// </summary>
    public BorderNodeManagedArray(BorderNodeManagedArray _other)
        : base(_other.capacity)
    {
        count = _other.count;
        buffer = _other.buffer.Clone() as BorderNode[];
    }
}

[Serializable]
// ReSharper disable once InconsistentNaming
public class BorderSetManagedArray : ManagedArray<BorderSet>
{
    public BorderSetManagedArray(int _capacity)
        : base(_capacity)
    {

    }
}
