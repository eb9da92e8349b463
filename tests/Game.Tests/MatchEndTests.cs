/*
 * Tests the end-of-match screens. Each test sets up a player with the tutorial done, four empty
 * chest slots, a chosen level and a validated session, then either loads a result scene through
 * Play or wins a bot match from the menu. It then checks the saved currencies, the backend coin
 * balance, the labels, the chest slots, the quest progress and that Continue returns to the menu.
 * Backend polls the backend one frame at a time, and RunUntil bounds a wait on game time. Dispose
 * undoes the static flags and the in-memory save system the screens leave behind.
 */
using GameSparks.Api.Requests;
using Player;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// The result screens: rewards through SaveSystem to the backend, the chest, the quest, the ad, Continue.
public class MatchEndTests : System.IDisposable
{
    // The screens leave word for the next menu (the lose ad, the rate-us pop-up, the currency count-up), and the save
    // system keeps the currencies in memory: not for other tests.
    public void Dispose()
    {
        // A fresh save system drops the currencies the test's one held in memory, so the next test
        // starts at zero.
        ServiceLocator.SaveSystem = new PlayerPrefsGameSparksSaveData();
        MainMenuWatchLoseAd.mustShowAd = false;
        MainMenuWatchLoseAd.mustShowRateUsPopUp = false;
        HudMainMenuOutputV2.shouldPlayCurrencyReward = false;
    }

    // A logged-in player at this level with the tutorial done, empty chest slots and a fresh daily quest; then the scene.
    static QuestManager Play(string scene, int level)
    {
        // Removing the file first keeps an earlier test's profile out of this one.
        System.IO.File.Delete("GameSparks.json");
        StartTests.Play("SplashScreen");
        // Services are reset after the splash scene has run, so the save system set next is the
        // one the level, prefs and chest slots below are written to.
        ServiceLocator.ResetAllServiceLocatorReferences();
        ServiceLocator.SaveSystem = new PlayerPrefsGameSparksSaveData();
        PlayerPrefs.SetInt("tutorialCompleted", 1);
        ServiceLocator.SaveSystem.SetPlayerLevel(level);
        // Tier and second value -1 mark a slot as empty, so a won chest lands in slot 0 and the
        // next free slot becomes 1.
        for (int i = 0; i < 4; i++)
        {
            ServiceLocator.chestManager.SetChestSlotData(i, -1, -1, false);
        }
        // No callback is given; the request only logs the player in so that later
        // AccountDetailsRequests get an answer.
        new DeviceAuthenticationRequest().Send(null);
        // Clearing the callback drops listeners left by the splash scene, so only what the new
        // QuestManager adds is run by the invocation below, which would throw on a null delegate.
        SessionManager.OnSessionValidated = null;
        QuestManager quest = new GameObject("QuestManager").AddComponent<QuestManager>();
        SessionManager.OnSessionValidated(true);
        SceneManager.LoadScene(scene);
        // One frame lets the loaded scene's objects start before the test reads them.
        EngineHost.Frame();
        return quest;
    }

    /// <summary>
    /// Returns the player's balance of one currency as the backend reports it, blocking frame by
    /// frame until the callback has run.
    /// </summary>
    static long Backend(string currency)
    {
        // -1 means "no answer yet"; the callback overwrites it with the balance and ends the loop
        // below.
        long amount = -1;
        new AccountDetailsRequest().Send(r => amount = (long)r.Currencies.BaseData[currency]);
        // The backend answers one request a frame, this one after those still waiting.
        while (amount == -1)
            EngineHost.Frame();
        return amount;
    }

    static string Shown(string name)
    {
        // Reads the named object's UnityEngine.UI.Text, so it fails on an object that only has a
        // TextMeshPro label.
        return Commands.Find(name).GetComponent<Text>().text;
    }

    /// <summary>
    /// Runs frames until done holds or the given seconds of game time pass, then asserts done. The
    /// time is checked once per frame, so the wait can overrun by one frame.
    /// </summary>
    static void RunUntil(System.Func<bool> done, float seconds)
    {
        float end = Time.time + seconds;
        while (!done() && Time.time < end)
        {
            EngineHost.Frame();
        }
        Assert.True(done(), "still waiting at t=" + Time.time);
    }

    [Fact]
    public void AWonBattlePaysTheWinTablesPutsAChestInAFreeSlotCountsTheQuestAndContinuesToTheMenu()
    {
        System.IO.File.Delete("GameSparks.json");
        // This test plays a real bot match, so the networking state is reset as well as the save
        // file and services.
        PhotonNetwork.Reset();
        ServiceLocator.ResetAllServiceLocatorReferences();
        ServiceLocator.SaveSystem = new PlayerPrefsGameSparksSaveData();
        StartTests.Play("MainMenu");
        ServiceLocator.SaveSystem.SetTutorialAsCompleted();
        for (int i = 0; i < 4; i++)
        {
            ServiceLocator.chestManager.SetChestSlotData(i, -1, -1, false);
        }
        // The menu runs for two seconds before the session is reported valid.
        EngineHost.RunSeconds(2f);
        SessionManager.OnSessionValidated(true);
        // Uses the menu's own quest manager rather than making one, as Play does.
        QuestManager quest = ServiceLocator.questManager;
        Commands.Run("click BTN_GoToBattle");
        // Allows the bot connection time plus five seconds for the match to reach unit placement.
        RunUntil(() => ServiceLocator.clientGame != null && ServiceLocator.clientGame.matchState == MatchState.S02_WaitingForLocalPlayerToPlaceUnits, GameSetup.timeToConnectToBot + 5f);
        Commands.Run("click \"Start Battle\"");
        RunUntil(() => ServiceLocator.simulation.hasGameStarted, 2f);
        EngineHost.RunSeconds(1f);
        // 100000 damage to the bot's agent; the next line expects the win screen within two
        // seconds.
        Object.FindObjectOfType<BotPlayer>().agent.TakeDamage(100000);
        RunUntil(() => Commands.Find("WinManager") != null, 2f);
        // Logs in again, then reads the coin balance before the screen's four seconds of paying
        // out, so the later balance should be exactly 20 higher.
        new DeviceAuthenticationRequest().Send(null);
        long coins = Backend("coin");
        EngineHost.RunSeconds(4f);

        // 20 coins and 10 Ether Blocks come from the win table at the default level; a level 7
        // player gets 30 and 15 in the last test.
        Assert.Equal(20, ServiceLocator.SaveSystem.GetCoins());
        Assert.Equal(10, ServiceLocator.SaveSystem.GetEtherBlocks());
        Assert.Equal(coins, Backend("coin") - 20);
        Assert.Equal("+20", Shown("Coins"));
        Assert.Equal("+10 Ether Blocks", Shown("Ether"));
        // The chest went into slot 0, the first free one; its tier must be at least Tier_1 and its
        // name must match the label.
        int chest = ServiceLocator.chestManager.CurrentSlotsTiers[0];
        Assert.True(chest >= (int)ChestRarity.Tier_1);
        Assert.Equal(ServiceLocator.chestManager.GetChestName((ChestRarity)chest), Shown("ChestName"));
        Assert.Equal(1, ServiceLocator.chestManager.GetFreeChestSlot());
        Assert.Equal(1, quest.GetCurrentQuestProgress());
        Commands.Run("click ContinueButton");
        EngineHost.RunFrames(2);
        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
        // A single loaded scene shows the result scene was replaced, not kept loaded beside the
        // menu.
        Assert.Equal(1, SceneManager.sceneCount);
    }

    [Fact]
    public void LoseTakesTheEtherPenaltyAndATieSavesNothingBothCountingAsPlayed()
    {
        QuestManager quest = Play("Lose", 1);
        // 12 blocks are saved first, so the five-block loss penalty can be seen: 12 - 5 = 7.
        ServiceLocator.SaveSystem.SaveEtherBlocksGained(12);
        EngineHost.RunSeconds(3f);
        Assert.Equal(7, ServiceLocator.SaveSystem.GetEtherBlocks());
        Assert.Equal("-5 Ether Blocks", Shown("Ether"));
        Commands.Run("click ContinueButton");
        // A loss still counts toward the quest at level 1.
        Assert.Equal(1, quest.GetCurrentQuestProgress());

        // Play resets the save system, so the tie starts from zero coins, zero blocks and four
        // empty slots; free slot 0 means no chest was given.
        quest = Play("Tie", 1);
        EngineHost.RunSeconds(3f);
        Assert.Equal(0, ServiceLocator.SaveSystem.GetCoins());
        Assert.Equal(0, ServiceLocator.SaveSystem.GetEtherBlocks());
        Assert.Equal(0, ServiceLocator.chestManager.GetFreeChestSlot());
        Commands.Run("click ContinueButton");
        EngineHost.RunFrames(2);
        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void WatchingTheAdOnAWinSavesTheRewardAgainAndCountsTheLabelsToTheDouble()
    {
        Play("Win", 1);
        long coins = Backend("coin");
        // After four seconds the first 20 coins and 10 blocks are paid; the ad pays them again,
        // giving 40 and 20, and the backend ends 40 above the balance read before either payout.
        EngineHost.RunSeconds(4f);
        Commands.Run("click AdButton");
        EngineHost.RunSeconds(2f);
        Assert.Equal(40, ServiceLocator.SaveSystem.GetCoins());
        Assert.Equal(20, ServiceLocator.SaveSystem.GetEtherBlocks());
        Assert.Equal(coins, Backend("coin") - 40);
        Assert.Equal("+40", Shown("Coins"));
        Assert.Equal("+20 Ether Blocks", Shown("Ether"));
        // The ad button is gone, so the reward can't be doubled twice.
        Assert.Null(Commands.Find("AdButton"));
    }

    [Fact]
    public void RewardsFollowTheArenaOfThePlayerLevelAndNoChestComesWhenEverySlotIsFull()
    {
        Play("Win", 7);
        // All four slots get a Tier_2 chest after the scene loads but before its four seconds run,
        // so no slot is free when the reward comes and the tiers stay as set.
        for (int i = 0; i < 4; i++)
        {
            ServiceLocator.chestManager.SetChestSlotData(i, (int)ChestRarity.Tier_2, 1, false);
        }
        EngineHost.RunSeconds(4f);
        Assert.Equal(30, ServiceLocator.SaveSystem.GetCoins());
        Assert.Equal(15, ServiceLocator.SaveSystem.GetEtherBlocks());
        Assert.Equal("No chest earned", Shown("ChestName"));
        Assert.Equal(new[] { 3, 3, 3, 3 }, ServiceLocator.chestManager.CurrentSlotsTiers);

        PlayerLeveling table = Resources.Load<PlayerLeveling>("PlayerLeveling");
        // The leveling table read directly: arena 5 gives 20 gold, 10 blocks for a win and 5 lost
        // on a loss; arena 11 doubles each.
        Assert.Equal(new[] { 20, 10, 5 }, new[] { table.GoldPerArena(5), table.EtherToWinPerArena(5), table.EtherToLosePerArena(5) });
        Assert.Equal(new[] { 40, 20, 10 }, new[] { table.GoldPerArena(11), table.EtherToWinPerArena(11), table.EtherToLosePerArena(11) });
    }
}
