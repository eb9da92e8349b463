using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Screen group of the tutorial scenes (on the controller object, like GameplayScreenGroup): the
/// GamePlay transition removes the placement screen, shows the HUD and spawns the characters; a won
/// tutorial match loads "TutorialWin" and a lost one "Lose", additively over the game scene, and that completes the
/// tutorial's result step.
/// </summary>
public class TutorialGameplayScreenGroup : MonoBehaviour, IScreenGroup
{
    public GameScreen currentScreen = GameScreen.AiPlacement;
    public GameObject placeUnitSystem;
    public GameObject gameplayHud;
    public CharacterSpawner characterSpawner;
    public TutorialPlaceUnitsSystemUIManager placementManager;

    private void OnEnable()
    {
        ServiceLocator.screenManager.RegisterScreenGroup(this);
    }

    private void OnDisable()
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
        string scene = string.Empty;
        switch (transition)
        {
            case ScreenTransitionEvent.WinGame:
                scene = "TutorialWin";
                currentScreen = GameScreen.Win;
                break;
            case ScreenTransitionEvent.LoseGame:
                scene = "Lose";
                currentScreen = GameScreen.Lose;
                break;
            case ScreenTransitionEvent.TieGame:
                scene = "Tie";
                currentScreen = GameScreen.Tie;
                break;
            case ScreenTransitionEvent.GamePlay:
                if (placeUnitSystem != null)
                {
                    Destroy(placeUnitSystem);
                }
                currentScreen = GameScreen.Gameplay;
                if (gameplayHud != null)
                {
                    gameplayHud.SetActive(true);
                }
                characterSpawner.SpawnAllCharacters();
                break;
            case ScreenTransitionEvent.AiPlacement:
                currentScreen = GameScreen.AiPlacement;
                break;
        }
        if (!string.IsNullOrEmpty(scene))
        {
            if (gameplayHud != null)
            {
                gameplayHud.SetActive(false);
            }
            ServiceLocator.audioManager.RandomSongFromPlaylist(currentScreen == GameScreen.Lose ? PlaylistType.Lose :
                currentScreen == GameScreen.Tie ? PlaylistType.Tie : PlaylistType.Win);
            SceneManager.LoadSceneAsync(scene, LoadSceneMode.Additive);
            // Showing the result completes the tutorial step that asks for it (the win of a practice scene, or the
            // result of the last tutorial match, won or lost).
            ServiceLocator.tutorialManager.TryToAdvanceTutorialWithAction(TutorialActions.SHOW_WIN);
            ServiceLocator.tutorialManager.TryToAdvanceTutorialWithAction(TutorialActions.SHOW_RESULTS_SCREEN);
        }
    }
}
