/*
 * Tests the TutorialManager in two ways. NewPlayer resets the engine, the prefs and the save
 * system, then makes the real manager at a saved step, so the rules and the saving can be checked
 * through direct calls. Open does the same kind of reset for a newly installed player, puts the
 * saved step into PlayerPrefs, loads a real scene and runs it, after which Commands clicks, types
 * and moves as a player would. Dispose clears the static events, the skip flag and the engagement
 * variable, since they would otherwise carry over into the next test.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The tutorial's steps (Resources "TutorialSteps") and what they allow, its save and resume, and the skip.
public class TutorialTests : System.IDisposable
{
    // The listeners of a test's scenes stay on the static events when the engine is reset without unloading them.
    public void Dispose()
    {
        foreach (string name in new[] { "OnTutorialChanged", "OnTutorialFinished" })
        {
            // Sets the static event fields to null through reflection, removing every listener at
            // once.
            typeof(TutorialManager).GetField(name, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
        }
        ABTest_SkipTutorial.flag = false;
        System.Environment.SetEnvironmentVariable("DELTADNA_ENGAGEMENT_login_screen", null);
    }

    static TutorialManager NewPlayer(int savedStep = 0)
    {
        EngineHost.Reset();
        PlayerPrefs.DeleteAll();
        ServiceLocator.ResetAllServiceLocatorReferences();
        ServiceLocator.UseLocation(0);
        // A save system kept from an earlier test holds its currencies (a level past 1 ends the tutorial).
        ServiceLocator.SaveSystem = null;
        ABTest_SkipTutorial.flag = false;
        // The step is saved before the manager is made, so the manager starts from it.
        ServiceLocator.SaveSystem.SaveTutorialStep(savedStep);
        ServiceLocator.CreateRealTutorialManager();
        return ServiceLocator.tutorialManager;
    }

    static void GoTo(TutorialManager manager, string stepName)
    {
        // Jumps straight to the named step, looked up by its index.
        manager.SetTutorialStep(manager.GetTutorialStepIndex(stepName));
    }

    [Fact]
    public void AnActionAdvancesOnlyItsOwnStepSavingAndAnnouncingIt()
    {
        TutorialManager manager = NewPlayer();
        int changes = 0;
        System.Action counter = () => changes++;
        TutorialManager.OnTutorialChanged += counter;
        try
        {
            manager.TryToAdvanceTutorialWithAction(TutorialActions.AIM);
            // At the first step, actions that belong to other steps neither advance the tutorial
            // nor raise the change event.
            manager.TryToAdvanceTutorialWithAction(TutorialActions.SHOW_MAIN_MENU);
            Assert.Equal(TutorialActions.GO_TO_MATCHMAKING, manager.GetCurrentTutorialAction());
            Assert.Equal(0, changes);

            manager.TryToAdvanceTutorialWithAction(TutorialActions.GO_TO_MATCHMAKING);
            Assert.Equal(TutorialActions.PRESS_START_BATTLE_BUTTON, manager.GetCurrentTutorialAction());
            Assert.Equal(1, changes);
            // The matching action moves to step 1, saves it, and raises the event once.
            Assert.Equal(1, ServiceLocator.SaveSystem.GetTutorialStep());
        }
        finally
        {
            // Unsubscribes even when an assert fails, so the counter does not outlive the test.
            TutorialManager.OnTutorialChanged -= counter;
        }
    }

    [Fact]
    public void EachStepAllowsOnlyItsOwnControlsButtonsAndDying()
    {
        TutorialManager manager = NewPlayer();
        Assert.True(manager.IsButtonAllowed("BTN_GoToBattle"));
        Assert.False(manager.IsButtonAllowed("InventoryPage"));
        Assert.True(manager.IsAimAllowed());

        // Switches the manager into tutorial gameplay before jumping to the in-match steps whose
        // limits are checked below.
        manager.SetTutorialGameplay(true);
        GoTo(manager, "Tutorial1.AIM");
        Assert.True(manager.IsAimAllowed());
        Assert.False(manager.IsMoveAllowed());
        Assert.False(manager.IsAttackAllowed());
        Assert.False(manager.IsAllowedToDieInThisTutorialStep());
        Assert.True(manager.MustFriendlyAIsOnlyIdle());

        GoTo(manager, "Tutorial2.CAST_SPELL");
        Assert.True(manager.IsAttackAllowed());

        GoTo(manager, "Tutorial3.WIN_OR_LOSE_MATCH");
        Assert.True(manager.IsAllowedToDieInThisTutorialStep());
        Assert.False(manager.MustFriendlyAIsOnlyIdle());
    }

    [Fact]
    public void TheSavedStepResumesAtTheStartOfItsMenuVisitOrBeforeItsTutorialMatch()
    {
        TutorialManager manager = NewPlayer();
        int upgrade = manager.GetTutorialStepIndex("Menu3.UPGRADE_LITTLE_BOMBER");
        int menu3 = manager.GetTutorialStepIndex("Menu3.SHOW_MAIN_MENU");
        int castSpell = manager.GetTutorialStepIndex("Tutorial2.CAST_SPELL");

        manager = NewPlayer(upgrade);
        manager.TryToAdvanceTutorialWithAction(TutorialActions.SHOW_MAIN_MENU);
        // Resuming from a saved step in the third menu part and showing the menu saves the step
        // just after that part's SHOW_MAIN_MENU, which is the start of the menu visit.
        Assert.Equal(menu3 + 1, PlayerPrefs.GetInt("tutorialStep"));

        manager = NewPlayer(castSpell);
        Assert.Equal(TutorialActions.GO_TO_MATCHMAKING, manager.GetCurrentTutorialAction());
        // A step saved inside the second tutorial match resumes at the matchmaking action with
        // scene index 1, so the match is played again from its start.
        Assert.Equal(1, manager.GetTutorialSceneIndexToLoad());
    }

    [Fact]
    public void EachMenuPartLeadsIntoItsOwnTutorialSceneAndTheLastIntoNone()
    {
        TutorialManager manager = NewPlayer();
        Assert.Equal(0, manager.GetTutorialSceneIndexToLoad());
        GoTo(manager, "Menu2.SHOW_HERO_SELECTION_TUTORIAL");
        Assert.Equal(1, manager.GetTutorialSceneIndexToLoad());
        GoTo(manager, "Menu3.SWITCH_CARD_IN_DECK");
        Assert.Equal(2, manager.GetTutorialSceneIndexToLoad());
        GoTo(manager, "Menu4.FINISH_TUTORIAL");
        // The last menu part leads into no tutorial scene, which is reported as -1.
        Assert.Equal(-1, manager.GetTutorialSceneIndexToLoad());

        manager.TryToAdvanceTutorialWithAction(TutorialActions.FINISH_TUTORIAL);
        manager.TryToAdvanceTutorialWithAction(TutorialActions.TURN_OFF_TUTORIAL);
        Assert.True(ServiceLocator.SaveSystem.IsTutorialCompleted());
        Assert.Null(manager.GetCurrentTutorialStep());
        // After finishing and turning off the tutorial, no step remains and buttons locked before
        // are allowed.
        Assert.True(manager.IsButtonAllowed("InventoryPage"));
    }

    [Fact]
    public void ReadingTheManagerEarlyStillLetsTheRealOneBeMade()
    {
        NewPlayer();
        ServiceLocator.ResetAllServiceLocatorReferences();
        // Reading the manager before one is made returns the mock, and the locator still reports
        // that a real one is needed.
        Assert.IsType<MockTutorialManager>(ServiceLocator.tutorialManager);
        Assert.True(ServiceLocator.NeedsRealTutorialManager());
        ServiceLocator.CreateRealTutorialManager();
        // The real manager made afterwards reads the saved step as usual.
        Assert.Equal(TutorialActions.GO_TO_MATCHMAKING, ServiceLocator.tutorialManager.GetCurrentTutorialAction());
    }

    // A new device's player (fresh backend and prefs) with this saved tutorial step, opening this scene.
    static TutorialManager Open(string scene, string stepName = null)
    {
        // NewPlayer is used here only to look the step name up as an index; the install is then
        // reset again.
        int step = NewPlayer().GetTutorialStepIndex(stepName ?? "Menu1.GO_TO_MATCHMAKING");
        PhotonNetwork.Reset();
        StartTests.NewInstall();
        ServiceLocator.ResetAllServiceLocatorReferences();
        // A new start holds no connection: an earlier test's destroyed one is only null to Unity's check.
        ServiceLocator.connectionManager = null;
        // The step goes into PlayerPrefs under "tutorialStep", where the scene's own save system
        // reads it.
        PlayerPrefs.SetInt("tutorialStep", step);
        Player.Scenes.RegisterAll();
        EngineHost.LoadFirstScene(scene);
        // Runs 5 seconds for the menu and 8 for every other scene before handing over to the test.
        EngineHost.RunSeconds(scene == "MainMenu" ? 5f : 8f);
        return ServiceLocator.tutorialManager;
    }

    static void Play(params string[] commands)
    {
        foreach (string command in commands)
        {
            Player.Commands.Run(command);
        }
    }

    static string Scene()
    {
        return UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;
    }

    static bool Interactable(string name)
    {
        // Throws if the named object or its Button is missing.
        return Player.Commands.Find(name).GetComponent<Button>().interactable;
    }

    [Fact]
    public void MenuTutorialLocksButtonsUntilTheirStepAndEndsOnTheNamePanel()
    {
        TutorialManager manager = Open("MainMenu", "Menu2.SHOW_MAIN_MENU");
        Assert.NotNull(Player.Commands.Find("Tutorial SHOW_HERO_SELECTION_TUTORIAL"));
        // Pages whose tutorial step has not come yet are locked.
        Assert.False(Interactable("Inventory Page"));
        Assert.False(Interactable("Main Page"));
        Player.Commands.Run("click \"Hero Selection Page\"");
        Player.Commands.Run("click \"Hero 2\"");
        // Choosing a hero unlocks the main page, and going back to it advances to matchmaking with
        // hero 2 selected.
        Assert.True(Interactable("Main Page"));
        Player.Commands.Run("click \"Main Page\"");
        Assert.Equal(TutorialActions.GO_TO_MATCHMAKING, manager.GetCurrentTutorialAction());
        Assert.Equal(2, ServiceLocator.cardDatabase.GetCurrentCharacter);

        manager.SetTutorialStep(manager.GetTutorialStepIndex("Menu4.FINISH_TUTORIAL"));
        EngineHost.RunSeconds(2f);
        Assert.True(ServiceLocator.SaveSystem.IsTutorialCompleted());
        // Finishing the tutorial completes it in the save system, opens the login panel and
        // unlocks the inventory.
        Assert.NotNull(Player.Commands.Find("LoginPanel"));
        Assert.True(Interactable("Inventory Page"));
    }

    [Fact]
    public void NewPlayersBattleIsTheFirstTutorialThroughItsLessonsToTheWinAndTheNextBattleTheSecond()
    {
        Open("MainMenu");
        Play("click BTN_GoToBattle", "wait 4", "click \"Start Battle\"", "wait 2");
        Assert.Equal("GameTutorial_1", Scene());
        Assert.Equal(TutorialActions.AIM, ServiceLocator.tutorialManager.GetCurrentTutorialAction());
        Assert.NotNull(Player.Commands.Find("Tutorial SHOW_LOOK_TUTORIAL(Clone)"));
        Play("axis Horizontal 1", "axis Vertical 1", "wait 0.2", "button Fire1", "wait 0.2");
        // Moving and firing alone do not complete the aim lesson.
        Assert.Equal(TutorialActions.AIM, ServiceLocator.tutorialManager.GetCurrentTutorialAction());
        Play("axis Horizontal 0", "axis Vertical 0", "axis \"Mouse X\" 1", "axis \"Mouse Y\" 1", "wait 0.1",
            "axis \"Mouse X\" -1", "axis \"Mouse Y\" -1", "wait 0.1", "axis \"Mouse X\" 0", "axis \"Mouse Y\" 0", "wait 3",
            "axis Horizontal 1", "axis Vertical 1", "wait 0.2", "axis Horizontal -1", "axis Vertical -1", "wait 0.2",
            "axis Horizontal 0", "axis Vertical 0", "wait 3", "button Fire1", "wait 3");
        // After looking around, moving and firing, the lessons reach KILL_AI, with three enemies
        // to beat.
        Assert.Equal(TutorialActions.KILL_AI, ServiceLocator.tutorialManager.GetCurrentTutorialAction());
        Assert.Equal(3, ServiceLocator.simulation.GetEnemies(true).Count);

        // Fires up to 40 times, stopping as soon as no enemy is left alive.
        for (int i = 0; i < 40 && ServiceLocator.simulation.GetEnemies(true).Exists(target => target.isAlive); i++)
        {
            Play("button Fire1", "wait 0.3");
        }
        Play("wait 5");
        Assert.NotNull(Player.Commands.Find("WinManager"));
        Play("click ContinueButton", "wait 3", "click \"Hero Selection Page\"", "click \"Hero 2\"", "click \"Main Page\"",
            "click BTN_GoToBattle", "wait 3");
        // After the win, choosing a hero and battling again loads the second tutorial scene.
        Assert.Equal("GameTutorial_2", Scene());
    }

    // A new player of the skip test's group (its engagement shows the skip button; Dispose clears it) from the start.
    static void OpenWithSkipButton()
    {
        // The engagement variable is set before the splash screen, so the login screen reads it
        // and shows the skip button.
        System.Environment.SetEnvironmentVariable("DELTADNA_ENGAGEMENT_login_screen", "hasSkipButton=true");
        Open("SplashScreen");
    }

    [Fact]
    public void WithTheSkipFlagTheSkipButtonEndsTheTutorialAndTheNextBattleIsANormalMatch()
    {
        OpenWithSkipButton();
        Play("click SkipButton", "frames 2");
        // After the skip, the first AI's card count reads "0/4".
        Assert.Equal("0/4", Object.FindObjectOfType<HudMainMenuOutputV2>().availableAis[0].amountOfCards.text);
        Play("click BTN_GoToBattle", "wait 2");
        Assert.True(ServiceLocator.SaveSystem.IsTutorialCompleted());
        // The next battle after the skip is a normal match, and the tutorial counts as completed.
        Assert.Equal("Game", Scene());
    }

    [Fact]
    public void SkippingATutorialMatchLeavesTheNextBattleToTheBot()
    {
        OpenWithSkipButton();
        Play("click BTN_GoToBattle", "wait 4");
        Assert.Equal("GameTutorial_1", Scene());
        // Skipping from inside the first tutorial match returns to the menu, and the battle after
        // it goes to the normal scene.
        Play("click SkipButton", "wait 3", "click BTN_GoToBattle", "wait 8");
        Assert.Equal("Game", Scene());
        Assert.True(ServiceLocator.connectionManager.isConnectedToBot);
        // That battle is against the bot, and it reaches the placement stage.
        Assert.Equal(MatchState.S02_WaitingForLocalPlayerToPlaceUnits, ServiceLocator.clientGame.matchState);
    }

    [Fact]
    public void AfterARestartAtTheTutorialsEndTheCompletedPopUpClosesAndTheNextBattleIsANormalMatch()
    {
        Open("MainMenu", "Menu4.SHOW_MAIN_MENU");
        Play("type LoginInput Bob", "click LoginButton", "click TutorialCompletedButton", "frames 2");
        // Logging in at the tutorial's last menu step shows the completed pop-up, and its button
        // closes it.
        Assert.Null(Player.Commands.Find("TutorialCompleted"));
        Play("click BTN_GoToBattle", "wait 8");
        Assert.Equal("Game", Scene());
    }

    [Fact]
    public void TheSpellLessonCastsOnlyTheSpellItAllows()
    {
        Open("GameTutorial_2");
        // Places a unit and the hero by dragging their cards onto the map, then starts the
        // lesson's match.
        Play("drag \"Card 1/Face\" 353,453", "wait 1", "drag \"Card Hero/Face\" 513,347", "wait 1", "click \"Start Battle\"", "wait 2");
        Assert.Equal(TutorialActions.CAST_SPELL, ServiceLocator.tutorialManager.GetCurrentTutorialAction());
        // The first hero's hand: Eagle Eye, Divine Shield, Haste (the lesson's spell), Spell Block, Turret.
        Play("click \"Spell 2\"", "frames 4");
        // The shield spell is refused: the hero gets no shield and the lesson stays on CAST_SPELL.
        Assert.False(ServiceLocator.simulation.GetLocalPlayer().stats.hasShield);
        Assert.Equal(TutorialActions.CAST_SPELL, ServiceLocator.tutorialManager.GetCurrentTutorialAction());
        Play("click \"Spell 3\"", "frames 4");
        Assert.True(ServiceLocator.spellService.CheckIfSpellIsOnPool(SpellType.Haste, Team.Local).areEffectsOn());
        // Casting Haste puts its effect into the spell pool for the local team and moves the
        // tutorial past this lesson.
        Assert.NotEqual(TutorialActions.CAST_SPELL, ServiceLocator.tutorialManager.GetCurrentTutorialAction());
    }

    [Fact]
    public void TheTutorialPlacementSpawnsTheHeroItShowsAndRandomPlacesReachTheLastUnit()
    {
        Open("GameTutorial_2");
        TutorialPlaceUnitsSystemUIManager ui = Object.FindObjectOfType<TutorialPlaceUnitsSystemUIManager>();
        // The component's default hero (card 1), not the player's current one (card 0), set up again.
        ui.tutorialPlayerUnitIndex = 1;
        // Runs the face setup coroutine again by name so it uses the new unit index.
        ui.StartCoroutine("SetupTutorialFaces");
        EngineHost.RunSeconds(1f);
        ui.RandomizeUnits();
        Assert.All(ui.pointers, pointer => Assert.True(pointer.gameObject.activeSelf));
        // After the random placement every pointer is shown, and the first unit's card index reads
        // -2.
        Assert.Equal(-2, ui.GetLocalUnitsData()[0].cardIndex);
    }

    [Fact]
    public void QuittingInATutorialMatchResumesAtTheBattleThatLeadsBackIntoIt()
    {
        TutorialManager manager = Open("MainMenu", "Tutorial2.CAST_SPELL");
        Play("click BTN_GoToBattle", "wait 3");
        Assert.Equal("GameTutorial_2", Scene());
        // A saved step inside the second tutorial match leads the next battle back into that
        // scene, at its unit placement.
        Assert.Equal(TutorialActions.PLACE_UNIT, manager.GetCurrentTutorialAction());
    }
}
