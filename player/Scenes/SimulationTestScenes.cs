using UnityEngine;

namespace Player
{
    // The simulation test scenes: a UnifiedSimulationController whose initializer and updater assets are the first commit's
    // test ones, over the shipped "Battle Arena".
    public static class SimulationTestScenes
    {
        // 100 steps (20 a second), then rewinds to each listed step and re-simulates, comparing checksums; bullets fired every 3rd step
        // (RewindWithBulletsTest), two int steppers and the path request cop in the checksums.
        public static void Rewinding()
        {
            StandardBulletPoolInitializer bullets = ScriptableObject.CreateInstance<StandardBulletPoolInitializer>();
            bullets.bulletPrefab = Resources.Load<BulletBody>("Bullet");
            Controller(
                new UscxInitializer[]
                {
                    Map(), ScriptableObject.CreateInstance<StandardPathFindingInitializer>(), bullets,
                    ScriptableObject.CreateInstance<RewindWithBulletsTest>(), ScriptableObject.CreateInstance<InitializerWithIntSteppers>(),
                    ScriptableObject.CreateInstance<RewindPathRequestCopTest>()
                },
                ScriptableObject.CreateInstance<RewindingIntegrationTestUpdate>(), 60f);
        }

        // Passes when the map's world builder reports the map built.
        public static void MapBuilder()
        {
            Controller(new UscxInitializer[] { Map() }, ScriptableObject.CreateInstance<MapBuilderFixedUpdater>(), 10f);
        }

        static FlatMapInitializer Map()
        {
            FlatMapInitializer map = ScriptableObject.CreateInstance<FlatMapInitializer>();
            map.mapToLoad = Resources.Load<MapObject>("Battle Arena");
            map.palette = Resources.Load<BlockPalette>("Battle Block Palette");
            return map;
        }

        static UnifiedSimulationController Controller(UscxInitializer[] initializers, UscxUpdater fixedUpdater, float timeout)
        {
            UnifiedSimulationController controller = new GameObject("Simulation").AddComponent<UnifiedSimulationController>();
            controller.gameObject.AddComponent<UnityTest.TestComponent>().timeout = timeout;
            controller.extendedInitializers = initializers;
            controller.extendedFixedUpdaters = new[] { fixedUpdater };
            controller.extendedUpdaters = new UscxUpdater[0];
            return controller;
        }
    }
}
