/// <summary>
/// The level a test search runs at: voxels, clusters, or clusters then voxels.
/// </summary>
public enum PathfindingTechnique
{
    LowLevel,
    HighLevel,
    HighAndLow
}
