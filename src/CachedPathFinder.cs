/// <summary>
/// Wraps another PathFinder and forwards every request to it unchanged, except
/// DoSearchFromStartToGoal, which first asks a 30-entry PathCache for a path with the same start
/// and goal. On a hit, the cached path is returned and nodesToSearch is ignored. On a miss, it
/// searches through the wrapped finder with a default nodesToSearch of 1000, stores the result and
/// returns it. Paths produced by the step-wise SearchForPath calls never enter the cache.
/// </summary>
public class CachedPathFinder : PathFinder
{
    const int NUM_TO_CACHE = 30;
    const int NUM_TO_SEARCH = 1000;

    PathFinder itsPathfinder;
    PathCache cache = new PathCache(NUM_TO_CACHE);

    public CachedPathFinder(PathFinder _itsPathfinder) : base(NodeBank.NODE_BANK_SIZE)
    {
        itsPathfinder = _itsPathfinder;

  
    }

    public override PathPrepResult PrepareForPathRequest(PackedCoordinate start, PackedCoordinate goal)
    {
        return itsPathfinder.PrepareForPathRequest(start, goal);
    }

    public override PathPrepResult NewPathRequest(PackedCoordinate start, PackedCoordinate goal)
    {
        return itsPathfinder.NewPathRequest(start, goal);
    }

    public override PathPrepResult NewPathRequest(PackedCoordinate start, PackedCoordinate goal, ConstrainedArea area)
    {
        return itsPathfinder.NewPathRequest(start, goal, area);
    }

    public override VoxelPath SearchForPath(int nodesToSearch)
    {
        return itsPathfinder.SearchForPath(nodesToSearch);
    }

    public override VoxelPath DoSearchFromStartToGoal(PackedCoordinate start, PackedCoordinate goal, int nodesToSearch = NUM_TO_SEARCH)
    {
        VoxelPath path = cache.GetPathIfCached(start, goal);

        if (path == null)
        {
            path = itsPathfinder.DoSearchFromStartToGoal(start, goal, nodesToSearch);
            cache.Add(path);
        }

        return path;
    }
}
