/// <summary>
/// The six faces of a block cell. Front is +z, Right is +x, Top is +y.
/// </summary>
public enum CubeSide
{
    Front = 0,
    Back = 1,
    Right = 2,
    Left = 3,
    Top = 4,
    Bottom = 5
}
