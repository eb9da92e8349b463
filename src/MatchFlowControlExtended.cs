using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Moves a client game through its match states with the client game's own helpers: both players'
/// data, the placement, the combined spawn data, the lock-step match and the result screen. Against
/// the bot (the match finder connected to it) the remote data and placement come from BotHeroData.
/// </summary>
[CreateAssetMenu(fileName = "MatchFlowControlExtended", menuName = "Extenders/Fixed Updaters/Match Flow Control", order = 1)]
public class MatchFlowControlExtended : UscxUpdater
{
    public BotHeroData botHeroData;

    private Dictionary<MatchState, System.Action<UnifiedSimulationController>> matchFlowExecutionTable;
    private CharacterSpawnData[] localSpawnData;
    private CharacterSpawnData[] spawnData;

    public override void SetupPrivateVariables()
    {
        matchFlowExecutionTable = new Dictionary<MatchState, System.Action<UnifiedSimulationController>>();
        matchFlowExecutionTable.Add(MatchState.S00_WaitingForSecondPlayerToJoin, S00_WaitingForSecondPlayerToJoin);
        matchFlowExecutionTable.Add(MatchState.S01_WaitingForSecondPlayerInformation, S01_WaitingForSecondPlayerInformation);
        matchFlowExecutionTable.Add(MatchState.S02_WaitingForLocalPlayerToPlaceUnits, S02_WaitingForLocalPlayerToPlaceUnits);
        matchFlowExecutionTable.Add(MatchState.S03_WaitingForSecondPlayerToPlaceUnits, S03_WaitingForSecondPlayerToPlaceUnits);
        matchFlowExecutionTable.Add(MatchState.S04_ReadyToStartGame, S04_ReadyToStartGame);
        matchFlowExecutionTable.Add(MatchState.S05_InGame, S05_InGame);
        matchFlowExecutionTable.Add(MatchState.S06_WaitingForGameOverMessage, S06_WaitingForGameOverMessage);
        matchFlowExecutionTable.Add(MatchState.S07_WaitingForLastResult, S07_WaitingForLastResult);
    }

    public override void ExtendedUpdate(UnifiedSimulationController controller)
    {
        if (controller.clientGame == null)
        {
            return;
        }
        controller.clientGame.CallOnTickMatchState();

        if (controller.clientGame.matchState < MatchState.S08_InformationVerification)
        {
            matchFlowExecutionTable[controller.clientGame.matchState].Invoke(controller);
        }
    }

    private static bool IsAgainstBot()
    {
        return ServiceLocator.connectionManager != null && ServiceLocator.connectionManager.isConnectedToBot;
    }

    private void S00_WaitingForSecondPlayerToJoin(UnifiedSimulationController controller)
    {
        UnifiedNetworkClientGame clientGame = controller.clientGame;
        if (ServiceLocator.connectionManager.GetMatchFinder().playerCount() != 2)
        {
            return;
        }
        clientGame.matchMessagesManager.SendPlayerData();
        if (IsAgainstBot())
        {
            botHeroData.SetNewBotToUse();
            clientGame.hasRecievedDataMessage = true;
            clientGame.UpdateRemoteCharacterInformationAndSend(botHeroData.GetBotPlayer());
        }
        clientGame.placeUnitSystemUI.isConnected = true;
        clientGame.ChangeMatchStateTo(MatchState.S01_WaitingForSecondPlayerInformation);
    }

    private void S01_WaitingForSecondPlayerInformation(UnifiedSimulationController controller)
    {
        if (controller.clientGame.hasRecievedDataMessage)
        {
            ServiceLocator.screenManager.InvokeTransition(ScreenTransitionEvent.AiPlacement, null);
            controller.clientGame.ChangeMatchStateTo(MatchState.S02_WaitingForLocalPlayerToPlaceUnits);
        }
    }

    /// <summary>
    /// The placement ends when every unit has a spot (placed, or at random when the timer runs out
    /// or "Start" is pressed); then the local spawn data goes to the opponent.
    /// </summary>
    private void S02_WaitingForLocalPlayerToPlaceUnits(UnifiedSimulationController controller)
    {
        UnifiedNetworkClientGame clientGame = controller.clientGame;
        if (!clientGame.placeUnitSystemUI.isReadyToSpawn)
        {
            return;
        }
        clientGame.placeUnitSystemUI.WaitingForOtherPlayer();
        localSpawnData = clientGame.matchMessagesManager.SendAIsData();
        if (IsAgainstBot())
        {
            clientGame.SetRemoteSpawnData(botHeroData.GetRemoteSpawnData(controller));
        }
        clientGame.ChangeMatchStateTo(MatchState.S03_WaitingForSecondPlayerToPlaceUnits);
    }

    private void S03_WaitingForSecondPlayerToPlaceUnits(UnifiedSimulationController controller)
    {
        UnifiedNetworkClientGame clientGame = controller.clientGame;
        if (clientGame.remoteSpawnDataSet && clientGame.newRandomSeed >= 0)
        {
            spawnData = clientGame.matchMessagesManager.CombineBothSpawnDatasInOrder(localSpawnData);
            clientGame.ChangeMatchStateTo(MatchState.S04_ReadyToStartGame);
        }
    }

    private void S04_ReadyToStartGame(UnifiedSimulationController controller)
    {
        UnifiedNetworkClientGame clientGame = controller.clientGame;
        clientGame.placeUnitSystemUI.ShutDown();
        if (Camera.main != null)
        {
            Camera.main.gameObject.SetActive(false);
        }

        //both players share the same initial random number state
        ServiceLocator.simulation.randomManager.Initialize(clientGame.newRandomSeed);

        clientGame.StartMatch();
        // The time from the battle button (LookingForMatchPanel starts the timer) to the match.
        if (MatchTimer.instance != null)
        {
            MatchTimer.instance.StopCounting();
        }
        // Spawns everyone and initializes the game (CharacterSpawner.SpawnAllCharacters).
        ServiceLocator.screenManager.InvokeTransition(ScreenTransitionEvent.GamePlay, spawnData);
    }

    private void S05_InGame(UnifiedSimulationController controller)
    {
        controller.clientGame.Tick();
        if (controller.sim.hasGameEnded)
        {
            controller.clientGame.ChangeMatchStateTo(MatchState.S06_WaitingForGameOverMessage);
        }
    }

    private void S06_WaitingForGameOverMessage(UnifiedSimulationController controller)
    {
        controller.clientGame.TransitionToResultScreen();
        controller.clientGame.ChangeMatchStateTo(MatchState.S07_WaitingForLastResult);
    }

    /// <summary>
    /// Leaves the room once the opponent's game-over message has come (the bot sends none).
    /// </summary>
    private void S07_WaitingForLastResult(UnifiedSimulationController controller)
    {
        if (controller.clientGame.hasGameOverMessage || IsAgainstBot())
        {
            ServiceLocator.connectionManager.ForceDisconnection();
        }
    }
}
