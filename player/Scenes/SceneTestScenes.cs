namespace Player
{
    // The scene-loading integration-test scenes: the test object carries DontDestroyIntegrationTestsOnLoad, as these tests
    // need, so it survives the loads it watches.
    public static class SceneTestScenes
    {
        public static void RequestedSceneShouldLoad()
        {
            Test<RequestedSceneShouldLoad>(10f).sceneToLoad = "Login";
        }

        // The first scenes chain on their own: the splash fades into the login, the login loads the main menu.
        public static void ScenesShouldLoadInOrder()
        {
            Test<ScenesShouldLoadInOrder>(20f).scenesToLoad = new[] { "SplashScreen", "Login", "MainMenu" };
        }

        public static void ShouldChangeFromGameToWinScreen()
        {
            Test<ShouldChangeFromGameToWinLoseTieScreen>(20f).desiredResult = ShouldChangeFromGameToWinLoseTieScreen.DesiredResult.Win;
        }

        static T Test<T>(float timeout) where T : UnityEngine.MonoBehaviour
        {
            T test = TestScenes.Test<T>(timeout);
            test.gameObject.AddComponent<DontDestroyIntegrationTestsOnLoad>();
            return test;
        }
    }
}
