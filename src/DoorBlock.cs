using System;
using UnityEngine;

/// <summary>
/// A door two blocks tall, stored in its lower cell (the main part). The data keeps the facing in
/// its low two bits, plus the open state, the hinge side and the main-part flag.
/// </summary>
[Serializable]
public class DoorBlock : Block
{
    public const int DOOR_STATE_MASK = 4;
    public const int RIGHT_HAND_MASK = 8;
    public const int MAIN_PART_MASK = 16;

    /// <summary>
    /// A closed door facing Forward: a slab along the cell's -z side, two cells high.
    /// </summary>
    public static Box box = Box.MinMax(Vector3.zero, new Vector3(1f, 2f, 3f / 16f));

    /// <summary>
    /// Opens a closed door and closes an open one, then rebuilds its chunk.
    /// </summary>
    public static void Toggle(Vector3i pos)
    {
        DataBlock block = ServiceLocator.map.GetBlock(pos);
        GetMainPart(ref block, ref pos);
        block.ToggleBit(DOOR_STATE_MASK);
        ServiceLocator.mapManager.SetBlockAndRebuild(pos, block);
    }

    /// <summary>
    /// A door cell without the main-part flag standing on a main part is its upper half: block and
    /// pos then move down to the main part.
    /// </summary>
    public static void GetMainPart(ref DataBlock block, ref Vector3i pos)
    {
        if (block.GetBit(MAIN_PART_MASK))
        {
            return;
        }
        Vector3i below = new Vector3i(pos.x, pos.y - 1, pos.z);
        DataBlock belowBlock = ServiceLocator.map.GetBlock(below);
        if (belowBlock.block is DoorBlock && belowBlock.GetBit(MAIN_PART_MASK))
        {
            block = belowBlock;
            pos = below;
        }
    }

    /// <summary>
    /// An open door swings a quarter turn about its hinge: anticlockwise (seen from above) with
    /// the hinge on the right, clockwise with it on the left.
    /// </summary>
    public static BlockDirection GetFinalBlockDirection(DataBlock block)
    {
        BlockDirection direction = block.direction;
        if (!block.GetBit(DOOR_STATE_MASK))
        {
            return direction;
        }
        return Turn(direction, block.GetBit(RIGHT_HAND_MASK) ? 3 : 1);
    }

    static BlockDirection Turn(BlockDirection direction, int quarterTurnsClockwise)
    {
        BlockDirection[] clockwise = { BlockDirection.Forward, BlockDirection.Right, BlockDirection.Backward, BlockDirection.Left };
        int i = Array.IndexOf(clockwise, direction);
        return clockwise[(i + quarterTurnsClockwise) % 4];
    }

    public override void Build(ChunkMeshBuilder builder, DataBlock block, BlockPosition pos, int index)
    {
        builder.AddBox(pos, Box.TransformBox(box, Vector3.zero, GetFinalBlockDirection(block)));
    }
}
