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
}
