/// <summary>
/// Saved PathTracker state: start, goal, segment and step indices, plus both paths.
/// </summary>
public class PathTrackerSnapshot : Snapshot
{
    public PackedCoordinate lastStart;
    public PackedCoordinate lastGoal;
    public int currentHighLevelSegment;
    public int currentLowLevelStep;
    public VoxelPath currentHighPath;
    public VoxelPath currentLowPath;
}
