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
}
