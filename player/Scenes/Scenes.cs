using UnityEngine;

namespace Player
{
    // The project settings and the scene list, as Unity's build settings hold them.
    public static class Scenes
    {
        public static readonly string[] buildOrder =
        {
            "SplashScreen", "Login", "MainMenu", "Game", "GameTutorial_1", "GameTutorial_2", "GameTutorial_3",
            "Win", "Lose", "Tie", "TutorialWin", "Map Generator"
        };

        // Debug and test scenes, not in the build list.
        public static readonly string[] testScenes = { "LoginMock", "Map Menu", "Map Picker", "Block Editor", "Map Baker", "CloudTimerTest" };

        // Settings, the placeholder hook and every scene setup (build list first, then debug/test scenes).
        public static void RegisterAll()
        {
            Time.fixedDeltaTime = 0.05f;
            EngineHost.frameTime = 1f / 30f;
            EngineHost.onSceneObjectsBuilt = Placeholders.Fill;
            // The setting OFFLINE_PROFILE=1 keeps the player's profile in this device's prefs (PlayerPrefsSaveData), not on the backend.
            if (System.Environment.GetEnvironmentVariable("OFFLINE_PROFILE") == "1")
            {
                ServiceLocator.SaveSystem = new PlayerPrefsSaveData();
            }

            EngineHost.RegisterScene("SplashScreen", SplashScreenSetup.Build);
            EngineHost.RegisterScene("Login", LoginSetup.Build);
            EngineHost.RegisterScene("MainMenu", MainMenuSetup.Build);
            for (int i = 3; i < buildOrder.Length; i++)
            {
                EngineHost.RegisterScene(buildOrder[i], Empty);
            }
            GameSetup.RegisterPrefabs();
            GameHudSetup.RegisterSpellObjects();
            EngineHost.RegisterScene("Game", GameSetup.Build);
            TutorialGameSetup.Register();
            EngineHost.RegisterScene("Win", MatchEndSetup.BuildWin);
            EngineHost.RegisterScene("Lose", MatchEndSetup.BuildLose);
            EngineHost.RegisterScene("Tie", MatchEndSetup.BuildTie);

            EngineHost.RegisterScene("LoginMock", LoginMockSetup.Build);
            EngineHost.RegisterScene("Map Menu", MapMenuSetup.Build);
            EngineHost.RegisterScene("Map Picker", MapPickerSetup.Build);
            EngineHost.RegisterScene("Block Editor", BlockEditorSetup.Build);
            EngineHost.RegisterScene("Map Baker", MapBakerSetup.Build);
            TestScenes.Register();
            EngineHost.RegisterScene("CloudTimerTest", CloudTimerTestSetup.Build);
        }

        public static bool IsRegistered(string name)
        {
            return System.Array.IndexOf(buildOrder, name) >= 0 || System.Array.IndexOf(testScenes, name) >= 0 || TestScenes.Names().Contains(name) || TestScenes.DebugNames().Contains(name);
        }

        // A scene of the build order that no setup below builds.
        static void Empty()
        {
        }
    }
}
