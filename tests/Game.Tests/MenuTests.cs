using UnityEngine;
using Xunit;

// Issue 9: the main menu's jobs, through the "MainMenu" scene as the player opens it.
public class MenuTests
{
    [Fact]
    public void Job1_MenuShowsThePlayerAndMovesBetweenItsPages()
    {
        MenuKit.Play(coins: 120, medals: 7);
        ServiceLocator.SaveSystem.SaveEtherBlocksGained(35);
        MainMenuV2.UpdateUI(true);
        EngineHost.RunFrames(3);
        Assert.Equal("Rookie", MenuKit.Text("Player Name"));
        Assert.Equal("Level 3", MenuKit.Text("Player Level"));
        Assert.Equal("120", MenuKit.Text("Coins"));
        Assert.Equal("35", MenuKit.Text("Ether"));
        Assert.Equal("7", MenuKit.Text("Medals"));
        Assert.Same(MenuKit.hud.islands[0], MenuKit.hud.islandMain.sprite);
        Assert.True(MenuKit.hud.screens[2].activeSelf);
        Assert.False(MenuKit.hud.screens[4].activeSelf);
        MenuKit.Click("Hero Selection Page");
        Assert.True(MenuKit.hud.screens[4].activeSelf);
        Assert.False(MenuKit.hud.screens[2].activeSelf);
    }

    [Fact]
    public void Job2_PickingAHeroTakesItsDeckAndSavesTheChoice()
    {
        MenuKit.Play();
        MenuKit.Click("Hero Selection Page");
        MenuKit.Click("Hero 2");
        CardDatabase cards = ServiceLocator.cardDatabase;
        Assert.Equal(2, cards.GetCurrentCharacter);
        Assert.Equal(new[] { 8, 10, 5, 12, 17, 20, 21, 22 }, cards.PlayerCardIndices);
        Assert.Equal("x 2", MenuKit.Text("Hero 2/Spells"));
        Assert.False(MenuKit.hud.characters[1].button.enabled);
        Assert.True(MenuKit.hud.characters[0].button.enabled);
        Assert.Equal(2, ServiceLocator.SaveSystem.GetSelectedCharacter());
    }

    [Fact]
    public void Job3_CardInfoThenSwapIntoTheDeckAndASwapPastTheHeroLimitIsRefused()
    {
        MenuKit.Play();
        MenuKit.Click("Inventory Page");
        MenuKit.Click("Available UI Card (0)");
        Assert.Equal("Card 0", MenuKit.Text("Card PopUp/Name"));
        Assert.Equal("Unit", MenuKit.Text("Card PopUp/Type"));
        MenuKit.Click("Use");
        Assert.NotNull(Player.Commands.Find("Select Mode"));
        MenuKit.Click("Deck Slot 1");
        Assert.Equal(0, ServiceLocator.cardDatabase.PlayerCardIndices[0]);
        Assert.Null(Player.Commands.Find("Select Mode"));

        int spell = System.Array.IndexOf(ServiceLocator.cardDatabase.GetAllUnassignedItems(), 23);
        MenuKit.Click("Available UI Card (" + spell + ")");
        MenuKit.Click("Use");
        MenuKit.Click("Deck Slot 2");
        Assert.NotNull(Player.Commands.Find("Error Limit"));
        Assert.Equal(10, ServiceLocator.cardDatabase.PlayerCardIndices[1]);
    }

    [Fact]
    public void Job4_UpgradeWithEnoughCopiesAndCoinsElseTheButtonStaysOff()
    {
        MenuKit.Play(coins: 4);
        CardData card = ServiceLocator.cardDatabase[0];
        card.collectables = 3;
        MenuKit.Click("Inventory Page");
        MenuKit.Click("Available UI Card (0)");
        Assert.False(Player.Commands.Find("Upgrade").GetComponent<UnityEngine.UI.Button>().interactable);
        MenuKit.Click("Upgrade");
        Assert.Equal(1, card.currentLevel);

        ServiceLocator.SaveSystem.SaveCoinsGained(96);
        MenuKit.Click("Available UI Card (0)");
        MenuKit.Click("Upgrade");
        Assert.Equal(2, card.currentLevel);
        Assert.Equal(1, card.collectables);
        Assert.Equal(95, ServiceLocator.SaveSystem.GetCoins());
        Assert.Equal("95", MenuKit.Text("Coins"));
    }

    [Fact]
    public void Job6_WonChestUnlocksOnItsTimerOrNowForMedalsAndTheOpeningScreenCreditsItOneTapAtATime()
    {
        MenuKit.Play(medals: 20);
        ChestManager chests = ServiceLocator.chestManager;
        chests.SetChestSlotData(chests.GetFreeChestSlot(), (int)chests.GetNextChestRarity(1), 1, false);
        chests.SetChestSlotData(chests.GetFreeChestSlot(), (int)chests.GetNextChestRarity(1), 1, false);
        MenuKit.Click("Shop Page");
        MenuKit.Click("Main Page");
        Assert.Equal("Level 1", MenuKit.Text("Chest Slot 1/Chest Level"));
        MenuKit.Click("Chest Slot 1");
        Assert.Equal("Iron Chest", MenuKit.Text("Chest PopUp/Chest Name"));
        MenuKit.Click("Start Unlocking");
        Assert.Equal(0, chests.ActiveSlotIndex);
        MenuKit.Wait(601);
        Assert.True(MenuKit.Shown("Chest Slot 1/Ready"));
        MenuKit.Click("Chest Slot 1");
        Assert.Equal("x 30", MenuKit.Text("First Resource/Amount"));
        Assert.Equal("3", MenuKit.Text("Chest Opening Canvas/Remaining"));
        MenuKit.Click("Chest Tap");
        Assert.Equal("x 1", MenuKit.Text("Next Resource/Amount"));
        for (int tap = 0; tap < 3; tap++)
            MenuKit.Click("Chest Tap");
        Assert.True(MenuKit.Shown("Chest Opening Canvas/Summary"));
        MenuKit.Click("Chest Tap");
        Assert.False(MenuKit.Shown("Chest Opening Canvas"));
        Assert.Equal(30, ServiceLocator.SaveSystem.GetCoins());
        Assert.Equal(21, ServiceLocator.SaveSystem.GetMedals());
        Assert.True(MenuKit.Shown("Chest Slot 1/Empty"));

        MenuKit.Click("Chest Slot 2");
        MenuKit.Click("Start Unlocking");
        MenuKit.Wait(10);
        MenuKit.Click("Chest Slot 2");
        Assert.Equal("3", MenuKit.Text("Chest PopUp/Open Chest/Cost"));
        MenuKit.Click("Open Now");
        Assert.Equal("Claim your rewards", MenuKit.Text("Chest Opening Canvas/Title"));
        Assert.Equal(21 - 3 + 3, ServiceLocator.SaveSystem.GetMedals());
        Assert.Equal(90, ServiceLocator.SaveSystem.GetCoins());
        while (MenuKit.Shown("Chest Tap"))
            MenuKit.Click("Chest Tap");

        Assert.Equal("Open!", MenuKit.Text("Free Chest/Timer"));
        MenuKit.Click("Free Chest");
        Assert.Equal("x 10", MenuKit.Text("First Resource/Amount"));
        Assert.Equal(100, ServiceLocator.SaveSystem.GetCoins());
        while (MenuKit.Shown("Chest Tap"))
            MenuKit.Click("Chest Tap");
        MenuKit.Click("Free Chest");
        Assert.True(MenuKit.Shown("Free Chest Not Ready"));
    }

    [Fact]
    public void Job7_DailyQuestShowsItsProgressCompletesAfterItsMatchesAndItsChestIsClaimed()
    {
        MenuKit.Play();
        MenuKit.Click("Daily Quest");
        Assert.Equal("Play 5 matches.", MenuKit.Text("Daily Quest PopUp/Quest Info/Quest"));
        Assert.Equal("0/5", MenuKit.Text("Daily Quest PopUp/Quest Info/Progress"));
        MenuKit.Click("Close Quest");
        for (int match = 0; match < 5; match++)
            ServiceLocator.questManager.ReportPlayerMatch(false);
        MenuKit.Wait(1);
        Assert.Equal("Open", MenuKit.Text("Quest Chest/Timer"));
        MenuKit.Click("Daily Quest");
        Assert.Equal("5/5", MenuKit.Text("Daily Quest PopUp/Quest Info/Progress"));
        MenuKit.Click("Claim Quest Chest");
        Assert.Equal("x 20", MenuKit.Text("First Resource/Amount"));
        Assert.Equal(20, ServiceLocator.SaveSystem.GetCoins());
        Assert.False(ServiceLocator.questManager.IsQuestAvailable());
        Assert.False(ServiceLocator.questManager.IsCurrentQuestComplete());
    }
}
