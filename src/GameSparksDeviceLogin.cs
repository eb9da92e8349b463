using GameSparks.Api.Requests;
using GameSparks.Api.Responses;
using UnityEngine;

/// <summary>
/// Logs this device in to GameSparks (a new player is named "Rookie"), sets GameSparksPlayerData.playerID and loads the
/// account (currencies) into the save system. The login panel lets the player choose a name. Lives on "GameSparksService"
/// with GameSparksErrorManager and GameSparksMessageManager.
/// </summary>
public class GameSparksDeviceLogin : MonoBehaviour
{
    const string defaultPlayerName = "Rookie";

    public static bool alreadyLoggedIn;

    public LoginPanelData loginPanel;

    void Start()
    {
        if (!ServiceLocator.HasSessionManager())
            new GameObject("SessionManager").AddComponent<SessionManager>();
        if (!alreadyLoggedIn)
            new DeviceAuthenticationRequest().SetDisplayName(defaultPlayerName).Send(OnAuthenticated);
    }

    private void OnAuthenticated(AuthenticationResponse response)
    {
        if (response.HasErrors)
        {
            Debug.Log("Login failed: " + response.Errors);
            return;
        }
        GameSparksPlayerData.playerID = response.UserId;
        alreadyLoggedIn = true;
        ServiceLocator.SaveSystem.GetPlayerDataFromServer();
    }

    /// <summary>
    /// Takes the login panel from the scene's "ObjectsForGamesparks".
    /// </summary>
    public void GameSparksInitialConfig()
    {
        loginPanel = GameObject.Find("ObjectsForGamesparks").GetComponent<ObjectsForGamesparks>().loginPanel;
    }

    public void ShowLoginPanel()
    {
        if (loginPanel == null)
            GameSparksInitialConfig();
        loginPanel.gameObject.SetActive(true);
        loginPanel.loginFailed();
    }

    /// <summary>
    /// The login panel's button: sends the typed name as the player's display name.
    /// </summary>
    public void registerButtonCallback()
    {
        string playerName = loginPanel.loginInput.text;
        if (string.IsNullOrEmpty(playerName))
        {
            loginPanel.ErrorString = GetComponent<GameSparksErrorManager>().GetErrorMessage("EMPTY_INPUT_LOGIN");
            return;
        }
        loginPanel.loginStarted();
        new ChangeUserDetailsRequest().SetDisplayName(playerName).Send(response =>
        {
            if (response.HasErrors)
            {
                loginPanel.loginFailed();
                loginPanel.ErrorString = GetComponent<GameSparksErrorManager>().GetErrorMessage(null);
                return;
            }
            ServiceLocator.SaveSystem.SetPlayerName(playerName);
            loginPanel.gameObject.SetActive(false);
        });
    }
}
