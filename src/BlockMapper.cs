/*
 * Translates Minecraft block id and data pairs into this engine's SimpleBlockData. AddMapping
 * fills a 256-slot table indexed by id. Each slot either lists results by data value or, for a
 * non-subtype interpretation, holds one key entry at index 0. EquivalentTo reads that table and
 * decodes stairs or doors through DirectionMapper when the key asks for it. Any miss returns a
 * configurable fallback block and is counted in a per-id record, which
 * GetListOfRequestedButUnknownBlocks reports with the most requested first.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Linq;

public class BlockMapper
{
    /// <summary>
    /// Sentinel for unfilled slots: AddMapping pads lists with it, and EquivalentTo treats a slot
    /// holding it as a miss.
    /// </summary>
    public static SimpleBlockData InvalidBlock = new SimpleBlockData(InvalidId, 0);
    public const int InvalidId = -1;

    /// <summary>
    /// For each Minecraft id that missed, keeps the data value of its first miss and how many times
    /// it missed; later misses with other data values only raise the count.
    /// </summary>
    private Dictionary<int, UnknownBlock> unknownBlockDict = new Dictionary<int, UnknownBlock>();


    /// <summary>
    /// Block returned for every miss; it starts as InvalidBlock and SetIdForUnfoundBlocks replaces
    /// it.
    /// </summary>
    SimpleBlockData blockNotFound = BlockMapper.InvalidBlock;

    private DirectionMapper stairMapper;
    private DirectionMapper doorMapper;

    /* store id-data pairs in lists
     * id must be between 0 and 255 (the max size of a byte)
     * the data must represent the index of the value of each block in his list. For example: smooth stone can have two values - 0 for standard smooth stone, 7 for colored smooth stone. Therefore, the CraftBlock for standard smooth stone must be positioned in the first position (0) and the topaz one in the seventh (7)
    */
    List<SimpleBlockData>[] IdLists = new List<SimpleBlockData>[256];

    public BlockMapper()
    {
        // keys seen by east...
        stairMapper = new DirectionMapper(3, 2, 0, 1);
        // Arguments are in the order north, south, east, west, so for doors Minecraft value 1 is
        // south and 2 is west, while the stair mapper above has those two swapped.
        doorMapper = new DirectionMapper(3, 1, 0, 2);

        // Maps Minecraft 0:0 to engine 0:0 as a plain subtype entry, so that slot is filled from
        // the start.
        AddMapping(new SimpleBlockData(0, 0, DataInterpretation.SubtypeValue), new SimpleBlockData(0, 0, DataInterpretation.SubtypeValue));
    }

    /// <summary>
    /// Ids outside 0–255, or ids with no list, miss. If entry 0 carries a non-subtype
    /// interpretation, the whole id is decoded by InterpretedEquivalentBlockTo and data is not used
    /// as an index. Otherwise data indexes the list: with entries at 0 and 7, data 3 lands on
    /// padding and misses, and so does data 8.
    /// </summary>
    public SimpleBlockData EquivalentTo(int minecraft_id, int minecraft_data)
    {
        if (minecraft_id < 0 || minecraft_id >= IdLists.Length)
        {
            return BlockNotFound(minecraft_id, minecraft_data);
        }

        var blockList = IdLists[minecraft_id];

        // blocks not found are tied exclusivly to the id.
        if (blockList == null)
        {
            return BlockNotFound(minecraft_id, minecraft_data);
        }

        if (blockList[0].interpretation != DataInterpretation.SubtypeValue)
        {
            return InterpretedEquivalentBlockTo(minecraft_id, minecraft_data, blockList[0]);
        }

        if ((minecraft_data < 0) || (minecraft_data >= blockList.Count))
        {
            return BlockNotFound(minecraft_id, minecraft_data);
        }

        SimpleBlockData candidate = blockList[minecraft_data];
        if (candidate.Equals(InvalidBlock))
        {
            return BlockNotFound(minecraft_id, minecraft_data);
        }

        return candidate;
    }

    /// <summary>
    /// Records the miss and returns the current fallback block; the stored data value stays the one
    /// from the first miss for that id.
    /// </summary>
    private SimpleBlockData BlockNotFound(int minecraft_id, int minecraft_data)
    {
        if(!unknownBlockDict.ContainsKey(minecraft_id))
        {
            unknownBlockDict[minecraft_id] = new UnknownBlock(minecraft_id, minecraft_data, 1);
        }
        else
        {
            unknownBlockDict[minecraft_id].TimesRequested++;
        }
        
        return blockNotFound;
    }

    /// <summary>
    /// Doors are split off and return a block 0:0 whose interpretation depends on bit 0x8 of the
    /// data. For other kinds the key's id is kept and only its data byte is replaced by the decoded
    /// value, which leaves the stored key unchanged because the struct is copied.
    /// </summary>
    private SimpleBlockData InterpretedEquivalentBlockTo(int minecraft_id, int minecraft_data, SimpleBlockData key)
    {
        switch (key.interpretation)
        {
            case DataInterpretation.Door:
                return InterpretDoorBlock(minecraft_data);
        }


        SimpleBlockData result = key;
        int data = InterpretedEquivalentDataTo(minecraft_data, key);
        // Catches the -1 that InterpretedEquivalentDataTo returns for unsupported interpretations,
        // along with any value outside 0–255, and turns it into a miss.
        if (data != ((int)((byte)data)))
        {
            return BlockNotFound(minecraft_id, minecraft_data);
        }

        result.data = (byte)data;
        return result;
    }

    /// <summary>
    /// Only stairs are decoded: the low two bits give the facing, mapped through stairMapper. For
    /// example, data 2 is south under (3, 2, 0, 1) and becomes BlockDirection.Left. Higher bits are
    /// logged and dropped, so data 6 decodes like 2.
    /// </summary>
    private int InterpretedEquivalentDataTo(int minecraft_data, SimpleBlockData key)
    {
        switch (key.interpretation)
        {
            case DataInterpretation.Stairs:
                int directionBits = minecraft_data & ~0x3;
                if (directionBits != 0)
                {
                    Debug.LogWarningFormat("Upside-down stairs are not supported; found block with data {0} ({1})",
                        minecraft_data, directionBits);
                }
                return (int)this.stairMapper.MapMinecraftDirectionToBlockDirection(minecraft_data & 0x3);
        }

        Debug.LogWarningFormat("Unable to interpet minecraft data value {0} using interpretation {1}",
            minecraft_data,
            key.interpretation);
        return -1;

    }

    /// <summary>
    /// Returns false when the mapping is rejected: id outside 0–255, slot already filled, a
    /// non-subtype interpretation with non-zero source or target data, or data above 0 while entry
    /// 0 is interpreted. The stored copy takes the Minecraft side's interpretation. Padding fills
    /// the gaps, so mapping data 7 first leaves slots 0–6 as InvalidBlock.
    /// </summary>
    public bool AddMapping(SimpleBlockData minecraftBlock, SimpleBlockData voxelEngineBlock)
    {
        var id = minecraftBlock.id;
        var data = minecraftBlock.data;
        var interpretation = minecraftBlock.interpretation;

        SimpleBlockData k = voxelEngineBlock;
        k.interpretation = interpretation;


        // block id must be between 0 and 255 (the max size of a byte)
        if ((id < 0) || (id >= IdLists.Length))
        {
            return false;
        }
        var list = IdLists[id];

        // A new list is stored into IdLists only after every check passes.
        if (list == null)
            list = new List<SimpleBlockData>();

        while (list.Count <= data)
            list.Add(InvalidBlock);

        if (!list[data].Equals(InvalidBlock))
        {
            return false;
        }

        if (interpretation != DataInterpretation.SubtypeValue)
        {
            if ((data != 0) || (k.data != 0))
            {
                return false;
            }
        }

        if (data > 0)
        {
            DataInterpretation i = list[0].interpretation;
            if (i != DataInterpretation.SubtypeValue)
            {
                return false;
            }
        }

        list[data] = k;
        IdLists[id] = list;

        return true;
    }

    /// <summary>
    /// Later misses return this id with data 0; blocks already returned are not affected.
    /// </summary>
    public void SetIdForUnfoundBlocks(int id)
    {
        blockNotFound = new SimpleBlockData(id, 0);
    }

    /// <summary>
    /// Returns a placeholder block only; GetDoorBlock builds the real door from the data of both
    /// halves.
    /// </summary>
    SimpleBlockData InterpretDoorBlock(int minecraft_data)
    {
        if ((minecraft_data & 0x8) == 0)
        {
            return new SimpleBlockData(0, 0, DataInterpretation.StairSubtypeFirstHalf);
        }

        return new SimpleBlockData(0, 0, DataInterpretation.SubtypeValue);
    }

    /// <summary>
    /// Builds one engine door from the lower and upper Minecraft data, based on entry 0 of mc_id,
    /// which must already have a mapping. The main-part flag is always set; the right-hand flag
    /// comes from upper bit 0x1, the state flag from lower bit 0x4, and the direction from the
    /// lower two bits. For example, lower 6 with upper 1 gives west, so Forward, plus the state and
    /// right-hand flags.
    /// </summary>
    public SimpleBlockData GetDoorBlock(int mc_id, int mc_lower_data, int mc_upper_data)
    {
        SimpleBlockData result = IdLists[mc_id][0];
        result.data = (byte)DoorBlock.MAIN_PART_MASK;
        if ((mc_upper_data & 0x1) != 0)
            result.data |= (byte)DoorBlock.RIGHT_HAND_MASK;

        if ((mc_lower_data & 0x4) != 0)
            result.data |= (byte)DoorBlock.DOOR_STATE_MASK;

        int direction = mc_lower_data & 0x3;
        result.data |= (byte)this.doorMapper.MapMinecraftDirectionToBlockDirection(direction);

        return result;
    }

    public List<UnknownBlock> GetListOfRequestedButUnknownBlocks()
    {
        // Builds a new list on each call, ordered from most to least requested.
        var requestedButUnknownBlocks = unknownBlockDict.Values.OrderByDescending(u => u.TimesRequested).ToList();
        return requestedButUnknownBlocks;
    }
}
