using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityTest;

namespace Player
{
    // The integration-test scenes of the first commit's UnityTest components, by name, in the order the runner plays them
    // (`dotnet run --project player -- --tests [NAME...]`); each also opens as a scene, as Play on it would.
    public static class TestScenes
    {
        static readonly List<KeyValuePair<string, Action>> scenes = new List<KeyValuePair<string, Action>>
        {
            Scene("WillFindLowLevelPathTest", PathTestScenes.LowLevelPath),
            Scene("WillFindMultiLevelPath", PathTestScenes.MultiLevelPath),
            Scene("WontFindPathToUnreachableNodesTest", PathTestScenes.UnreachableNodes),
            Scene("EnclosedAreaShouldFindNoPathAtAnyLevel", PathTestScenes.EnclosedArea),
            Scene("MultiLevelTimeStressTest", PathTestScenes.StressTest),
            Scene("RecalculatingPathsAtAnyLevelShouldYieldTheSameResults", PathTestScenes.Recalculating),
            Scene("BorderLocatorIntegrationTest", PathTestScenes.BorderLocator),
            Scene("NeighbouringLedgeTestSetup", PathTestScenes.NeighbouringLedges),
            Scene("MapFromHeightsTest", PathTestScenes.MapFromHeights),
            Scene("RequestedSceneShouldLoad", SceneTestScenes.RequestedSceneShouldLoad),
            Scene("ScenesShouldLoadInOrder", SceneTestScenes.ScenesShouldLoadInOrder),
            Scene("RewindingIntegrationTestUpdate", SimulationTestScenes.Rewinding),
            Scene("MapBuilderFixedUpdater", SimulationTestScenes.MapBuilder),
            Scene("HudIntegrationTest", SimulationTestScenes.Hud),
            Scene("PassIfAnimationStarts", SimulationTestScenes.AnimationStarts),
            Scene("PassIfAnimationStartsAndValuesAreCorrect", SimulationTestScenes.AnimationValues),
            Scene("PassIfAnimationsArePlayingSimultaneously", SimulationTestScenes.AnimationsSimultaneously),
            Scene("PassIfAnimationsArePlayingSimultaneouslyAndValues", SimulationTestScenes.AnimationsSimultaneouslyAndValues),
            Scene("SimulatedNetworkShouldBeInSync", SimulationTestScenes.InSync),
            Scene("SimulatedNetworkShouldNotBeInSync", SimulationTestScenes.OutOfSync),
            Scene("SimulationShouldExpectToNotBeSynced", SimulationTestScenes.NeverInSync),
            Scene("it_ConnectToAnEmptyRoom", NetworkTestScenes.ConnectToAnEmptyRoom),
            // Last: the match's Photon room outlives the engine reset between tests.
            Scene("ShouldChangeFromGameToWinLoseTieScreen", SceneTestScenes.ShouldChangeFromGameToWinScreen),
        };

        // Debug scenes of the first commit's test and developer tools: opened by name, not run by --tests.
        static readonly List<KeyValuePair<string, Action>> debugScenes = new List<KeyValuePair<string, Action>>
        {
            Scene("TestSceneConnection", NetworkTestScenes.TestSceneConnection),
            Scene("Chest Test", DevToolScenes.ChestTest),
            Scene("Rewards Test", DevToolScenes.RewardsTest),
            Scene("Jump To Game Over", DevToolScenes.JumpToGameOver),
            Scene("End Game Quick Access", DevToolScenes.EndGameQuickAccess),
            Scene("Diagnostic Text", DevToolScenes.DiagnosticText),
            Scene("Photon Monitor", DevToolScenes.PhotonMonitor),
            Scene("Match Profile", SimulationTestScenes.MatchProfile),
            Scene("AI Duel", SimulationTestScenes.AiDuel),
        };

        static KeyValuePair<string, Action> Scene(string name, Action build)
        {
            return new KeyValuePair<string, Action>(name, build);
        }

        public static List<string> Names()
        {
            return scenes.ConvertAll(s => s.Key);
        }

        public static List<string> DebugNames()
        {
            return debugScenes.ConvertAll(s => s.Key);
        }

        public static void Register()
        {
            foreach (KeyValuePair<string, Action> scene in scenes.Concat(debugScenes))
            {
                EngineHost.RegisterScene(scene.Key, scene.Value);
            }
        }

        // The test's object: the runner's TestComponent (its timeout) and the test component, whose inspector values the
        // caller sets before the scene wakes.
        public static T Test<T>(float timeout) where T : MonoBehaviour
        {
            GameObject go = new GameObject(typeof(T).Name);
            go.AddComponent<TestComponent>().timeout = timeout;
            return go.AddComponent<T>();
        }
    }
}
