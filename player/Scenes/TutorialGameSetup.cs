using UnityEngine;
using UnityEngine.UI;

namespace Player
{
    // "GameTutorial_1".."3": "Game" (GameSetup) made a scripted tutorial match. TutorialInitializer runs first (the real
    // tutorial manager, tutorial gameplay on), the tutorial updater (TutorialControlExtendedUpdater: overlay prefabs, the
    // hero's spot, the enemy waves) replaces the match flow, TutorialGameplayScreenGroup on the controller replaces
    // GameplayScreenGroup, and TutorialPlaceUnitsSystemUIManager replaces the normal placement. "TutorialWin" is the win
    // screen ("Win" with the tutorial's reward model).
    public static class TutorialGameSetup
    {
        // The steps file, read for the first step of each tutorial scene (a scene opened directly starts there).
        class Steps
        {
            public TutorialStep[] steps = new TutorialStep[0];
        }

        public static void Register()
        {
            for (int i = 0; i < 3; i++)
            {
                int scene = i;
                EngineHost.RegisterScene("GameTutorial_" + (i + 1), () => Build(scene));
            }
            EngineHost.RegisterScene("TutorialWin", BuildWin);
        }

        static void Build(int scene)
        {
            GameSetup.Build();
            GameObject simulation = GameObject.Find("Simulation");
            UnifiedSimulationController controller = simulation.GetComponent<UnifiedSimulationController>();
            TutorialInitializer initializer = ScriptableObject.CreateInstance<TutorialInitializer>();
            initializer.tutorialNeededStep = FirstStepOf(scene);
            UscxInitializer[] initializers = new UscxInitializer[controller.extendedInitializers.Length + 1];
            initializers[0] = initializer;
            controller.extendedInitializers.CopyTo(initializers, 1);
            controller.extendedInitializers = initializers;
            TutorialControlExtendedUpdater flow = Flow(scene);
            controller.extendedFixedUpdaters = new UscxUpdater[] { flow };

            GameplayScreenGroup normal = Object.FindObjectOfType<GameplayScreenGroup>();
            TutorialGameplayScreenGroup group = simulation.AddComponent<TutorialGameplayScreenGroup>();
            group.characterSpawner = normal.characterSpawner;
            // A tutorial match has no second device whose side to mirror.
            group.characterSpawner.InvertByDevice = false;
            group.gameplayHud = normal.gameplayHud;
            normal.placeUnitSystem.SetActive(false);
            Object.DestroyImmediate(normal);
            group.placeUnitSystem = new GameObject("TutorialPlaceUnitsSystem");
            group.placementManager = Placement(group.placeUnitSystem, scene);

            // Each spell button is usable only while the step allows its spell: its id is the spell's name (the hand's
            // spell cards in order, as HudOutput fills the bar), its Image off (no touch) otherwise.
            CardData[] spells = System.Array.FindAll(ServiceLocator.cardDatabase.PlayerCards(), c => c.type == CardType.Spell);
            for (int i = 0; i < spells.Length; i++)
            {
                TutorialMenuSetup.Gate(group.characterSpawner.GameUiInspector.spellButtons[i].gameObject,
                    ((SpellCardData)spells[i]).spellType.ToString(), TypeOfUIElement.UIBehaviour);
            }
        }

        static int FirstStepOf(int scene)
        {
            Steps data = new Steps();
            JsonUtility.FromJsonOverwrite(Resources.Load<TextAsset>("TutorialSteps").text, data);
            return System.Array.FindIndex(data.steps, s => s.sceneIndex == scene);
        }

        // The updater asset of each scene: the first lesson (aim, move, shoot, targets) has the hero alone at a fixed spot,
        // the second (a spell) and the third (a real fight) take the placement screen's spots.
        static TutorialControlExtendedUpdater Flow(int scene)
        {
            TutorialControlExtendedUpdater flow = ScriptableObject.CreateInstance<TutorialControlExtendedUpdater>();
            flow.playerStartingPosition = new Vector3(8.5f, 1f, 6.5f);
            flow.playerStartingOrientation = 0f;
            flow.playerAIsStartingPosition = new Vector3[0];
            flow.mustSpawnPlayerAIs = false;
            flow.usePlacementPositions = scene > 0;
            flow.secondEnemiesSpawnData = new CharacterSpawnData[0];
            if (scene == 0)
            {
                flow.allTutoriaCanvas = new[]
                {
                    Overlay(TutorialActions.SHOW_LOOK_TUTORIAL, TutorialActions.HIDE_LOOK_TUTORIAL, "Look around"),
                    Overlay(TutorialActions.SHOW_MOVE_TUTORIAL, TutorialActions.HIDE_MOVE_TUTORIAL, "Move"),
                    Overlay(TutorialActions.SHOW_SHOOT_TUTORIAL, TutorialActions.HIDE_SHOOT_TUTORIAL, "Shoot"),
                    Overlay(TutorialActions.SHOW_KILL_ALL_TUTORIAL, TutorialActions.HIDE_KILL_ALL_TUTORIAL, "Destroy the targets")
                };
                flow.firstEnemiesSpawnData = Enemies(0, 0, 0);
            }
            else if (scene == 1)
            {
                flow.allTutoriaCanvas = new[]
                {
                    Overlay(TutorialActions.SHOW_SPELL_TUTORIAL, TutorialActions.HIDE_SPELL_TUTORIAL, "Cast your spell"),
                    Overlay(TutorialActions.SHOW_SPELLS_EFFECT_TUTORIAL, TutorialActions.NONE, "Spells change the fight"),
                    Overlay(TutorialActions.HIDE_SPELLS_EFFECT_TUTORIAL, TutorialActions.HIDE_KILL_ALL_TUTORIAL, "Now destroy the targets")
                };
                // The lesson's one spell: one every hero's hand holds (none holds Heal).
                flow.specificSpellTypeAllowed = SpellType.Haste;
                flow.firstEnemiesSpawnData = Enemies(1, 1);
            }
            else
            {
                flow.allTutoriaCanvas = new[]
                {
                    Overlay(TutorialActions.SHOW_BULLETS_HURT_TUTORIAL, TutorialActions.HIDE_BULLETS_HURT_TUTORIAL, "Bullets hurt: take cover"),
                    Overlay(TutorialActions.SHOW_FINAL_MATCH_TUTORIAL, TutorialActions.HIDE_KILL_ALL_TUTORIAL, "Win the battle")
                };
                flow.firstEnemiesSpawnData = Enemies(2, 1, 2);
            }
            return flow;
        }

        // Training units of the tutorial deck (by index) in a file straight ahead of the hero's starting spot (open ground of
        // "Battle Arena" up to its wall at z 15), facing him.
        static CharacterSpawnData[] Enemies(params int[] cards)
        {
            CharacterSpawnData[] enemies = new CharacterSpawnData[cards.Length];
            for (int i = 0; i < cards.Length; i++)
            {
                enemies[i].cardIndex = cards[i];
                enemies[i].cardLevel = 1;
                enemies[i].team = Team.Remote;
                enemies[i].position = new Vector3(8.5f, 1f, 9.5f + 2f * i);
                enemies[i].orientation = 180f;
            }
            return enemies;
        }

        // An overlay prefab the updater instantiates: fades in, reports its step, and on its way out the step after.
        static TutorialCanvas Overlay(TutorialActions action, TutorialActions onStop, string text)
        {
            GameObject go = new GameObject("Tutorial " + action);
            go.SetActive(false);
            TutorialCanvas canvas = Canvas(go, action, text);
            canvas.onStopTutorialAction = onStop;
            canvas.delayToFadeOutAndStop = 1f;
            EngineHost.RegisterResource("Tutorial/" + action, go);
            go.SetActive(true);
            return canvas;
        }

        static TutorialCanvas Canvas(GameObject go, TutorialActions action, string text)
        {
            TutorialCanvas canvas = go.AddComponent<TutorialCanvas>();
            canvas.relatedTutorialAction = action;
            canvas.canvasGroup = go.AddComponent<CanvasGroup>();
            canvas.animatedControllers = new AnimatedElementController[0];
            canvas.gamesparksDeviceLogin = Object.FindObjectOfType<GameSparksDeviceLogin>();
            if (canvas.gamesparksDeviceLogin == null)
            {
                // None in a match: an idle slot (only the tutorial's last overlay, in the menu, uses it).
                GameObject idle = GameSetup.Child(go, "GameSparksService");
                idle.SetActive(false);
                canvas.gamesparksDeviceLogin = idle.AddComponent<GameSparksDeviceLogin>();
            }
            GameSetup.Child(go, "Text").AddComponent<Text>().text = text;
            return canvas;
        }

        // The tutorial placement: the hero's card (slot 0) and a card per unit the scene lets the player place, a glow and
        // an overlay per part (the units, then the hero last), the intro and the "Start Battle" overlays.
        static TutorialPlaceUnitsSystemUIManager Placement(GameObject placement, int scene)
        {
            int units = scene;
            TutorialPlaceUnitsSystemUIManager ui = placement.AddComponent<TutorialPlaceUnitsSystemUIManager>();
            ui.selfCam = GameObject.Find("Placement Camera").GetComponent<Camera>();
            ui.normalMapHeight = 12f;
            ui.maxNumberOfAIs = units;
            ui.showStartingTutorial = scene > 0;
            ui.startingTutorialDuration = 1f;
            ui.tutorialPlayerUnitIndex = -1;
            ui.charFaces = new Image[units + 1];
            ui.charLevel = new Text[units + 1];
            ui.charSelectedBG = new Image[units];
            ui.aiCardHolders = new GameObject[units];
            ui.pointers = new CharacterPointer[units + 1];
            ui.cardGlows = new ElementImageColorChangeAC[units + 1];
            ui.tutorialCanvases = new TutorialCanvas[units + 1];
            for (int i = 0; i <= units; i++)
            {
                GameObject card = GameSetup.Child(placement, i == 0 ? "Card Hero" : "Card " + i);
                GameObject face = GameSetup.Child(card, "Face");
                ui.charFaces[i] = face.AddComponent<Image>();
                Button button = face.AddComponent<Button>();
                int unit = i - 1;
                if (i == 0)
                {
                    button.onClick.AddListener(ui.GetPlayerUnitReady);
                }
                else
                {
                    button.onClick.AddListener(() => ui.GetAiUnitReady(unit));
                    ui.charSelectedBG[unit] = GameSetup.Child(card, "Placed").AddComponent<Image>();
                    ui.aiCardHolders[unit] = card;
                }
                ui.charLevel[i] = GameSetup.Child(card, "Level").AddComponent<Text>();
                GameObject pointer = GameSetup.Child(placement, "Pointer " + i);
                pointer.AddComponent<RectTransform>();
                ui.pointers[i] = pointer.AddComponent<CharacterPointer>();
                ui.pointers[i].characterImage = pointer.AddComponent<Image>();
                pointer.SetActive(false);
                // Part i places unit i; the last part the hero.
                ui.cardGlows[i] = GameSetup.Child(placement, "Glow " + i).AddComponent<ElementImageColorChangeAC>();
                ui.cardGlows[i].gameObject.AddComponent<Image>();
                ui.tutorialCanvases[i] = PlacementOverlay(placement, "Part " + i, i < units ? "Drag your unit onto the field" : "Drag your hero onto the field");
            }
            ui.startingTutorialCanvas = PlacementOverlay(placement, "Intro", "Place your army");
            ui.endingTutorialCanvas = PlacementOverlay(placement, "Press Start", "Press Start Battle");
            ui.highlightOfSelectableUnit = GameSetup.Child(placement, "Highlight").AddComponent<RectTransform>();
            GameObject start = GameSetup.Child(placement, "Start Battle");
            start.AddComponent<Image>();
            start.AddComponent<Button>().onClick.AddListener(ui.OnStartBattlePressed);
            TutorialUIElement gate = start.AddComponent<TutorialUIElement>();
            gate.elementID = "StartBattle";
            gate.typeOfUI = TypeOfUIElement.Button;
            gate.targetsGO = new GameObject[0];
            ui.startBattleButton = start;
            ui.charactersToInstantiate = new GameObject[0];
            return ui;
        }

        static TutorialCanvas PlacementOverlay(GameObject placement, string name, string text)
        {
            GameObject go = GameSetup.Child(placement, "Tutorial " + name);
            go.SetActive(false);
            TutorialCanvas canvas = Canvas(go, TutorialActions.NONE, text);
            canvas.autoPlayOnEnable = false;
            canvas.shouldSendRelatedTutorialAction = false;
            canvas.autoDestroyAfterStop = false;
            canvas.delayToFadeOutAndStop = 0f;
            return canvas;
        }

        // "Win" with the tutorial's reward model (HudMatchEndWinTutorialInspector) and its display-only output
        // (HudMatchEndTutorialWinOutput: nothing is saved, so the player stays at level 1 through the tutorial), without
        // the ad button.
        static void BuildWin()
        {
            MatchEndSetup.BuildWin();
            GameObject root = GameObject.Find("WinManager");
            HudMatchEndWinInspector normal = root.GetComponent<HudMatchEndWinInspector>();
            HudMatchEndWinTutorialInspector model = root.AddComponent<HudMatchEndWinTutorialInspector>();
            model.loadingCanvas = normal.loadingCanvas;
            model._endMatchImages = new EndMatchImage[0];
            Object.DestroyImmediate(normal);

            HudMatchEndWinOutputV2 normalOutput = root.GetComponentInChildren<HudMatchEndWinOutputV2>();
            HudButtonMatchEnd continueButton = GameObject.Find("ContinueButton").GetComponent<HudButtonMatchEnd>();
            HudMatchEndTutorialWinOutput output = normalOutput.gameObject.AddComponent<HudMatchEndTutorialWinOutput>();
            output.coins = normalOutput.coins;
            output.ether = normalOutput.ether;
            output.coinsRewardAnimator = output.coins.gameObject;
            output.etherRewardAnimator = output.ether.gameObject;
            output.coins.gameObject.AddComponent<Animator>();
            output.ether.gameObject.AddComponent<Animator>();
            output.buttonsContinue = continueButton.transform.parent.gameObject;
            output.activateEtherRewards = output.activateCoinsRewards = 0.5f;
            output.activateButtons = output.duration = 1f;
            output.imagesToChange = new Image[0];
            output.rewards = new Sprite[0];
            Object.DestroyImmediate(normalOutput);
            Object.DestroyImmediate(GameObject.Find("AdButton"));
            continueButton.winOutPut = MatchEndSetup.NoWinOutput(root);

            WinManager manager = root.GetComponent<WinManager>();
            manager.mainComponentToAssign = model;
            manager.objectsToAssignModel = new HudMatchEndComponent[] { output, continueButton };
        }
    }
}
