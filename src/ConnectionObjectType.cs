/// <summary>
/// Kind of connection object a ConnectionManager holds.
/// </summary>
public enum ConnectionObjectType
{
    Mock = 0,
    Photon
}
