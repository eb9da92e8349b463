/*
 * Builds the three match-end result screens at runtime. Each Build method creates a root holding
 * the inspector model and a LoadingCanvas, a Canvas with labels and a V2 output component, and a
 * Buttons group. It then adds the screen's manager, pointing it at the model and at the components
 * that should receive it. Label, Name and Button create children through MainMenuSetup.Child, and
 * Timed staggers the visible groups. Every build ends with AdManagerService, so each result scene
 * registers its own AdManager prefab and service check.
 */
using System;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
    // "Win", "Lose", "Tie": the V2 result screens. Each scene holds its manager and inspector (the model), the V2 output with
    // timed elements, the Continue button (and on a win the ad button), and the service check that spawns the ad manager.
    public static class MatchEndSetup
    {
        public static void BuildWin()
        {
            GameObject root = new GameObject("WinManager");
            HudMatchEndWinInspector model = root.AddComponent<HudMatchEndWinInspector>();
            model.loadingCanvas = MainMenuSetup.Child(root, "LoadingCanvas");
            GameObject canvas = MainMenuSetup.Child(root, "Canvas");
            GameObject title = Label(canvas, "Title", "VICTORY");
            GameObject rewards = MainMenuSetup.Child(canvas, "Rewards");

            HudMatchEndWinOutputV2 output = canvas.AddComponent<HudMatchEndWinOutputV2>();
            output.coins = Label(rewards, "Coins", "+0").GetComponent<Text>();
            output.ether = Label(rewards, "Ether", "+0 Ether Blocks").GetComponent<Text>();
            output.chestRarity = Label(rewards, "ChestName", "").GetComponent<Text>();
            output.playerUserName = Name(canvas, "PlayerName");
            output.enemyUserName = Name(canvas, "EnemyName");
            output.goldPerArenaData = Resources.Load<PlayerLeveling>("PlayerLeveling");
            // The two count delays and the duration are in seconds; ether starts counting half a
            // second after coins.
            output.countCoinsWaitInSeconds = 1f;
            output.countEtherWaitInSeconds = 1.5f;
            output.duration = 1f;
            // No chest objects are built here, so the array is empty rather than null.
            output.chests = new ChestRelatedGameObjects[0];

            GameObject buttons = MainMenuSetup.Child(canvas, "Buttons");
            // The last two arguments must be member names of the button's private enums, because
            // SetEnum parses them; a misspelt name throws from Enum.Parse when the scene is built.
            HudButtonMatchEnd continueButton = Button(buttons, "ContinueButton", "Continue", "Win", "ContinueButton");
            HudButtonMatchEnd adButton = Button(buttons, "AdButton", "Watch a video: x2 rewards", "Win", "ShowAdButton");
            continueButton.winOutPut = output;
            adButton.winOutPut = output;
            // After the video, the ad button hides only itself, leaving Continue visible.
            adButton.thingsToHideAfterVid = new[] { adButton.gameObject };
            // Through Timed, the title appears at 0 s, the rewards at 0.5 s and the buttons at 1
            // s.
            output.animatedAndTimedElements = Timed(title, rewards, buttons);

            WinManager manager = root.AddComponent<WinManager>();
            manager.mainComponentToAssign = model;
            // The manager hands the model to these components.
            manager.objectsToAssignModel = new HudMatchEndComponent[] { output, continueButton, adButton };
            AdManagerService();
        }

        public static void BuildLose()
        {
            GameObject root = new GameObject("LoseManager");
            HudMatchEndLoseInspector model = root.AddComponent<HudMatchEndLoseInspector>();
            model.loadingCanvas = MainMenuSetup.Child(root, "LoadingCanvas");
            GameObject canvas = MainMenuSetup.Child(root, "Canvas");
            GameObject title = Label(canvas, "Title", "DEFEAT");
            GameObject penalty = MainMenuSetup.Child(canvas, "Penalty");

            HudMatchEndLoseOutputV2 output = canvas.AddComponent<HudMatchEndLoseOutputV2>();
            output.ether = Label(penalty, "Ether", "0 Ether Blocks").GetComponent<Text>();
            output.playerUserName = Name(canvas, "PlayerName");
            output.enemyUserName = Name(canvas, "EnemyName");
            output.goldPerArenaData = Resources.Load<PlayerLeveling>("PlayerLeveling");
            output.activateEtherPenalty = 1f;
            output.duration = 1f;

            GameObject buttons = MainMenuSetup.Child(canvas, "Buttons");
            HudButtonMatchEnd continueButton = Button(buttons, "ContinueButton", "Continue", "Lose", "ContinueButton");
            // The lose screen has no win output, but the button still gets an inactive blank win
            // output from NoWinOutput.
            continueButton.winOutPut = NoWinOutput(root);
            // The title appears at 0 s, the penalty at 0.5 s and the buttons at 1 s.
            output.animatedAndTimedElements = Timed(title, penalty, buttons);

            LoseManager manager = root.AddComponent<LoseManager>();
            manager.mainComponentToAssign = model;
            manager.objectsToAssignModel = new HudMatchEndComponent[] { output, continueButton };
            AdManagerService();
        }

        public static void BuildTie()
        {
            GameObject root = new GameObject("TieManager");
            HudMatchEndTieInspector model = root.AddComponent<HudMatchEndTieInspector>();
            model.loadingCanvas = MainMenuSetup.Child(root, "LoadingCanvas");
            GameObject canvas = MainMenuSetup.Child(root, "Canvas");
            GameObject title = Label(canvas, "Title", "TIE");

            HudMatchEndTieOutputV2 output = canvas.AddComponent<HudMatchEndTieOutputV2>();
            output.playerUserName = Name(canvas, "PlayerName");
            output.enemyUserName = Name(canvas, "EnemyName");

            GameObject buttons = MainMenuSetup.Child(canvas, "Buttons");
            HudButtonMatchEnd continueButton = Button(buttons, "ContinueButton", "Continue", "Tie", "ContinueButton");
            continueButton.winOutPut = NoWinOutput(root);
            // With only two groups, the title appears at 0 s and the buttons at 0.5 s.
            output.animatedAndTimedElements = Timed(title, buttons);

            TieManager manager = root.AddComponent<TieManager>();
            manager.mainComponentToAssign = model;
            manager.objectsToAssignModel = new HudMatchEndComponent[] { output, continueButton };
            AdManagerService();
        }

        // The scene's service check: spawns the "AdManager" prefab (AdvertisingManager) while none is registered.
        public static void AdManagerService()
        {
            // Every call creates a new object and registers it under the same "AdManager" name.
            GameObject prefab = new GameObject("AdManager");
            prefab.AddComponent<AdvertisingManager>();
            EngineHost.RegisterResource("AdManager", prefab);
            EnsureSceneHasService services = new GameObject("EnsureSceneHasService").AddComponent<EnsureSceneHasService>();
            // The single entry links the service name to the prefab that EnsureSceneHasService may
            // spawn.
            services.entries = new[] { new EnsureSceneHasService.Entry { serviceName = "AdManager", prefabs = new[] { prefab } } };
        }

        // The button's win-output slot on a screen that has none: an inactive blank, so no win logic runs there.
        internal static HudMatchEndWinOutputV2 NoWinOutput(GameObject root)
        {
            GameObject blank = MainMenuSetup.Child(root, "winOutPut");
            // The object is deactivated before the component is added, so Unity does not run the
            // component's Awake or OnEnable while it stays inactive.
            blank.SetActive(false);
            return blank.AddComponent<HudMatchEndWinOutputV2>();
        }

        // Each group appears 0.5 s after the one before.
        static AnimatedAndTimedElement[] Timed(params GameObject[] groups)
        {
            // Fields are written straight into the array slots, which works only because the
            // element type is a value type. With no groups, the result is an empty array.
            AnimatedAndTimedElement[] elements = new AnimatedAndTimedElement[groups.Length];
            for (int i = 0; i < groups.Length; i++)
            {
                // The delay is 0.5 s times the group's index: index 0 gives 0 s and index 2 gives
                // 1 s.
                elements[i].secondsToWaitBeforeActivation = 0.5f * i;
                elements[i].relatedGameobjects = new[] { groups[i] };
            }
            return elements;
        }

        // A HudButtonMatchEnd with its button; its role and screen are the inspector's private enums.
        static HudButtonMatchEnd Button(GameObject parent, string name, string text, string screen, string id)
        {
            GameObject go = MainMenuSetup.Child(parent, name);
            go.AddComponent<Image>();
            go.AddComponent<Button>();
            Label(go, "Text", text);
            HudButtonMatchEnd button = go.AddComponent<HudButtonMatchEnd>();
            SetEnum(button, "typeOfScreen", screen);
            SetEnum(button, "id", id);
            return button;
        }

        static void SetEnum(object owner, string field, string value)
        {
            // Only private instance fields declared on the runtime type are found. If the name is
            // wrong, info is null and the next line throws.
            FieldInfo info = owner.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic);
            // Enum.Parse turns the member name into a value of the field's own enum type, matching
            // case exactly.
            info.SetValue(owner, Enum.Parse(info.FieldType, value));
        }

        static TextMeshProUGUI Name(GameObject parent, string name)
        {
            // Player and enemy names use TextMeshPro, unlike the legacy Text labels made by Label.
            return MainMenuSetup.Child(parent, name).AddComponent<TextMeshProUGUI>();
        }

        static GameObject Label(GameObject parent, string name, string text)
        {
            GameObject go = MainMenuSetup.Child(parent, name);
            // Label returns the GameObject, so callers that need the Text fetch it with
            // GetComponent.
            go.AddComponent<Text>().text = text;
            return go;
        }
    }
}
