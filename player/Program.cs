/*
 * Main picks one of three modes from its arguments: integration-test scenes, feature files, or an
 * interactive session. In a session, each argument is either a script file to read commands from
 * or a registered scene to open first, and a later argument overrides an earlier one of the same
 * kind. Lines are then fed to Commands.Run until the input ends, a quit command arrives, or the
 * game asks to quit.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Player
{
    // The start: project settings, the first scene (SplashScreen or the one named), then typed commands from stdin or a script file.
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length > 0 && args[0] == "--tests")
            {
                // The arguments after the flag are scene names; with none, RunAll runs every test
                // scene.
                return IntegrationTests.RunAll(new List<string>(args).GetRange(1, args.Length - 1));
            }
            if (args.Length > 0 && args[0] == "--features")
            {
                return Features.RunAll();
            }
            string firstScene = "SplashScreen";
            TextReader input = Console.In;
            // Commands are echoed when input does not come from a terminal, so a log shows each
            // command before its output.
            bool echo = Console.IsInputRedirected;
            foreach (string arg in args)
            {
                if (File.Exists(arg))
                {
                    input = File.OpenText(arg);
                    echo = true;
                }
                else if (Scenes.IsRegistered(arg))
                {
                    firstScene = arg;
                }
                else
                {
                    // Exits with code 2 after listing every scene name the player accepts.
                    Console.Error.WriteLine("Neither a script file nor a scene: " + arg);
                    Console.Error.WriteLine("Scenes: " + string.Join(", ", Scenes.buildOrder) + ", " + string.Join(", ", Scenes.testScenes) + ", " + string.Join(", ", TestScenes.Names()) + ", " + string.Join(", ", TestScenes.DebugNames()));
                    return 2;
                }
            }

            Scenes.RegisterAll();
            // Subscribed before the first load so that the first scene is logged too.
            SceneManager.sceneLoaded += (scene, mode) =>
                Console.WriteLine("[scene] " + scene.name + (mode == LoadSceneMode.Additive ? " (additive)" : ""));
            EngineHost.LoadFirstScene(firstScene);

            string line;
            while (!EngineHost.quitRequested && (line = input.ReadLine()) != null)
            {
                line = line.Trim();
                // Blank lines are skipped, and lines starting with "#" are treated as comments in
                // scripts.
                if (line.Length == 0 || line.StartsWith("#"))
                {
                    continue;
                }
                if (echo)
                {
                    Console.WriteLine("> " + line);
                }
                if (!Commands.Run(line))
                {
                    break;
                }
            }
            if (EngineHost.quitRequested)
            {
                Console.WriteLine("[quit] Application.Quit");
            }
            return 0;
        }
    }
}
