using UnityEngine;

namespace Player
{
    // The path-finding integration-test scenes: PathFinderMultiTester over the shipped "Battle Arena" (16×32, 8×8 clusters: the
    // middle wall at z 15 with its gap at x 9..11, covers two blocks high at x 3..4 z 7 and x 11..12 z 24 that nothing can
    // climb) or over maps made from height strings, and each test with inspector values chosen for its map.
    public static class PathTestScenes
    {
        const string Arena = "Battle Arena";
        const string BattlePalette = "Battle Block Palette";
        const string TestPalette = "Test Block Palette";

        public static void LowLevelPath()
        {
            Tester(Resources.Load<MapObject>(Arena), BattlePalette);
            WillFindLowLevelPathTest test = TestScenes.Test<WillFindLowLevelPathTest>(10f);
            test.startX = 2; test.startZ = 2; test.endX = 5; test.endZ = 5;   // one cluster
        }

        public static void MultiLevelPath()
        {
            Tester(Resources.Load<MapObject>(Arena), BattlePalette);
            WillFindMultiLevelPath test = TestScenes.Test<WillFindMultiLevelPath>(10f);
            test.startX = 10; test.startZ = 2; test.endX = 13; test.endZ = 28;
            test.pathMustPassThrough = new[] { new Vector3(10, 1, 15) };   // the gap in the middle wall
        }

        public static void UnreachableNodes()
        {
            Tester(Resources.Load<MapObject>(Arena), BattlePalette);
            WontFindPathToUnreachableNodesTest test = TestScenes.Test<WontFindPathToUnreachableNodesTest>(10f);
            test.startX = 2; test.startZ = 2; test.endX = 11; test.endZ = 24;   // onto the far cover
        }

        // 16×16 flat (8×8 clusters), the goal (8, 10) inside a ring of 9-high pillars around x 7..8, z 10..11, across a
        // cluster border: 256 columns less the ring's 16 are reachable; at the high level, the start and the 16 border nodes
        // outside the ring (2 per side for a run of 8, 1 for the runs of 1 and 3 beside the ring).
        public static void EnclosedArea()
        {
            string[] rows = new string[16];
            for (int z = 0; z < 16; z++)
            {
                rows[z] = z == 9 || z == 12 ? "1111119999111111" : z == 10 || z == 11 ? "1111119119111111" : "1111111111111111";
            }
            Tester(HeightsAsset(rows), TestPalette);
            EnclosedAreaShouldFindNoPathAtAnyLevel test = TestScenes.Test<EnclosedAreaShouldFindNoPathAtAnyLevel>(10f);
            test.startX = 1; test.startZ = 1; test.endX = 8; test.endZ = 10;
            test.expectedLowLevelClosedListSize = 240;
            test.expectedHighLevelClosedListSize = 17;
        }

        // 64×64 flat with the same ring around the goal: the searches must close every reachable node (4 080 low).
        public static void StressTest()
        {
            string[] rows = new string[64];
            for (int z = 0; z < 64; z++)
            {
                string ring = z == 9 || z == 12 ? "9999" : z == 10 || z == 11 ? "9119" : "1111";
                rows[z] = new string('1', 6) + ring + new string('1', 54);
            }
            Tester(HeightsAsset(rows), TestPalette);
            MultiLevelTimeStressTest test = TestScenes.Test<MultiLevelTimeStressTest>(10f);
            test.startX = 1; test.startZ = 1; test.endX = 8; test.endZ = 10;
            test.minNodesOnLowLevelClosedList = 4080;
            test.minNodesOnHighLevelClosedList = 400;
            test.resultOutput = new GameObject("Results").AddComponent<UnityEngine.UI.Text>();
        }

        public static void Recalculating()
        {
            Tester(Resources.Load<MapObject>(Arena), BattlePalette);
            RecalculatingPathsAtAnyLevelShouldYieldTheSameResults test = TestScenes.Test<RecalculatingPathsAtAnyLevelShouldYieldTheSameResults>(20f);
            test.pathAnchors = new[] { Anchors(2, 2, 13, 28), Anchors(13, 3, 1, 29), Anchors(2, 2, 13, 28) };
        }

        public static void BorderLocator()
        {
            BorderLocatorIntegrationTest test = TestScenes.Test<BorderLocatorIntegrationTest>(5f);
            test.mapToLoad = Resources.Load<MapObject>(Arena);
            test.palette = Resources.Load<BlockPalette>(BattlePalette);
            test.clusterWidth = test.clusterHeight = 8;
            test.clusterXToTest = 1;
            test.clusterZToTest = 1;
            // North: x 8 (wall 2 high), 9..11 (the gap), 12..14 (wall), 15 (the outer wall's top); east: the map's edge;
            // south and west: the floor, and the outer wall's top.
            test.expectedNorthBorders = 4;
            test.expectedEastBorders = 0;
            test.expectedSouthBorders = 2;
            test.expectedWestBorders = 2;
        }

        // Block ids mark the roles: 3 a start, 1 an expected neighbour, 2 an expected non-neighbour, 4 ignored (overhead).
        // Start (2, 2) on open ground with a block hanging over (1, 2); start (6, 2) with a two-high wall east of it, which
        // also cuts its two eastern corners.
        public static void NeighbouringLedges()
        {
            BlockPalette palette = ScriptableObject.CreateInstance<BlockPalette>();
            palette.name = "Neighbour Test Palette";
            Block[] blocks = new Block[5];
            SimpleBlockData[] saved = new SimpleBlockData[5];
            for (int id = 0; id < blocks.Length; id++)
            {
                blocks[id] = new Block { name = "Block " + id, blockID = id, solid = id != 0, transparent = id == 0 };
                saved[id] = new SimpleBlockData(id == 0 ? -1 : id, 0);
            }
            palette.blockSet = new[] { new BlockSet { blocks = blocks, minecraftBlocks = saved } };
            EngineHost.RegisterResource(palette.name, palette);
            Map map = MapLoader.CreateMapFromHeightString(palette.name, 1, new[] { "111111111\n111111111\n111111111\n111111111\n111111111" }, 9, 5, true, 1);
            map.model.LoadFromHeightString("000000000\n000000010\n000000000\n000000010", 9, 4, false, 2);
            map.model.LoadFromHeightString("000000000\n000000000\n000000030", 9, 3, true, 2);
            map.model.LoadFromHeightString("000000000\n000000000\n001000100", 9, 3, false, 3);
            map.model.LoadFromHeightString("000000000\n000000000\n050000000", 9, 3, false, 4);
            MapObject asset = Asset(map);
            NeighbouringLedgeTestSetup test = TestScenes.Test<NeighbouringLedgeTestSetup>(5f);
            test.mapToLoad = asset;
            test.palette = palette;
        }

        public static void MapFromHeights()
        {
            TestScenes.Test<MapFromHeightsTest>(5f);
        }

        static PathFinderMultiTester Tester(MapObject map, string palette)
        {
            PathFinderMultiTester tester = new GameObject("PathFinderMultiTester").AddComponent<PathFinderMultiTester>();
            tester.mapDetails = new PathFinderMultiTester.MapDetails { mapToLoad = map, palette = Resources.Load<BlockPalette>(palette) };
            tester.request = new PathFinderMultiTester.Request { nodesToSearchPerUpdate = 10 };
            tester.results = new PathFinderMultiTester.Results();
            tester.drawingSettings = new PathFinderMultiTester.DrawingSettings();
            return tester;
        }

        static RecalculatingPathsAtAnyLevelShouldYieldTheSameResults.PathAnchors Anchors(byte startX, byte startZ, byte endX, byte endZ)
        {
            return new RecalculatingPathsAtAnyLevelShouldYieldTheSameResults.PathAnchors { startX = startX, startZ = startZ, endX = endX, endZ = endZ };
        }

        // One row of height digits per z: the map asset, as the game's MapSaver writes one.
        static MapObject HeightsAsset(string[] rows)
        {
            return Asset(MapLoader.CreateMapFromHeightString(TestPalette, 1, new[] { string.Join("\n", rows) }, rows[0].Length, rows.Length, true));
        }

        static MapObject Asset(Map map)
        {
            MapObject asset = ScriptableObject.CreateInstance<MapObject>();
            MapSaver.ExportToObject(asset, map.model);
            asset.numBlocks = map.model.maxBlockPosition;
            Object.Destroy(map.gameObject);
            return asset;
        }
    }
}
