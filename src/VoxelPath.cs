using System;
using System.Linq;

[Serializable]
public class VoxelPath
{
    public enum SearchResult
    {
        NoPathRequested,
        Searching,
        NoPathFound,
        PathFound,
    }

    public SearchResult result;
    public PackedCoordinate[] path;
    public PackedCoordinate start;
    public PackedCoordinate end;
    public int nodeBankSize;
    public int closedListSize;
    public int openListSize;
    public int nodesSearched;
    public bool isLowLevelPath;

    public float totalCost;
    public float[] costs;

    /// <summary>
    /// A string representation of the path
    /// </summary>
    /// <returns>a string representation of the path</returns>
    public override string ToString()
    {
        int pathLength = -1;
        if (path != null)
        {
            pathLength = path.Length;
        }
        return string.Format("Voxel Path: {0}; path is {1} elements long; searched {2} nodes ({3} open, {4} closed, bank size {5}), " +
                             "StartNode: {6}, EndNode: {7}, isLowLevel:{8}", 
                                 result, pathLength, nodesSearched, openListSize, closedListSize, nodeBankSize, start, 
                                                                        end, isLowLevelPath);
    }

    /// <summary>
    /// Updates the start and end in the voxel path to the start and end of the path array
    /// </summary>
    public void UpdateStartAndEndFromPath()
    {
        if (path != null && path.Length > 0)
        {
            start = path[0];
            end = path[path.Length - 1];
        }
    }

    /// <summary>
    /// For unit test purposes, check if the paths are equivalent
    /// </summary>
    /// <param name="obj">Path to check</param>
    /// <returns>Whether the paths are equal</returns>
    public override bool Equals(object obj)
    {
        var otherPath = obj as VoxelPath;
        return Equals(otherPath, true);
    }

    /// <summary>
    /// Strongly typed version of equals for unit test purposes
    /// </summary>
    /// <param name="other">the voxel path to compare</param>
    /// <param name="explain">whether to explain what we are testing for equality (for comparison reasons)</param>
    /// <returns>whether the two are the same</returns>
    public bool Equals(VoxelPath other, bool explain)
    {
        if (other == null)
        {
            return false;
        }

        bool resultsAreEqual = result.Equals(other.result);
        bool pathsAreEqual;
        if (path == null && other.path == null)
        {
            pathsAreEqual = true;
        }
        else if (path == null || other.path == null)
        {
            pathsAreEqual = false;
        }
        else
        {
            pathsAreEqual = path.SequenceEqual(other.path);
        }

        bool startsAreEqual = start.Equals(other.start);
        bool endsAreEqual = end.Equals(other.end);
        bool nbsAreEqual = nodeBankSize.Equals(other.nodeBankSize);
        bool csAreEqual = closedListSize.Equals(other.closedListSize);
        bool osAreEqual = openListSize.Equals(other.openListSize);
        bool nsAreEqual = nodesSearched.Equals(other.nodesSearched);
        bool llAreEqual = isLowLevelPath == other.isLowLevelPath;

        bool isEqual = resultsAreEqual && pathsAreEqual && startsAreEqual && 
                        endsAreEqual && nbsAreEqual && csAreEqual && osAreEqual && nsAreEqual && llAreEqual;

        return isEqual;
    }

    public override int GetHashCode()
    {
        return CreateChecksum();
    }

    public int CreateChecksum()
    {
        // Path costs and total cost are left out of the checksum and of Equals.
        int check = 1349 + 83*result.GetHashCode() + 83*start.GetHashCode() + 83*end.GetHashCode()
                    + 83*nodeBankSize.GetHashCode() + 83*closedListSize.GetHashCode() + 83*openListSize.GetHashCode()
                    + 83*nodesSearched.GetHashCode();
        if (isLowLevelPath)
        {
            check += 35; //Make sure this isn't zero even if the path was zero length
        }
        // Keeps a null path distinct from an empty one.
        if (path == null)
        {
            check -= 1301;
        }
        else
        {
            for (int i = 0; i < path.Length; i++)
            {
                check += 87*path[i].GetHashCode();
            }
        }
        return check;
    }

    /// <summary>
    /// Costs and totalCost are not copied, so a clone has a null costs array and a zero total.
    /// </summary>
    public static VoxelPath CloneFrom(VoxelPath _other)
    {
        if (_other == null)
        {
            return null;
        }

        var twin = new VoxelPath()
                   {
                       result = _other.result,
                       path = null,  //To be set below
                       start = _other.start,
                       end = _other.end,
                       nodeBankSize = _other.nodeBankSize,
                       closedListSize = _other.closedListSize,
                       openListSize = _other.openListSize,
                       nodesSearched = _other.nodesSearched,
                       isLowLevelPath = _other.isLowLevelPath
                   };

        if (_other.path != null)
        {
            twin.path = (PackedCoordinate[]) _other.path.Clone();
        }

        return twin;
    }
}
