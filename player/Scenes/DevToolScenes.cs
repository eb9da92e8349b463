using UnityEngine;
using UnityEngine.UI;

namespace Player
{
    // The developer's debug scenes of the first commit's tools, opened by name.
    public static class DevToolScenes
    {
        // "Chest Test": ChestTestController over the shipped "Deck": "Tests" (runs), "Arena" (player level), "Rarity" (chest tier),
        // "Cycle" (the next tier of the level's cycle instead), "Start Test" / "Win One Round" / "Reset" / "Clear Results";
        // "GoldAndMedals" shows the batch's totals, each run a result line, each card its count.
        public static void ChestTest()
        {
            GameObject canvas = new GameObject("Canvas");
            ChestTestController test = canvas.AddComponent<ChestTestController>();
            TestLayout(canvas, test);
            test.rarityDropdown = MainMenuSetup.Child(canvas, "Rarity").AddComponent<Dropdown>();
            test.rarityDropdown.onValueChanged.AddListener(test.OnChestTierChanged);
            test.cycleToggle = MainMenuSetup.Child(canvas, "Cycle").AddComponent<Toggle>();
            test.cycleToggle.onValueChanged.AddListener(test.OnUseCycleToggleChanged);
            test.goldAndMedals = MainMenuSetup.Label(canvas, "GoldAndMedals", "");
        }

        // "Rewards Test": RewardsTestController over the game's card database: "Tests", "Arena", the same buttons; each run's
        // cards as a result line, each card its count.
        public static void RewardsTest()
        {
            GameObject canvas = new GameObject("Canvas");
            TestLayout(canvas, canvas.AddComponent<RewardsTestController>());
        }

        // What the two test controllers share, under the same field and handler names: "Arena" and "Tests" (typing the whole
        // text ends the edit), the summaries per card type, the card cells and result lines, and the four buttons.
        static void TestLayout(GameObject canvas, dynamic test)
        {
            test.arenaInput = MainMenuSetup.Input(canvas, "Arena");
            test.arenaInput.onValueChanged.AddListener((UnityEngine.Events.UnityAction<string>)(text => test.OnEndArenaEdit(text)));
            test.testsInput = MainMenuSetup.Input(canvas, "Tests");
            test.testsInput.onValueChanged.AddListener((UnityEngine.Events.UnityAction<string>)(text => test.OnEndTestEdit(text)));
            test.rangeSummary = MainMenuSetup.Label(canvas, "RangeSummary", "");
            test.meleeSummary = MainMenuSetup.Label(canvas, "MeleeSummary", "");
            test.tankSummary = MainMenuSetup.Label(canvas, "TankSummary", "");
            test.spellsSummary = MainMenuSetup.Label(canvas, "SpellsSummary", "");
            test.cardPrefab = CardPrefab();
            test.cardsHolder = MainMenuSetup.Child(canvas, "Cards").transform;
            test.resultsPrefab = ResultPrefab();
            test.resultsHolder = MainMenuSetup.Child(canvas, "Results").transform;
            MainMenuSetup.Button(canvas, "Start Test", "Start Test", () => test.OnStartTestPressed());
            MainMenuSetup.Button(canvas, "Win One Round", "Win One Round", () => test.OnWinOneRoundPressed());
            MainMenuSetup.Button(canvas, "Reset", "Reset", () => test.OnResetPressed());
            MainMenuSetup.Button(canvas, "Clear Results", "Clear Results", () => test.OnClearResultsPressed());
        }

        // "Jump To Game Over": the debug button "JumpToGameOver" (JumpToGameOverScreen, Win): it loads "Game", then shows the
        // Win screen over it.
        public static void JumpToGameOver()
        {
            GameObject button = new GameObject("JumpToGameOver");
            button.AddComponent<Image>();
            button.AddComponent<JumpToGameOverScreen>().desiredEnd = JumpToGameOverScreen.ScreenToGoTo.Win;
        }

        // "End Game Quick Access": the main menu with the quick-access buttons of both menus ("Win Game", "Lose Game" for the
        // V2 menu's rewards, "Win Game V1", "Lose Game V1" for the V1 texts), each showing what it awarded.
        public static void EndGameQuickAccess()
        {
            MainMenuSetup.Build();
            GameObject panel = new GameObject("QuickAccess");
            foreach (bool win in new[] { true, false })
            {
                string name = win ? "Win Game" : "Lose Game";
                EndGameQuickAccessV2 v2 = panel.AddComponent<EndGameQuickAccessV2>();
                v2.isWin = win;
                v2.goldPerArenaData = Resources.Load<PlayerLeveling>("PlayerLeveling");
                v2.uiTextHolder = MainMenuSetup.Child(panel, name + " Result");
                v2.uiText = MainMenuSetup.Label(v2.uiTextHolder, "Text", "");
                MainMenuSetup.Button(panel, name, name, v2.OnButtonPressed);
                EndGameQuickAccess v1 = panel.AddComponent<EndGameQuickAccess>();
                v1.isWin = win;
                v1.uiTextHolder = MainMenuSetup.Child(panel, name + " V1 Result");
                v1.uiText = MainMenuSetup.Label(v1.uiTextHolder, "Text", "");
                MainMenuSetup.Button(panel, name + " V1", name + " V1", v1.OnButtonPressed);
            }
        }

        // "Diagnostic Text": DiagnosticTextDriver, which opens the "Diagnostic Text Canvas" and adds a timed line now and then.
        public static void DiagnosticText()
        {
            DiagnosticCanvas();
            new GameObject("DiagnosticTextDriver").AddComponent<DiagnosticTextDriver>();
        }

        // "Photon Monitor": PhotonRoomMonitor ("Region" dropdown, "Connect"/"Disconnect", the lobby's rooms in "RoomList") and
        // PhotonDiagnostics, which logs the PUN callbacks to its diagnostic text.
        public static void PhotonMonitor()
        {
            DiagnosticCanvas();
            GameObject canvas = new GameObject("Canvas");
            PhotonRoomMonitor monitor = canvas.AddComponent<PhotonRoomMonitor>();
            monitor.gameVersion = "0.1";
            monitor.textArea = MainMenuSetup.Child(canvas, "RoomList").AddComponent<TMPro.TextMeshProUGUI>();
            monitor.serverSelection = MainMenuSetup.Child(canvas, "Region").AddComponent<TMPro.TMP_Dropdown>();
            monitor.serverSelection.captionText = MainMenuSetup.Child(monitor.serverSelection.gameObject, "Label").AddComponent<TMPro.TextMeshProUGUI>();
            GameObject connect = MainMenuSetup.Button(canvas, "Connect", "", monitor.OnConnectionButtonPressed);
            monitor.connectButtonText = MainMenuSetup.Child(connect, "Caption").AddComponent<TMPro.TextMeshProUGUI>();
            monitor.connectButtonText.text = "Connect";
            new GameObject("PhotonDiagnostics").AddComponent<PhotonDiagnostics>();
        }

        // The "Diagnostic Text Canvas" prefab (DiagnosticText: its text, shown or hidden), with "Show" and "Hide" buttons
        // acting on the copy that is opened.
        internal static void DiagnosticCanvas()
        {
            GameObject canvas = new GameObject("Diagnostic Text Canvas");
            GameObject panel = MainMenuSetup.Child(canvas, "Panel");
            DiagnosticText text = panel.AddComponent<DiagnosticText>();
            text.showWhenRestored = MainMenuSetup.Child(panel, "Restored").transform;
            MainMenuSetup.Child(text.showWhenRestored.gameObject, "Text").AddComponent<TMPro.TextMeshProUGUI>();
            text.showWhenHidden = MainMenuSetup.Child(panel, "Hidden").transform;
            EngineHost.RegisterResource("Diagnostic Text Canvas", canvas);
            GameObject buttons = new GameObject("Diagnostics");
            MainMenuSetup.Button(buttons, "Show", "Show", () => Object.FindObjectOfType<DiagnosticText>().Show());
            MainMenuSetup.Button(buttons, "Hide", "Hide", () => Object.FindObjectOfType<DiagnosticText>().Hide());
        }

        // A card cell: rarity colour (one per rarity), picture, name, count, type.
        static TestCard CardPrefab()
        {
            GameObject cell = new GameObject("TestCard");
            TestCard card = cell.AddComponent<TestCard>();
            card.rarityColors = new[] { Color.white, Color.green, Color.blue, Color.magenta };
            card.cardRarity = MainMenuSetup.Child(cell, "RarityColour").AddComponent<Image>();
            card.cardImage = MainMenuSetup.Child(cell, "Picture").AddComponent<Image>();
            card.cardName = MainMenuSetup.Label(cell, "Name", "");
            card.cardQuantity = MainMenuSetup.Label(cell, "Quantity", "");
            card.cardType = MainMenuSetup.Label(cell, "Type", "");
            EngineHost.RegisterResource("TestCard", cell);
            return card;
        }

        static Text ResultPrefab()
        {
            Text result = new GameObject("Result").AddComponent<Text>();
            EngineHost.RegisterResource("Result", result.gameObject);
            return result;
        }
    }
}
