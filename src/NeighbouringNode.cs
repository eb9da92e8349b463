/// <summary>
/// Pairs a location with a cost; for managed array equality, only locations are compared, so costs
/// may differ.
/// </summary>
public struct NeighbouringNode : ManagedArrayElement<NeighbouringNode>
{
    public PackedCoordinate location;
    public float cost;

    public NeighbouringNode(PackedCoordinate _location, float _cost)
    {
        location = _location;
        cost = _cost;
    }


    public bool ManagedArrayEquals(NeighbouringNode _other)
    {
        return location.Equals(_other.location);
    }
}
