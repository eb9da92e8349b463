/*
 * Checks the menu's rules by calling the services directly after MenuKit.Play rather than through
 * clicks. It covers deck limits on a swap, upgrade costs, shop sold-out states, chest tier cycling
 * and fast-open prices, quest counting by level, retention analytics and the rate-us flow. Dispose
 * calls MenuKit.End so services and console output don't carry into the next test.
 */
using System;
using UnityEngine;
using Xunit;

// The rules the menu's jobs rest on.
public class MenuRuleTests : System.IDisposable
{
    public void Dispose()
    {
        MenuKit.End();
    }

    [Fact]
    public void ASwapMustLeaveTheDeckWithExactlyTheHerosUnitsAndSpells()
    {
        MenuKit.Play();
        CardDatabase cards = ServiceLocator.cardDatabase;
        // The unassigned list holds card indices in an order the test doesn't fix, so the spell
        // card 23 is located by value.
        int spell = Array.IndexOf(cards.GetAllUnassignedItems(), 23);
        // Under hero 1 (five units, three spells) a unit-for-unit swap keeps the counts exact and
        // bringing in a spell does not.
        Assert.True(cards.CheckCardLimitsWithSwap(0, 0));
        Assert.False(cards.CheckCardLimitsWithSwap(0, spell));
        cards.ChangeCharacter(3);
        // Under hero 3 the outcomes flip: the unit-for-unit swap no longer matches its counts and
        // the spell swap does.
        Assert.False(cards.CheckCardLimitsWithSwap(0, 0));
        Assert.True(cards.CheckCardLimitsWithSwap(0, spell));
    }

    [Fact]
    public void UpgradeCostsFollowTheLevelTableAndStopAtTheMaxLevel()
    {
        MenuKit.Play(coins: 1000);
        CardData card = ServiceLocator.cardDatabase[0];
        card.currentLevel = 2;
        card.collectables = 4;
        // Level 2 reads index 2 of the test table: 4 copies and 20 coins, so 1000 coins become 980
        // and the copies drop to 0.
        Assert.Equal(4, card.NextLevelCards);
        Assert.Equal(20, card.NextLevelCoins);
        MenuKit.hud.UpgradeCard(0, card, false);
        Assert.Equal(3, card.currentLevel);
        Assert.Equal(0, card.collectables);
        Assert.Equal(980, ServiceLocator.SaveSystem.GetCoins());
        card.currentLevel = card.MaxLevel;
        card.collectables = 100;
        // At the max level the upgrade does nothing: level and coins stay as they were even with
        // 100 copies.
        MenuKit.hud.UpgradeCard(0, card, false);
        Assert.Equal(card.MaxLevel, card.currentLevel);
        Assert.Equal(980, ServiceLocator.SaveSystem.GetCoins());
    }

    [Fact]
    public void AShopOfferIsSoldOutOutsideOneToItsMaximumStock()
    {
        MenuKit.Play();
        // Counts 0 and 6 fall outside one to the maximum stock and show sold out; 5 and 1 do not.
        // The counts are saved unchanged.
        MenuKit.hud.cardPurchased = new[] { 0, 5, 6, 1 };
        MenuKit.hud.UpdateAvailableCards();
        bool[] soldOut = Array.ConvertAll(MenuKit.hud.shopCards, card => card.soldOutOverlay.activeSelf);
        Assert.Equal(new[] { true, false, true, false }, soldOut);
        Assert.Equal(new[] { 0, 5, 6, 1 }, ServiceLocator.SaveSystem.GetPurchasedCards());
    }

    [Fact]
    public void ChestTiersCycleAcrossSessionsAndOpeningNowCostsAMedalPerStartedStep()
    {
        MenuKit.Play();
        ChestManager chests = ServiceLocator.chestManager;
        Assert.Equal(ChestRarity.Tier_1, chests.GetNextChestRarity(1));
        // New ChestManager instances carry on the Tier_1, Tier_2 cycle instead of restarting it,
        // so the cycle's position outlives the instance.
        Assert.Equal(ChestRarity.Tier_2, new ChestManager().GetNextChestRarity(1));
        Assert.Equal(ChestRarity.Tier_1, new ChestManager().GetNextChestRarity(1));
        // At 300 seconds per medal, each started step costs a medal: 301 s gives 2, 300 s gives 1
        // and 0 s gives nothing.
        Assert.Equal(2, chests.GetChestFastOpenPrice(ChestRarity.Tier_1, 301));
        Assert.Equal(1, chests.GetChestFastOpenPrice(ChestRarity.Tier_1, 300));
        Assert.Equal(0, chests.GetChestFastOpenPrice(ChestRarity.Tier_1, 0));
        // With no chest unlocking, opening now is free.
        Assert.Equal(0, chests.GetActiveChestFastOpenPrice(300));
        for (int slot = 0; slot < 4; slot++)
            chests.SetChestSlotData(chests.GetFreeChestSlot(), (int)ChestRarity.Tier_1, 1, false);
        Assert.Equal(-1, chests.GetFreeChestSlot());
        chests.StartSlotChestTimer(2);
        Assert.Equal(1, chests.GetActiveChestFastOpenPrice(300));
        // Delivering the unlocking chest sets slot 2's status to 1 and leaves no active chest, so
        // a second delivery fails.
        Assert.True(chests.DeliverCurrentlyActiveChest());
        Assert.Equal(1, chests.CurrentSlotsStatus[2]);
        Assert.False(chests.DeliverCurrentlyActiveChest());
    }

    [Fact]
    public void BelowTheLevelThresholdEveryMatchCountsFromItOnlyWins()
    {
        MenuKit.Play();
        QuestManager quest = ServiceLocator.questManager;
        // At level 1 a loss and a win both count, giving 2.
        quest.ReportPlayerMatch(false);
        quest.ReportPlayerMatch(true);
        Assert.Equal(2, quest.GetCurrentQuestProgress());
        ServiceLocator.SaveSystem.SetPlayerLevel(4);
        // From level 4 the new quest is "win 5": a loss adds nothing and a sixth win leaves the
        // progress capped at 5.
        quest.StartNewQuest(true);
        Assert.Equal("Win 5 matches.", quest.QuestDetails());
        quest.ReportPlayerMatch(false);
        Assert.Equal(0, quest.GetCurrentQuestProgress());
        for (int win = 0; win < 6; win++)
            quest.ReportPlayerMatch(true);
        Assert.Equal(5, quest.GetCurrentQuestProgress());
        Assert.True(quest.IsCurrentQuestComplete());
    }

    [Theory]
    [InlineData(30, 4)]
    [InlineData(50, 1)]
    [InlineData(10, 0)]
    public void RetentionCountsADayInARowBetween24And48Hours(int hoursSinceLastDay, int daysSent)
    {
        // Output is captured before Play so the analytics sent while the menu starts are in the
        // log.
        System.IO.StringWriter log = MenuKit.Log();
        MenuKit.Play(saved: () =>
        {
            // The hook writes the last counted day and a count of 3 before any scene reads them.
            // 30 hours later counts a fourth day in a row, 50 hours restarts the count at 1, and
            // 10 hours sends nothing.
            ZPlayerPrefs.SetString("RetentionDays", DateTime.Now.AddHours(-hoursSinceLastDay).ToString());
            ZPlayerPrefs.SetInt("RetentionDaysCount", 3);
        });
        if (daysSent == 0)
            Assert.DoesNotContain("RetentionDays", log.ToString());
        else
            Assert.Contains("[Analytics] RetentionDays {days=" + daysSent, log.ToString());
    }

    [Fact]
    public void AfterAWinTheMenuAsksForARatingAndHighStarsOpenTheStorePage()
    {
        MenuKit.Play();
        MainMenuWatchLoseAd.mustShowRateUsPopUp = true;
        System.IO.StringWriter log = MenuKit.Log();
        // With the flag set, loading the menu again brings up the rate-us pop-up.
        UnityEngine.SceneManagement.SceneManager.LoadScene("MainMenu");
        EngineHost.RunFrames(3);
        MenuKit.Click("Star 5");
        Assert.True(MenuKit.Shown("Good Review"));
        // The store page opens only after a delay, hence the four-second wait; five stars never
        // open a feedback mail.
        MenuKit.Wait(4);
        Assert.Contains("Application.OpenURL: http://", log.ToString());
        Assert.DoesNotContain("mailto:", log.ToString());
        Assert.False(MenuKit.Shown("Rate Us PopUp(Clone)"));
        // The default of 1 makes a missing key fail the check, so the key must have been written
        // as 0.
        Assert.Equal(0, UnityEngine.PlayerPrefs.GetInt(ReviewPopUp.rateUsKey, 1));
    }
}
