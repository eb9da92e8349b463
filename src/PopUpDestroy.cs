using UnityEngine;

public class PopUpDestroy : MonoBehaviour {

    #region Public Variables

    // If the popUp is for exiting the tutorial
    public bool isTutorialFinished = false;

    // If the 'button' will destroy the popUp or hide it
    public bool onlyHide = false;

    // If the 'button' is gonna exit a AI's match
    public bool forfeit = false;

    public GameObject canvas;

    public PlayerLeveling goldPerArenaData;

    // This is for making visible back the deckList button when comming back from popUp
    public HudMainMenuOutputV2 hud;

    #endregion

    #region Main functions

    public void Destroy()
    {
        // If the player wants to exit the tutorial
        if (isTutorialFinished)
        {
            // Here is when I should implements how to quit a server and get back to offline mode
            // (only where a tutorial match of this session left its connection)
            if (ServiceLocator.connectionManager != null)
                ServiceLocator.connectionManager.DestroyAndCreateANewConnectionObject();

            if(hud != null)
                hud.AllowDeckToBeUsable();
        }

        // If the player wants to quit an auto match, we need to merge their leaving with the logic of the game.
        // it is too closely attached to the game so we cannot simply let that player cancell the match without considering the GameState
        if (forfeit)
        {
            // The forfeit flag is cleared before the pop-up goes away, on every forfeit path.
            ServiceLocator.popupManager.forfeitIsOn = false;
            if (onlyHide)
            {
                Destroy(canvas);
            }
            else
            {
                UnifiedNetworkClientGame game = ServiceLocator.clientGame;

                if (game != null)
                {
                    // Leaving before battle costs Ether based on the player's level and cancels
                    // matchmaking; leaving during battle ends the game instead.
                    if (game.matchState == MatchState.S02_WaitingForLocalPlayerToPlaceUnits || game.matchState == MatchState.S03_WaitingForSecondPlayerToPlaceUnits)
                    {
                        ServiceLocator.SaveSystem.SaveEtherBlocksGained(-goldPerArenaData.EtherToLosePerArena(ServiceLocator.SaveSystem.GetPlayerLevel()));
                        ServiceLocator.lookingForMatchPanel.ForceCancelMatch();
                    }
                    else
                    {
                        // I need to cancel properly the connections to the game, and send my disconnected state to the other player.
                        game.matchResultChecker.UpdateMatchState(10000, false, true, 10000, true);
                        game.SendGameOverMessage();
                        ServiceLocator.simulation.EndGame();

                    }
                }
                
                Destroy(canvas);
            }

            return;
        }

        if (onlyHide)
        {
            canvas.SetActive(false);
        }
        else
        {
            Destroy(canvas);
        }
    }
    #endregion
}
