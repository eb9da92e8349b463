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
            Controller(
                new UscxInitializer[]
                {
                    Map(), ScriptableObject.CreateInstance<StandardPathFindingInitializer>(), Bullets(),
                    ScriptableObject.CreateInstance<RewindWithBulletsTest>(), ScriptableObject.CreateInstance<InitializerWithIntSteppers>(),
                    ScriptableObject.CreateInstance<RewindPathRequestCopTest>()
                },
                ScriptableObject.CreateInstance<RewindingIntegrationTestUpdate>(), 60f);
        }

        // The HUD's enemy faces after a direct spawn: two units of ours, three of theirs (cards 0, 2, 4).
        public static void Hud()
        {
            HudIntegrationTest test = ScriptableObject.CreateInstance<HudIntegrationTest>();
            test.spawnData = new[]
            {
                new CharacterSpawnData(new Vector3(3, 1, 3), 1, 1, Team.Local),
                new CharacterSpawnData(new Vector3(5, 1, 3), 3, 1, Team.Local),
                new CharacterSpawnData(new Vector3(3, 1, 28), 0, 1, Team.Remote),
                new CharacterSpawnData(new Vector3(6, 1, 28), 2, 1, Team.Remote),
                new CharacterSpawnData(new Vector3(9, 1, 28), 4, 1, Team.Remote),
            };
            UnifiedSimulationController controller = Controller(
                new UscxInitializer[] { Map(), ScriptableObject.CreateInstance<StandardPathFindingInitializer>(), test }, null, 10f);
            HudOutput hud = GameSetup.Hud(new GameObject("GameplayHud"));
            GameSetup.Spawner(controller.gameObject, hud);
            controller.editorReferences = new SimulationReferences { gameplayOutput = hud };
        }

        // Passes when the map's world builder reports the map built.
        public static void MapBuilder()
        {
            Controller(new UscxInitializer[] { Map() }, ScriptableObject.CreateInstance<MapBuilderFixedUpdater>(), 10f);
        }

        // Two sides of one match in one process: simulateNetworkedGame, each side's client game over the mock connection
        // (TypicalClientGameInitializer instantiating a ConnectionManager with MockConnectionObject; both share one
        // MockMatchFinder), the map with its world rebuilding off, the same heroes and a unit each mirrored on side 1 (SpawnUnitsInitializer), SimulatedMatchFlow.
        // Both heroes lose 24 Hp at step 200 on both sides: in sync at step 400.
        // Side 0's hero on random input (MultiplayerSavedInputInitializer, through the GameplayScreenGroup it asks for) over a
        // flaky connection (50-250 ms more latency, 10% of packets lost): side 1 mispredicts its late inputs and rewinds.
        public static void InSync()
        {
            FlakyConnectionSecureUpdate flaky = ScriptableObject.CreateInstance<FlakyConnectionSecureUpdate>();
            flaky.flakinessSettings = new FlakyConnectionAdapterSettings { minAdditionalLatency = 50, maxAdditionalLatency = 250, percentPacketLoss = 10 };
            UnifiedSimulationController controller = TwoSides(ScriptableObject.CreateInstance<TweakHpOnBothSides>(), Check(true));
            controller.extendedFixedUpdaters = new UscxUpdater[] { flaky, controller.extendedFixedUpdaters[0], controller.extendedFixedUpdaters[1] };
            UscxInitializer[] initializers = controller.extendedInitializers;
            controller.extendedInitializers = new UscxInitializer[initializers.Length + 1];
            System.Array.Copy(initializers, controller.extendedInitializers, initializers.Length - 2);
            controller.extendedInitializers[initializers.Length - 2] = ScriptableObject.CreateInstance<MultiplayerSavedInputInitializer>();
            System.Array.Copy(initializers, initializers.Length - 2, controller.extendedInitializers, initializers.Length - 1, 2);
            GameplayScreenGroup screens = controller.gameObject.AddComponent<GameplayScreenGroup>();
            screens.characterSpawner = controller.GetComponent<FakeGameplayScreenGroup>().characterSpawner;
        }

        // Side 1's first player loses 5 Hp in step 200 there only: the checksum of step 200 is the first to differ, so the last
        // in sync before it is 199.
        public static void OutOfSync()
        {
            SimulatedNetworkShouldBeInSyncOrNot check = Check(false);
            check.expectedStepForDesync = 199;
            TwoSides(Tweak(200), check);
        }

        // The same tweak in step 0: no step is ever in sync.
        public static void NeverInSync()
        {
            TwoSides(Tweak(0), ScriptableObject.CreateInstance<SimulationShouldExpectToNotBeSynced>());
        }

        // "Match Profile" (debug scene): a 10-second two-sided match whose side 0 casts Heal at step 100
        // (SpellCasterFixedUpdater), timed by StepsPerSecondCalculator; ProfilerDataSaver sends each side's frame and step
        // rates to PhotonDiagnostics' text when the match ends.
        public static void MatchProfile()
        {
            MatchDurationChangeInitializer duration = ScriptableObject.CreateInstance<MatchDurationChangeInitializer>();
            duration.newMatchDuration = 10;
            SpellCasterFixedUpdater caster = ScriptableObject.CreateInstance<SpellCasterFixedUpdater>();
            caster.spellToCast = SpellType.Heal;
            UnifiedSimulationController controller = TwoSides(duration, caster);
            controller.GetComponent<UnityTest.TestComponent>().timeout = 0f;
            // The match length first: the client games read it when they are made.
            UscxInitializer[] initializers = controller.extendedInitializers;
            System.Array.Copy(initializers, 0, initializers, 1, initializers.Length - 1);
            initializers[0] = duration;
            controller.extendedFixedUpdaters = new UscxUpdater[]
            {
                ScriptableObject.CreateInstance<StepsPerSecondCalculator>(), controller.extendedFixedUpdaters[0], caster
            };
            DevToolScenes.DiagnosticCanvas();
            new GameObject("PhotonDiagnostics").AddComponent<PhotonDiagnostics>();
            new GameObject("ProfilerDataSaver").AddComponent<ProfilerDataSaver>();
        }

        // "AI Duel" (debug scene): AITestRunner over one side's match with a rifleman on each team and a camera over the
        // arena. Q (or a left click) and W (or a middle click) place team A's and team B's unit where the camera's ray meets the
        // map, holding both until both are placed; they then fight (nothing binds the units' health bars). Pressing again
        // kills that unit.
        public static void AiDuel()
        {
            OneSideDuel(new Vector3(4, 1, 6), new Vector3(11, 1, 25));
            // Straight down over the arena, 36 blocks from the screen's bottom to its top: on the 1080×1920 screen the point
            // (460, 773) is over the middle of block x 6, z 12 and (673, 1200) over x 10, z 20.
            Camera camera = new GameObject("Camera").AddComponent<Camera>();
            camera.transform.position = new Vector3(8f, 40f, 16f);
            camera.transform.rotation = Quaternion.Euler(90f, 0f, 0f);
            camera.orthographic = true;
            camera.orthographicSize = 18f;
            new GameObject("AITestRunner").AddComponent<AITestRunner>();
        }

        // The animation tests: a rifleman of each team close by on one side's match, each unit carrying the test; the ranged
        // units' controller ("RangePlayerController") puts the UpperBody layer (1) in "shoot" while the "shoot" bool is set.
        public static void AnimationStarts()
        {
            AnimatedDuel(unit => unit.AddComponent<PassIfAnimationStarts>().expectedLayer = PassIfAnimationStarts.AnimLayer.UpperBody);
        }

        // Shooting while standing: the movement blend at 0, 0.
        public static void AnimationValues()
        {
            AnimatedDuel(unit => unit.AddComponent<PassIfAnimationStartsAndValuesAreCorrect>().expectedLayer =
                PassIfAnimationStartsAndValuesAreCorrect.AnimLayer.UpperBody);
        }

        public static void AnimationsSimultaneously()
        {
            AnimatedDuel(unit => unit.AddComponent<PassIfAnimationsArePlayingSimultaneously>().conditions = new[]
            {
                new PassIfAnimationsArePlayingSimultaneously.AnimationConditions { expectedLayer = PassIfAnimationsArePlayingSimultaneously.AnimLayer.UpperBody }
            });
        }

        public static void AnimationsSimultaneouslyAndValues()
        {
            AnimatedDuel(unit => unit.AddComponent<PassIfAnimationsArePlayingSimultaneouslyAndValues>().conditions = new[]
            {
                new PassIfAnimationsArePlayingSimultaneouslyAndValues.AnimationConditions
                {
                    expectedLayer = PassIfAnimationsArePlayingSimultaneouslyAndValues.AnimLayer.UpperBody, inBlendTree = true
                }
            });
        }

        static void AnimatedDuel(System.Action<GameObject> addTest)
        {
            RuntimeAnimatorController controller = new RuntimeAnimatorController { name = "RangePlayerController" };
            controller.boolStates["shoot"] = new System.Collections.Generic.KeyValuePair<int, string>(1, "shoot");
            EngineHost.RegisterResource("RangePlayerController", controller);
            GameObject unit = Object.Instantiate(Resources.Load<GameObject>("Unit"));
            unit.name = "Unit";
            unit.AddComponent<UnityTest.TestComponent>().timeout = 20f;
            addTest(unit);
            EngineHost.RegisterResource("Animation Test Unit", unit);

            OneSideDuel(new Vector3(4, 1, 4), new Vector3(8, 1, 10)).aiPrefab = unit;
        }

        // One side's match over the mock connection with a rifleman of each team (no heroes: no remote player's input to wait
        // for); returns the spawner.
        static CharacterSpawner OneSideDuel(Vector3 local, Vector3 remote)
        {
            TypicalClientGameInitializer client = ScriptableObject.CreateInstance<TypicalClientGameInitializer>();
            client.managerPrefab = MockConnectionManager();
            SpawnUnitsInitializer spawn = ScriptableObject.CreateInstance<SpawnUnitsInitializer>();
            spawn.spawnData = new[] { new CharacterSpawnData(local, 0, 1, Team.Local), new CharacterSpawnData(remote, 0, 1, Team.Remote) };
            spawn.setRemotePlayerInputAsDefault = true;
            SimulatedMatchFlow flow = ScriptableObject.CreateInstance<SimulatedMatchFlow>();
            flow.suppressNetworking = true;
            UnifiedSimulationController simulation = Controller(
                new UscxInitializer[]
                {
                    client, Map(), ScriptableObject.CreateInstance<TurnOffWorldRebuildingInitializer>(),
                    ScriptableObject.CreateInstance<StandardPathFindingInitializer>(), Bullets(), spawn
                },
                flow, 0f);
            Object.DestroyImmediate(simulation.GetComponent<UnityTest.TestComponent>());
            CharacterSpawner spawner = GameSetup.Spawner(new GameObject("Spawner"), GameSetup.Hud(new GameObject("GameplayHud")));
            simulation.gameObject.AddComponent<FakeGameplayScreenGroup>().characterSpawner = spawner;
            return spawner;
        }

        static SimulatedNetworkShouldBeInSyncOrNot Check(bool inSync)
        {
            SimulatedNetworkShouldBeInSyncOrNot check = ScriptableObject.CreateInstance<SimulatedNetworkShouldBeInSyncOrNot>();
            check.expectedToBeInSync = inSync;
            return check;
        }

        static TweakSimOnOneSideAtStep Tweak(int step)
        {
            TweakSimOnOneSideAtStep tweak = ScriptableObject.CreateInstance<TweakSimOnOneSideAtStep>();
            tweak.sideToChange = 1;
            tweak.stepToMakeChange = step;
            return tweak;
        }

        static UnifiedSimulationController TwoSides(UscxInitializer tweak, UscxUpdater check)
        {
            TypicalClientGameInitializer client = ScriptableObject.CreateInstance<TypicalClientGameInitializer>();
            client.managerPrefab = MockConnectionManager();
            SpawnUnitsInitializer spawn = ScriptableObject.CreateInstance<SpawnUnitsInitializer>();
            spawn.spawnData = new[]
            {
                new CharacterSpawnData(new Vector3(3, 1, 3), -1, 1, Team.Local),
                new CharacterSpawnData(new Vector3(5, 1, 4), 0, 1, Team.Local),
                new CharacterSpawnData(new Vector3(12, 1, 28), -1, 1, Team.Remote),
                new CharacterSpawnData(new Vector3(10, 1, 27), 0, 1, Team.Remote),
            };
            UnifiedSimulationController controller = Controller(
                new UscxInitializer[]
                {
                    client, Map(), ScriptableObject.CreateInstance<TurnOffWorldRebuildingInitializer>(),
                    ScriptableObject.CreateInstance<StandardPathFindingInitializer>(), Bullets(), spawn, tweak
                },
                ScriptableObject.CreateInstance<SimulatedMatchFlow>(), 60f);
            controller.simulateNetworkedGame = true;
            controller.extendedFixedUpdaters = new UscxUpdater[] { controller.extendedFixedUpdaters[0], check };
            FakeGameplayScreenGroup group = controller.gameObject.AddComponent<FakeGameplayScreenGroup>();
            HudOutput hud = GameSetup.Hud(new GameObject("GameplayHud"));
            group.characterSpawner = GameSetup.Spawner(new GameObject("Spawner"), hud);
            group.characterSpawner2 = GameSetup.Spawner(new GameObject("Spawner 2"), hud);
            // SpawnUnitsInitializer mirrors the teams for side 1 itself.
            group.characterSpawner.InvertByDevice = group.characterSpawner2.InvertByDevice = false;
            return controller;
        }

        // The connection manager prefab over the mock connection; every side's instance shares one MockMatchFinder.
        static ConnectionManager MockConnectionManager()
        {
            GameObject prefab = new GameObject("Mock Connection Manager");
            prefab.AddComponent<MockConnectionObject>();
            ConnectionManager manager = prefab.AddComponent<ConnectionManager>();
            manager.mapsPerLevel = Resources.Load<MapsPerLevels>("MapsPerLevel");
            EngineHost.RegisterResource("Mock Connection Manager", prefab);
            return manager;
        }

        static StandardBulletPoolInitializer Bullets()
        {
            StandardBulletPoolInitializer bullets = ScriptableObject.CreateInstance<StandardBulletPoolInitializer>();
            bullets.bulletPrefab = Resources.Load<BulletBody>("Bullet");
            return bullets;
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
            controller.extendedFixedUpdaters = fixedUpdater != null ? new[] { fixedUpdater } : new UscxUpdater[0];
            controller.extendedUpdaters = new UscxUpdater[0];
            return controller;
        }
    }
}
