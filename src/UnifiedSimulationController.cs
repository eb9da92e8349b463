/*
 * Runs one Simulation, or two when simulateNetworkedGame is set, each with its own client-game
 * slot, and drives plug-in ScriptableObject steps over them. SetSide points ServiceLocator at that
 * side's location and sets activeSide, and the sim and clientGame properties read and write the
 * activeSide slot, so every per-side call must come after a SetSide. Awake creates the
 * simulations. The Start coroutine runs the initializers, then the updater setup, then the
 * fixed-updater setup, waiting for a frame end after each. Only after that do Update and
 * FixedUpdate call every updater for each side in turn.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UnifiedSimulationController : MonoBehaviour
{
    private bool initialized;
    public SimulationReferences editorReferences;
    private Simulation[] _sim;

    // ReSharper disable once InconsistentNaming
    private UnifiedNetworkClientGame[] _clientGame;

    public Simulation sim
    {
        get { return _sim[activeSide]; }
        set { _sim[activeSide] = value; }
    }

    public UnifiedNetworkClientGame clientGame
    {
        get { return _clientGame[activeSide]; }
        set { _clientGame[activeSide] = value; }
    }

    public int activeSide { get; private set; }
    public bool simulateNetworkedGame;
    public UscxInitializer[] extendedInitializers;
    public UscxUpdater[] extendedFixedUpdaters;
    public UscxUpdater[] extendedUpdaters;

    /// <summary>
    /// Passed to InitializeSnapShotManager for each simulation.
    /// </summary>
    public int stepsPerSnapshot = 40;
    /// <summary>
    /// Awake sets this to 2 when simulateNetworkedGame is on, so that flag must be set before
    /// Awake, for example in the inspector.
    /// </summary>
    private int sides = 1;

    public void Awake()
    {
        if (simulateNetworkedGame)
        {
            sides = 2;
        }

        _sim = new Simulation[sides];
        _clientGame = new UnifiedNetworkClientGame[sides];

        for (int i = 0; i < sides; i++)
        {
            // SetSide has to come first, because the sim setter writes into _sim[activeSide].
            SetSide(i);
            SetupSimulation();
        }
    }

    IEnumerator Start()
    {
        // We need to do this in order to make sure the editor references have been fully loaded.
        yield return new WaitForEndOfFrame();

        for (int s = 0; s < sides; s++)
        {
            SetSide(s);

            for (int i = 0; i < extendedInitializers.Length; i++)
            {
                extendedInitializers[i].Initialize(this);

                // This is a specific case of the clientgameinitializer which we DO want to wait for.
                if (extendedInitializers[i].GetType() == typeof(TypicalClientGameInitializer))
                {
                    TypicalClientGameInitializer ClientInitializer = extendedInitializers[i] as TypicalClientGameInitializer;

                    while (!ClientInitializer.isReady())
                    {
                        yield return new WaitForEndOfFrame();
                    }
                }

                yield return new WaitForEndOfFrame();
            }
        }

        for (int s = 0; s < sides; s++)
        {
            SetSide(s);

            for (int i = 0; i < extendedUpdaters.Length; i++)
            {
                extendedUpdaters[i].SetupPrivateVariables();
                yield return new WaitForEndOfFrame();
            }
        }

        for (int s = 0; s < sides; s++)
        {
            SetSide(s);

            for (int i = 0; i < extendedFixedUpdaters.Length; i++)
            {
                extendedFixedUpdaters[i].SetupPrivateVariables();
                yield return new WaitForEndOfFrame();
            }
        }

        // Until this is true, Update and FixedUpdate return without calling any updater.
        initialized = true;
    }

    public void SetSide(int side)
    {
        ServiceLocator.UseLocation(side);
        activeSide = side;
    }

    private void SetupSimulation()
    {
        sim = new Simulation();
        // For example, a fixedDeltaTime of 0.02 gives 50 steps per second.
        sim.stepsPerSecond = Mathf.RoundToInt(1 / Time.fixedDeltaTime);
        sim.InitializeSnapShotManager(stepsPerSnapshot);
        sim.RandomManagerInitialize();
    }

    void Update()
    {
        // An empty updater list, or a start sequence that has not finished, skips the frame.
        if (extendedUpdaters.Length == 0 || !initialized)
        {
            return;
        }

        for (int s = 0; s < sides; s++)
        {
            SetSide(s);

            for (int i = 0; i < extendedUpdaters.Length; i++)
            {
                extendedUpdaters[i].ExtendedUpdate(this);
            }
        }
    }

    void FixedUpdate()
    {
        // Same gate as Update, but for the fixed-step updaters.
        if (extendedFixedUpdaters.Length == 0 || !initialized)
        {
            return;
        }

        for (int s = 0; s < sides; s++)
        {
            SetSide(s);

            for (int i = 0; i < extendedFixedUpdaters.Length; i++)
            {
                extendedFixedUpdaters[i].ExtendedUpdate(this);
            }
        }
    }
}

[System.Serializable]
public class SimulationReferences
{
    public PlaceUnitsSystemUIManager placeUnitSystemUI;
    public HudOutput gameplayOutput;
    public Text status1;
    public Text status2;
}

public abstract class UscxInitializer : ScriptableObject
{
    public abstract void Initialize(UnifiedSimulationController controller);
}

public abstract class UscxUpdater : ScriptableObject
{
    public abstract void SetupPrivateVariables();
    public abstract void ExtendedUpdate(UnifiedSimulationController controller);
}

public abstract class UscxUpdate : ScriptableObject
{
    public abstract void SetupPrivateVariables();

    public abstract void ExtendedUpdate(UnifiedSimulationController controller);
}
