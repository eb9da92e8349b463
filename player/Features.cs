using System;
using System.IO;
using Cuke4Nuke.Framework;
using UnityEngine;

namespace Player
{
    // The host's part of the Cuke4Nuke runs: every feature text shipped beside its step definitions (src/NAME.feature beside
    // the class NAME) runs through FeatureRunner, each scenario in a fresh world: the engine reset and the "Cuke4Nuke" scene, which holds what
    // the steps reach through the ServiceLocator (the connection manager over the mock connection).
    public static class Features
    {
        public static int RunAll()
        {
            int failed = 0;
            foreach (string feature in Directory.GetFiles(AppContext.BaseDirectory, "*.feature"))
            {
                Console.WriteLine("[feature] " + Path.GetFileName(feature));
                Type steps = typeof(LoginScene).Assembly.GetType(Path.GetFileNameWithoutExtension(feature));
                failed += FeatureRunner.Run(File.ReadAllText(feature), steps, NewWorld);
            }
            Console.WriteLine("[features] " + failed + " failed scenarios");
            return failed == 0 ? 0 : 1;
        }

        static void NewWorld()
        {
            EngineHost.Reset();
            ServiceLocator.ResetAllServiceLocatorReferences();
            ServiceLocator.UseLocation(0);
            Scenes.RegisterAll();
            EngineHost.RegisterScene("Cuke4Nuke", Build);
            EngineHost.LoadFirstScene("Cuke4Nuke");
        }

        static void Build()
        {
            GameObject manager = new GameObject("ConnectionManager");
            manager.AddComponent<MockConnectionObject>();
            manager.AddComponent<ConnectionManager>().mapsPerLevel = Resources.Load<MapsPerLevels>("MapsPerLevel");
        }
    }
}
