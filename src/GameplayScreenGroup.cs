/*
 * Handles the gameplay screen group: it is registered with the screen manager while enabled,
 * tracks the current gameplay screen and reacts to transition events. Win, lose and tie events
 * hide the HUD and load a result scene additively; the load callback sets currentScreen, plays a
 * matching playlist and then unsubscribes. The GamePlay event lifts the matchmaking panel,
 * destroys the unit placement system, shows the HUD and spawns all characters. The AiPlacement
 * event lifts the panel and shows the tutorial unless it was played before. GoBack returns to the
 * menu group, first trying an ad offer from the lose screen's continue button.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameplayScreenGroup : MonoBehaviour, IScreenGroup 
{
    [ReadOnly]
    public GameScreen currentScreen = GameScreen.AiPlacement;
    [TooltipAttribute("This is the root game object for the place unit system")]
    public GameObject placeUnitSystem;
    [TooltipAttribute("This is the root game object for the HUD")]
    public GameObject gameplayHud;
    public CharacterSpawner characterSpawner;
    private LookingForMatchPanel lookingForMatchPanel;

    [Header("Tutorial Stuff")]
    public GameObject tutorialGroup;
    private bool skipTutorial;

    private void Start()
    {
        // A positive stored value means the tutorial was already played; a missing key reads as 0,
        // so the tutorial still shows.
        skipTutorial = PlayerPrefs.GetInt("tutorialPlayed") > 0;
    }

    private void OnEnable()
    {
        ServiceLocator.screenManager.RegisterScreenGroup(this);
        // The panel is looked up again on each enable and may be null, which RemoveWaitingScreen
        // tolerates.
        lookingForMatchPanel = FindObjectOfType<LookingForMatchPanel>();
    }

    private void OnDisable()
    {
        ServiceLocator.screenManager.DeregisterScreenGroup(this);
    }

    public void GoBack()
    {
        // The continue button is asked to show an ad only when leaving from the lose screen; if
        // any piece is missing, that step is simply skipped.
        if (currentScreen == GameScreen.Lose)
        {
            HudMatchEndLoseOutput loseOutput = FindObjectOfType<HudMatchEndLoseOutput>();
            if (loseOutput != null)
            {
                HudButtonMatchEnd buttonContinue = loseOutput.buttonContinue.GetComponent<HudButtonMatchEnd>();
                if (buttonContinue != null)
                    buttonContinue.TryToShowAddIfAvailable();
            }
        }

        ScreenManager.StartChangeToScreenGroup(GameScreenGroup.MenuScreens);
    }

    public GameScreen WhichScreenAmIOn()
    {
        return currentScreen;
    }

    public GameScreenGroup WhichScreenGroupAmIOn()
    {
        return GameScreenGroup.GamePlayScreens;
    }

    public void InvokeTransition(ScreenTransitionEvent transition)
    {
        // The scene name stays empty for GamePlay, AiPlacement and unhandled events, so no scene
        // loads for them.
        string scene = string.Empty;
        switch (transition)
        {
            case ScreenTransitionEvent.WinGame:
                scene = "Win";
                break;
            case ScreenTransitionEvent.LoseGame:
                scene = "Lose";
                break;
            case ScreenTransitionEvent.TieGame:
                scene = "Tie";
                break;
            case ScreenTransitionEvent.GamePlay:
                RemoveWaitingScreen();
                TransitionFromAiPlacementToGameplay();
                break;
            case ScreenTransitionEvent.AiPlacement:
                RemoveWaitingScreen();
                PlayTutorialAnimation();
                break;
        }
        if (!string.IsNullOrEmpty(scene))
        {
            RemoveGameplayHud();
            // The handler is subscribed before the load starts, and it removes itself on the next
            // sceneLoaded event it receives.
            SceneManager.sceneLoaded += OnLevelFinishedLoading;
            SceneManager.LoadSceneAsync(scene, LoadSceneMode.Additive);
        }
    }

    private void RemoveGameplayHud()
    {
        gameplayHud.SetActive(false);
    }

    private void RemoveWaitingScreen()
    {
        if (lookingForMatchPanel != null)
            lookingForMatchPanel.ElevatePanel();
    }

    public void PlayTutorialAnimation()
    {
        if (tutorialGroup == null)
            return;
        if (skipTutorial)
            return;
        tutorialGroup.SetActive(true);
    }

    private void OnLevelFinishedLoading(Scene scene, LoadSceneMode mode)
    {
        // Scenes with other names leave currentScreen unchanged but still end the subscription.
        switch (scene.name)
        {
            case "Win":
                currentScreen = GameScreen.Win;
                ServiceLocator.audioManager.RandomSongFromPlaylist(PlaylistType.Win);
                break;
            case "Lose":
                currentScreen = GameScreen.Lose;
                ServiceLocator.audioManager.RandomSongFromPlaylist(PlaylistType.Lose);
                break;
            case "Tie":
                currentScreen = GameScreen.Tie;
                ServiceLocator.audioManager.RandomSongFromPlaylist(PlaylistType.Tie);
                break;
        }
        SceneManager.sceneLoaded -= OnLevelFinishedLoading;
    }

    private void TransitionFromAiPlacementToGameplay()
    {
        Destroy(placeUnitSystem);
        currentScreen = GameScreen.Gameplay;
        gameplayHud.SetActive(true);
        characterSpawner.SpawnAllCharacters();
    }
}
