/// <summary>
/// The way a block faces, kept in the low two bits of DataBlock.data. Forward is +z, Right is +x.
/// </summary>
public enum BlockDirection : byte
{
    Forward = 0,
    Backward = 1,
    Right = 2,
    Left = 3
}
