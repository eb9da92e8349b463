using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The tutorial's steps (Resources "TutorialSteps") and what they allow, its save and resume, and the skip.
public class TutorialTests
{
    static TutorialManager NewPlayer(int savedStep = 0)
    {
        EngineHost.Reset();
        PlayerPrefs.DeleteAll();
        ServiceLocator.ResetAllServiceLocatorReferences();
        ServiceLocator.UseLocation(0);
        ABTest_SkipTutorial.flag = false;
        ServiceLocator.SaveSystem.SaveTutorialStep(savedStep);
        ServiceLocator.CreateRealTutorialManager();
        return ServiceLocator.tutorialManager;
    }

    static void GoTo(TutorialManager manager, string stepName)
    {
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
            manager.TryToAdvanceTutorialWithAction(TutorialActions.SHOW_MAIN_MENU);
            Assert.Equal(TutorialActions.GO_TO_MATCHMAKING, manager.GetCurrentTutorialAction());
            Assert.Equal(0, changes);

            manager.TryToAdvanceTutorialWithAction(TutorialActions.GO_TO_MATCHMAKING);
            Assert.Equal(TutorialActions.PRESS_START_BATTLE_BUTTON, manager.GetCurrentTutorialAction());
            Assert.Equal(1, changes);
            Assert.Equal(1, ServiceLocator.SaveSystem.GetTutorialStep());
        }
        finally
        {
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

        manager.SetTutorialGameplay(true);
        GoTo(manager, "Tutorial1.AIM");
        Assert.True(manager.IsAimAllowed());
        Assert.False(manager.IsMoveAllowed());
        Assert.False(manager.IsAttackAllowed());
        Assert.False(manager.IsAllowedToDieInThisTutorialStep());
        Assert.True(manager.MustFriendlyAIsOnlyIdle());

        GoTo(manager, "Tutorial2.CAST_SPELL");
        Assert.True(manager.IsCastingSpellsAllowed());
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
        Assert.Equal(menu3 + 1, PlayerPrefs.GetInt("tutorialStep"));

        manager = NewPlayer(castSpell);
        Assert.Equal(TutorialActions.GO_TO_MATCHMAKING, manager.GetCurrentTutorialAction());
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
        Assert.Equal(-1, manager.GetTutorialSceneIndexToLoad());

        manager.TryToAdvanceTutorialWithAction(TutorialActions.FINISH_TUTORIAL);
        manager.TryToAdvanceTutorialWithAction(TutorialActions.TURN_OFF_TUTORIAL);
        Assert.True(ServiceLocator.SaveSystem.IsTutorialCompleted());
        Assert.Null(manager.GetCurrentTutorialStep());
        Assert.True(manager.IsButtonAllowed("InventoryPage"));
    }

    [Fact]
    public void ReadingTheManagerEarlyStillLetsTheRealOneBeMade()
    {
        NewPlayer();
        ServiceLocator.ResetAllServiceLocatorReferences();
        Assert.IsType<MockTutorialManager>(ServiceLocator.tutorialManager);
        Assert.True(ServiceLocator.NeedsRealTutorialManager());
        ServiceLocator.CreateRealTutorialManager();
        Assert.Equal(TutorialActions.GO_TO_MATCHMAKING, ServiceLocator.tutorialManager.GetCurrentTutorialAction());
    }

    [Fact]
    public void WithTheSkipFlagTheSkipButtonFinishesTheTutorial()
    {
        NewPlayer();
        ABTest_SkipTutorial.flag = true;
        ServiceLocator.ResetAllServiceLocatorReferences();
        ServiceLocator.CreateRealTutorialManager();
        EngineHost.Frame();
        Assert.True(Player.Commands.Run("click SkipButton"));
        Assert.True(ServiceLocator.SaveSystem.IsTutorialCompleted());
        Assert.Equal(1, PlayerPrefs.GetInt("Skipped"));
        Assert.Equal(-1, ServiceLocator.tutorialManager.GetTutorialSceneIndexToLoad());
        Assert.Null(Player.Commands.Find("SkipTutorialCanvas"));
        ABTest_SkipTutorial.flag = false;
    }

    // The menu opened by a player whose saved tutorial step is the given one.
    static TutorialManager MenuAt(string stepName)
    {
        int step = NewPlayer().GetTutorialStepIndex(stepName);
        StartTests.NewInstall();
        ServiceLocator.ResetAllServiceLocatorReferences();
        PlayerPrefs.SetInt("tutorialStep", step);
        Player.Scenes.RegisterAll();
        EngineHost.LoadFirstScene("MainMenu");
        EngineHost.RunSeconds(3f);
        return ServiceLocator.tutorialManager;
    }

    static bool Interactable(string name)
    {
        return Player.Commands.Find(name).GetComponent<Button>().interactable;
    }

    [Fact]
    public void MenuTutorialLocksButtonsUntilTheirStepAndEndsOnTheNamePanel()
    {
        TutorialManager manager = MenuAt("Menu2.SHOW_MAIN_MENU");
        Assert.NotNull(Player.Commands.Find("Tutorial SHOW_HERO_SELECTION_TUTORIAL"));
        Assert.False(Interactable("Inventory Page"));
        Assert.False(Interactable("Main Page"));
        Player.Commands.Run("click \"Hero Selection Page\"");
        Player.Commands.Run("click \"Hero 2\"");
        Assert.True(Interactable("Main Page"));
        Player.Commands.Run("click \"Main Page\"");
        Assert.Equal(TutorialActions.GO_TO_MATCHMAKING, manager.GetCurrentTutorialAction());
        Assert.Equal(2, ServiceLocator.cardDatabase.GetCurrentCharacter);

        manager.SetTutorialStep(manager.GetTutorialStepIndex("Menu4.FINISH_TUTORIAL"));
        EngineHost.RunSeconds(2f);
        Assert.True(ServiceLocator.SaveSystem.IsTutorialCompleted());
        Assert.NotNull(Player.Commands.Find("LoginPanel"));
        Assert.True(Interactable("Inventory Page"));
    }
}
