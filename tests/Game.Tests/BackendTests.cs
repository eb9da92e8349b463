/*
 * Runs the game's backend features end to end on a simulated device. Each test opens "MainMenu"
 * through StartDevice, acts through text commands and the save system, then usually restarts the
 * same device without wiping anything to check what comes back. State is held in static engine,
 * locator and backend objects and in the GameSparks and PlayerPrefs JSON files in the working
 * directory, so StartDevice clears all of these before each run. Away edits the backend file
 * directly to move timer starts into the past, and the event-based tests unhook their handlers in
 * finally blocks.
 */
using System;
using System.Collections.Generic;
using System.IO;
using GameSparks.Core;
using Newtonsoft.Json.Linq;
using Player;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The backend jobs through "MainMenu" with the in-process backend: login and name, the player's data, timers, feedback.
public class BackendTests
{
    // Opens "MainMenu" on a device, as a run of the player with DEVICE_ID set; "fresh" starts a new backend file and device prefs.
    internal static void StartDevice(string device, bool fresh)
    {
        // The tests treat a restart with the same DEVICE_ID as the same device: the name, coins
        // and timers read back after each restart depend on it.
        Environment.SetEnvironmentVariable("DEVICE_ID", device);
        // Only a fresh start deletes the backend and prefs files, matched by name among the
        // working directory's JSON files. A restart keeps them, and the second half of most tests
        // reads from them.
        if (fresh)
            foreach (string file in Directory.GetFiles(".", "*.json"))
                if (file.Contains("GameSparks") || file.Contains("PlayerPrefs"))
                    File.Delete(file);
        // Clears the in-process backend, the login flag, the player id, the locator and the
        // engine, so the scene loaded below rebuilds all of them as on a cold start.
        LocalBackend.Reset();
        GameSparksDeviceLogin.alreadyLoggedIn = false;
        GameSparksPlayerData.playerID = null;
        ServiceLocator.SaveSystem = null;
        ServiceLocator.ResetAllServiceLocatorReferences();
        EngineHost.Reset();
        // In-memory prefs are cleared only on a fresh start. After a restart they still hold
        // whatever the last run or the test wrote, such as the pending transaction in
        // APendingTransactionIsReplayedOnceWithItsAmount.
        if (fresh)
            PlayerPrefs.DeleteAll();
        // A player past the tutorial (a new player chooses his name at its end).
        PlayerPrefs.SetInt("tutorialCompleted", 1);
        // Tests assert right after these 12 frames, so login and the first data load must finish
        // within them.
        Scenes.RegisterAll();
        EngineHost.LoadFirstScene("MainMenu");
        EngineHost.RunFrames(12);
    }

    /// <summary>
    /// Runs each command in order. Commands such as "frames 2" or "wait 1" advance the engine
    /// between UI actions.
    /// </summary>
    internal static void Play(params string[] commands)
    {
        foreach (string command in commands)
            Commands.Run(command);
    }

    /// <summary>
    /// A missing object or one without a Text component throws here instead of returning null.
    /// </summary>
    internal static string TextOf(string name)
    {
        return Commands.Find(name).GetComponent<Text>().text;
    }

    [Fact]
    public void NewDeviceChoosesANameAndTheNextRunLogsTheSamePlayerInWithItAndItsCoins()
    {
        StartDevice("device-a", true);
        Assert.Equal("Choose a name!", TextOf("PopupTitle"));
        // An empty name is refused with an error and no login. Only a non-empty name closes the
        // login panel and opens the platoon panel.
        Play("type LoginInput \"\"", "click LoginButton", "frames 2");
        Assert.Equal("Please input a username!", TextOf("LoginError"));
        Play("type LoginInput Alice", "click LoginButton", "frames 3");
        Assert.Null(Commands.Find("LoginPanel"));
        Assert.NotNull(Commands.Find("PlatoonPanel"));
        // The two frames let the saved coins reach the backend before the restart.
        ServiceLocator.SaveSystem.SaveCoinsGained(120);
        EngineHost.RunFrames(2);

        // Files are kept, so the name prompt must be skipped and the same name and coins must come
        // back.
        StartDevice("device-a", false);
        Assert.Null(Commands.Find("LoginPanel"));
        Assert.Equal("Alice", ServiceLocator.SaveSystem.GetPlayerName());
        Assert.Equal(120, ServiceLocator.SaveSystem.GetCoins());
    }

    [Fact]
    public void CurrenciesCardsDecksAndHeroGoToTheBackendAndComeBackOnTheNextStart()
    {
        StartDevice("device-a", true);
        ISaveData save = ServiceLocator.SaveSystem;
        save.SaveCoinsGained(100);
        // Spending 150 with only 100 banked: the later check expects the balance to stop at 0, not
        // to reach -50.
        save.SaveCoinsGained(-150);
        save.SaveEtherBlocksGained(30);
        save.SaveMedals(20);
        save.SaveMedals(-5);
        save.SavePlayerCards(new[] { 0, 1, 2, 3, 4, 5, 6, 7 }, new[] { 0, 1, 2, 3, 4, 5, 6, 7 }, new[] { 8, 10, 5, 12, 17, 20, 21, 22 }, new[] { 8, 10, 5, 12, 4, 20, 21, 22 });
        save.SaveSelectedCharacter(2);
        // Card 3 gets 4 collectables at level 2, which is read back from index 3 of the deck after
        // the restart.
        save.SavePlayerCardData(3, 4, 2);
        Assert.Equal(0, save.GetCoins());
        EngineHost.RunFrames(2);

        StartDevice("device-a", false);
        save = ServiceLocator.SaveSystem;
        // Traced: coins 100 - 150 stops at 0, ether is 30, medals 20 - 5 = 15.
        Assert.Equal(new[] { 0, 30, 15 }, new[] { save.GetCoins(), save.GetEtherBlocks(), save.GetMedals() });
        Assert.Equal(new[] { 0, 1, 2, 3, 4, 5, 6, 7 }, ServiceLocator.cardDatabase.PlayerCardIndices1);
        Assert.Equal(2, save.GetSelectedCharacter());
        Assert.Equal(2, ServiceLocator.cardDatabase.GetDeck()[3].currentLevel);
        Assert.Equal(4, ServiceLocator.cardDatabase.GetDeck()[3].collectables);
    }

    // A credit the backend never got (its balance is not the one written with it) is sent again at login, once.
    [Fact]
    public void APendingTransactionIsReplayedOnceWithItsAmount()
    {
        StartDevice("device-a", true);
        // The pending transaction is written straight into the prefs, and the restart below keeps
        // them, so login finds it.
        PlayerPrefsX.SetStringArray("coinsTransaction", new[] { "50", "0" });
        StartDevice("device-a", false);
        Assert.Equal(50, ServiceLocator.SaveSystem.GetCoins());
        EngineHost.RunFrames(2);
        // Once replayed, the key is gone, so the third start must still show 50 and not 100.
        Assert.False(PlayerPrefs.HasKey("coinsTransaction"));
        StartDevice("device-a", false);
        Assert.Equal(50, ServiceLocator.SaveSystem.GetCoins());
    }

    [Fact]
    public void TheSessionStartsItsTimersOnTheBackendsClockAndReportsThemFinished()
    {
        StartDevice("device-a", true);
        List<string> finished = new List<string>();
        Action<string> onFinished = finished.Add;
        SessionManager.OnTimerFinished += onFinished;
        try
        {
            SessionManager session = ServiceLocator.sessionManager;
            // On a fresh account the free chest and shop timers start full, at their base
            // durations.
            Assert.Equal(ServiceLocator.chestManager.GetChestBaseDuration(ChestRarity.Free), session.GetTimerRemainingSeconds("free", -1));
            Assert.Equal(session.GetShopDurationInSeconds(), session.GetTimerRemainingSeconds("shop", -1));
            Assert.True(session.GetTimerRemainingSeconds("quest", -1) > 0);
            // A 3-second timer checked after 1.5 s: 1.5 s remain, which the call reports as 2.
            session.ResetTimerWithNewDuration("chestSlot", 3, true);
            EngineHost.RunSeconds(1.5f);
            Assert.Equal(2, session.GetTimerRemainingSeconds("chestSlot", -1));
            // This brings the total to 3.5 s, past the end. The list must hold chestSlot exactly
            // once, and no other timer, since the free, shop and quest timers are longer.
            EngineHost.RunSeconds(2f);
            Assert.Equal(new[] { "chestSlot" }, finished);
        }
        finally
        {
            // The event is static. Without this line the handler would keep collecting into this
            // test's list during later tests.
            SessionManager.OnTimerFinished -= onFinished;
        }
    }

    // A timer that ran out while the game was closed comes back from the backend as finished at the next login.
    [Fact]
    public void ATimerThatRanOutIsValidatedAsFinishedAtTheNextLogin()
    {
        StartDevice("device-a", true);
        // A 2-second free timer with 3 seconds run: it ends before the restart.
        ServiceLocator.sessionManager.ResetTimerWithNewDuration("free", 2, true);
        EngineHost.RunSeconds(3f);
        List<Timer> validated = new List<Timer>();
        Action<Timer> onValidated = validated.Add;
        SessionManager.OnTimerValidated += onValidated;
        try
        {
            // The validations raised during the restart's login are collected, and the free timer
            // must be among them with no time left.
            StartDevice("device-a", false);
            Timer free = validated.Find(timer => timer.id == "free");
            Assert.True(free.secondsRemaining <= 0);
            Assert.Equal(TimeSpan.Zero, ServiceLocator.sessionManager.GetTimerRemainingTime("free"));
        }
        finally
        {
            SessionManager.OnTimerValidated -= onValidated;
        }
    }

    // Time away from the game: the backend's timers started that much earlier.
    static void Away(long seconds)
    {
        // Rewrites GameSparks.json in place, moving the start of every timer of every player back
        // by the given seconds, so the next start sees that much time gone. The file must exist
        // and hold players, each with a timers object.
        JObject backend = JObject.Parse(File.ReadAllText("GameSparks.json"));
        foreach (JProperty player in ((JObject)backend["players"]).Properties())
            foreach (JProperty timer in ((JObject)player.Value["timers"]).Properties())
                timer.Value["start"] = (long)timer.Value["start"] - seconds;
        File.WriteAllText("GameSparks.json", backend.ToString());
    }

    // A shop whose day ran out while away is rolled anew at the next start (none sold out), and the free chest is ready.
    [Fact]
    public void AShopThatRanOutWhileAwayIsRenewedAtTheNextStart()
    {
        StartDevice("device-a", true);
        // Purchases are recorded before the time away. After the renewal, Shop Card 1 must show no
        // Sold Out marker.
        ServiceLocator.SaveSystem.SetPurchasedCards(new[] { 0, 5, 5, 5 });
        // 25 hours, more than a day: the renewed shop timer is then checked against a full day of
        // 86400 s.
        Away(25 * 3600);
        StartDevice("device-a", false);
        Play("wait 1");
        Assert.Equal("Open!", MenuKit.Text("Free Chest/Timer"));
        Play("click \"Shop Page\"");
        Assert.Null(Commands.Find("Shop Card 1/Sold Out"));
        Assert.StartsWith("Next cards in: ", MenuKit.Text("Shop Timer"));
        // The new shop day is between 86000 and 86400 s: a full day less at most the few seconds
        // the test itself has run.
        Assert.InRange(ServiceLocator.sessionManager.GetTimerRemainingSeconds("shop", 0), 86000, 86400);
    }

    // The account's ether arrives after the menu first worked out the level from none, the saved hero after it: the level
    // shown and saved follows the ether.
    [Fact]
    public void TheLevelAtStartFollowsTheEtherOnTheBackend()
    {
        StartDevice("device-a", true);
        ServiceLocator.SaveSystem.SaveEtherBlocksGained(35);
        ServiceLocator.SaveSystem.SaveSelectedCharacter(2);
        // Ether 35 and hero 2 are saved, and two frames pass so they reach the backend. After the
        // restart the level must be 3, both on screen and in the save.
        EngineHost.RunFrames(2);
        StartDevice("device-a", false);
        Assert.Equal("Level 3", MenuKit.Text("Player Level"));
        Assert.Equal(3, ServiceLocator.SaveSystem.GetPlayerLevel());
    }

    [Fact]
    public void CloudTimerTestStartsItsFixedTimerFromTheBackendAndCountsItDown()
    {
        StartDevice("device-a", true);
        // The timer scene replaces the menu only after the fresh start, so the backend login has
        // already happened.
        EngineHost.LoadFirstScene("CloudTimerTest");
        Play("click StartFixedTimerButton", "frames 2");
        Assert.Equal("10", TextOf("FixedLengthTimer"));
        Assert.Null(Commands.Find("StartFixedTimerButton"));
        // Just past one second, so the display drops from 10 to 9.
        EngineHost.RunSeconds(1.01f);
        Assert.Equal("9", TextOf("FixedLengthTimer"));
        // 10.01 s in all ends the 10-second timer, and the display shows 10 again.
        EngineHost.RunSeconds(9f);
        Assert.Equal("10", TextOf("FixedLengthTimer"));
    }

    [Fact]
    public void FeedbackIsSentToTheBackendAndAnEmptyOneGetsItsPrompt()
    {
        StartDevice("device-a", true);
        // Sending with nothing typed shows the prompt, and the input stays available for the
        // second try.
        Play("click SendFeedbackButton", "frames 2");
        Assert.Equal("Please type a message", TextOf("FeedbackError"));
        Play("type FeedbackInput \"Great game\"", "click SendFeedbackButton", "frames 2");
        Assert.Equal("Thank you for your feedback!", TextOf("FeedbackSent"));
        Assert.Null(Commands.Find("FeedbackInput"));
        // The message must reach the backend file itself, not only the screen.
        Assert.Contains("Great game", File.ReadAllText("GameSparks.json"));
    }

    [Fact]
    public void TheOfflineProfileKeepsTheSameDataInThePrefsForTheNextStart()
    {
        // This variable selects the prefs-backed save system, as the IsType check confirms. It is
        // cleared in finally so later tests get the backend again.
        Environment.SetEnvironmentVariable("OFFLINE_PROFILE", "1");
        try
        {
            StartDevice("device-a", true);
            Assert.IsType<PlayerPrefsSaveData>(ServiceLocator.SaveSystem);
            Play("type LoginInput Carol", "click LoginButton", "frames 3");
            ISaveData save = ServiceLocator.SaveSystem;
            save.SaveCoinsGained(100);
            save.SaveCoinsGained(-150);
            // Traced: 100, then -150 stops at 0, then +40 gives 40, which must survive the
            // restart.
            save.SaveCoinsGained(40);
            save.SaveMedals(7);
            save.SavePlayerCards(new[] { 0, 1, 2, 3, 4, 5, 6, 7 }, new[] { 0, 1, 2, 3, 4, 5, 6, 7 }, new[] { 8, 10, 5, 12, 17, 20, 21, 22 }, new[] { 8, 10, 5, 12, 4, 20, 21, 22 });
            save.SaveSelectedCharacter(1);

            StartDevice("device-a", false);
            save = ServiceLocator.SaveSystem;
            Assert.Equal("Carol", save.GetPlayerName());
            Assert.Equal(new[] { 40, 7 }, new[] { save.GetCoins(), save.GetMedals() });
            Assert.Equal(new[] { 0, 1, 2, 3, 4, 5, 6, 7 }, ServiceLocator.cardDatabase.PlayerCardIndices);
        }
        finally
        {
            Environment.SetEnvironmentVariable("OFFLINE_PROFILE", null);
        }
    }
}
