/*
 * Controls the login panel: the name input and button, the "logging in" state, and the welcome
 * title. On Start, if GameSparksDeviceLogin reports an existing login, it re-runs the initial
 * config of the device-login, message and error managers found on the GameSparksService object. It
 * then shows the platoon panel and hides itself. loginStarted and loginFailed swap between the
 * input view and the waiting view, and UpdateUserName hands registration to the device-login
 * component.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoginPanelData : MonoBehaviour
{
    public InputField loginInput;
    public Text errorString;
    public GameObject loginButton;
    public Text loginText;

    public Text loginTitle;
    public Text loggingInTitle;
    public Text popupTitle;

    public GameObject platoonPanel;

    public GameSparksDeviceLogin gameSparkConfig;
    private GameSparksDeviceLogin gamesparksDeviceLogin;

    public GameObject TutorialCompleted;
    public HudMainMenuOutputV2 hud;

    private void Start() {
      popupTitle.text = "Welcome!";
      // Cached here because UpdateUserName calls through this reference. It depends on an object
      // named GameSparksService being in the scene.
      gamesparksDeviceLogin = GameObject.Find("GameSparksService").GetComponent<GameSparksDeviceLogin>();
      
      if(GameSparksDeviceLogin.alreadyLoggedIn)
      {
        gamesparksDeviceLogin.GameSparksInitialConfig();
        GameObject.Find("GameSparksService").GetComponent<GameSparksMessageManager>().GameSparksInitialConfig();
        GameObject.Find("GameSparksService").GetComponent<GameSparksErrorManager>().GameSparksInitialConfig();
        
        platoonPanel.SetActive(true);
        gameObject.SetActive(false);
      }
    }

    public string ErrorString
    {
      get{return errorString.text;}
      set{errorString.text = value;}
    }

    /// <summary>
    /// Hides the input controls, clears any previous error and shows the logging-in title.
    /// </summary>
    public void loginStarted()
    {
        popupTitle.text = "Welcome!";
        errorString.text = string.Empty;
        loginTitle.gameObject.SetActive(false);
        loginInput.gameObject.SetActive(false);
        loginButton.SetActive(false);
        loggingInTitle.gameObject.SetActive(true);
    }

    /// <summary>
    /// Reverses loginStarted so the player can enter a name again. The error text is left as it
    /// was.
    /// </summary>
    public void loginFailed()
    {
        popupTitle.text = "Choose a name!";
        loginTitle.gameObject.SetActive(true);
        loginInput.gameObject.SetActive(true);
        loginButton.SetActive(true);
        loggingInTitle.gameObject.SetActive(false);
    }

    /// <summary>
    /// Runs registration and then marks the tutorial as completed. The hud is optional, and it is
    /// only told to unlock the deck when it is assigned.
    /// </summary>
    public void UpdateUserName(){
      gamesparksDeviceLogin.registerButtonCallback();
      TutorialCompleted.SetActive(true);
      if(hud != null){
        hud.AllowDeckToBeUsable();
      }
    } 
}
