/// <summary>
/// What a BlockTopology entry holds: one face (same values as CubeSide, four vertices) or a
/// group of vertices lit as one (Vertex, Model).
/// </summary>
public enum BlockTopologyType
{
    Front = CubeSide.Front,
    Back = CubeSide.Back,
    Right = CubeSide.Right,
    Left = CubeSide.Left,
    Top = CubeSide.Top,
    Bottom = CubeSide.Bottom,
    Vertex,
    Model
}
