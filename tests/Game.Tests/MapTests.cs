/*
 * Tests the voxel map code on shipped and generated maps. The cases are loading through the match
 * initializers, height-string and blank maps, export and re-import, walking, deleting a block and
 * rewinding it, rays on shaped blocks, and the light maps read by chunk renderers. Each test
 * starts with MapKit.Reset, which sets a 0.05 s fixed step and the one-step loader. Most maps come
 * from MapKit helpers. Blocks are addressed as x, y (height), z, with the floor at y 0.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// Maps load, save, collide and light.
public class MapTests
{
    [Fact]
    public void MatchLoadsTheListedArenaAndMapsUnknownBlocks()
    {
        MapKit.Reset();
        PlayerPrefs.DeleteAll();
        // All prefs are cleared and Dev-Map is set to 1 before the initializer, set to take its
        // map from the list through the prefs, reads them.
        PlayerPrefs.SetInt("Dev-Map", 1);
        UnifiedSimulationController controller = MapKit.Controller();
        StandardMapInitializer standard = MapKit.Asset<StandardMapInitializer>();
        standard.mapSourceMethod = StandardMapInitializer.MapSource.MapListUsingPlayerPrefs;
        standard.mapList = Resources.Load<MapList>("MapList");
        standard.palette = Resources.Load<BlockPalette>(MapKit.BattlePalette);
        standard.loadingTypeAlgorithm = LoadingMapAlgorithm.OneStep;
        MapsPerLevels perLevel = Resources.Load<MapsPerLevels>("MapsPerLevel");
        // Every map the level-0 list accepts must load from the map list before the initializer
        // runs.
        Assert.All(perLevel.GetAcceptedMapsForSpecificLevel(0), n => Assert.NotNull(standard.mapList.LoadMap(n)));
        standard.Initialize(controller);

        MapModel model = controller.sim.map;
        // The initializer's model and the locator's map model are the same object.
        Assert.Same(ServiceLocator.map.model, model);
        // 16 wide in x, 32 high in y, 32 deep in z.
        Assert.Equal(new Vector3(16, 32, 32), model.maxBlockPosition);
        Assert.Null(controller.sim.mapClusterData);
        Assert.Empty(ServiceLocator.mapManager.blockMapper.GetListOfRequestedButUnknownBlocks());
        Assert.Equal(2, model.GetBlock(5, 0, 5).blockID);
        Assert.IsType<StairBlock>(model.GetBlock(11, 1, 11).block);
        Assert.Equal(BlockDirection.Left, model.GetBlock(11, 1, 11).direction);
        DataBlock door = model.GetBlock(4, 1, 15);
        Assert.IsType<DoorBlock>(door.block);
        Assert.True(door.GetBit(DoorBlock.MAIN_PART_MASK));
        // The door's main part is at y 1, and the cell above it reads as empty.
        Assert.True(model.GetBlock(4, 2, 15).IsEmpty());
        // The map's chunks are built during these two frames, and isBuilt is checked only after
        // them.
        EngineHost.RunFrames(2);
        Assert.True(ServiceLocator.map.isBuilt);

        // The test palette lacks grass: the flat initializer maps it to the unknown block.
        FlatMapInitializer flat = MapKit.Asset<FlatMapInitializer>();
        flat.mapToLoad = standard.mapList.LoadMap(1);
        flat.palette = Resources.Load<BlockPalette>(MapKit.TestPalette);
        flat.Initialize(controller);
        // The same cell held id 2 with the battle palette. With the test palette it becomes id 1,
        // and the request for 2:0 is listed as unknown.
        Assert.Equal(1, controller.sim.map.GetBlock(5, 0, 5).blockID);
        Assert.Contains(ServiceLocator.mapManager.blockMapper.GetListOfRequestedButUnknownBlocks(), u => u.ToString().Contains("2:0"));
    }

    [Fact]
    public void TestBlankAndHeightStringMaps()
    {
        MapKit.Reset();
        MapModel flat = MapKit.Load("Test - Flatland", MapKit.TestPalette).model;
        Assert.Equal(1, flat.GetBlock(3, 0, 3).blockID);
        Assert.True(flat.GetBlock(3, 1, 3).IsEmpty());
        // Flatland is 8 × 32 × 8, with its floor only at y 0.
        Assert.Equal(new Vector3(8, 32, 8), flat.maxBlockPosition);

        // A blank map allocates no chunks: every chunk slot is null.
        Assert.All(MapLoader.CreateBlankMap(MapKit.TestPalette, 1).chunks, c => Assert.Null(c));

        // Spaces are skipped, so each row gives six digits, and height h fills y 0 to h-1. Row 0
        // "000 002" puts 2 at x 5 (solid at y 1, empty at y 2). Row 1 gives heights 1 at x 2 and x
        // 3, and 0 at x 4 (empty even at y 0). Row 2 gives 5 at x 0 (solid up to y 4).
        MapModel heights = MapLoader.CreateMapFromHeightString(MapKit.TestPalette, 1, new[] { "000 002\n001 100\n500 000" }, 6, 3, true).model;
        Assert.True(heights.GetBlock(5, 1, 0).IsSolid() && heights.GetBlock(5, 2, 0).IsEmpty());
        Assert.True(heights.GetBlock(2, 0, 1).IsSolid() && heights.GetBlock(3, 0, 1).IsSolid() && heights.GetBlock(4, 0, 1).IsEmpty());
        Assert.True(heights.GetBlock(0, 4, 2).IsSolid() && heights.GetBlock(0, 5, 2).IsEmpty());
        Assert.Equal(new Vector3(6, 32, 3), heights.maxBlockPosition);
    }

    [Fact]
    public void ExportedMapImportsBackWithTheSameBlocks()
    {
        MapKit.Reset();
        MapModel original = MapKit.Load().model;
        MapObject asset = MapKit.Asset<MapObject>();
        MapSaver.ExportToObject(asset, original);
        // The size is set on the asset after ExportToObject, so the copy carries the original's
        // dimensions.
        asset.numBlocks = original.maxBlockPosition;

        MapModel copy = MapLoader.ImportFromObject(asset, Resources.Load<BlockPalette>(MapKit.BattlePalette).blockSet, 1, false).model;
        Assert.NotSame(original, copy);
        Assert.Equal(original.maxBlockPosition, copy.maxBlockPosition);
        // Compares the lowest 8 layers of the whole 16 × 32 footprint, cell by cell.
        for (int x = 0; x < 16; x++)
            for (int y = 0; y < 8; y++)
                for (int z = 0; z < 32; z++)
                    Assert.Equal(original.GetBlock(x, y, z).blockID, copy.GetBlock(x, y, z).blockID);
    }

    [Fact]
    public void WalkerFallsStandsStepsUpAndDeletedBlocksReturnOnRewind()
    {
        MapKit.Reset();
        MapModel model = MapKit.Load().model;
        MapWalker walker = new MapWalker(1.8f, 0.4f, new Vector3(10.5f, 3f, 11.5f), 90f, 0f, model);
        // These 20 steps of -0.25 would drop the walker by 5, but it stops on the floor and stands
        // at y 1.
        for (int i = 0; i < 20; i++)
            walker.Move(new Vector3(0f, -0.25f, 0f));
        Assert.Equal(1f, walker.position.y, 2);
        Assert.True(walker.IsGrounded());

        // East: up the stair at x 11 onto the platform at x 12..14 (top at y 2).
        for (int i = 0; i < 20; i++)
            walker.Move(new Vector3(0.1f, -0.25f, 0f));
        // Each step also moves 0.1 east: 20 steps take x from 10.5 to about 12.5, up the stair and
        // onto the platform top at y 2.
        Assert.Equal(2f, walker.position.y, 2);
        Assert.InRange(walker.position.x, 12f, 13f);

        // A wall stops the walker: the outer wall at x 15 is 3 high.
        for (int i = 0; i < 40; i++)
            walker.Move(new Vector3(0.1f, -0.25f, 0f));
        // 40 more steps would reach x 16.5. The wall at x 15 holds it back, and the 14.61 bound
        // leaves room for the walker's own extent.
        Assert.InRange(walker.position.x, 14f, 14.61f);

        BlockManager blocks = new BlockManager();
        // The snapshot comes before the deletion is recorded. Restoring it must put the plank back
        // and empty the deleted list.
        Snapshot before = blocks.CreateSnapshot();
        Vector3i pos = new Vector3i(3, 1, 7);
        DataBlock plank = model.GetBlock(pos);
        blocks.AddBlockToDeletedList(plank, pos);
        // The cell is cleared through the map manager, and the next assert shows it changes the
        // same model the walker used.
        ServiceLocator.mapManager.SetBlockAndRebuild(pos, new DataBlock());
        Assert.True(model.GetBlock(pos).IsEmpty());
        blocks.RestoreSnapshot(before, 0);
        Assert.Equal(plank.blockID, model.GetBlock(pos).blockID);
        Assert.Empty(blocks.blocksDeleted);
    }

    // Downward rays onto shaped blocks: the hit distance shows which part of the cell they hit.
    [Fact]
    public void RaysHitTheShapesOfStairDoorAndFence()
    {
        MapKit.Reset();
        Map map = MapKit.Load("Test - Flatland", MapKit.TestPalette);
        MapModel model = map.model;
        // Blocks on the flatland floor at y 1: a stair facing Forward, a closed door's main part,
        // two fence posts, and a plain block beside the second post as its solid neighbour.
        model.SetBlock(1, 1, 1, new DataBlock(4, (byte)BlockDirection.Forward));
        model.SetBlock(3, 1, 1, new DataBlock(5, (byte)DoorBlock.MAIN_PART_MASK));
        model.SetBlock(5, 1, 1, new DataBlock(6, 0));
        model.SetBlock(5, 1, 5, new DataBlock(6, 0));
        model.SetBlock(6, 1, 5, new DataBlock(1, 0));

        // Rays start at y 5 going down, so the distance is 5 minus the hit height. 3 is the stair
        // top at 2, 3.5 is 1.5, and 4 is the floor top at 1.
        Assert.Equal(3f, Down(model, 1.5f, 1.25f), 3);   // stair, high half (z 0..0.5 facing Forward)
        Assert.Equal(3.5f, Down(model, 1.5f, 1.75f), 3); // stair, low half
        Assert.Equal(2f, Down(model, 3.5f, 1.1f), 3);    // door slab, two cells high, along the -z side
        Assert.Equal(4f, Down(model, 3.5f, 1.5f), 3);    // beside the slab: down to the floor
        Assert.Equal(3f, Down(model, 5.5f, 1.5f), 3);    // fence post
        Assert.Equal(4f, Down(model, 5.1f, 1.5f), 3);    // no rails without a solid neighbour
        // 3.0625 is a hit at 1.9375, a rail just below the post's top at 2.
        Assert.Equal(3.0625f, Down(model, 5.1f, 5.5f), 3); // x rail towards the solid neighbour

        model.SetBlock(3, 1, 1, new DataBlock(5, (byte)(DoorBlock.MAIN_PART_MASK | DoorBlock.DOOR_STATE_MASK)));
        Assert.Equal(4f, Down(model, 3.5f, 1.1f), 3);    // an open door has swung away
    }

    /// <summary>
    /// Casts from (x, 5, z) straight down with 10 as the starting distance. The result is whatever
    /// Raycast leaves in distance.
    /// </summary>
    static float Down(MapModel model, float x, float z)
    {
        float distance = 10f;
        MapRayIntersection.Raycast(model, new Ray(new Vector3(x, 5f, z), Vector3.down), ref distance);
        return distance;
    }

    [Fact]
    public void LightsFillTheLightmapsThatChunkLightBuilderReads()
    {
        MapKit.Reset();
        Map map = MapLoader.ImportFromObject(Resources.Load<MapObject>(MapKit.Arena), Resources.Load<BlockPalette>(MapKit.BattlePalette).blockSet, 1, true);
        map.AllowLights(true);
        // Sun light is 10 in the open cell at (5, 1, 5) and 0 inside the floor block below it.
        Assert.Equal(10, DirectSunLightmap.instance.GetLight(new Vector3i(5, 1, 5)));
        Assert.Equal(0, DirectSunLightmap.instance.GetLight(new Vector3i(5, 0, 5)));
        Assert.Equal(10, SunLightmap.instance.GetLight(new Vector3i(5, 1, 5)));
        int glowNear = GlowLightmap.instance.GetLight(new Vector3i(7, 4, 15));
        int glowFar = GlowLightmap.instance.GetLight(new Vector3i(7, 4, 18));
        // The glow weakens with distance: three cells further along z it is lower but still above
        // 0.
        Assert.True(glowNear > glowFar && glowFar > 0, glowNear + " " + glowFar);
        Assert.Equal(0, GlowLightmap.instance.GetLight(new Vector3i(13, 1, 28)));

        EngineHost.RunFrames(2);
        Assert.True(map.isBuilt);
        ChunkRenderer lampChunk = map.model.GetChunk(0, 0, 1).chunkRenderer;
        ChunkRenderer farChunk = map.model.GetChunk(1, 0, 3).chunkRenderer;
        // Each chunk vertex gets a colour. Green stays exactly 85 throughout the far chunk and
        // rises above 85 in the lamp's chunk.
        Assert.Equal(lampChunk.vertices.Length, lampChunk.colors.Length);
        Assert.Contains(lampChunk.colors, c => c.g > 85);
        Assert.All(farChunk.colors, c => Assert.Equal(85, c.g));
        Assert.Contains(farChunk.colors, c => c.r == 255);
    }
}
