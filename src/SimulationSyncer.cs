/*
 * Advances a networked match simulation one tick at a time and keeps it consistent with the remote
 * side. Each Tick may first rewind to the step chosen by clientGame.sync and replay to the
 * present. It then jumps 20 steps ahead if the local step lags the remote inputs, runs one normal
 * step, requests lost messages and checks for a message timeout. Each step checks for the end of
 * the match, advances the simulation and, outside tutorials, records a real or fake checksum. With
 * file logging on, a per-match session records per-step checksums, rewinds and desyncs.
 */
using System;
using UnityEngine;

public class SimulationSyncer
{
    /// <summary>
    /// Static, so it counts across matches. Each StartFileSession with logging on adds one, and the
    /// prefix increment makes the first session report 1.
    /// </summary>
    private static int consecutiveMatchCounter = 0;
    private RemoteInputProvider remoteInput;
    private UnifiedNetworkClientGame clientGame;

    /// <summary>
    /// Used both as the lag that triggers a fast-forward and as the number of steps the
    /// fast-forward then runs.
    /// </summary>
    public const int stepsToFastFoward = 20;
    private bool cancelRewindSystem = false, cancelFastFowardSystem = false;

    public bool isFileLoggerActive = false;
    /// <summary>
    /// Indexed by step number; the array grows when a step at or beyond its length is logged.
    /// </summary>
    private string[] stepDiagnosticsData = new string[6000];
    
    public SimulationSyncer(UnifiedNetworkClientGame _clientGame)
    {
        clientGame = _clientGame;
    }

    // FILE SESSION STUFF
    //=================================================================================
    public void LogDiagnosticsToFile(WorldStateChecksumMessage _wscm)
    {
        // Handed to the verifier as a callback. It writes the checksum message and the diagnostics
        // stored for that message's step, then clears that slot.
        if (isFileLoggerActive)
        {
            FileLogger logger = ServiceLocator.checksumLogger;
            if (logger != null)
            {
                logger.Append("\n\n" + _wscm + "\n");
                logger.Append(stepDiagnosticsData[(int)_wscm.step]);
                stepDiagnosticsData[(int)_wscm.step] = null;
            }
        }
    }
    //-----------------------------------------------
    public void StartFileSession()
    {
        if (isFileLoggerActive)
        {
            FileLogger newLogger = new FileLogger();
            ServiceLocator.checksumLogger = newLogger;
            // The directory suffix is _p1 or _p2, taken from isPlayer1 at the time of the call.
            newLogger.SetDirectory("Checksums", true, "_p" + (ServiceLocator.isPlayer1 ? "1" : "2"));
            newLogger.StartSession("Sums");
            newLogger.Append(String.Format("Platform: {0}; Is Editor: {1}",
                Application.platform, Application.isEditor));
            newLogger.Append(String.Format("I am player one? {0}; side = {1}",
                 ServiceLocator.isPlayer1, ServiceLocator.location));
            newLogger.Append(String.Format("This is my {0}-th consecutive match.", ++consecutiveMatchCounter));
            newLogger.Append("-------------\n\n");
        }
    }
    //-----------------------------------------------
    public void StopFileSession()
    {
        if (isFileLoggerActive)
        {
            ServiceLocator.checksumLogger.StopSession();
        }
    }
    //-----------------------------------------------
    private void VerifyGameSyncAndLogOnDesync()
    {
        if (isFileLoggerActive)
        {
            // Only writes a marker with the mismatched step; the match carries on.
            if (clientGame.verifier.GameIsInSync() == false)
            {
                FileLogger logger = ServiceLocator.checksumLogger;
                string logThis = String.Format("\n\n ================ GAME DESYNCED AT {0} ================\n\n",
                    clientGame.verifier.StepMisMatch());
                logger.Append(logThis);
            }
        }
    }
    //=================================================================================

    public void CancelRewindSystem()
    {
        cancelRewindSystem = true;
    }
    public void SetRemoteInput(RemoteInputProvider _remote)
    {
        remoteInput = _remote;
    }

    public void Tick()
    {
        // Rewind comes first, so any fast-forward and the normal step both build on corrected
        // state.
        if (cancelRewindSystem == false && ServiceLocator.tutorialManager.IsTutorialGameplayRunning() == false)
        {
            if (clientGame.sync.DoINeedToRewind(clientGame.sim.currentStep,
                clientGame.sim.remotePlayerInputCounter.CountOfContiguousInputs()))
            {
                if (isFileLoggerActive)
                {
                    FileLogger logger = ServiceLocator.checksumLogger;
                    if (logger != null)
                    {
                        logger.Append(String.Format("// Location {1} : rewind to step {0}",
                             clientGame.sync.StepToRewindTo(), ServiceLocator.location));
                    }
                }
                Rewind();

            }
        }
        if (cancelFastFowardSystem == false && MustFastFoward())
        {
            FastFoward();

        }
        DoStep();
        clientGame.matchMessagesManager.AskForLostMessages(clientGame.messageQueue);
        clientGame.DisconnectByNoMessageRecieved();
    }
    public void DoStep(bool isFastForward = false)
    {
        // The step number is read before ManualStep, so the end check and the checksum refer to
        // the step being run. Diagnostics are stored under the step reached afterwards: from step
        // 100, the checksum is for 100 and the diagnostics go to index 101.
        int step = clientGame.sim.currentStep;

        FinishGameIfPossible(step);

        clientGame.sim.ManualStep();

        if (isFileLoggerActive)
        {
            // Example: with 6000 slots and currentStep 6000, the array grows to Math.Max(6001,
            // 12000) = 12000.
            if (clientGame.sim.currentStep >= stepDiagnosticsData.Length)
                Array.Resize(ref stepDiagnosticsData, Math.Max(clientGame.sim.currentStep + 1, stepDiagnosticsData.Length * 2));
            stepDiagnosticsData[clientGame.sim.currentStep] = clientGame.sim.GetFormattedChecksumsOfAllSimulatedItems();
        }

        if (ServiceLocator.tutorialManager.IsTutorialGameplayRunning() == false)
        {

            // Steps not chosen for a real checksum are still recorded, through SaveFakeChecksum.
            if (clientGame.sync.ShouldSaveChecksum(step))
            {
                clientGame.verifier.SaveChecksumAndSendIt(clientGame.sim, clientGame.messageQueue, step,
                    new ChecksumVerifier.LogWscm(LogDiagnosticsToFile));
            }
            else
                clientGame.verifier.SaveFakeChecksum(clientGame.sim, step);

            VerifyGameSyncAndLogOnDesync();
        }
    }
    //-----------------------------------------------
    public void Rewind()
    {
        int currentStep = clientGame.sim.currentStep;


        // Restores the snapshot for the rewind step. The loop then replays with DoStep,
        // recomputing checksums, until the simulation reaches the step it held before the rewind.
        // If GoToStep moves the simulation from 150 back to 140, ten steps are replayed.
        clientGame.sim.snapshotManager.GoToStep(currentStep, clientGame.sync.StepToRewindTo(), clientGame.sim.timePerStep);

        while (clientGame.sim.currentStep < currentStep)
            DoStep();
    }
    //-----------------------------------------------
    public void FastFoward()
    {
        // Example: from step 50, this runs DoStep until step 70, all within one tick.
        int stepToFastFoward = clientGame.sim.currentStep + SimulationSyncer.stepsToFastFoward;

        Debug.LogFormat("<color=green>We are too far behind, must FastFoward!</color> currentStep = {1}" +
            " step to FastFoward = {0}", stepToFastFoward, clientGame.sim.currentStep);
        while (clientGame.sim.currentStep < stepToFastFoward)
        {
            DoStep(true);
        }
    }
    //-----------------------------------------------
    public bool MustFastFoward()
    {
        // Example: with 130 contiguous remote inputs the threshold is 110, so step 105
        // fast-forwards and step 110 does not. With no remote input provider it never
        // fast-forwards.
        if (remoteInput != null && clientGame.sim.currentStep <
            remoteInput.GetNumberOfContiguousInputs() - SimulationSyncer.stepsToFastFoward)
            return true;

        return false;
    }

    private void FinishGameIfPossible(int _step)
    {
        // In a tutorial, the tutorial manager alone decides when the battle ends, and the normal
        // result check is skipped.
        if( ServiceLocator.tutorialManager.IsTutorialGameplayRunning() )
        {
            if( ServiceLocator.tutorialManager.MustEndBattle() )
            {
                clientGame.ChangeMatchStateTo( MatchState.S06_WaitingForGameOverMessage );
                clientGame.sim.EndGame();
            }
            return;
        }

        // The result checker is consulted only when both players are assigned and the match has
        // not yet ended.
        if ( ServiceLocator.simulation.AreBothPlayersAssigned() == false || clientGame.sim.hasGameEnded )
            return;

        clientGame.matchResultChecker.UpdateMatchState(
            clientGame.verifier.GetMinimumChecksumCount(),
            ServiceLocator.simulation.GetLocalPlayer().isAlive,
            ServiceLocator.simulation.GetRemotePlayer().isAlive,
            _step,
            clientGame.verifier.GameIsInSync());

        if (clientGame.matchResultChecker.GetMatchResult() == MatchEndState.StillInGame)
            return;

        // The game-over message is sent before EndGame stops the local simulation.
        clientGame.SendGameOverMessage();
        // This side's result stands: the opponent's game-over message only confirms it.
        clientGame.hasSendLastMsg = true;
        clientGame.sim.EndGame();
    }
}
