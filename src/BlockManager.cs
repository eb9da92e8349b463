/*
 * Records blocks removed from the map so a rewind can put them back, and batches chunk re-renders.
 * Deleted blocks are appended in order; CreateSnapshot keeps only the list's length, and
 * RestoreSnapshot pops entries newest-first, writing each back through the map manager until the
 * list is that length again. Dirty chunk indices are rebuilt once per Step, but only while the
 * simulation is not rewinding, so during a rewind they accumulate. The constructor registers the
 * instance in ServiceLocator.
 */
using System.Collections.Generic;
using System.Text;

public class BlockManagerSnapshot : Snapshot
{
    /// <summary>
    /// Length of blocksDeleted when the snapshot was taken; restoring trims the list back to it.
    /// </summary>
    public int numberOfDeletedBlocks;
}

public class BlockInfo
{
    public DataBlock block;
    public Vector3i position;
    
    public override int GetHashCode()
    {
        // Weights the block and position hashes differently so swapping their contributions
        // changes the result.
        return 479 * block.GetHashCode() + 563 * position.GetHashCode();
    }

    public override string ToString()
    {
        return string.Format("[{3}:{4} at <{0},{1},{2}>]",
            position.x, position.y, position.z, block.blockID, block.data);
    }
}

public class BlockManager : Steppable, Snapshotable
{
    public LinkedList<BlockInfo> blocksDeleted = new LinkedList<BlockInfo>();
    List<int> dirtyChunks = new List<int>();

    public BlockManager()
    {
        ServiceLocator.blockManager = this;
    }

    void ReestablishBlock(BlockInfo _info)
    {
        ServiceLocator.mapManager.SetBlockAndRebuild(_info.position, _info.block);
    }

    public void AddBlockToDeletedList(DataBlock _block, Vector3i _position)
    {
        blocksDeleted.AddLast(new BlockInfo
        {
            block = _block,
            position = _position
        });
    }

    public void AddIndexOfDirtyChunk(int _index)
    {
        // Keeps each index once, so a chunk marked several times in one step is rebuilt once.
        if (!dirtyChunks.Contains(_index))
        {
            dirtyChunks.Add(_index);
        }
    }

    public void Step(int step, float dt)
    {
        if (!ServiceLocator.simulation.isRewinding())
        {
            Map map = ServiceLocator.map;
            for (int i = 0; i < dirtyChunks.Count; i++)
            {
                Chunk chunk = map.GetChunk(dirtyChunks[i]);
                if (chunk != null && chunk.chunkRenderer != null)
                    chunk.chunkRenderer.UpdateChunkByRebuild();
            }

            // Cleared only after the rebuild; while rewinding the list is kept for the next normal
            // step.
            dirtyChunks.Clear();
        }
    }

    public Snapshot CreateSnapshot()
    {
        return new BlockManagerSnapshot
        {
            numberOfDeletedBlocks = blocksDeleted.Count
        };
    }

    public void RestoreSnapshot(Snapshot _snapshot, int _step)
    {
        BlockManagerSnapshot snap = _snapshot as BlockManagerSnapshot;

        // Example: with 5 entries and a snapshot of 3, the two newest are rebuilt, last first,
        // undoing deletions in reverse order.
        while (blocksDeleted.Count > snap.numberOfDeletedBlocks)
        {
            ReestablishBlock(blocksDeleted.Last.Value);
            blocksDeleted.RemoveLast();
        }
    }

    public string GetName()
    {
        return "BlockManager";
    }

    public override string ToString()
    {
        StringBuilder sb = new StringBuilder();
        sb.AppendFormat("[BlockManager [ {0} deleted block(s): ", blocksDeleted.Count);
        sb.Append("]");
        return sb.ToString();
    }

    public int CreateChecksum()
    {
        return GetQuickChecksum();
    }

    public override int GetHashCode()
    {
        int hash = 89;
        // Sums a weighted hash per entry, so the result does not depend on list order.
        for (LinkedListNode<BlockInfo> it = blocksDeleted.First; it != null; it = it.Next)
        {
            hash += 797 * it.Value.GetHashCode();
        }

        return hash;
    }

    public int GetQuickChecksum()
    {
        // Depends only on how many blocks were deleted, not on which ones.
        int hash = 89 + blocksDeleted.Count;
        return hash;
    }
}
