/*
 * Tracks the earliest step at which each player was seen dead and turns that into a MatchEndState.
 * UpdateMatchState judges deaths at the checksummed step when the game is in sync, or at the
 * current step otherwise. A room disconnect then overrides that result, and reaching the match
 * length gives a Tie. ForceGameEnd and ForceTutorialGameEnd set the result directly.
 */
using UnityEngine;

public class MatchResultChecker
{
    /// <summary>
    /// int.MaxValue marks a player with no recorded death, so any real step counts as earlier.
    /// </summary>
    private const int defaultValueForLife = int.MaxValue;
    private MatchEndState currentMatchResult;
    private UnifiedNetworkClientGame clientGame;
    /// <summary>
    /// Overwritten in the constructor with the simulation's match length in steps.
    /// </summary>
    private int matchLength = -1;
    public int localPlayerStepOfDead = defaultValueForLife;
    public int remotePlayerStepOfDead = defaultValueForLife;

    public MatchResultChecker(UnifiedNetworkClientGame _client)
    {
        matchLength = ServiceLocator.simulation.GetMatchLengthInSteps();
        clientGame = _client;
        currentMatchResult = MatchEndState.StillInGame;
    }

    public MatchEndState GetMatchResult()
    {
        return currentMatchResult;
    }

    public void UpdateMatchState(int _checksumedStep, bool isLocalPlayerAlive, bool _isRemotePlayerAlive, int _step, bool isGameOnSync = true)
    {
        CalculatePlayerStepOfDead(isLocalPlayerAlive, _step, ref localPlayerStepOfDead);
        CalculatePlayerStepOfDead(_isRemotePlayerAlive, _step, ref remotePlayerStepOfDead);
        if (isGameOnSync)
        {
            UpdateMatchResult(_checksumedStep);
        }
        else
        {
            UpdateMatchResult(_step);
        }
        // The room check comes before the tie check, so a disconnect result is kept even past the
        // match length.
        if (HasAnyoneLeaveTheRoom())
        {
            return;
        }
        // This runs after UpdateMatchResult, so once the step reaches matchLength the result
        // becomes Tie even if a death decided it in this call.
        if (IsGameOnTie(_step))
        {
            return;
        }
    }

    public void ForceGameEnd(int step, MatchEndState _endState)
    {
        // The opponent's result is from its side: StillInGame and its LocalWins become RemoteWins,
        // its RemoteWins becomes LocalWins, and a Tie is kept.
        if (_endState == MatchEndState.StillInGame)
        {
            _endState = MatchEndState.RemoteWins;
        }
        else if (_endState == MatchEndState.RemoteWins)
        {
            _endState = MatchEndState.LocalWins;
        }
        else if (_endState == MatchEndState.LocalWins)
        {
            _endState = MatchEndState.RemoteWins;
        }

        currentMatchResult = _endState;
        Debug.Log("<color=green>Starting force game end </color>");
        // Ends the simulation after recording the mapped result; ForceTutorialGameEnd below only
        // records its result.
        ServiceLocator.simulation.EndGame();
    }

    public void ForceTutorialGameEnd(int step, MatchEndState _endState)
    {
        currentMatchResult = _endState;
        Debug.Log("<color=green>Starting force game end </color>");
    }

    /// <summary>
    /// Mock match finders never count as a disconnect. Not being in a room, or having no players,
    /// gives RemoteWins; being alone in the room before any game-over message gives LocalWins.
    /// </summary>
    private bool HasAnyoneLeaveTheRoom()
    {
        MatchFinder matchFinder = ServiceLocator.connectionManager.GetMatchFinder();
        if (matchFinder.GetTypeOfMatchFinder() == Match_Finder_Type.Mock)
            return false;
        if (matchFinder.IsOnRoom() == false || matchFinder.playerCount() == 0)
        {
            if (ServiceLocator.popupManager != null)
                ServiceLocator.popupManager.SetPopUpTypeAndShow(PopUpTypeMessage.Disconnected);
            currentMatchResult = MatchEndState.RemoteWins;
            return true;
        }
        if (clientGame.hasGameOverMessage == false && matchFinder.playerCount() == 1 && matchFinder.IsOnRoom() == true)
        {
            if (ServiceLocator.popupManager != null)
                ServiceLocator.popupManager.SetPopUpTypeAndShow(PopUpTypeMessage.PlayerDisconnected);
            currentMatchResult = MatchEndState.LocalWins;
            return true;
        }

        return false;
    }

    /// <summary>
    /// Keeps the earliest step at which the player was seen dead: dead at 50 and then dead at 40
    /// stores 40. If that same step is seen again with the player alive, the record resets to
    /// int.MaxValue.
    /// </summary>
    private void CalculatePlayerStepOfDead(bool _isPlayerAlive, int _step, ref int stepOfDead)
    {
        if (_isPlayerAlive == false && stepOfDead > _step)
        {
            stepOfDead = _step;
        }
        if (stepOfDead == _step && _isPlayerAlive == true)
        {
            stepOfDead = defaultValueForLife;
        }
    }

    /// <summary>
    /// Once the judged step reaches the earlier death step, the side that died first loses. For
    /// example, local dead at 120, remote never dead, and step 125 gives RemoteWins. Equal death
    /// steps leave the result unchanged.
    /// </summary>
    private void UpdateMatchResult(int _checksumedStep)
    {
        if (_checksumedStep >= Mathf.Min(localPlayerStepOfDead, remotePlayerStepOfDead))
        {
            if (localPlayerStepOfDead < remotePlayerStepOfDead)
            {
                currentMatchResult = MatchEndState.RemoteWins;
            }
            else if (remotePlayerStepOfDead < localPlayerStepOfDead)
            {
                currentMatchResult = MatchEndState.LocalWins;
            }
        }
    }

    private bool IsGameOnTie(int _step)
    {
        if (matchLength <= _step)
        {
            currentMatchResult = MatchEndState.Tie;
            return true;
        }

        return false;
    }
}
