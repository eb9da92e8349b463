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

    static void Play(string scene)
    {
        PhotonNetwork.Reset();
        ServiceLocator.ResetAllServiceLocatorReferences();
        StartTests.Play(scene);
        additive = null;
        SceneManager.sceneLoaded += (loaded, mode) => additive = mode == LoadSceneMode.Additive ? loaded.name : additive;
    }

    static UnifiedNetworkClientGame Client
    {
        get { return ServiceLocator.clientGame; }
    }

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
        RunUntil(() => Client != null && Client.matchState == MatchState.S02_WaitingForLocalPlayerToPlaceUnits, GameSetup.timeToConnectToBot + 5f);
    }

    static void PlayMatch()
    {
        PlayUntilPlacement();
        Commands.Run("click \"Start Battle\"");
        RunUntil(() => ServiceLocator.simulation.hasGameStarted, 2f);
    }

    static string Status()
    {
        return Object.FindObjectOfType<LookingForMatchPanel>().mainText.text;
    }

    [Fact]
    public void Job1_BattleButtonLoadsGameShowsTheStatusAndTheBotJoinsAfterItsWaitCancelGoesBack()
    {
        Play("MainMenu");
        ServiceLocator.SaveSystem.SetTutorialAsCompleted();
        Commands.Run("click BTN_GoToBattle");
        EngineHost.RunSeconds(1.5f);
        Assert.Equal("Game", SceneManager.GetActiveScene().name);
        Assert.Equal("Room created,\nwaiting for opponent", Status());
        Assert.Equal(1, ServiceLocator.connectionManager.GetMatchFinder().playerCount());

        RunUntil(() => ServiceLocator.connectionManager.isConnectedToBot, GameSetup.timeToConnectToBot + 1f);
        Assert.True(Time.time >= GameSetup.timeToConnectToBot);
        Assert.Equal(2, ServiceLocator.connectionManager.GetMatchFinder().playerCount());
        EngineHost.RunFrames(10);
        Assert.Equal("Starting Match", Status());
        Assert.NotEqual("", Commands.Find("remotePlayerName").GetComponent<UnityEngine.UI.Text>().text);

        Play("MainMenu");
        ServiceLocator.SaveSystem.SetTutorialAsCompleted();
        Commands.Run("click BTN_GoToBattle");
        EngineHost.RunSeconds(1.5f);
        Commands.Run("click Cancel");
        EngineHost.RunSeconds(1.5f);
        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
        Assert.Equal(1, SceneManager.sceneCount);
        Assert.Null(ServiceLocator.connectionManager);
    }

    [Fact]
    public void Job2_CardsAndGroundPlaceTheHeroAClickOffTheMapIsRefusedAndTheTimerPlacesTheRest()
    {
        PlayUntilPlacement();
        PlaceUnitsSystemUIManager ui = Object.FindObjectOfType<PlaceUnitsSystemUIManager>();
        Commands.Run("click \"Card Hero/Face\"");
        EngineHost.RunFrames(3);
        Commands.Run("click 353,453");   // the ground block (4, 6) under the top-down placement camera
        EngineHost.RunFrames(3);
        Vector3 hero = ui.pointers[0].ImageRectTransform.position;
        Assert.True(ui.pointers[0].gameObject.activeSelf);
        Assert.Equal(new Vector3(4.5f, hero.y, 6.5f), hero);

        Commands.Run("click \"Card 1/Face\"");
        EngineHost.RunFrames(3);
        Commands.Run("click 0,960");     // off the map's side
        EngineHost.RunFrames(3);
        Assert.False(ui.pointers[1].gameObject.activeSelf);
        Assert.Equal(MatchState.S02_WaitingForLocalPlayerToPlaceUnits, Client.matchState);

        RunUntil(() => ServiceLocator.simulation.hasGameStarted, 32f);
        Assert.Equal(MatchState.S05_InGame, Client.matchState);
        Assert.All(ui.pointers.Take(4), p => Assert.True(p.gameObject.activeSelf));
        Vector3 spawned = ServiceLocator.simulation.GetLocalPlayer().position;
        Assert.True(Mathf.Abs(spawned.x - 4.5f) < 0.6f && Mathf.Abs(spawned.z - 6.5f) < 0.6f, spawned.ToString());
        Assert.Null(Commands.Find("PlaceUnitsSystem"));
    }

    [Fact]
    public void Job3_TheMatchRunsInLockStepUnitsFightAndTheHeroMovesAndShootsFromInput()
    {
        PlayMatch();
        Simulation sim = ServiceLocator.simulation;
        GoapAgent[] agents = Object.FindObjectsOfType<GoapAgent>();
        Assert.Contains(agents, a => a.isMine);
        Assert.Contains(agents, a => !a.isMine && a.botPlayer != null);   // the bot's hero is an agent
        Vector3[] start = agents.Select(a => a.position).ToArray();
        int startHp = agents.Sum(a => a.stats.hp) + sim.GetLocalPlayer().stats.hp;

        int step = sim.currentStep;
        PlayerBehaviour hero = sim.GetLocalPlayer();
        Vector3 from = hero.position;
        Input.SetAxis("Vertical", 1f);
        for (int i = 0; i < 10; i++)
        {
            Input.PressButton("Fire1");
            EngineHost.RunFrames(3);
        }
        Input.SetAxis("Vertical", 0f);
        Assert.InRange(sim.currentStep - step, 19, 21);                    // 20 steps a second
        Assert.True(Vector3.Distance(from, hero.position) > 1f);
        Assert.True(hero.stats.ammo < hero.stats.maxAmmo);

        EngineHost.RunSeconds(10f);
        Assert.Contains(agents.Select((a, i) => Vector3.Distance(start[i], a.position)), d => d > 1f);
        Assert.True(agents.Sum(a => a.stats.hp) + hero.stats.hp < startHp);
        Assert.True(ServiceLocator.bulletPool.GetActiveBulletCount() + ServiceLocator.bulletPool.GetInactiveBulletCount() >= 30);
    }

    [Fact]
    public void Job4_AHeroDeathLoadsWinOrLoseAndTheTimeOutLoadsTie()
    {
        PlayMatch();
        EngineHost.RunSeconds(1f);
        ServiceLocator.simulation.GetLocalPlayer().TakeDamage(100000);
        RunUntil(() => additive != null, 2f);
        Assert.Equal(MatchEndState.RemoteWins, Client.matchResultChecker.GetMatchResult());
        Assert.Equal("Lose", additive);

        PlayMatch();
        EngineHost.RunSeconds(1f);
        Object.FindObjectOfType<BotPlayer>().agent.TakeDamage(100000);
        RunUntil(() => additive != null, 2f);
        Assert.Equal(MatchEndState.LocalWins, Client.matchResultChecker.GetMatchResult());
        Assert.Equal("Win", additive);

        Play("Game");
        UnifiedSimulationController controller = Object.FindObjectOfType<UnifiedSimulationController>();
        MatchDurationChangeInitializer shortMatch = ScriptableObject.CreateInstance<MatchDurationChangeInitializer>();
        shortMatch.newMatchDuration = 4;
        controller.extendedInitializers = new UscxInitializer[] { shortMatch }.Concat(controller.extendedInitializers).ToArray();
        RunUntil(() => Client != null && Client.matchState == MatchState.S02_WaitingForLocalPlayerToPlaceUnits, GameSetup.timeToConnectToBot + 5f);
        Commands.Run("click \"Start Battle\"");
        RunUntil(() => ServiceLocator.simulation.hasGameStarted, 2f);
        ServiceLocator.simulation.GetLocalPlayer().stats.hasShield = true;
        RunUntil(() => additive != null, 6f);
        Assert.Equal(MatchEndState.Tie, Client.matchResultChecker.GetMatchResult());
        Assert.Equal("Tie", additive);
        Assert.Equal(80, ServiceLocator.simulation.currentStep - 1);
    }
}
