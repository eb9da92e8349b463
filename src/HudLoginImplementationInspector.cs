/*
 * Login model for the login scene. OnLogin and startLoginProcess both wait one second, then load
 * the MainMenu scene asynchronously and publish load progress through progressSlider for the
 * output to draw. Status, the failure flag and the update text sit in inspector fields exposed
 * through the IHudLogin properties. LoggedIn, ShowLeaderboard and Achievement go through Unity's
 * Social API, for which Start turns on Play Games debug logging.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using GooglePlayGames;
using UnityEngine.SceneManagement;

public class HudLoginImplementationInspector : MonoBehaviour, IHudLogin
{
    #region External

    public LoginMessages logginStatusText;
    public bool failLogin;

    public LoginMessages LoginMessages
    {
        get { return logginStatusText; }
        set { logginStatusText = value; }
    }

    public float progressSlider
    {
        get { return _progressSlider; }
    }

    public bool forceFailLogin
    {
        get { return failLogin; }
        set { failLogin = value; }
    }

    public string updatesText
    {
        get { return _updatesText; }
    }

    #endregion

    #region Private

    [TextArea(6, 10)]
    public string _updatesText;
    [Range(0, 1)]
    public float _progressSlider;

    #endregion

    static System.Action<bool> adl;

    #region MonoBehaviour

    void Start()
    {
        // recommended for debugging:
        PlayGamesPlatform.DebugLogEnabled = true;
    }

    #endregion

    #region IHudLogin implementation

    public void OnLogin()
    {
        StartCoroutine(LoadLevelProgressBar("MainMenu"));
    }

    public void startLoginProcess()
    {
        StartCoroutine(LoadLevelProgressBar("MainMenu"));
    }

   /// <summary>
   /// Copies AsyncOperation.progress, a value from 0 to 1, into _progressSlider once per frame
   /// until the load reports done.
   /// </summary>
   public IEnumerator LoadLevelProgressBar(string sceneName)
   {
       yield return new WaitForSeconds(1f);
       print("Loading Level ");
       AsyncOperation scene = SceneManager.LoadSceneAsync(sceneName);
       while (!scene.isDone)
       {
           _progressSlider = scene.progress;
           yield return new WaitForEndOfFrame();
       }

   }

    /// <summary>
    /// Maps the social platform's authentication state to a status: authenticated gives LoggedIn,
    /// anything else gives Disconnected.
    /// </summary>
    public void LoggedIn()
    {
        if (Social.localUser.authenticated)
        {
            logginStatusText = LoginMessages.LoggedIn;
        }
        else
        {
            logginStatusText = LoginMessages.Disconnected;
        }

    }

    public void ShowLeaderboard()
    {
        Social.ShowLeaderboardUI();
    }

    public void Achievement()
    {
        // Reports full progress (100) for the achievement, and the result callback ignores success
        // or failure.
        Social.ReportProgress("ACHIEVEMENT_ID_PLACEHOLDER", 100.0f, (bool success) =>
        {
        });
    }

    #endregion

}
