/*
 * IHudLogin model driven by inspector fields. With failLogin clear, OnLogin reports LoggedIn and
 * loads MainMenu while updating progressSlider. With failLogin set, it reports CantConnect, which
 * makes the login output show its error panel. Achievement and ShowLeaderboard do nothing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.SceneManagement;

public class MockLogin : MonoBehaviour, IHudLogin
{
    #region External

    public bool failLogin;
    public bool loggedIn;
    public string _updatesText;
    public LoginMessages logInMessages;

    [Range(0, 1)]
    public float _progressSlider;

    #endregion

    #region IHudLogin implementation

    public void OnLogin()
    {
        if (!failLogin)
        {
            logInMessages = LoginMessages.LoggedIn;
            StartCoroutine(LoadLevelProgressBar("MainMenu"));
        }
        else
        {
            logInMessages = LoginMessages.CantConnect;
        }
    }

    public void LoggedIn()
    {
        logInMessages = LoginMessages.LoggedIn;
    }

    public void Achievement()
    {
    }

    public void ShowLeaderboard()
    {
    }

    #endregion

    /// <summary>
    /// Samples load progress about once a second: each loop waits one second and then one more
    /// frame before checking isDone again. progressSlider therefore moves in coarse steps.
    /// </summary>
    public IEnumerator LoadLevelProgressBar(string sceneName)
    {
        yield return new WaitForSeconds(1f);
        print("Loading Level ");
        AsyncOperation scene = SceneManager.LoadSceneAsync(sceneName);
        while (!scene.isDone)
        {
            _progressSlider = scene.progress;
            yield return new WaitForSeconds(1f);
            yield return null;
        }
    }

    public float progressSlider
    {
        get { return _progressSlider; }
    }

    public LoginMessages LoginMessages
    {
        get { return logInMessages; }
        set { logInMessages = value; }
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
}
