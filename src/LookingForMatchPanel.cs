/*
 * Matchmaking overlay that persists across scene loads. ManageLookingForMatchCanvas shows it,
 * staggers particle effects and loads the game or a tutorial scene. Update polls the connection
 * manager for status text and destroys the panel once the simulation reports the game started.
 * CancelButton and ForceCancel disconnect, stop the load, return to the main menu and play the
 * hide animation. The makingCancelCorrutine flag keeps two cancels from running at once, and
 * ServiceLocator.lookingForMatchPanel holds a single live panel.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using TMPro;
using UnityEngine.EventSystems;

public class LookingForMatchPanel : MonoBehaviour
{
    [Header("Panel Animator")]
    [SerializeField]
    Animator anim;

    [Header("Animation Triggers")]
    public string animDisplayTrigger;
    [Header("Animation Triggers")]
    public string animHideTrigger;
    [Space(10)]
    [Header("PArticles GameObjects")]
    [SerializeField]
    private GameObject[] particleToEnable;
    /// <summary>
    /// Delay in seconds before the particle object with the same index is enabled. Needs at least
    /// as many entries as particleToEnable. With timers {0.2, 0.5}, the first object appears 0.2 s
    /// after opening and the second 0.5 s after that.
    /// </summary>
    [Header("Particles timers")]
    [SerializeField]
    private float[] particleTimer;
    /// <summary>
    /// Index of the next particle to enable; reset to 0 each time the panel opens.
    /// </summary>
    int particleActivatorCounter;

    public Button cancelButton;

    /// <summary>
    /// Handle of the LoadMainGame coroutine, kept so a cancel can stop the pending load.
    /// </summary>
    Coroutine game;

    AsyncOperation async;

    public GameObject content;
    UnifiedNetworkClientGame clientGame;
    public TextMeshProUGUI mainText;
    NetworkConnectionStatus currentDisplayMessage;
    /// <summary>
    /// True while a cancel is under way. Update skips polling and Escape handling, and further
    /// cancel coroutines return early, while it is set.
    /// </summary>
    bool makingCancelCorrutine;
    bool tutorialCompleted;
    /// <summary>
    /// Set by DestroyPanelAfterItDisappears when the hide animation has not finished after more
    /// than 50 fixed steps with the match ready. Update then stops all coroutines once the client
    /// game has both its messages.
    /// </summary>
    bool panelIsStuck;
    /// <summary>
    /// Index into tutorialSceneNames; -1 or any out-of-range value means the main game scene is
    /// loaded.
    /// </summary>
    int tutorialSelected = -1;
    public string[] tutorialSceneNames = new string[] { "GameTutorial_1", "GameTutorial_2", "GameTutorial_3" };
    public string mainGameSceneName = "Game";
    public string mainMenuSceneName = "MainMenu";


    /// <summary>
    /// Reads the saved tutorial state once and, if it is unfinished, subscribes so the state is
    /// read again when the tutorial ends. Then registers this panel as the single one in the
    /// service locator.
    /// </summary>
    private void Start()
    {
        tutorialCompleted = ServiceLocator.SaveSystem.IsTutorialCompleted();
        if (!tutorialCompleted)
        {
            TutorialManager.OnTutorialFinished += ChangeTutorialStat;
        }

        // If a panel is already registered, the older one is destroyed and the shared client game
        // is cleared before this panel takes its place and shows the connecting text.
        if (ServiceLocator.lookingForMatchPanel == null)
        {
            ServiceLocator.lookingForMatchPanel = this;
        }
        else
        {
            GameObject.Destroy(ServiceLocator.lookingForMatchPanel.gameObject);
            Debug.LogWarning("Setting ClientGame as null on Service locator");
            ServiceLocator.clientGame = null;
            ServiceLocator.lookingForMatchPanel = this;
            mainText.text = "Connecting to the server....";
        }
    }

    /// <summary>
    /// Unsubscribes itself first so it runs at most once, then rereads the saved tutorial state.
    /// </summary>
    void ChangeTutorialStat()
    {
        TutorialManager.OnTutorialFinished -= ChangeTutorialStat;
        tutorialCompleted = ServiceLocator.SaveSystem.IsTutorialCompleted();
    }

    /// <summary>
    /// Removes the subscription so the static event no longer points at a destroyed panel.
    /// </summary>
    void OnDestroy()
    {
        TutorialManager.OnTutorialFinished -= ChangeTutorialStat;
    }

    /// <summary>
    /// Each frame, destroys the panel once the simulation's game has started. Unless a cancel is
    /// running, it refreshes the status text and checks whether the panel is stuck. Escape cancels
    /// matchmaking only when the tutorial is completed.
    /// </summary>
    private void Update()
    {
        if (ServiceLocator.simulation != null && ServiceLocator.simulation.hasGameStarted)
        {
            // The locator entry is cleared first so later lookups miss this panel. Destroy only
            // takes effect at the end of the frame, so the rest of Update still runs now.
            ServiceLocator.lookingForMatchPanel = null;
            GameObject.Destroy(this.gameObject);
        }

        if (!makingCancelCorrutine)
        {
            if (ServiceLocator.clientGame != null)
            {
                SetTextMessage();

                //check if there is a problem in the battle panel
                if (ServiceLocator.connectionManager != null && ServiceLocator.connectionManager.GetNetworkConnectionStatus() == NetworkConnectionStatus.ReadyToStartMatch)
                {
                    // The client game is cached the first time the match is ready and then reused.
                    if (clientGame == null)
                    {
                        clientGame = ServiceLocator.clientGame;
                    }

                    if (clientGame != null)
                    {
                        if (panelIsStuck)
                        {
                            // Stopping all coroutines here ends the hide watcher, along with any
                            // particle or load coroutine still running, once both the confirmation
                            // and the data message have arrived.
                            if (clientGame.hasRecievedConfirmationMessage && clientGame.hasRecievedDataMessage)
                            {
                                StopAllCoroutines();
                            }
                        }
                    }
                }
            }

            if (Input.GetKeyDown(KeyCode.Escape))
            {
                Debug.LogFormat("Escape pressed on Looking4Match, isTutorialCompleted:{0}", tutorialCompleted);
                if (tutorialCompleted)
                {
                    // CancelButton sets the flag itself only when it really cancels, so Update
                    // stops polling while the cancel runs and goes on when there is nothing to
                    // cancel yet.
                    CancelMatchMaking();
                }
            }
        }
    }

    /// <summary>
    /// Picks the status text in order: missing connection manager first, then a full server, then
    /// the connection status. Statuses not listed in the switch leave the previous text in place.
    /// </summary>
    void SetTextMessage()
    {
        if (ServiceLocator.connectionManager == null)
        {
            mainText.text = "Connection could not be stablish";
            return;
        }

        if (ServiceLocator.connectionManager.IsServerLimitReached())
        {
            mainText.text = "Server limit reached\nServer is Full";
            return;
        }

        currentDisplayMessage = ServiceLocator.connectionManager.GetNetworkConnectionStatus();

        switch (currentDisplayMessage)
        {
            case NetworkConnectionStatus.Offline:
                mainText.text = "Connecting to the server....";
                break;

            case NetworkConnectionStatus.ConnectedToMasterServer:
                mainText.text = "Connecting to lobby...";
                break;

            case NetworkConnectionStatus.ConnectedToLobby:
                mainText.text = "Looking for room..";
                break;

            case NetworkConnectionStatus.WaitingForOpponent:
                mainText.text = "Room created,\nwaiting for opponent";
                break;

            case NetworkConnectionStatus.ReadyToStartMatch:
                mainText.text = "Starting Match";
                break;
        }
    }

    /// <summary>
    /// Runs the panel animator at double speed and keeps the object alive across scene loads. The
    /// game and main menu loads started by this panel rely on that, so its coroutines keep running
    /// after the scene changes.
    /// </summary>
    void OnEnable()
    {
        anim.speed = 2;

        DontDestroyOnLoad(transform.gameObject);

    }

    /// <summary>
    /// Chooses which tutorial scene LoadMainGame opens. ManageLookingForMatchCanvas replaces the
    /// value with the tutorial manager's choice while the tutorial is unfinished.
    /// </summary>
    public void SetTutorialAsTargetScene(int _tutorialSelected)
    {
        tutorialSelected = _tutorialSelected;
    }

    /// <summary>
    /// Opens the panel and starts matchmaking. It hides cancel until the scene load finishes,
    /// raises background loading priority, shows the content and plays the display trigger. It also
    /// restarts the particle chain at 0 and begins LoadMainGame. It clears makingCancelCorrutine,
    /// logs to PhotonDiagnostics when one exists and starts the match timer.
    /// </summary>
    public void ManageLookingForMatchCanvas()
    {
        cancelButton.gameObject.SetActive(false);
        Application.backgroundLoadingPriority = ThreadPriority.High;
        content.SetActive(true);
        anim.SetTrigger(animDisplayTrigger);
        particleActivatorCounter = 0;
        StartCoroutine(ManageParticles(true));

        if (!tutorialCompleted)
        {
            tutorialSelected = ServiceLocator.tutorialManager.GetTutorialSceneIndexToLoad();
        }

        game = StartCoroutine(LoadMainGame());

        PhotonDiagnostics diag = FindObjectOfType<PhotonDiagnostics>();
        makingCancelCorrutine = false;

        if (diag != null)
        {
            diag.AddMessage("Start Battle Button Pressed");
        }

        if(MatchTimer.instance != null)
        {
            MatchTimer.instance.StartCounting();
        }
    }

    #region Buttons

    /// <summary>
    /// Clears the cancel flag and, unless the match finder's limit is reached, tells it not to
    /// connect to a room. Then it runs CancelButton.
    /// </summary>
    public void CancelMatchMaking()
    {
        makingCancelCorrutine = false;

        if (ServiceLocator.connectionManager != null && !ServiceLocator.connectionManager.GetMatchFinder().IsLimitReached())
        {
            ServiceLocator.connectionManager.GetMatchFinder().SetMustConnectToRoom(false);
        }

        StartCoroutine(CancelButton());    
    }

    /// <summary>
    /// Cancels the match making by clicking on the app pause button
    /// </summary>
    public void CancelMatchMakingByAppPause()
    {
        // Skips the match finder step and goes straight to CancelButton.
        makingCancelCorrutine = false;
        StartCoroutine(CancelButton());
    }

    /// <summary>
    /// Clears the flag first so that ForceCancel is not turned away by a flag left over from an
    /// earlier cancel.
    /// </summary>
    public void ForceCancelMatch()
    {
        makingCancelCorrutine = false;
        StartCoroutine(ForceCancel());
    }

    /// <summary>
    /// Unlike CancelButton, this skips the ReadyToStartMatch check, so it cancels even when the
    /// match is about to start. Without a client game it does nothing.
    /// </summary>
    IEnumerator ForceCancel()
    {
        if (ServiceLocator.clientGame == null || makingCancelCorrutine)
        {
            yield break;
        }

        makingCancelCorrutine = true;

        if (ServiceLocator.connectionManager != null)
        {
            ServiceLocator.connectionManager.ForceDisconnection();
        }

        if (game != null)
        {
            StopCoroutine(game);
        }

        // A destroyed or unassigned animator counts as false here, and then no scene is loaded and
        // the panel is not hidden.
        if (anim)
        {
            async = SceneManager.LoadSceneAsync(mainMenuSceneName);
            async.allowSceneActivation = true;

            // Polls every half second until the main menu scene has finished loading; the hide
            // sequence plays only after that.
            while (!async.isDone)
            {
                yield return new WaitForSeconds(0.50f);
            }

            cancelButton.interactable = false;
            cancelButton.gameObject.SetActive(false);
            anim.SetTrigger(animHideTrigger);

            StartCoroutine(ManageParticles(false));
            StartCoroutine(DestroyPanelAfterItDisappears());
        }
    }

    /// <summary>
    /// With no connection manager, it only returns to the main menu. With one, it also disconnects
    /// and stops the game load, but only while a client game exists and the status is not
    /// ReadyToStartMatch. The flag is set only when a cancel actually starts and is not cleared
    /// here, so Update keeps skipping its polling afterwards.
    /// </summary>
    public IEnumerator CancelButton()
    {
        if (ServiceLocator.connectionManager == null)
        {
            if (!makingCancelCorrutine)
            {
                makingCancelCorrutine = true;

                if (anim)
                {
                    async = SceneManager.LoadSceneAsync(mainMenuSceneName);
                    async.allowSceneActivation = true;

                    while (!async.isDone)
                    {
                        yield return new WaitForSeconds(0.50f);
                    }

                    cancelButton.interactable = false;
                    cancelButton.gameObject.SetActive(false);
                    anim.SetTrigger(animHideTrigger);

                    StartCoroutine(ManageParticles(false));
                    StartCoroutine(DestroyPanelAfterItDisappears());
                }
            }
        }
        else
        {
            if (ServiceLocator.clientGame != null && ServiceLocator.connectionManager.GetNetworkConnectionStatus() != NetworkConnectionStatus.ReadyToStartMatch)
            {
                if (!makingCancelCorrutine)
                {
                    makingCancelCorrutine = true;

                    if (ServiceLocator.connectionManager != null)
                    {
                        ServiceLocator.connectionManager.ForceDisconnection();
                    }

                    if (game != null)
                    {
                        StopCoroutine(game);
                    }

                    if (anim)
                    {
                        async = SceneManager.LoadSceneAsync(mainMenuSceneName);
                        async.allowSceneActivation = true;

                        while (!async.isDone)
                        {
                            yield return new WaitForSeconds(0.50f);
                        }

                        cancelButton.interactable = false;
                        cancelButton.gameObject.SetActive(false);
                        anim.SetTrigger(animHideTrigger);

                        StartCoroutine(ManageParticles(false));
                        StartCoroutine(DestroyPanelAfterItDisappears());
                    }
                }
            }
        }

    }

    /// <summary>
    /// Plays the hide sequence without loading any scene. It disables and hides cancel, triggers
    /// the hide animation, turns the particles off and starts watching for the hide to finish.
    /// </summary>
    public void ElevatePanel()
    {
        cancelButton.interactable = false;
        cancelButton.gameObject.SetActive(false);
        anim.SetTrigger(animHideTrigger);

        StartCoroutine(ManageParticles(false));
        StartCoroutine(DestroyPanelAfterItDisappears());

    }

    #endregion

    /// <summary>
    /// Waits one fixed step at a time until layer 0 of the animator reaches the
    /// LookingForOponentOFF_Screen state. While the match is ReadyToStartMatch, the counter drops
    /// each step. After 51 such steps (50 down to -1), panelIsStuck is set for Update to act on.
    /// </summary>
    IEnumerator DestroyPanelAfterItDisappears()
    {
        int counter = 50;
        while (!anim.GetCurrentAnimatorStateInfo(0).IsName("LookingForOponentOFF_Screen"))
        {
            if (ServiceLocator.clientGame != null && ServiceLocator.connectionManager.GetNetworkConnectionStatus() == NetworkConnectionStatus.ReadyToStartMatch)
            {
                counter--;
                if (counter < 0)
                {
                    panelIsStuck = true;
                }
            }
            yield return new WaitForFixedUpdate();
        }
    }

    /// <summary>
    /// Waits half a second, then loads a tutorial scene when tutorialSelected is a valid index and
    /// otherwise the main game scene. With the default names, 1 opens GameTutorial_2 and advances
    /// the tutorial's matchmaking step. The cancel button appears only after the load completes.
    /// </summary>
    IEnumerator LoadMainGame()
    {
        yield return new WaitForSeconds(0.50f);

        string levelToLoad = mainGameSceneName;

        if (tutorialSelected >= 0 && tutorialSelected < tutorialSceneNames.Length)
        {
            levelToLoad = tutorialSceneNames[tutorialSelected];

            ServiceLocator.tutorialManager.TryToAdvanceTutorialWithAction(TutorialActions.GO_TO_MATCHMAKING);
        }

        // Reset before loading, so a later call defaults to the main game unless a tutorial is
        // chosen again.
        tutorialSelected = -1;

        async = SceneManager.LoadSceneAsync(levelToLoad);
        async.allowSceneActivation = true;

        while (!async.isDone)
        {
            yield return new WaitForEndOfFrame();
        }

        cancelButton.interactable = true;
        cancelButton.gameObject.SetActive(true);
        tutorialSelected = -1;
    }

    /// <summary>
    /// With true, waits particleTimer[n], enables particleToEnable[n] and starts itself again for
    /// n+1 until the last object, so the delays add up one after another. With false, disables
    /// every object at once and leaves the counter alone.
    /// </summary>
    IEnumerator ManageParticles(bool action)
    {
        if (action)
        {
            yield return new WaitForSeconds(particleTimer[particleActivatorCounter]);
            particleToEnable[particleActivatorCounter].SetActive(true);

            if (particleActivatorCounter + 1 < particleToEnable.Length)
            {
                particleActivatorCounter++;
                StartCoroutine(ManageParticles(true));
            }
        }
        else
        {
            for (int i = 0; i < particleToEnable.Length; i++)
            {
                particleToEnable[i].SetActive(false);
            }
        }
    }
}
