using System;
using System.Collections.Generic;
using UnityEngine;
using UnityTest;

namespace Player
{
    // Unity Test Tools' runner part: opens each integration-test scene by name, as the runner loads one, runs frames until
    // IntegrationTest reports pass or fail, a script throws (a failure, as the runner counts one), or the scene's TestComponent
    // timeout passes, and prints the result.
    public static class IntegrationTests
    {
        public static int RunAll(IList<string> names)
        {
            if (names.Count == 0)
            {
                names = TestScenes.Names();
            }
            int failed = 0;
            foreach (string name in names)
            {
                string result = Run(name);
                Console.WriteLine("[test] " + name + ": " + result);
                if (result != "Pass")
                {
                    failed++;
                }
            }
            Console.WriteLine("[tests] " + (names.Count - failed) + " passed, " + failed + " failed");
            return failed == 0 ? 0 : 1;
        }

        public static string Run(string scene)
        {
            EngineHost.Reset();
            ServiceLocator.ResetAllServiceLocatorReferences();
            ServiceLocator.UseLocation(0);
            Scenes.RegisterAll();
            IntegrationTest.lastResult = null;
            IntegrationTest.lastMessage = null;
            string thrown = null;
            EngineHost.onException = e => thrown = thrown ?? e.GetType().Name + ": " + e.Message;
            EngineHost.LoadFirstScene(scene);
            float timeout = 5f;
            foreach (TestComponent test in TestComponent.FindAllTestsOnScene())
            {
                timeout = test.timeout;
            }
            while (IntegrationTest.lastResult == null && thrown == null && Time.time < timeout && !EngineHost.quitRequested)
            {
                EngineHost.Frame();
            }
            if (thrown != null)
            {
                return "Fail (" + thrown + ")";
            }
            if (IntegrationTest.lastResult == null)
            {
                return "Timeout (" + timeout + " s)";
            }
            return IntegrationTest.lastResult.Value ? "Pass" : "Fail" + (IntegrationTest.lastMessage != null ? " (" + IntegrationTest.lastMessage + ")" : "");
        }
    }
}
