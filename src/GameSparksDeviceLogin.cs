using GameSparks.Api.Requests;
using GameSparks.Api.Responses;
using UnityEngine;

/// <summary>
/// Logs this device in to GameSparks (a new player is named "Rookie"), sets GameSparksPlayerData.playerID and loads the
/// account (currencies) and the saved cards, decks and hero into the save system. A player still called "Rookie" once the
/// tutorial is over gets the login panel to choose a name; any other goes on to the platoon panel. Lives on "GameSparksService" with
/// GameSparksErrorManager and GameSparksMessageManager.
/// </summary>
public class GameSparksDeviceLogin : MonoBehaviour
{
    const string defaultPlayerName = "Rookie";

    public static bool alreadyLoggedIn;

    public LoginPanelData loginPanel;

    // The session manager exists before the menu's timer displays enable and read it.
    void Awake()
    {
        if (!ServiceLocator.HasSessionManager())
            new GameObject("SessionManager").AddComponent<SessionManager>();
    }

    void Start()
    {
        GameSparksInitialConfig();
        GetComponent<GameSparksMessageManager>().GameSparksInitialConfig();
        GetComponent<GameSparksErrorManager>().GameSparksInitialConfig();
        // Back in the menu with the session open (after a battle), the timers are validated again for its new timer displays.
        if (!alreadyLoggedIn)
            new DeviceAuthenticationRequest().SetDisplayName(defaultPlayerName).Send(OnAuthenticated);
        else
            ServiceLocator.sessionManager.RefreshExistingTimers();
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
        PlayerPrefsXGameSparksSaveData.GetSavedCards();
        PlayerPrefsXGameSparksSaveData.GetSavedDecks();
        PlayerPrefsXGameSparksSaveData.GetSelectedCharacter();
        // A new player chooses his name when the tutorial ends (its last overlay shows this panel).
        if (response.DisplayName == defaultPlayerName && ServiceLocator.SaveSystem.IsTutorialCompleted())
            ShowLoginPanel();
        else
            ShowPlatoonPanel();
    }

    private void ShowPlatoonPanel()
    {
        loginPanel.gameObject.SetActive(false);
        loginPanel.platoonPanel.SetActive(true);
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
            MainMenuV2.UpdateUI(true);
            ShowPlatoonPanel();
        });
    }
}
