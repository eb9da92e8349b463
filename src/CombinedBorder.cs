/*
 * Holds a border between two ledge graphs while it is still being built, with its costs in both
 * directions and its border nodes. ToCompactBorder turns it into the CompactBorder form used for
 * storage.
 */
using System;
using UnityEngine;

[Serializable]
public class CombinedBorder
{
    public PackedCoordinate startOrigin;
    public LedgeGraph workingOrigin;
    public LedgeGraph workingDestination;
    public PackedCoordinate nextOriginScan;
    public PackedCoordinate nextDestinationScan;
    public float originToDestinationCost;
    public float destinationToOriginCost;
    public Directionality directionality;
    public int numBorderNodes;
    public BorderNode[] borderNodes = new BorderNode[CompactBorder.MAX_BORDER_NODES];

    public CompactBorder ToCompactBorder(BorderSide _direction)
    {
        CompactBorder result = new CompactBorder();
        result.start = startOrigin;
        result.side = _direction;
        switch (_direction)
        {
            case BorderSide.East:
            case BorderSide.West:
                // The length counts both ends. East or West borders measure along z, so a start z
                // of 4 and a working origin z of 9 give 6; other sides measure along x.
                result.borderLength = workingOrigin.origin.z - startOrigin.z + 1;
                break;
            default:
                result.borderLength = workingOrigin.origin.x - startOrigin.x + 1;
                break;
        }
        result.numBorderNodes = numBorderNodes;
        // Only the first numBorderNodes entries are copied, and the target array holds
        // MAX_BORDER_NODES (3), so the count must not exceed 3.
        for (int i = 0; i < numBorderNodes; i++)
        {
            result.borderNodes[i] = borderNodes[i];
        }
        result.traversalCost = originToDestinationCost;
        result.reverseCost = destinationToOriginCost;
        result.directionality = directionality;
        return result;
    }
}
