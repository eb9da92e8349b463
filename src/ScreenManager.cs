/*
 * Keeps the screen group that registered last and forwards back, query and transition calls to it.
 * A separate static method maps a screen group to a scene and loads it. Deregistering clears the
 * current group no matter which group is passed in.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class ScreenManager  {

    private IScreenGroup currentGroup;

    /// <summary>
    /// Set before forwarding, and kept even when no group is registered, so it holds the parameter
    /// of the last transition requested.
    /// </summary>
    public object transitionParameter { get; private set; }

	public void RegisterScreenGroup(IScreenGroup group) {
		currentGroup = group;
	}
	
	public void DeregisterScreenGroup(IScreenGroup group) {
		currentGroup = null;
	}

    /// <summary>
    /// Needs a registered group; unlike WhichScreenAmIOn and InvokeTransition, this call and
    /// WhichScreenGroupAmIOn do not check for null.
    /// </summary>
    public void GoBack() {
        currentGroup.GoBack();
    }

    public GameScreen WhichScreenAmIOn() {
        if (currentGroup != null) {
            return (currentGroup.WhichScreenAmIOn());
        }
        return GameScreen.Unknown;
    }

    public GameScreenGroup WhichScreenGroupAmIOn() {
        return currentGroup.WhichScreenGroupAmIOn();
    }

    public void InvokeTransition(ScreenTransitionEvent transition, object parameter = null) {
        transitionParameter = parameter;
        if (currentGroup != null) {
            currentGroup.InvokeTransition(transition);
        }
    }

    public static void StartChangeToScreenGroup(GameScreenGroup group) 
    {
        string sceneName;
        switch (group)
        {
            case GameScreenGroup.SplashScreens:
                sceneName = "SplashScreen";
                break;
            case GameScreenGroup.MenuScreens:
                sceneName = "MainMenu";
                // The playlist is reset only when entering MainMenu from another scene, so
                // reloading MainMenu from itself keeps the current playlist.
                if(SceneManager.GetActiveScene().name != sceneName)
                {
                    ServiceLocator.audioManager.ResetPlaylist();
                }
                break;
            case GameScreenGroup.GamePlayScreens:
                sceneName = "Game";
                break;
            default:
                // Any group not listed above loads no scene.
                return;
        }

        SceneManager.LoadScene(sceneName);
    }
}
