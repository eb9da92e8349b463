/*
 * Starts the game from a chosen scene as a new device would, after wiping prefs, the saved backend
 * file, the local backend, the login flag and the save system. Frames then run until the scene
 * changes or ten seconds of game time pass, checking the splash fade, the login bar and texts, and
 * what a failed login shows.
 */
using Player;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// The start as the player runs it: splash → login → main menu, and a failed login.
public class StartTests
{
    internal static void Play(string scene)
    {
        NewInstall();
        Scenes.RegisterAll();
        EngineHost.LoadFirstScene(scene);
    }

    // A first start on a new device, whatever an earlier test left: no prefs, no backend player, no login or cached save data.
    internal static void NewInstall()
    {
        EngineHost.Reset();
        PlayerPrefs.DeleteAll();
        System.IO.File.Delete("GameSparks.json");
        GameSparks.Core.LocalBackend.Reset();
        GameSparksDeviceLogin.alreadyLoggedIn = false;
        ServiceLocator.SaveSystem = null;
    }

    static string ActiveScene()
    {
        return SceneManager.GetActiveScene().name;
    }

    [Fact]
    public void SplashFadesInAndOutThenLoadsLoginShowingItsProgressText()
    {
        Play("SplashScreen");
        Image logo = Object.FindObjectOfType<FadeLogo>().GetComponent<Image>();
        float brightest = 0f;
        // The ten-second cap on Time.time ends the loop if the scene never changes. The brightest
        // alpha seen shows whether the logo reached full opacity.
        while (ActiveScene() == "SplashScreen" && Time.time < 10f)
        {
            brightest = Mathf.Max(brightest, logo.color.a);
            EngineHost.Frame();
        }
        Assert.True(brightest >= 1f);
        Assert.Equal("Login", ActiveScene());
        EngineHost.Frame();
        Assert.Equal("Checking for updates...", Commands.Find("UpdatesText").GetComponent<Text>().text);
    }

    [Fact]
    public void LoginLoadsMainMenuAfterItsWaitFillingTheBarFromTheLoad()
    {
        Play("Login");
        Image bar = Commands.Find("LoadingBar").GetComponent<Image>();
        float filled = 0f;
        while (ActiveScene() == "Login" && Time.time < 10f)
        {
            filled = Mathf.Max(filled, bar.fillAmount);
            EngineHost.Frame();
        }
        Assert.Equal("MainMenu", ActiveScene());
        // The main menu must be reached only after more than a second of game time, and the bar
        // must have been partly filled on the way.
        Assert.True(Time.time > 1f);
        Assert.True(filled > 0f);
    }

    [Fact]
    public void FailedLoginReportsCantConnectAndShowsTheErrorPanel()
    {
        Play("LoginMock");
        Assert.Null(Commands.Find("ErrorPanel"));
        EngineHost.RunFrames(2);
        Assert.Equal(LoginMessages.CantConnect, Object.FindObjectOfType<MockLogin>().LoginMessages);
        Assert.NotNull(Commands.Find("ErrorPanel"));
        // Three more seconds pass and the scene is still LoginMock, so a failed login does not
        // move on.
        EngineHost.RunSeconds(3f);
        Assert.Equal("LoginMock", ActiveScene());
    }
}
