using System;
using System.IO;
using GameSparks.Core;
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
        Environment.SetEnvironmentVariable("DEVICE_ID", device);
        if (fresh)
            File.Delete("GameSparks.json");
        LocalBackend.Reset();
        GameSparksDeviceLogin.alreadyLoggedIn = false;
        GameSparksPlayerData.playerID = null;
        ServiceLocator.SaveSystem = null;
        ServiceLocator.ResetAllServiceLocatorReferences();
        EngineHost.Reset();
        if (fresh)
            PlayerPrefs.DeleteAll();
        // A player past the tutorial (a new player chooses his name at its end).
        PlayerPrefs.SetInt("tutorialCompleted", 1);
        Scenes.RegisterAll();
        BackendData.Register();
        EngineHost.LoadFirstScene("MainMenu");
        EngineHost.RunFrames(6);
    }

    internal static void Play(params string[] commands)
    {
        foreach (string command in commands)
            Commands.Run(command);
    }

    internal static string TextOf(string name)
    {
        return Commands.Find(name).GetComponent<Text>().text;
    }

    [Fact]
    public void NewDeviceChoosesANameAndTheNextRunLogsTheSamePlayerInWithItAndItsCoins()
    {
        StartDevice("device-a", true);
        Assert.Equal("Choose a name!", TextOf("PopupTitle"));
        Play("type LoginInput \"\"", "click LoginButton", "frames 2");
        Assert.Equal("Please input a username!", TextOf("LoginError"));
        Play("type LoginInput Alice", "click LoginButton", "frames 3");
        Assert.Null(Commands.Find("LoginPanel"));
        Assert.NotNull(Commands.Find("PlatoonPanel"));
        ServiceLocator.SaveSystem.SaveCoinsGained(120);
        EngineHost.RunFrames(2);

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
        save.SaveCoinsGained(-150);
        save.SaveEtherBlocksGained(30);
        save.SaveMedals(20);
        save.SaveMedals(-5);
        save.SavePlayerCards(new[] { 0, 1, 2, 3, 4, 5, 6, 7 }, new[] { 0, 1, 2, 3, 4, 5, 6, 7 }, new[] { 8, 10, 5, 12, 17, 20, 21, 22 }, new[] { 8, 10, 5, 12, 4, 20, 21, 22 });
        save.SaveSelectedCharacter(2);
        save.SavePlayerCardData(3, 4, 2);
        Assert.Equal(0, save.GetCoins());
        EngineHost.RunFrames(2);

        StartDevice("device-a", false);
        save = ServiceLocator.SaveSystem;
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
        PlayerPrefsX.SetStringArray("coinsTransaction", new[] { "50", "0" });
        StartDevice("device-a", false);
        Assert.Equal(50, ServiceLocator.SaveSystem.GetCoins());
        EngineHost.RunFrames(2);
        Assert.False(PlayerPrefs.HasKey("coinsTransaction"));
        StartDevice("device-a", false);
        Assert.Equal(50, ServiceLocator.SaveSystem.GetCoins());
    }
}
