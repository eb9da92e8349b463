/*
 * Drives the client match flow as a state machine, with the spawn list fixed in the inspector.
 * SetupPrivateVariables fills a table mapping each match state to a handler, and it must run
 * before ExtendedUpdate. Each step ticks the client game's state and then runs the handler for the
 * current state. The flow goes from waiting for the second player, to exchanging player data, to
 * setting up AI units from spawnData, to starting and ticking the game, and finally to exchanging
 * game-over messages and disconnecting.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(
    fileName = "MatchFlowControlExtendedFromFixedSpawnData",
    menuName = "Extenders/Fixed Updaters/Test/Match Flow Control From Fixed Spawn Data",
    order = 1)]
public class MatchFlowControlExtendedFromFixedSpawnData : UscxUpdater
{
    /// <summary>
    /// When set, the local player's body components are turned off once the game has been
    /// initialized.
    /// </summary>
    public bool turnOffCamera;
    /// <summary>
    /// Entries on the Remote team that have a cardIndex of 0 or more become the enemy AI indexes.
    /// The whole array is also passed to the gameplay screen transition.
    /// </summary>
    public CharacterSpawnData[] spawnData;

    //holds functions for each match state in a nice
    //table
    private Dictionary<MatchState, System.Action<UnifiedNetworkClientGame>> matchFlowExecutionTable;

    public override void SetupPrivateVariables()
    {
        // The table has no S03 entry, because the S02 handler moves straight to S04.
        matchFlowExecutionTable = new Dictionary<MatchState, System.Action<UnifiedNetworkClientGame>>();
        matchFlowExecutionTable.Add(MatchState.S00_WaitingForSecondPlayerToJoin, S00_WaitingForSecondPlayerToJoin);
        matchFlowExecutionTable.Add(MatchState.S01_WaitingForSecondPlayerInformation, clientGame => {
            if (clientGame.hasRecievedDataMessage)
                clientGame.ChangeMatchStateTo(MatchState.S02_WaitingForLocalPlayerToPlaceUnits);
        });
        matchFlowExecutionTable.Add(MatchState.S02_WaitingForLocalPlayerToPlaceUnits, S02_WaitingForLocalPlayerToPlaceUnits);
        matchFlowExecutionTable.Add(MatchState.S04_ReadyToStartGame, S04_ReadyToStartGame);
        matchFlowExecutionTable.Add(MatchState.S05_InGame, S05_InGame);
        matchFlowExecutionTable.Add(MatchState.S06_WaitingForGameOverMessage, S06_WaitingForGameOverMessage);
        matchFlowExecutionTable.Add(MatchState.S07_WaitingForLastResult, S07_WaitingForLastResult);
    }

    public override void ExtendedUpdate(UnifiedSimulationController controller)
    {
        // This runs before the lookup, so the handler sees any state change it makes during this
        // tick.
        controller.clientGame.CallOnTickMatchState();

        // This relies on the enum's ordering: states at or past S08 are not dispatched.
        if (controller.clientGame.matchState < MatchState.S08_InformationVerification)
        {
            matchFlowExecutionTable[controller.clientGame.matchState].Invoke(controller.clientGame);
        }
    }

    //match states below

    private void S00_WaitingForSecondPlayerToJoin(UnifiedNetworkClientGame clientGame)
    {
        // This is polled every tick until two players are present, and then it moves on once.
        if (ServiceLocator.connectionManager.GetMatchFinder().playerCount() == 2)
        {
            SendPlayerData(clientGame);

            //placeUnitSystemUI on the network client game was not
            //set
            clientGame.placeUnitSystemUI.isConnected = true;
            clientGame.ChangeMatchStateTo(MatchState.S01_WaitingForSecondPlayerInformation);
        }
    }

    private void S02_WaitingForLocalPlayerToPlaceUnits(UnifiedNetworkClientGame clientGame)
    {
        List<int> cpuIndexes = new List<int>();
        for (int i = 0; i < spawnData.Length; i++)
        {
            // Entries with a negative cardIndex, or on a team other than Remote, are skipped.
            if (spawnData[i].cardIndex >= 0 && spawnData[i].team == Team.Remote)
            {
                cpuIndexes.Add(spawnData[i].cardIndex);
            }
        }

        clientGame.gameplayOutput.SetupEnemyAiIndexes(cpuIndexes);
        ServiceLocator.screenManager.InvokeTransition(ScreenTransitionEvent.AiPlacement, null);
        clientGame.ChangeMatchStateTo(MatchState.S04_ReadyToStartGame);
    }

    private void S04_ReadyToStartGame(UnifiedNetworkClientGame clientGame)
    {
        // This overwrites any match length set earlier, such as by an initializer.
        ServiceLocator.simulation.matchLengthInSeconds = 60;
        InitializeMatchIfBothPlayersAreReady(clientGame);
    }

    private void S05_InGame(UnifiedNetworkClientGame clientGame)
    {
        clientGame.Tick();
    }

    private void S06_WaitingForGameOverMessage(UnifiedNetworkClientGame clientGame)
    {
        // Sends once and leaves at once for S07, so it does not wait for a reply here.
        clientGame.SendGameOverMessage();
        clientGame.ChangeMatchStateTo(MatchState.S07_WaitingForLastResult);
    }

    private void S07_WaitingForLastResult(UnifiedNetworkClientGame clientGame)
    {
        // The state is not changed here, so this check repeats on each tick while the state stays
        // S07.
        if (clientGame.hasGameOverMessage)
        {
            ServiceLocator.connectionManager.ForceDisconnection();
        }
    }

    //match flow states end

    private void SendPlayerData(UnifiedNetworkClientGame clientGame)
    {
        //send the local player data to the other player
        PlayerDataToSend sendPlayerData = new PlayerDataToSend(SavedData.GetSavedPlayerData());
        // Only player 1 sends a seed, fixed at 0, so both sides can initialize the random manager
        // from the same newRandomSeed.
        clientGame.SendMessageReliably(sendPlayerData);

        if (ServiceLocator.isPlayer1)
        {
            clientGame.newRandomSeed = 0;
            clientGame.SendMessageReliably(new RandomSeedToUse(clientGame.newRandomSeed));
        }
    }

    /// <summary>
    /// Runs as soon as S04 is reached, without checking readiness itself. It moves the state to S05
    /// before calling InitializeGame, and turns off the local player's body components only after
    /// that call.
    /// </summary>
    private void InitializeMatchIfBothPlayersAreReady(UnifiedNetworkClientGame clientGame)
    {
        //turn off the placing UI
        clientGame.placeUnitSystemUI.ShutDown();

        if (Camera.main != null)
        {
            Camera.main.gameObject.SetActive(false);
        }

        //both players share the same initial random number state
        ServiceLocator.simulation.randomManager.Initialize(clientGame.newRandomSeed);

        ServiceLocator.screenManager.InvokeTransition(ScreenTransitionEvent.GamePlay, spawnData);

        clientGame.ChangeMatchStateTo(MatchState.S05_InGame);

        ServiceLocator.simulation.InitializeGame();
        if (turnOffCamera)
        {
            ServiceLocator.simulation.GetLocalPlayer().playerBody.TurnOffComponents();
        }
    }
}
