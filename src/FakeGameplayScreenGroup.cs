/*
 * Stands in for the gameplay screen group so screen transitions can be driven without real
 * gameplay screens. While enabled it is registered with ServiceLocator.screenManager, which must
 * already be set. It always reports the gameplay group and tracks its own current screen, starting
 * at AI placement. A GamePlay transition shows the HUD and spawns characters. Win, lose and tie
 * transitions hide the HUD and load the scene of that name additively; the current screen is set
 * only once that load reports back.
 */
using UnityEngine;

/// <summary>
/// This class acts more as a human player being able to spawn units. It requires that both map managers are logged first.
/// </summary> 
public class FakeGameplayScreenGroup : MonoBehaviour, IScreenGroup
{
    [Tooltip("This is the root game object for the HUD")]
    public GameObject          gameplayHud;                // Reference to the hud
    public CharacterSpawner    characterSpawner;           // The character spawner we need to call to spawn characters
    public CharacterSpawner    characterSpawner2;          // A second character spawner
    
    /// <summary>
    /// Changed only by TransitionFromAiPlacementToGameplay and OnLevelFinishedLoading.
    /// </summary>
    [ReadOnly]
    public GameScreen          currentScreen = GameScreen.AiPlacement;

    void Start()
    {
        
    }

    void OnEnable()
    {
        ServiceLocator.screenManager.RegisterScreenGroup(this);
    }

    void OnDisable()
    {
        ServiceLocator.screenManager.DeregisterScreenGroup(this);
    }

    public void GoBack()
    {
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
        // Stays empty for GamePlay and unlisted events, so those never reach the scene-loading
        // branch below.
        var scene = string.Empty;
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
                TransitionFromAiPlacementToGameplay();
                break;

            default: 
                break;
        }

        if (!string.IsNullOrEmpty(scene))
        {
            RemoveGameplayHud();
            
            // Subscribing before the load starts means the callback cannot miss this scene's
            // sceneLoaded event; the handler removes itself once it has run.
            UnityEngine.SceneManagement.SceneManager.sceneLoaded += OnLevelFinishedLoading;
            UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(scene, UnityEngine.SceneManagement.LoadSceneMode.Additive); 
        }
    }

    private void RemoveGameplayHud()
    {
        if (gameplayHud != null)
        {
            gameplayHud.SetActive(false);
        }
    }

    /// <summary>
    /// Handles the first scene loaded after subscribing, whatever it is: a name other than Win,
    /// Lose or Tie leaves currentScreen unchanged and logs a warning, but the handler still
    /// unsubscribes.
    /// </summary>
    private void OnLevelFinishedLoading(UnityEngine.SceneManagement.Scene scene, UnityEngine.SceneManagement.LoadSceneMode mode)
    {
        switch (scene.name)
        {
            case "Win":
                currentScreen = GameScreen.Win;
                break;

            case "Lose":
                currentScreen = GameScreen.Lose;
                break;

            case "Tie":
                currentScreen = GameScreen.Tie;
                break;

            default:
                Debug.LogWarningFormat("\"{0}\" scene loaded unexpectedly while in Gameplay ScreenGroup", scene.name);
                break;
        }

        UnityEngine.SceneManagement.SceneManager.sceneLoaded -= OnLevelFinishedLoading;
    }

    private void TransitionFromAiPlacementToGameplay()
    {
        Debug.Log("<b>Transitioning from AI Placement to Gameplay</b>");

        currentScreen = GameScreen.Gameplay;
        if (gameplayHud != null)
        {
            gameplayHud.SetActive(true);
        }

        // characterSpawner must be assigned; only the HUD is optional.
        characterSpawner.SpawnAllCharacters();

    }
}
