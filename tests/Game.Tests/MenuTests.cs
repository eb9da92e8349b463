/*
 * Drives the main menu by clicking named objects and checks both the labels and what the save
 * system and services hold. It relies on MenuKit's fixed deck, upgrade table and chest table,
 * where Tier_1 pays 30 gold and Tier_2 pays 60, and the free chest and Tier_1 timers last 2 and 10
 * minutes. MenuKit.Wait compresses day-long and multi-minute timers into at most 600 frames. Each
 * test starts with MenuKit.Play and ends through Dispose with MenuKit.End.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The main menu's jobs, through the "MainMenu" scene as the player opens it.
public class MenuTests : System.IDisposable
{
    public void Dispose()
    {
        MenuKit.End();
    }

    [Fact]
    public void MenuShowsThePlayerAndMovesBetweenItsPages()
    {
        MenuKit.Play(coins: 120, medals: 7);
        // Ether is saved after Play, so UpdateUI(true) and three frames are needed before its
        // label shows 35.
        ServiceLocator.SaveSystem.SaveEtherBlocksGained(35);
        MainMenuV2.UpdateUI(true);
        EngineHost.RunFrames(3);
        Assert.Equal("Rookie", MenuKit.Text("Player Name"));
        Assert.Equal("Level 3", MenuKit.Text("Player Level"));
        Assert.Equal("120", MenuKit.Text("Coins"));
        Assert.Equal("35", MenuKit.Text("Ether"));
        Assert.Equal("7", MenuKit.Text("Medals"));
        Assert.Same(MenuKit.hud.islands[0], MenuKit.hud.islandMain.sprite);
        // The menu opens on screens[2]; the hero page button switches to screens[4] and hides it.
        Assert.True(MenuKit.hud.screens[2].activeSelf);
        Assert.False(MenuKit.hud.screens[4].activeSelf);
        MenuKit.Click("Hero Selection Page");
        Assert.True(MenuKit.hud.screens[4].activeSelf);
        Assert.False(MenuKit.hud.screens[2].activeSelf);
    }

    [Fact]
    public void PickingAHeroTakesItsDeckAndSavesTheChoice()
    {
        MenuKit.Play();
        MenuKit.Click("Hero Selection Page");
        MenuKit.Click("Hero 2");
        CardDatabase cards = ServiceLocator.cardDatabase;
        Assert.Equal(2, cards.GetCurrentCharacter);
        Assert.Equal(new[] { 8, 10, 5, 12, 17, 20, 21, 22 }, cards.PlayerCardIndices);
        Assert.Equal("x 2", MenuKit.Text("Hero 2/Spells"));
        // The chosen hero's button is disabled and its background color differs from the others,
        // while the choice is saved.
        Assert.False(MenuKit.hud.characters[1].button.enabled);
        Assert.True(MenuKit.hud.characters[0].button.enabled);
        Assert.NotEqual(MenuKit.hud.characters[0].avatarBG.color, MenuKit.hud.characters[1].avatarBG.color);
        Assert.Equal(2, ServiceLocator.SaveSystem.GetSelectedCharacter());
    }

    [Fact]
    public void CardInfoThenSwapIntoTheDeckAndASwapPastTheHeroLimitIsRefused()
    {
        MenuKit.Play();
        MenuKit.Click("Inventory Page");
        MenuKit.Click("Available UI Card (0)");
        Assert.Equal("Card 0", MenuKit.Text("Card PopUp/Name"));
        Assert.Equal("Unit", MenuKit.Text("Card PopUp/Type"));
        // Use puts the menu into select mode, and picking a deck slot places the card and leaves
        // that mode.
        MenuKit.Click("Use");
        Assert.NotNull(Player.Commands.Find("Select Mode"));
        MenuKit.Click("Deck Slot 1");
        Assert.Equal(0, ServiceLocator.cardDatabase.PlayerCardIndices[0]);
        Assert.Null(Player.Commands.Find("Select Mode"));

        int spell = System.Array.IndexOf(ServiceLocator.cardDatabase.GetAllUnassignedItems(), 23);
        MenuKit.Click("Available UI Card (" + spell + ")");
        MenuKit.Click("Use");
        // Card 23 is a spell; putting it in slot 2 would break the hero's limit, so an error shows
        // and the slot keeps card 10.
        MenuKit.Click("Deck Slot 2");
        Assert.NotNull(Player.Commands.Find("Error Limit"));
        Assert.Equal(10, ServiceLocator.cardDatabase.PlayerCardIndices[1]);
    }

    [Fact]
    public void UpgradeWithEnoughCopiesAndCoinsElseTheButtonStaysOff()
    {
        // Level 1 needs 2 copies and 5 coins. Three copies and 4 coins leave the button off, and a
        // click does nothing.
        MenuKit.Play(coins: 4);
        CardData card = ServiceLocator.cardDatabase[0];
        card.collectables = 3;
        MenuKit.Click("Inventory Page");
        MenuKit.Click("Available UI Card (0)");
        Assert.False(Player.Commands.Find("Upgrade").GetComponent<UnityEngine.UI.Button>().interactable);
        MenuKit.Click("Upgrade");
        Assert.Equal(1, card.currentLevel);

        // 96 more coins make 100; the upgrade takes 2 copies and 5 coins, leaving 1 copy and 95
        // coins on the label.
        ServiceLocator.SaveSystem.SaveCoinsGained(96);
        MenuKit.Click("Available UI Card (0)");
        MenuKit.Click("Upgrade");
        Assert.Equal(2, card.currentLevel);
        Assert.Equal(1, card.collectables);
        Assert.Equal(95, ServiceLocator.SaveSystem.GetCoins());
        Assert.Equal("95", MenuKit.Text("Coins"));
    }

    [Fact]
    public void ACardTheDeckGainedAfterTheLastSaveKeepsItsUpgrade()
    {
        MenuKit.Play(coins: 100);
        // The saved data holds 23 entries while the deck has 24, so card 23 has no saved entry
        // until the upgrade writes one at level 2.
        int[] ones = System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Repeat(1, 23));
        ServiceLocator.SaveSystem.SavePlayerCardData(new PlayerAllCardsData { cardsLevel = ones, cardsCollected = (int[])ones.Clone() });
        ServiceLocator.cardDatabase[23].collectables = 3;
        MenuKit.Click("Inventory Page");
        MenuKit.Click("Available UI Card (" + System.Array.IndexOf(ServiceLocator.cardDatabase.GetAllUnassignedItems(), 23) + ")");
        MenuKit.Click("Upgrade");
        Assert.Equal(2, ServiceLocator.SaveSystem.GetSavedPlayerCardData().cardsLevel[23]);
    }

    [Fact]
    public void WonChestUnlocksOnItsTimerOrNowForMedalsAndTheOpeningScreenCreditsItOneTapAtATime()
    {
        MenuKit.Play(medals: 20);
        ChestManager chests = ServiceLocator.chestManager;
        // The tier cycle gives a Tier_1 chest to slot 1 and a Tier_2 chest to slot 2.
        chests.SetChestSlotData(chests.GetFreeChestSlot(), (int)chests.GetNextChestRarity(1), 1, false);
        chests.SetChestSlotData(chests.GetFreeChestSlot(), (int)chests.GetNextChestRarity(1), 1, false);
        // Leaving and returning to the main page makes the slots show the chests set directly on
        // the manager.
        MenuKit.Click("Shop Page");
        MenuKit.Click("Main Page");
        Assert.Equal("Level 1", MenuKit.Text("Chest Slot 1/Chest Level"));
        MenuKit.Click("Chest Slot 1");
        Assert.Equal("Iron Chest", MenuKit.Text("Chest PopUp/Chest Name"));
        MenuKit.Click("Start Unlocking");
        Assert.Equal(0, chests.ActiveSlotIndex);
        // 601 seconds outlast the ten-minute Tier_1 timer.
        MenuKit.Wait(601);
        Assert.True(MenuKit.Shown("Chest Slot 1/Ready"));
        MenuKit.Click("Chest Slot 1");
        // The screen shows gold first, then the one medal and the chest's cards. "3" counts what
        // is left, and a fourth tap past the summary closes the screen.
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
        // After ten seconds of the Tier_2 timer, opening now costs 3 medals; the chest pays 3
        // back, so the count stays at 21 while the coins reach 30 + 60.
        Assert.Equal("3", MenuKit.Text("Chest PopUp/Open Chest/Cost"));
        MenuKit.Click("Open Now");
        Assert.Equal("Claim your rewards", MenuKit.Text("Chest Opening Canvas/Title"));
        Assert.Equal(21 - 3 + 3, ServiceLocator.SaveSystem.GetMedals());
        Assert.Equal(90, ServiceLocator.SaveSystem.GetCoins());
        while (MenuKit.Shown("Chest Tap"))
            MenuKit.Click("Chest Tap");

        // The two-minute free chest is ready after the earlier waits; it pays 10 coins and can't
        // be opened again straight away.
        Assert.Equal("Open!", MenuKit.Text("Free Chest/Timer"));
        MenuKit.Click("Free Chest");
        Assert.Equal("x 10", MenuKit.Text("First Resource/Amount"));
        Assert.Equal(100, ServiceLocator.SaveSystem.GetCoins());
        while (MenuKit.Shown("Chest Tap"))
            MenuKit.Click("Chest Tap");
        MenuKit.Click("Free Chest");
        Assert.True(MenuKit.Shown("Free Chest Not Ready"));
    }

    // Each load of the menu gets its timers validated, as the first start does.
    [Fact]
    public void BackInTheMenuFromTheMatchSearchTheTimersCountAndOpenNowOpensTheUnlockingChest()
    {
        MenuKit.Play(medals: 20);
        ServiceLocator.chestManager.SetChestSlotData(0, (int)ChestRarity.Tier_1, 1, false);
        MenuKit.Click("Shop Page");
        MenuKit.Click("Main Page");
        MenuKit.Click("Chest Slot 1");
        MenuKit.Click("Start Unlocking");
        MenuKit.Click("BTN_GoToBattle");
        // The match search is cancelled after two seconds, and five more seconds run back in the
        // menu.
        EngineHost.RunSeconds(2f);
        MenuKit.Click("Cancel");
        EngineHost.RunSeconds(5f);
        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
        // About seven seconds into the ten-minute unlock the slot shows 9 minutes left, and the
        // two-minute free chest shows 1 minute.
        Assert.StartsWith("9m ", MenuKit.Text("Chest Slot 1/Unlocking/Time Left"));
        Assert.StartsWith("1m ", MenuKit.Text("Free Chest/Timer"));
        Assert.Equal("0/5", MenuKit.Text("Quest Chest/Timer"));
        MenuKit.Click("Chest Slot 1");
        // Open Now acts on the chest already unlocking, so its slot empties and no slot stays
        // active.
        MenuKit.Click("Open Now");
        Assert.Equal("Claim your rewards", MenuKit.Text("Chest Opening Canvas/Title"));
        Assert.True(MenuKit.Shown("Chest Slot 1/Empty"));
        Assert.Equal(-1, ServiceLocator.chestManager.ActiveSlotIndex);
    }

    [Fact]
    public void DailyQuestShowsItsProgressCompletesAfterItsMatchesAndItsChestIsClaimed()
    {
        MenuKit.Play();
        MenuKit.Click("Daily Quest");
        Assert.Equal("Play 5 matches.", MenuKit.Text("Daily Quest PopUp/Quest Info/Quest"));
        Assert.Equal("0/5", MenuKit.Text("Daily Quest PopUp/Quest Info/Progress"));
        MenuKit.Click("Close Quest");
        // At level 1 losses count, so five of them complete the quest.
        for (int match = 0; match < 5; match++)
            ServiceLocator.questManager.ReportPlayerMatch(false);
        // One second of frames lets the quest chest label show the quest as done.
        MenuKit.Wait(1);
        Assert.Equal("Open", MenuKit.Text("Quest Chest/Timer"));
        MenuKit.Click("Daily Quest");
        Assert.Equal("5/5", MenuKit.Text("Daily Quest PopUp/Quest Info/Progress"));
        MenuKit.Click("Claim Quest Chest");
        // The quest chest pays its fixed 20 gold. Afterwards no quest is available and the pop-up
        // has no claim button.
        Assert.Equal("x 20", MenuKit.Text("First Resource/Amount"));
        Assert.Equal(20, ServiceLocator.SaveSystem.GetCoins());
        Assert.False(ServiceLocator.questManager.IsQuestAvailable());
        Assert.False(ServiceLocator.questManager.IsCurrentQuestComplete());
        MenuKit.Click("Daily Quest");
        Assert.False(MenuKit.Shown("Claim Quest Chest"));
    }

    [Fact]
    public void ShopSellsCopiesUntilSoldOutRenewsOnItsTimerAndSellsCoinsAndChestsForMedals()
    {
        MenuKit.Play(coins: 3000, medals: 15);
        MenuKit.Click("Shop Page");
        int[] offer = ServiceLocator.SaveSystem.GetRandomCardsForShop();
        // The four offers are distinct cards.
        Assert.Equal(4, new System.Collections.Generic.HashSet<int>(offer).Count);
        CardData card = ServiceLocator.cardDatabase[offer[0]];
        int price = int.Parse(MenuKit.Text("Shop Card 1/Price"));
        // Six clicks buy only five copies: the offer sells out at five, and the button then turns
        // off.
        for (int buy = 0; buy < 6; buy++)
            MenuKit.Click("Buy Card 1");
        Assert.Equal(5, card.collectables);
        Assert.Equal(3000 - 5 * price, ServiceLocator.SaveSystem.GetCoins());
        Assert.True(MenuKit.Shown("Shop Card 1/Sold Out"));
        Assert.False(Player.Commands.Find("Buy Card 1").GetComponent<UnityEngine.UI.Button>().interactable);
        // A day later the offer is back, and a new day-long shop timer has just started (86000 to
        // 86400 seconds left).
        MenuKit.Wait(24 * 3600);
        Assert.False(MenuKit.Shown("Shop Card 1/Sold Out"));
        Assert.InRange(ServiceLocator.sessionManager.GetTimerRemainingSeconds("shop", 0), 86000, 86400);

        int coins = ServiceLocator.SaveSystem.GetCoins();
        MenuKit.Click("Buy Coins 1");
        Assert.Equal("You received <color=#ffff00ff>500</color> coins", MenuKit.Text("Congratulation"));
        MenuKit.Click("Congratulation");
        // The coin label counts up to the new total over the four seconds; the medal label drops
        // from 15 to 5 with the coin purchase.
        MenuKit.Wait(4);
        Assert.Equal((coins + 500).ToString(), MenuKit.Text("Coins"));
        Assert.False(MenuKit.Shown("Congratulation"));
        Assert.Equal("5", MenuKit.Text("Medals"));
        MenuKit.Click("Buy Chest 1");
        // With 5 medals the chest can't be bought; after SaveMedals(50) the purchase opens the
        // chest screen and the medals settle at 6.
        Assert.True(MenuKit.Shown("Not Enough Medals"));
        ServiceLocator.SaveSystem.SaveMedals(50);
        MenuKit.Click("Buy Chest 1");
        Assert.Equal("Claim your rewards", MenuKit.Text("Chest Opening Canvas/Title"));
        Assert.Equal(5 + 1, ServiceLocator.SaveSystem.GetMedals());
    }

    // The offline profile (prefs) reads the cards it holds back at the start, so the next purchase adds to them.
    [Fact]
    public void OfflineProfileShowsItsSavedCardsAtTheStartAndTheNextPurchaseAddsToThem()
    {
        MenuKit.Play(coins: 3000, saved: () =>
        {
            // The hook swaps in the prefs-only save system before any scene loads, with one copy
            // of each of the 24 cards at level 1.
            ServiceLocator.SaveSystem = new PlayerPrefsSaveData();
            ServiceLocator.SaveSystem.SetTutorialAsCompleted();
            int[] levels = new int[24], copies = new int[24];
            for (int i = 0; i < 24; i++)
                levels[i] = copies[i] = 1;
            ServiceLocator.SaveSystem.SavePlayerCardData(new PlayerAllCardsData { cardsLevel = levels, cardsCollected = copies });
        });
        MenuKit.Click("Shop Page");
        int offer = ServiceLocator.SaveSystem.GetRandomCardsForShop()[0];
        // One copy of the two needed for level 2; the purchase makes it two, both on the label and
        // in the saved data.
        Assert.Equal("1 / 2", MenuKit.Text("Shop Card 1/Cards"));
        MenuKit.Click("Buy Card 1");
        Assert.Equal("2 / 2", MenuKit.Text("Shop Card 1/Cards"));
        Assert.Equal(2, ServiceLocator.SaveSystem.GetSavedPlayerCardData().cardsCollected[offer]);
    }

    [Fact]
    public void SettingsKeepTheirValuesResetRateUsOnceAndAWebPage()
    {
        MenuKit.Play();
        MenuKit.Click("Settings Button");
        Player.Commands.Run("set \"Music Slider\" 0.25");
        Player.Commands.Run("set \"Aim Slider\" 0.5");
        // The music slider maps straight to the playlist volume, while the aim slider's 0.5 is
        // stored as 0.6 and still reads 0.5 after the menu reloads.
        Assert.Equal(0.25f, DarkTonic.MasterAudio.MasterAudio.PlaylistMasterVolume);
        Assert.Equal(0.6f, PlayerPrefs.GetFloat("AimSensitivity"), 4);
        SceneManager.LoadScene("MainMenu");
        EngineHost.RunFrames(3);
        MenuKit.Click("Settings Button");
        Assert.Equal(0.25f, Player.Commands.Find("Music Slider").GetComponent<UnityEngine.UI.Slider>().value);
        Assert.Equal(0.5f, Player.Commands.Find("Aim Slider").GetComponent<UnityEngine.UI.Slider>().value, 4);

        System.IO.StringWriter log = MenuKit.Log();
        MenuKit.Click("Web Page");
        MenuKit.Click("Rate Us");
        MenuKit.Click("Star 2");
        Assert.True(MenuKit.Shown("Bad Review"));
        // Two stars show the bad-review panel at once, but the pages open only after the wait: the
        // web page and a feedback mail.
        Assert.DoesNotContain("mailto:", log.ToString());
        MenuKit.Wait(4);
        Assert.Contains("Application.OpenURL: http://", log.ToString());
        Assert.Contains("Application.OpenURL: mailto:contact@gamestudio.example?subject=Customer%20Feedback&body=", log.ToString());
        Assert.False(MenuKit.Shown("Rate Us PopUp"));
        // After one rating, Rate Us shows no pop-up again, and the flag no longer brings it up
        // when the menu loads.
        MenuKit.Click("Rate Us");
        Assert.False(MenuKit.Shown("Rate Us PopUp"));
        MainMenuWatchLoseAd.mustShowRateUsPopUp = true;
        SceneManager.LoadScene("MainMenu");
        EngineHost.RunFrames(3);
        Assert.False(MenuKit.Shown("Rate Us PopUp(Clone)"));

        MenuKit.Click("Settings Button");
        MenuKit.Click("Reset Game");
        // Resetting the game removes the saved music volume and marks the tutorial as not done.
        Assert.False(PlayerPrefs.HasKey("MusicVolume"));
        Assert.False(ServiceLocator.SaveSystem.IsTutorialCompleted());
    }

    [Fact]
    public void RewardedAdPaysAnalyticsReachBothServicesAndThePlaylistFollowsTheScreen()
    {
        // The variable supplies the engagement answer for the login screen during the splash
        // start, and is cleared right after so later tests don't see it.
        System.Environment.SetEnvironmentVariable("DELTADNA_ENGAGEMENT_login_screen", "hasSkipButton=true");
        System.IO.StringWriter log = MenuKit.Log();
        MenuKit.Play(firstScene: "SplashScreen");
        System.Environment.SetEnvironmentVariable("DELTADNA_ENGAGEMENT_login_screen", null);
        Assert.True(ABTest_SkipTutorial.flag);
        // The flag is cleared by hand because it is static and would otherwise leak into other
        // tests.
        ABTest_SkipTutorial.flag = false;
        foreach (string first in new[] { "LogoScreen", "LoadingScreen", "MainMenuScreen", "RetentionDays {days=1" })
            Assert.Contains("[Analytics] " + first, log.ToString());
        Assert.Contains("DeltaDNA engagement: login_screen", log.ToString());
        // The current playlist is read from the audio manager's private field by reflection.
        System.Reflection.FieldInfo playlist = typeof(RealAudioManager).GetField("currentPlaylist", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
        Assert.Equal("MainMenu Playlist", playlist.GetValue(ServiceLocator.audioManager));

        MenuKit.Click("Shop Page");
        MenuKit.Click("Watch Ad");
        // The rewarded ad pays 50 coins once; a second click pays nothing more.
        Assert.Equal(50, ServiceLocator.SaveSystem.GetCoins());
        Assert.Contains("[Analytics] watchedRewardedAd", log.ToString());
        MenuKit.Click("Watch Ad");
        Assert.Equal(50, ServiceLocator.SaveSystem.GetCoins());
        ServiceLocator.SaveSystem.SaveMedals(50);
        MenuKit.Click("Buy Chest 1");
        // The chest screen switches to its own playlist and returns to the menu's once every tap
        // is done.
        Assert.Equal("ChestOpening Playlist", playlist.GetValue(ServiceLocator.audioManager));
        while (MenuKit.Shown("Chest Tap"))
            MenuKit.Click("Chest Tap");
        Assert.Equal("MainMenu Playlist", playlist.GetValue(ServiceLocator.audioManager));

        // With the log cleared, a second pass through the splash screen sends no screen analytics,
        // since "Screen" matches LogoScreen, LoadingScreen and MainMenuScreen.
        log.GetStringBuilder().Clear();
        SceneManager.LoadScene("SplashScreen");
        while (SceneManager.GetActiveScene().name != "MainMenu")
            EngineHost.Frame();
        EngineHost.RunFrames(3);
        Assert.DoesNotContain("Screen", log.ToString());
    }
}
