/*
 * Plays battles against the bot through the engine host. Each test resets the service locator,
 * loads a scene, then steps frames with EngineHost until a condition holds, acting through
 * Commands, Input and direct calls. Play hooks SceneManager.sceneLoaded so that the additive scene
 * loaded when a match ends ("Win", "Lose" or "Tie") lands in a static field the tests can wait on.
 * PlayUntilPlacement builds on Play, and PlayMatch builds on PlayUntilPlacement, so each test can
 * start from whichever point it needs. The Rules_ tests call the result checker, damage, snapshot,
 * action-planning and sensor code directly on a running match or on fresh objects.
 */
using System.Collections.Generic;
using System.Linq;
using Player;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// A battle against the bot from the main menu: matchmaking, placement, the lock-step match and its end.
public class BattleTests
{
    // The menu or the match scene, from a fresh server and service locator.
    static string additive;

    /// <summary>
    /// Resets the locator first so the scene being loaded makes its own services instead of finding
    /// ones left from an earlier test.
    /// </summary>
    static void Play(string scene)
    {
        ServiceLocator.ResetAllServiceLocatorReferences();
        StartTests.Play(scene);
        additive = null;
        // Only additive loads change the field, and single loads leave it as it was. For example,
        // a "Lose" loaded additively sets it to "Lose", and a later single load of "Game" keeps it
        // until the next Play clears it.
        SceneManager.sceneLoaded += (loaded, mode) => additive = mode == LoadSceneMode.Additive ? loaded.name : additive;
    }

    /// <summary>
    /// Read through the locator on every use. It stays null until the game scene has made its
    /// client, which is why the wait conditions test for null first.
    /// </summary>
    static UnifiedNetworkClientGame Client
    {
        get { return ServiceLocator.clientGame; }
    }

    /// <summary>
    /// Sets a deadline in game time and steps one frame at a time until done() holds or the
    /// deadline passes. For example, seconds = 2 at t = 10 steps until t reaches 12. The final
    /// assert checks done() once more, so a condition met on the last frame still passes, and a
    /// timeout reports the time reached.
    /// </summary>
    static void RunUntil(System.Func<bool> done, float seconds)
    {
        float end = Time.time + seconds;
        while (!done() && Time.time < end)
        {
            EngineHost.Frame();
        }
        Assert.True(done(), "still waiting at t=" + Time.time);
    }

    // "Game" until the bot has joined and the placement is open.
    static void PlayUntilPlacement()
    {
        Play("Game");
        // Allows the bot's connection wait plus five seconds of margin for the scene and the room
        // to come up.
        RunUntil(() => Client != null && Client.matchState == MatchState.S02_WaitingForLocalPlayerToPlaceUnits, GameSetup.timeToConnectToBot + 5f);
    }

    static void PlayMatch()
    {
        PlayUntilPlacement();
        // The bot's name reseeded Random from the clock (NameDefiner); a fixed draw of the placements and the bot's units.
        Random.InitState(2);
        Commands.Run("click \"Start Battle\"");
        // The battle start must follow the click within two seconds of game time.
        RunUntil(() => ServiceLocator.simulation.hasGameStarted, 2f);
    }

    static string Status()
    {
        // Reads the first matchmaking panel found in the scene.
        return Object.FindObjectOfType<LookingForMatchPanel>().mainText.text;
    }

    [Fact]
    public void BattleButtonLoadsGameShowsTheStatusAndTheBotJoinsAfterItsWaitCancelGoesBack()
    {
        Play("MainMenu");
        // Marks the tutorial completed so that the battle button goes to a normal match; a new
        // player's first battle is a tutorial scene instead.
        ServiceLocator.SaveSystem.SetTutorialAsCompleted();
        Commands.Run("click BTN_GoToBattle");
        EngineHost.RunSeconds(1.5f);
        Assert.Equal("Game", SceneManager.GetActiveScene().name);
        Assert.Equal("Room created,\nwaiting for opponent", Status());
        // Right after the room is made, only the local player is counted; the bot's arrival raises
        // the count to 2 below.
        Assert.Equal(1, ServiceLocator.connectionManager.GetMatchFinder().playerCount());

        RunUntil(() => ServiceLocator.connectionManager.isConnectedToBot, GameSetup.timeToConnectToBot + 1f);
        // The bot does not join before its configured wait, counted in game time from the reset.
        Assert.True(Time.time >= GameSetup.timeToConnectToBot);
        Assert.Equal(2, ServiceLocator.connectionManager.GetMatchFinder().playerCount());
        EngineHost.RunFrames(10);
        Assert.Equal("Starting Match", Status());
        // After the join, the remote player's name label has been filled in.
        Assert.NotEqual("", Commands.Find("remotePlayerName").GetComponent<UnityEngine.UI.Text>().text);

        Play("MainMenu");
        ServiceLocator.SaveSystem.SetTutorialAsCompleted();
        Commands.Run("click BTN_GoToBattle");
        // Escape before the client game exists has nothing to cancel: the panel goes on showing the status.
        RunUntil(() => ServiceLocator.connectionManager != null, 2f);
        // Escape is pressed only after a connection manager exists, so the panel has something to
        // react to.
        Commands.Run("button Escape");
        EngineHost.RunSeconds(1.5f);
        Assert.Equal("Room created,\nwaiting for opponent", Status());
        Commands.Run("click Cancel");
        EngineHost.RunSeconds(1.5f);
        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
        // The cancel unloads the game scene entirely, leaving the menu as the only scene, and
        // drops the connection manager.
        Assert.Equal(1, SceneManager.sceneCount);
        Assert.Null(ServiceLocator.connectionManager);
    }

    [Fact]
    public void CardsAndGroundPlaceTheHeroAClickOffTheMapIsRefusedAndTheTimerPlacesTheRest()
    {
        PlayUntilPlacement();
        PlaceUnitsSystemUIManager ui = Object.FindObjectOfType<PlaceUnitsSystemUIManager>();
        Commands.Run("click \"Card Hero/Face\"");
        EngineHost.RunFrames(3);
        Commands.Run("click 353,453");   // the ground block (4, 6) under the top-down placement camera
        EngineHost.RunFrames(3);
        // The pointer sits at the centre of the chosen block: block (4, 6) plus half a unit on x
        // and z gives (4.5, 6.5). The y value is taken from the pointer itself, so it is not
        // checked.
        Vector3 hero = ui.pointers[0].ImageRectTransform.position;
        Assert.True(ui.pointers[0].gameObject.activeSelf);
        Assert.Equal(new Vector3(4.5f, hero.y, 6.5f), hero);

        Commands.Run("click \"Card 1/Face\"");
        EngineHost.RunFrames(3);
        Commands.Run("click 0,960");     // off the map's side
        EngineHost.RunFrames(3);
        // The refused click leaves the second card's pointer hidden and the match still waiting
        // for placement.
        Assert.False(ui.pointers[1].gameObject.activeSelf);
        Assert.Equal(MatchState.S02_WaitingForLocalPlayerToPlaceUnits, Client.matchState);

        // Nothing else is clicked: waiting up to 32 seconds lets the placement timer place the
        // remaining units and start the match on its own.
        RunUntil(() => ServiceLocator.simulation.hasGameStarted, 32f);
        Assert.Equal(MatchState.S05_InGame, Client.matchState);
        Assert.All(ui.pointers.Take(4), p => Assert.True(p.gameObject.activeSelf));
        Vector3 spawned = ServiceLocator.simulation.GetLocalPlayer().position;
        // The spawned hero must lie within 0.6 of the chosen block's centre on x and z.
        Assert.True(Mathf.Abs(spawned.x - 4.5f) < 0.6f && Mathf.Abs(spawned.z - 6.5f) < 0.6f, spawned.ToString());
        Assert.Null(Commands.Find("PlaceUnitsSystem"));
    }

    [Fact]
    public void TheMatchRunsInLockStepUnitsFightAndTheHeroMovesAndShootsFromInput()
    {
        PlayUntilPlacement();
        Commands.Run("click \"Card Hero/Face\"");
        EngineHost.RunFrames(3);
        Commands.Run("click 353,453");   // the hero on block (4, 6), open ground ahead
        EngineHost.RunFrames(3);
        Commands.Run("click \"Start Battle\"");
        RunUntil(() => ServiceLocator.simulation.hasGameStarted, 2f);
        Simulation sim = ServiceLocator.simulation;
        GoapAgent[] agents = Object.FindObjectsOfType<GoapAgent>();
        Assert.Contains(agents, a => a.isMine);
        Assert.Contains(agents, a => !a.isMine && a.botPlayer != null);   // the bot's hero is an agent
        // One unit only approaches: it walks its path to the enemy it sees (the others may stand in range and shoot).
        GoapAgent walker = agents.First(a => a.isMine);
        // Replaces the walker's actions so that approaching costs 10 whenever an enemy is in view,
        // against 800 for idling. This makes it walk towards the enemy instead of standing still.
        walker.stats.actions = new List<GoapAttributes>
        {
            new GoapAttributes { type = Action_Types.ApproachTarget, precondition = AiWorldStateProperties.AnyEnemyInViewingRange, baseCost = 10 },
            new GoapAttributes { type = Action_Types.Idle, baseCost = 800 }
        };
        // The new action list only takes effect once the agent rebuilds its possible actions.
        walker.ReInitializePossibleActions();
        Vector3 walkedFrom = walker.position;
        // The total hit points of every agent and the local hero, kept as a baseline for the
        // damage check at the end.
        int startHp = agents.Sum(a => a.stats.hp) + sim.GetLocalPlayer().stats.hp;

        int step = sim.currentStep;
        PlayerBehaviour hero = sim.GetLocalPlayer();
        Vector3 from = hero.position;
        Input.SetAxis("Vertical", 1f);
        // Ten rounds of three frames each, holding forward and pressing Fire1 every round, so the
        // hero both moves and shoots.
        for (int i = 0; i < 10; i++)
        {
            Input.PressButton("Fire1");
            EngineHost.RunFrames(3);
        }
        Input.SetAxis("Vertical", 0f);
        // The range allows one step either side of the 20 expected over this span.
        Assert.InRange(sim.currentStep - step, 19, 21);                    // 20 steps a second
        Assert.True(Vector3.Distance(from, hero.position) > 1f, "hero " + from + " -> " + hero.position);
        // Firing spent at least one round of ammunition.
        Assert.True(hero.stats.ammo < hero.stats.maxAmmo);

        EngineHost.RunSeconds(10f);
        Assert.True(Vector3.Distance(walkedFrom, walker.position) > 1f, "walker " + walkedFrom + " -> " + walker.position + " " + walker.actionInExecution + " hp " + walker.stats.hp);
        Assert.True(agents.Sum(a => a.stats.hp) + hero.stats.hp < startHp);
        // Bullets made by the pool, whether active or back in the pool, show that at least 30
        // shots were fired during the match.
        Assert.True(ServiceLocator.bulletPool.GetActiveBulletCount() + ServiceLocator.bulletPool.GetInactiveBulletCount() >= 30);
    }

    [Fact]
    public void AHeroDeathLoadsWinOrLoseAndTheTimeOutLoadsTie()
    {
        PlayMatch();
        EngineHost.RunSeconds(1f);
        // Damage far above any hit points kills the hero at once, which should end the match as
        // the remote side's win.
        ServiceLocator.simulation.GetLocalPlayer().TakeDamage(100000);
        RunUntil(() => additive != null, 2f);
        Assert.Equal(MatchEndState.RemoteWins, Client.matchResultChecker.GetMatchResult());
        Assert.Equal("Lose", additive);
        Assert.Null(ServiceLocator.connectionManager);   // the room is left: the next battle starts afresh

        PlayMatch();
        EngineHost.RunSeconds(1f);
        // Kills the bot's hero instead, which mirrors the first case: a local win and the "Win"
        // scene.
        Object.FindObjectOfType<BotPlayer>().agent.TakeDamage(100000);
        RunUntil(() => additive != null, 2f);
        Assert.Equal(MatchEndState.LocalWins, Client.matchResultChecker.GetMatchResult());
        Assert.Equal("Win", additive);

        // Loads "Game" directly rather than through PlayUntilPlacement, so the initializer can be
        // added before matchmaking reaches the match.
        Play("Game");
        UnifiedSimulationController controller = Object.FindObjectOfType<UnifiedSimulationController>();
        MatchDurationChangeInitializer shortMatch = ScriptableObject.CreateInstance<MatchDurationChangeInitializer>();
        shortMatch.newMatchDuration = 4;
        // The short-duration initializer is put first, ahead of the scene's own initializers.
        controller.extendedInitializers = new UscxInitializer[] { shortMatch }.Concat(controller.extendedInitializers).ToArray();
        RunUntil(() => Client != null && Client.matchState == MatchState.S02_WaitingForLocalPlayerToPlaceUnits, GameSetup.timeToConnectToBot + 5f);
        Commands.Run("click \"Start Battle\"");
        RunUntil(() => ServiceLocator.simulation.hasGameStarted, 2f);
        // A shield keeps the local hero alive, so the match can only end by timing out.
        ServiceLocator.simulation.GetLocalPlayer().stats.hasShield = true;
        RunUntil(() => additive != null, 6f);
        Assert.Equal(MatchEndState.Tie, Client.matchResultChecker.GetMatchResult());
        Assert.Equal("Tie", additive);
        // Four seconds at 20 steps a second gives 80 steps; the step counter stands one past the
        // last step run when it is read here.
        Assert.Equal(80, ServiceLocator.simulation.currentStep - 1);
    }

    [Fact]
    public void TheMatchStartSendsTheTimeSinceTheBattleButton()
    {
        Play("MainMenu");
        ServiceLocator.SaveSystem.SetTutorialAsCompleted();
        // Captures the log output so the analytics line can be searched for; MenuKit.End in the
        // finally block stops the capture even when an assert fails.
        System.IO.StringWriter log = MenuKit.Log();
        try
        {
            Commands.Run("click BTN_GoToBattle");
            RunUntil(() => Client != null && Client.matchState == MatchState.S02_WaitingForLocalPlayerToPlaceUnits, GameSetup.timeToConnectToBot + 5f);
            // No battle-start event is logged while still in matchmaking and placement.
            Assert.DoesNotContain("startingBattle", log.ToString());
            Commands.Run("click \"Start Battle\"");
            RunUntil(() => ServiceLocator.simulation.hasGameStarted, 2f);
            Assert.Contains("[Analytics] startingBattle {timeToMatch=", log.ToString());
        }
        finally
        {
            MenuKit.End();
        }
    }

    [Fact]
    public void Rules_DamageIsScaledForTheTargetLessItsArmourAndAtLeastOne()
    {
        PlayMatch();
        PlayerBehaviour hero = ServiceLocator.simulation.GetLocalPlayer();
        hero.stats.armour = 2;
        int hp = hero.stats.hp;
        hero.TakeDamage(new StrStats(10, 100, 100, 100, 50, 8, "test"));   // 10 at 50 % against heroes, less 2
        Assert.Equal(hp - 3, hero.stats.hp);
        // A 1-point hit at 100 % less 2 armour would be negative, so the floor of one applies: hp
        // - 3 - 1 = hp - 4.
        hero.TakeDamage(new StrStats(1, 100, 100, 100, 100, 8, "test"));
        Assert.Equal(hp - 4, hero.stats.hp);
        hero.stats.hasShield = true;
        // With the shield on, even 50 damage leaves the hit points unchanged.
        hero.TakeDamage(new StrStats(50, 100, 100, 100, 100, 8, "test"));
        Assert.Equal(hp - 4, hero.stats.hp);

        // Picks a unit that is not the bot's hero.
        GoapAgent unit = Object.FindObjectsOfType<GoapAgent>().First(a => a.botPlayer == null);
        unit.stats.armour = 1;
        hp = unit.stats.hp;
        unit.TakeDamage(new StrStats(4, 150, 150, 150, 100, 8, "test"));     // 4 at 150 % against any unit type, less 1
        Assert.Equal(hp - 5, unit.stats.hp);
    }

    [Fact]
    public void Rules_TheFirstDeathDecidesADeathAtTheMatchLengthIsATieAndTheOpponentsResultIsMirrored()
    {
        PlayMatch();
        int length = ServiceLocator.simulation.GetMatchLengthInSteps();
        MatchResultChecker first = new MatchResultChecker(Client);
        // With the second and third arguments false and true at step 30, the remote side wins.
        first.UpdateMatchState(0, false, true, 30, false);
        Assert.Equal(MatchEndState.RemoteWins, first.GetMatchResult());
        first.UpdateMatchState(0, false, false, 40, false);
        // A later update cannot change a result that has already been decided.
        Assert.Equal(MatchEndState.RemoteWins, first.GetMatchResult());

        MatchResultChecker together = new MatchResultChecker(Client);
        together.UpdateMatchState(0, false, false, 30, false);
        // With both of those arguments false together at step 30, the match is still going.
        Assert.Equal(MatchEndState.StillInGame, together.GetMatchResult());

        MatchResultChecker atTheEnd = new MatchResultChecker(Client);
        atTheEnd.UpdateMatchState(0, true, true, length - 1, false);
        // One step short of the match length changes nothing.
        Assert.Equal(MatchEndState.StillInGame, atTheEnd.GetMatchResult());
        atTheEnd.UpdateMatchState(0, true, false, length, false);
        // At exactly the match length, the result is a tie even though the third argument is now
        // false.
        Assert.Equal(MatchEndState.Tie, atTheEnd.GetMatchResult());

        MatchResultChecker told = new MatchResultChecker(Client);
        told.ForceGameEnd(100, MatchEndState.LocalWins);
        // A forced end takes the opponent's view and mirrors it: their local win is a remote win
        // here. Each later forced end replaces the earlier one, and a tie stays a tie.
        Assert.Equal(MatchEndState.RemoteWins, told.GetMatchResult());
        told.ForceGameEnd(100, MatchEndState.RemoteWins);
        Assert.Equal(MatchEndState.LocalWins, told.GetMatchResult());
        told.ForceGameEnd(100, MatchEndState.Tie);
        Assert.Equal(MatchEndState.Tie, told.GetMatchResult());
    }

    [Fact]
    public void Rules_ARewindToASnapshotReplaysToTheSameChecksums()
    {
        PlayMatch();
        EngineHost.RunSeconds(6f);
        Simulation sim = ServiceLocator.simulation;
        int step = sim.currentStep;
        int checksum = sim.CreateChecksum();
        string units = sim.GetFormattedChecksumsOfAllSimulatedItems();
        // Rewinds to the snapshot 50 steps back and replays up to the step it started from; the
        // same step number and the same whole and per-item checksums show that the replay is
        // deterministic.
        sim.snapshotManager.RewindAndReturnToCurrentStep(step, step - 50, sim.timePerStep);
        Assert.Equal(step, sim.currentStep);
        Assert.Equal(units, sim.GetFormattedChecksumsOfAllSimulatedItems());
        Assert.Equal(checksum, sim.CreateChecksum());
    }

    [Fact]
    public void Rules_AUnitPicksItsCheapestAction()
    {
        PlayMatch();
        GoapAgent unit = Object.FindObjectsOfType<GoapAgent>().First(a => a.isMine);
        unit.stats.actions = new List<GoapAttributes>
        {
            new GoapAttributes { type = Action_Types.Wander, baseCost = 600 },
            new GoapAttributes { type = Action_Types.Idle, baseCost = 50 }
        };
        unit.ReInitializePossibleActions();
        EngineHost.RunFrames(2);
        // With Idle costing 50 against Wander's 600, the cheaper Idle is picked; the two frames
        // give the agent time to re-plan.
        Assert.Equal(Action_Types.Idle, unit.actionInExecution);

        unit.stats.actions[1].baseCost = 800;
        unit.ReInitializePossibleActions();
        EngineHost.RunFrames(2);
        // Raising Idle to 800 makes Wander's 600 the cheaper action, so the agent switches to it.
        Assert.Equal(Action_Types.Wander, unit.actionInExecution);
    }

    [Fact]
    public void Rules_EnemiesAreInRangeUpToItsEdgeAndAlliesOnlyInsideIt()
    {
        AiWorldState world = new AiWorldState();
        // Built with 30, 10 and 3. The asserts show that an enemy at exactly 10 counts as in
        // attacking range, while an ally at the same distance does not.
        AiEnemyAwarenessSensor sensor = new AiEnemyAwarenessSensor(world, 30, 10, 3);
        sensor.PerceiveEnemy(new EnemyPerceptionDetails(0, true, 10f, EnemyType.RangeAi, 7, true));
        sensor.PerceiveAlly(new EnemyPerceptionDetails(0, true, 10f, EnemyType.MeleeAi, 1, false));
        sensor.Sensate();
        // Enemy and ally flags are refreshed by separate calls, so both are needed before reading
        // the world state.
        sensor.SensateAllies();
        Assert.True(world[AiWorldStateProperties.AnyEnemyInViewingRange]);
        Assert.True(world[AiWorldStateProperties.AnyEnemyInAttackingRange]);
        Assert.False(world[AiWorldStateProperties.AnyEnemyInCloseRange]);
        Assert.True(world[AiWorldStateProperties.AnyAllyInViewingRange]);
        Assert.False(world[AiWorldStateProperties.AnyAllyInAttackingRange]);

        sensor.PerceiveEnemy(new EnemyPerceptionDetails(0, true, 31f, EnemyType.RangeAi, 7, true));
        sensor.Sensate();
        // At 31, one past 30, the enemy is no longer in viewing range.
        Assert.False(world[AiWorldStateProperties.AnyEnemyInViewingRange]);
        sensor.PerceiveEnemy(new EnemyPerceptionDetails(0, false, 2f, EnemyType.RangeAi, 7, true));
        sensor.Sensate();
        // An enemy at 2 whose second argument is false does not set the close-range flag.
        Assert.False(world[AiWorldStateProperties.AnyEnemyInCloseRange]);
    }
}
