/*
 * Registers with the screen manager while enabled and deregisters when disabled, answering its
 * queries for the menu scene. Going back quits the application. The current screen comes from the
 * first HorizontalScrollSnap found: page 1 is the main menu, page 0 the inventory and any other
 * page Unknown. Transitions are ignored.
 */
using UnityEngine;
using UnityEngine.UI.Extensions;

public class MainMenuScreenGroup : MonoBehaviour, IScreenGroup {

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
        Application.Quit();
    }

    public GameScreen WhichScreenAmIOn()
    {
        HorizontalScrollSnap scroller = Object.FindObjectOfType<HorizontalScrollSnap>();
        switch (scroller.CurrentPage)
        {
            case 1:
                return GameScreen.MainMenu;
            case 0:
                return GameScreen.Inventory;
            default:
                return GameScreen.Unknown;
        }
    }

    public GameScreenGroup WhichScreenGroupAmIOn()
    {
        return GameScreenGroup.MenuScreens;
    }

    public void InvokeTransition(ScreenTransitionEvent transition)
    {
        
    }
}
