/// <summary>
/// Fixed-size circular buffer of paths keyed by start and goal. Add fills the next slot and wraps
/// the index, so the oldest entry is overwritten once the buffer is full. Lookup scans every slot
/// and returns the first path whose start and goal both match, or null.
/// </summary>
public class PathCache
{
    struct PathEntry
    {
        public PackedCoordinate start, goal;
        public VoxelPath path;
    }

    int index = 0;

    PathEntry[] cache;

    public PathCache(int circularBufferSize)
    {
        cache = new PathEntry[circularBufferSize];
    }

    public void Add(VoxelPath path)
    {
        cache[index].start = path.start;
        cache[index].goal = path.end;
        cache[index].path = path;

        index++;
        index %= cache.Length;
    }

    public VoxelPath GetPathIfCached(PackedCoordinate start, PackedCoordinate goal)
    {
        for (int i = 0; i < cache.Length; i++)
        {
            if (cache[i].start == start && cache[i].goal == goal)
            {
                return cache[i].path;
            }
        }

        return null;
    }
}
