/*
 * Holds the client side of one networked match. It wires the simulation to message handling,
 * syncing and result checking, decodes incoming bytes into messages, sends queued outgoing
 * messages, and tracks the match state with exit, enter and tick callbacks. Received messages are
 * processed under this client's own service location. Each processed message refreshes a
 * countdown; if it runs out, the client kicks the other player and ends the match as a win.
 * Game-over flags, together with a switch to reliable sending, mark the end phase.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

public class UnifiedNetworkClientGame
{
    private int stepOfDesync;
    
    /// <summary>
    /// Decremented by DisconnectByNoMessageRecieved; it starts at 100, but each processed message
    /// resets it to MAX_STEPS_TO_DISCONNECT.
    /// </summary>
    private int stepsLeftToDisconnect = 100;
    private const int MAX_STEPS_TO_DISCONNECT = 200;

    public Text status1;
    public Text status2;

    public PlaceUnitsSystemUIManager placeUnitSystemUI;
    public HudOutput gameplayOutput;

    public Simulation sim;
    private Map map;

    public SimulationSyncer simulationSyncer;
    public MatchMessageManager matchMessagesManager;

    public MessageQueue messageQueue = new MessageQueue();

    public StepSynchronizer sync = new StepSynchronizer();

    public Connection connection;
    
    public MatchResultChecker matchResultChecker;

    public CharacterSpawnData[] remoteSpawnData;

    private MatchState _matchStatus;

    public ChecksumVerifier verifier;

    public int newRandomSeed = -1;

    /// <summary>
    /// The service location captured at construction; OnReceive switches to it while handling
    /// messages.
    /// </summary>
    public int myLocation;
    public int stepToGoBack;

    public bool hasGameOverMessage = false;
    public bool hasSendLastMsg = false;

    public bool remoteSpawnDataSet = false;
    public bool hasRecievedConfirmationMessage = false;
    public bool hasRecievedDataMessage = false;
    public ushort lastStepWhereInputWasRecieved;

    public Action<MatchState> OnMatchStateExit;
    public Action<MatchState> OnMatchStateEnter;
    public Action<MatchState> OnMatchStateTick;

    public bool allMsgShouldBeReliable = false;

    public UnifiedNetworkClientGame(UnifiedSimulationController controller)
    {
        myLocation = ServiceLocator.location;

        // With a null controller only the location and the flags are set, and sim, verifier and
        // the helper objects stay null.
        if (controller != null)
        {
            sim = controller.sim;

            verifier = new ChecksumVerifier(sim.GetMatchLengthInSteps());

            if (controller.editorReferences != null)
            {
                placeUnitSystemUI = controller.editorReferences.placeUnitSystemUI;
                gameplayOutput = controller.editorReferences.gameplayOutput;
                status1 = controller.editorReferences.status1;
                status2 = controller.editorReferences.status2;
            }

            matchMessagesManager = new MatchMessageManager(this);
            simulationSyncer = new SimulationSyncer(this);
            matchResultChecker = new MatchResultChecker(this);
        }

        hasRecievedConfirmationMessage = false;
        hasRecievedDataMessage = false;
        hasGameOverMessage = false;
    }

    public MatchState matchState { get { return _matchStatus; } }

    public void InitializeMatch()
    {
        if (ServiceLocator.connectionManager != null)
        {
            // Expects a match finder to exist; the client game initializer waits for one before
            // calling this.
            ServiceLocator.connectionManager.GetMatchFinder().JoinOrCreateRoom(this);
        }
        else
        {
            Debug.LogWarning("NO ConnectionManager avaiable. Can't start match.");
        }
    }

    public void OnReceive(byte[] data)
    {
        if (data != null)
        {
            // Switches to this client's location for decoding and processing, then restores the
            // previous one so callers keep their own location.
            int prevLocation = ServiceLocator.location;
            ServiceLocator.UseLocation(myLocation);
            messageQueue.DecodeMessages(data);
            DealWithReceivedMessages();
            ServiceLocator.UseLocation(prevLocation);
        }

    
    }

    protected virtual void ProcessMessage(Message input)
    {
        if (input == null)
        {
            return;
        }

        // Any non-null message restarts the disconnect countdown at 200.
        stepsLeftToDisconnect = MAX_STEPS_TO_DISCONNECT;

        matchMessagesManager.ProcessMessage(input);
    }

    private void DealWithReceivedMessages()
    {
        Message message;
        // Drains the queue until ReadNextMessage returns null, processing messages in the order
        // the queue yields them.
        while ((message = messageQueue.ReadNextMessage()) != null)
        {
            ProcessMessage(message);
        }
    }

    public bool SendQueuedMessages()
    {
        if (messageQueue.CountMessagesToSend > 0)
        {
            // All queued messages are encoded into one payload; once FinishGame sets
            // allMsgShouldBeReliable, every payload goes out reliably.
            byte[] data = messageQueue.EncodeMessages();
            if (allMsgShouldBeReliable)
            {
                connection.SendReliably(data);
            }
            else
            {
                connection.Send(data);
                
            }
            return true;
        }
        
        // With nothing queued it still calls Send with a null payload and returns false; a true
        // result means real data was sent.
        connection.Send((byte[])null); 
        return false;
    }

    public void SendMessageReliably(Message msg)
    {
        // A reliable single message bypasses the queue: it is serialized on its own and sent at
        // once.
        byte[] eventoBytes = MessageQueue.ObjectToByteArray(msg);

        connection.SendReliably(eventoBytes);
    }

    public void SendGameOverMessage()
    {
        SendMessageReliably(new GameIsOverMessage((ushort)ServiceLocator.simulation.currentStep, matchResultChecker.GetMatchResult()));
    }

    public void FinishGame(GameIsOverMessage msgOver)
    {
        // The flags come first: the answer to this message must not start another FinishGame here.
        hasSendLastMsg = true;
        hasGameOverMessage = true;

        SendGameOverMessage();

        // This is set after the game-over message has gone out, so only later queued sends switch
        // to reliable; SendMessageReliably is reliable either way.
        allMsgShouldBeReliable = true;

        matchResultChecker.ForceGameEnd(msgOver.stepOfGameOver, msgOver.endResult);
    }

    public void FinishTutorialGame(MatchEndState _endState)
    {
        hasSendLastMsg = true;
        hasGameOverMessage = true;

        // Sets the same flags as FinishGame but sends no message, and ends at the simulation's
        // current step.
        matchResultChecker.ForceTutorialGameEnd(sim.currentStep, _endState);
    } 

    public void UpdateRemoteCharacterInformationAndSend(PlayerDataToSend playerDataToSend)
    {
        placeUnitSystemUI.UpdateRemoteCharacterInformation(playerDataToSend);
        gameplayOutput.UpdateRemoteCharacterInformation(playerDataToSend);

        ServiceLocator.hudModel.remoteCharacterIndex = playerDataToSend.selectedHero;

        SendMessageReliably(new ConfirmationMessage());
    }

    public void SetRemoteSpawnData(CharacterPlacementMessage spawnDataMsg)
    {
        // Uses the shortest of the three lists; for example 3 card indices, 2 positions and 3
        // levels give 2 spawn entries.
        int count = Math.Min(spawnDataMsg.cardIndex.Count, Math.Min(spawnDataMsg.position.Count, spawnDataMsg.cardLevel.Count));

        remoteSpawnData = new CharacterSpawnData[count];

        List<int> currentAisEnemyIndex = new List<int>();


        for (int i = 0; i < count; i++)
        {
            

            remoteSpawnData[i].position = spawnDataMsg.position[i].toVector3().Rounded();
            remoteSpawnData[i].cardIndex = spawnDataMsg.cardIndex[i];
            // Negative card indices, which the tutorial code uses for the player's character, are
            // left out of the enemy AI list.
            if(spawnDataMsg.cardIndex[i] >= 0)
            {
                currentAisEnemyIndex.Add(spawnDataMsg.cardIndex[i]);
            }
            
            remoteSpawnData[i].cardLevel = spawnDataMsg.cardLevel[i];
            remoteSpawnData[i].team = Team.Remote;
        }

        gameplayOutput.SetupEnemyAiIndexes(currentAisEnemyIndex);

        remoteSpawnDataSet = true;
    }

    public void SetRemoteInput(RemoteInputProvider _remote)
    {
        matchMessagesManager.playerInputMessageProcessor = new PlayerInputMessageProcessor(_remote);
        simulationSyncer.SetRemoteInput(_remote);
    }

    public void StartMatch()
    {
        // The state changes first, so enter callbacks run before the syncer's file session starts.
        ChangeMatchStateTo(MatchState.S05_InGame);
        simulationSyncer.StartFileSession();
    }

    public void Tick()
    {
        simulationSyncer.Tick();
    }

    public void TransitionToResultScreen()
    {
        switch (matchResultChecker.GetMatchResult())
        {
            case MatchEndState.LocalWins:
                ServiceLocator.screenManager.InvokeTransition(ScreenTransitionEvent.WinGame, null);
                break;
            case MatchEndState.RemoteWins:
                ServiceLocator.screenManager.InvokeTransition(ScreenTransitionEvent.LoseGame, null);
                break;
            case MatchEndState.Tie:
                ServiceLocator.screenManager.InvokeTransition(ScreenTransitionEvent.TieGame, null);
                break;
        }
    }

    public void DisconnectByNoMessageRecieved()
    {
        // Bot matches never time out, and mock finders, an already ended game, or any status other
        // than ReadyToStartMatch also skip the countdown.
        if (ServiceLocator.connectionManager.isConnectedToBot)
        {
            return;
        }

        MatchFinder matchFinder = ServiceLocator.connectionManager.GetMatchFinder();
        if (matchFinder.GetTypeOfMatchFinder() == Match_Finder_Type.Mock || hasGameOverMessage || 
            matchFinder.GetNetworkConnectionStatus() != NetworkConnectionStatus.ReadyToStartMatch)
            return;

        stepsLeftToDisconnect--;

        if (stepsLeftToDisconnect <= 0)
        {
            // The int.MaxValue value and hasGameOverMessage both keep this block from running a
            // second time.
            stepsLeftToDisconnect = int.MaxValue;

            matchFinder.KickOtherPlayer();
            ServiceLocator.screenManager.InvokeTransition(ScreenTransitionEvent.WinGame, null);
            hasGameOverMessage = true;
            ChangeMatchStateTo(MatchState.S06_WaitingForGameOverMessage);
            sim.EndGame();
            simulationSyncer.StopFileSession();

            PopupManager popupManager = ServiceLocator.popupManager;

            if(popupManager != null)
            {
                popupManager.SetPopUpTypeAndShow( PopUpTypeMessage.PlayerDisconnected);
            }
        }

    }

    public void ChangeMatchStateTo(MatchState _newState)
    {
        // Exit callbacks see the old state and enter callbacks the new one, because the field
        // changes between the two calls.
        if (OnMatchStateExit != null)
            OnMatchStateExit(matchState);

        _matchStatus = _newState;

        if (OnMatchStateEnter != null)
            OnMatchStateEnter(matchState);
    }

    public void CallOnTickMatchState()
    {
        if (OnMatchStateTick != null)
            OnMatchStateTick(matchState);
    }
}
