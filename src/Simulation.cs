/*
 * Runs the match step by step. Each Step may save a snapshot, then recomputes enemy awareness,
 * steps every registered Steppable in list order and advances currentStep. That same list order
 * drives snapshots, restores and checksums, so its members and order must stay fixed once
 * snapshots exist. The instance registers itself and its block and spell services in
 * ServiceLocator. It also holds the two players and both AI lists that spells and effects look up.
 */
using System;
using System.Text;
using System.Collections.Generic;
using UnityEngine;

public class Simulation : Steppable, Snapshotable
{

    public static SimulationStatusStarted OnSimulationStarted;
    public static SimulationStatusEnded OnSimulationEnded;

    public RandomManager randomManager;
    public SnapshotManager snapshotManager;

    public MapModel map;
    public MapClusterData mapClusterData;
    public LedgeFinder ledgeFinder;
    public ClusterManager clusterManager;
    public BulletPool bulletPool;
    public BulletGraphicsPool bulletGraphicsPool;

    /// <summary>
    /// Stepped, snapshotted and checksummed in index order; snapshot entries are matched back to
    /// these objects by position.
    /// </summary>
    public List<Steppable> objectsToStep = new List<Steppable>();
    public PathRequestCop pathRequestCop;

    public bool hasGameStarted = false;
    public bool hasGameEnded = false;
    /// <summary>
    /// The field is set here without going through the property, so the constructor sets
    /// timePerStep to match it.
    /// </summary>
    int _stepsPerSecond = 20;
    /// <summary>
    /// With 20 steps per second, 180 seconds gives a match length of 3600 steps.
    /// </summary>
    public int matchLengthInSeconds = 180;

    /// <summary>
    /// Index of the next step to run; Step increments it after the update.
    /// </summary>
    public int currentStep = 0;
    /// <summary>
    /// Highest step ever reached. Staying above currentStep after a restore is what marks
    /// rewinding.
    /// </summary>
    public int greatestStepPlayed = 0;
    public int stepsForSnapshot = 20;

    public int nodesToSearchPerUpdate = 1;

    /// <summary>
    /// Two slots indexed by the Team value; GetPlayer falls back to the local player when the
    /// remote slot is empty.
    /// </summary>
    PlayerBehaviour[] players = new PlayerBehaviour[2];
    public EnemyAwarenessManager enemyAwarenessManager = new EnemyAwarenessManager();

    public List<GoapAgent> enemyAIs = new List<GoapAgent>();
    /// <summary>
    /// AIs on the local side, kept private; GetEnemies(false) exposes them.
    /// </summary>
    List<GoapAgent> teamAIs = new List<GoapAgent>();

    public Simulation()
    {
        ServiceLocator.simulation = this;
        // The add order below fixes the step, snapshot and checksum order of these services.
        timePerStep = 1f / _stepsPerSecond;

        ServiceLocator.blockManager = new BlockManager();
        objectsToStep.Add(ServiceLocator.blockManager);

        objectsToStep.Add(enemyAwarenessManager);

        ServiceLocator.spellService = new SpellService();
        objectsToStep.Add(ServiceLocator.spellService);

        pathRequestCop = new PathRequestCop(12);
        objectsToStep.Add(pathRequestCop);
    }

    public void RandomManagerInitialize()
    {
        // Seeds the simulation's random manager from Unity's global random. This must run before
        // SpellService first steps, because its SetRandomSeed uses this manager.
        randomManager = new RandomManager(UnityEngine.Random.Range(0,Int32.MaxValue));
        // Appending changes the list length, so do this before any snapshot is taken.
        objectsToStep.Add(randomManager);
    }

    public void InitializeSnapShotManager(int _stepsForSnapshot)
    {
        stepsForSnapshot = _stepsForSnapshot;
        // The manager steps and restores this whole simulation as its single object.
        snapshotManager = new SnapshotManager(_stepsForSnapshot, this);
    }

    public void InitializeGame ()
    {
        hasGameEnded = false;
        hasGameStarted = true;

        if (OnSimulationStarted != null) OnSimulationStarted();
    }

    public void EndGame()
    {
        ServiceLocator.tutorialManager.TryToAdvanceTutorialWithAction(TutorialActions.END_BATTLE);
        hasGameEnded = true;
        SpawnDeathParticlesIfNeeded();
        if (OnSimulationEnded != null) OnSimulationEnded();
    }

    /// <summary>
    /// Only a remote win schedules local death effects, and only a local win schedules remote ones.
    /// The identity check covers a solo match, where GetRemotePlayer returns the local player, so a
    /// win does not kill the local player.
    /// </summary>
    private void SpawnDeathParticlesIfNeeded()
    {
        if (GetLocalPlayer() != null && GetRemotePlayer() != null)
        {
            switch (ServiceLocator.clientGame.matchResultChecker.GetMatchResult())
            {
                case MatchEndState.RemoteWins:
                    GetLocalPlayer().ScheduleDeathParticlesAndSound();
                    break;
                case MatchEndState.LocalWins:
                    if (GetLocalPlayer() != GetRemotePlayer())
                    {
                        GetRemotePlayer().ScheduleDeathParticlesAndSound();
                    }
                    break;
            }
        }
    }

    public int GetMatchLengthInSteps()
    {
        return matchLengthInSeconds * stepsPerSecond;
    }

    public int GetMatchLenghtInSeconds()
    {
        return matchLengthInSeconds;
    }

    public int GetMatchTimeLeftInSeconds()
    {
        int matchLengthInSteps = GetMatchLengthInSteps();
        int spentStep = currentStep;
        int stepsLeft = matchLengthInSteps - spentStep;
        // Integer division truncates: 3600 steps minus currentStep 3590 leaves 10 steps, which is
        // 0 seconds. Past the end, the result goes negative.
        int secondsLeft = stepsLeft / stepsPerSecond;
        return secondsLeft;
    }

    public delegate void SimulationStatusStarted();
    public delegate void SimulationStatusEnded();

    /// <summary>
    /// Checks the inputs of the remote player.
    /// </summary>
    /// <value>The remote player input counter.</value>
    public InputCounter remotePlayerInputCounter { get; private set; }

    /// <summary>
    /// Setting this also recomputes timePerStep, so change it through the property, not the field.
    /// A value of 0 gives an infinite step time.
    /// </summary>
    public int stepsPerSecond
    {
        get
        {
            return _stepsPerSecond;
        }
        set
        {
            _stepsPerSecond = value;
            timePerStep = 1f / value;
        }
    }

    public float timePerStep{ get; private set; }

    /// <summary>
    /// Saves before the step runs, so slot k holds the state at the start of step k times
    /// stepsForSnapshot.
    /// </summary>
    void PeriodicallySaveGameState()
    {

        if (snapshotManager == null) InitializeSnapShotManager(stepsForSnapshot);

        // After a rewind, currentStep lands on the restored slot's step. The lastStepRewoundTo
        // check stops that kept slot from being appended a second time.
        if (currentStep % stepsForSnapshot == 0 && currentStep != snapshotManager.lastStepRewoundTo)
        {
            if (snapshotManager == null) InitializeSnapShotManager(stepsForSnapshot);
            snapshotManager.SaveSnapshot(currentStep);
        }
    }

    public void SimulateNSeconds (float seconds)
    {
        // Rounds to whole steps: 1.5 seconds at 20 steps per second is 30 steps.
        int steps = SecondsToSteps(seconds);
        for (int i = 0; i < steps; i++) {
            ManualStep ();
        }
    }

    public int SecondsToSteps (float _duration)
    {
        return Mathf.RoundToInt(_duration * stepsPerSecond);
    }

    public string GetName()
    {
        return "Simulation";
    }

    public void ManualStep()
    {
        Step(currentStep, timePerStep);
    }

    /// <summary>
    /// The step argument goes unchanged to every object; ManualStep supplies currentStep. Tutorial
    /// gameplay is stepped without saving snapshots.
    /// </summary>
    public void Step (int step, float dt)
    {
        if (!ServiceLocator.tutorialManager.IsTutorialGameplayRunning())
        {
            PeriodicallySaveGameState();
        }
        UpdateAllSteppedObjects(step, dt);

        currentStep++;

        if (currentStep > greatestStepPlayed)
            greatestStepPlayed = currentStep;
    }

    /// <summary>
    /// True after a restore until play catches back up to the furthest step reached.
    /// </summary>
    public bool isRewinding()
    {
        return greatestStepPlayed > currentStep;
    }

    public bool isRewindingCloseBy()
    {
        // Also true when not rewinding at all, since currentStep then equals greatestStepPlayed.
        return currentStep + 15 >= greatestStepPlayed;
    }

    void UpdateAllSteppedObjects (int step,float dt)
    {
        // Awareness is computed before any object steps, so every object sees the same values this
        // step.
        enemyAwarenessManager.CalculateEnemyAwareness();
        for (int i = 0; i < objectsToStep.Count; i++) {
            objectsToStep[i].Step (step,dt);
        }
    }

    public Snapshot CreateSnapshot()
    {
        List<Snapshot> mi = new List<Snapshot>();

        for (int i = 0; i < objectsToStep.Count; i++) {
            mi.Add(objectsToStep[i].CreateSnapshot());
        }

        SimulationSnapshot s = new SimulationSnapshot(currentStep,
            new MultiStepperSnapshot { snapshots = mi });
        return s;
    }

    /// <summary>
    /// Entry i goes to objectsToStep[i]. currentStep takes the snapshot's step, and
    /// greatestStepPlayed is left as is, which makes isRewinding true afterwards.
    /// </summary>
    public void RestoreSnapshot(Snapshot _snapshot, int _step)
    {
        SimulationSnapshot ss = _snapshot as SimulationSnapshot;

        currentStep = ss.step;

        MultiStepperSnapshot mss = ss.mss;

        for (int i = 0; i < objectsToStep.Count; i++) {

            objectsToStep[i].RestoreSnapshot(mss.snapshots[i], _step);

        }

    }

    /// <summary>
    /// A remote player must carry a RemoteInputProvider, whose inputs feed
    /// remotePlayerInputCounter. If a local player is added first, a default provider sized to the
    /// match length in steps creates the counter; a later remote player replaces it.
    /// </summary>
    public void AddPlayer (PlayerBehaviour player, Team team, bool addToEnemyAwareness = true)
    {
        players[(int)team] = player;
        if (addToEnemyAwareness) enemyAwarenessManager.AddCharacter(player, team);
        if (team == Team.Remote) {
            RemoteInputProvider remoteInputProvider = player.inputProvider as RemoteInputProvider;
            remotePlayerInputCounter = new InputCounter(remoteInputProvider.GetArrayOfInputs());
            if (ServiceLocator.clientGame != null) ServiceLocator.clientGame.SetRemoteInput(remoteInputProvider);
        } else if (remotePlayerInputCounter == null) {
            RemoteInputProvider defaultRemInpPro = new RemoteInputProvider(GetMatchLengthInSteps());
            remotePlayerInputCounter = new InputCounter(defaultRemInpPro.GetArrayOfInputs());
            if (ServiceLocator.clientGame != null) ServiceLocator.clientGame.SetRemoteInput(defaultRemInpPro);
        }
    }

    PlayerBehaviour GetPlayer (Team team)
    {
        // With no remote player set, Remote resolves to the local player.
        if (team == Team.Remote && players[(int)team] == null)
            return players[(int)Team.Local];

        return players [(int)team];
    }

    public PlayerBehaviour GetRemotePlayer()
    {
        return GetPlayer (Team.Remote);
    }

    public PlayerBehaviour GetLocalPlayer()
    {
        return GetPlayer (Team.Local);
    }

    public PlayerBehaviour GetPlayerOne()
    {
        // Player one is the local player when ServiceLocator.isPlayer1 is set, otherwise the
        // remote player; GetPlayerTwo is the reverse.
        if (ServiceLocator.isPlayer1)
            return GetLocalPlayer();

        return GetRemotePlayer();
    }

    public PlayerBehaviour GetPlayerTwo()
    {
        if (ServiceLocator.isPlayer1)
            return GetRemotePlayer();

        return GetLocalPlayer();
    }

    public bool AreBothPlayersAssigned()
    {
        // Because of the fallback in GetPlayer, this is true as soon as the local player exists.
        return GetPlayer (Team.Local) != null && GetPlayer (Team.Remote) != null;
    }

    public void AddAI(bool _isTeam, GoapAgent _unit)
    {
        // Team AIs are registered for awareness as Local, the others as Remote.
        if (_isTeam) {
            teamAIs.Add(_unit);
            enemyAwarenessManager.AddCharacter(_unit, Team.Local);
        }
        else  {
            enemyAIs.Add(_unit);
            enemyAwarenessManager.AddCharacter(_unit, Team.Remote);
        }
    }

    public List<GoapAgent> GetEnemies (bool isTeam)
    {
        // Returns the opposing list: true gives enemyAIs, false gives teamAIs.
        return isTeam ? this.enemyAIs : this.teamAIs;
    }

    void AddRandomToSteppable (RandomManager rm)
    {
        // The Contains check keeps the same manager from being stepped twice per step.
        if (!objectsToStep.Contains(rm))
            objectsToStep.Add(rm);
    }

    public int CreateChecksum()
    {
        // Sum of every object's checksum plus 199, so the result does not depend on list order.
        int hash = 199;
        for (int i = 0; i < objectsToStep.Count; i++)
        {
            hash += objectsToStep[i].CreateChecksum();
        }
        return hash;
    }

    public string GetFormattedChecksumsOfAllSimulatedItems()
    {
        var sb = new StringBuilder();
        // currentStep already points past the last finished step, hence the minus one.
        sb.AppendFormat("State after step {0}\n", currentStep - 1);
        sb.AppendLine("--------------------");
        for (int i = 0; i < objectsToStep.Count; i++)
        {
            Steppable step = objectsToStep[i];
            // Arguments are the index, the checksum and the object's ToString, printed in that
            // layout.
            sb.AppendFormat("Steppable #{0}: {2}: #{1}\n", i, step.CreateChecksum(), step);

            var providesDiagnostics = step as ProvidesChecksumDiagnostics;
            if (providesDiagnostics != null)
            {
                sb.Append(providesDiagnostics.ProvideChecksumDiagnostics(1));
            }
        }

        return sb.ToString();
    }

    public int GetKilledEnemyAIs()
    {
        int result = 0;
        for (int i = 0; i < enemyAIs.Count; i++) {
            if (!enemyAIs[i].isAlive) 
                result++;
        }
        return result;
    }

    public void SetRemotePlayerInputAsDefault()
    {
        // A counter over an empty input array, for when no remote inputs are available.
        remotePlayerInputCounter = new InputCounter(new PlayerInput[0]);
    }

}
