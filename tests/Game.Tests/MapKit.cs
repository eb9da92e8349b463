using UnityEngine;

// Shared setup of the map and path tests: a fresh engine and service locator, maps from the shipped data or from heights.
static class MapKit
{
    public const string Arena = "Battle Arena";
    public const string BattlePalette = "Battle Block Palette";
    public const string TestPalette = "Test Block Palette";

    public static void Reset()
    {
        EngineHost.Reset();
        Time.fixedDeltaTime = 0.05f;
        ServiceLocator.ResetAllServiceLocatorReferences();
        ServiceLocator.UseLocation(0);
        MapLoader.SetLoadAlgorithm(LoadingMapAlgorithm.OneStep);
    }

    // A match's controller with nothing to run: its sim is what the initializers fill.
    public static UnifiedSimulationController Controller()
    {
        // A Simulation's spells read the card database: a blank one here.
        ServiceLocator.cardDatabase = (CardDatabase)System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(typeof(CardDatabase));
        UnifiedSimulationController controller = new GameObject("Controller").AddComponent<UnifiedSimulationController>();
        controller.extendedInitializers = new UscxInitializer[0];
        controller.extendedUpdaters = controller.extendedFixedUpdaters = new UscxUpdater[0];
        return controller;
    }

    public static Map Load(string map = Arena, string palette = BattlePalette)
    {
        return MapLoader.CreateTestMap(map, palette);
    }

    // One row per z (the first is z = 0), one digit per x: the column height.
    public static MapModel Heights(params string[] rows)
    {
        string heights = string.Join("\n", rows);
        return MapLoader.CreateMapFromHeightString(TestPalette, 1, new[] { heights }, rows[0].Length, rows.Length, true).model;
    }

    public static PackedCoordinate P(int x, int y, int z)
    {
        return new PackedCoordinate(x, y, z);
    }

    public static T Asset<T>() where T : ScriptableObject
    {
        return ScriptableObject.CreateInstance<T>();
    }
}
