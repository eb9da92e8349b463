/*
 * When GoToScreen is called, it moves the menu to the configured screen unless that page is
 * already active, then feeds the tutorial manager its configured action.
 */
using UnityEngine;
using UnityEngine.UI;

public class GoToSpecificScreen : MonoBehaviour
{
    public MainMenuScreens thisScreen;
    public HudMainMenuOutputV2 screenManageR;
    public TutorialActions tutorialAction;

    public GoToSpecificScreen()
    {
        
    }

    public void GoToScreen()
    {
        if (screenManageR.currentActivePage != thisScreen)
            screenManageR.GoToScreen(thisScreen);

        // The tutorial advances only when it is waiting for exactly this component's action.
        if (ServiceLocator.tutorialManager.GetCurrentTutorialAction() == tutorialAction)
        {
            ServiceLocator.tutorialManager.TryToAdvanceTutorialWithAction(tutorialAction);
        }

        // Opening the battle screen also offers SHOW_MAIN_MENU to the tutorial, whatever action is
        // configured.
        if (thisScreen == MainMenuScreens.GoToBattle)
        {
            ServiceLocator.tutorialManager.TryToAdvanceTutorialWithAction(TutorialActions.SHOW_MAIN_MENU);
        }
    }
}
