/*
 * Records frame-rate statistics for each simulation session and reports them when the session
 * ends. One persistent instance subscribes StartProfiling and EndProfiling to the Simulation start
 * and end events. StartProfiling creates a fresh SpecialData and starts StepsPerSecondCalculator.
 * Update then feeds each frame's FPS, tagged with the current simulation step, into that
 * SpecialData. EndProfiling stops the calculator, completes the averages and the steps-per-second
 * figures, and either logs the JSON to the PhotonDiagnostics canvas or writes it to a file in a
 * per-run folder.
 */
using UnityEngine;

public class ProfilerDataSaver : MonoBehaviour
{
    /// <summary>
    /// Set by the first Awake to run; any later copy destroys itself, so StartProfilingSave reaches
    /// this one.
    /// </summary>
    public static ProfilerDataSaver _instance;
    private SpecialData data;
    /// <summary>
    /// True only between StartProfiling and EndProfiling; it gates sampling in Update.
    /// </summary>
    private bool _isProfiling;
    private int _profilingSession;
    private int _fps;

    public bool onlySendToPhotonDiagnosticsCanvas = true;
    public string scenarioName = string.Empty;
    public bool mustProfileSession = true;
    public bool calculateFPS = true;

    /// <summary>
    /// The output folder is created on the first session only, so every session of a run writes
    /// into one folder named by scenario and start time.
    /// </summary>
    private bool _isFirstTime = true;
    private string currentFolderPath = string.Empty;

    private void Awake()
    {
        if(_instance == null)
        {
            _instance = this;
            DontDestroyOnLoad(gameObject);
            InitializeProfiler();
        }
        else
        {
            Destroy(gameObject);
        }
    }

    private void InitializeProfiler()
    {
        Simulation.OnSimulationStarted += StartProfiling;
        Simulation.OnSimulationEnded += EndProfiling;
    }    

    private void OnDestroy()
    {
        Simulation.OnSimulationStarted -= StartProfiling;
        Simulation.OnSimulationEnded -= EndProfiling;
    }

    public static void StartProfilingSave()
    {
        if(_instance != null)
        {
            _instance.StartProfiling();
        }
    }

    private void StartProfiling()
    {
        if (mustProfileSession)
        {
            if (_isFirstTime)
            {
                if (!onlySendToPhotonDiagnosticsCanvas)
                {
                    currentFolderPath = TruePersistenDataPath.persistentDataPath + "/" + scenarioName + "_" + System.DateTime.Now.ToString("d_MM_yy hh_mm");
                    if (!System.IO.Directory.Exists(currentFolderPath))
                    {
                        System.IO.Directory.CreateDirectory(currentFolderPath);
                    }
                }
                _isFirstTime = false;
            }

            // A new SpecialData each session keeps statistics from carrying over between sessions.
            data = new SpecialData();
            StepsPerSecondCalculator.StartCalculating();
            _isProfiling = true;
        }
    }

    private void EndProfiling()
    {
        _isProfiling = false;

        if (mustProfileSession)
        {
            StepsPerSecondCalculator.StopCalculating();
            SaveSessionData();
            // Incremented after saving, so the first session's file gets index 0.
            _profilingSession++;
        }
    }

    private void SaveSessionData()
    {
        data.CalculateAverageFPS();
        data._stepsPerSecond = StepsPerSecondCalculator.StepsPerSecondCalculated();
        data._stepsForStepsPerSecondCalculation = StepsPerSecondCalculator.StepsTakenForCalculation();

        if (onlySendToPhotonDiagnosticsCanvas)
        {
            string killerData = $"Performance Stats:\n{JsonUtility.ToJson(data, true)}";
            Debug.LogWarning(killerData);
            PhotonDiagnostics.AddMessageToCanvas($"\n{killerData}");
        }
        else
        {
            // For example, scenario "A" in session 2 gives "A_2_SpecialData.txt" inside the run
            // folder.
            string path = currentFolderPath + "/" + scenarioName + "_" + _profilingSession + "_SpecialData.txt";
            byte[] bytes = System.Text.Encoding.ASCII.GetBytes(JsonUtility.ToJson(data, true));
            TruePersistenDataPath.SaveData(path, bytes);
        }        
    }

    private void Update()
    {
        if (_isProfiling && calculateFPS)
        {
            // Instantaneous FPS from the last frame time, truncated to an int; for example, a
            // deltaTime of 0.016 gives 62.
            _fps = (int)(1f / Time.deltaTime);
            if (data != null)
            {
                data.OnFPSCalculated(_fps, ServiceLocator.simulation.currentStep);
            }
        }
    }

    [System.Serializable]
    public class SpecialData
    {
        public int _fpsCounter;
        public int _fpsTotal;
        /// <summary>
        /// Starting min and max at the opposite extremes makes the first sample set both.
        /// </summary>
        public int _minFps = int.MaxValue;
        public int _maxFps = int.MinValue;
        public int _minFpsStep;
        public int _maxFpsStep;
        public int _averageFps;

        public int _stepsPerSecond;
        public int _stepsForStepsPerSecondCalculation;

        public SpecialData()
        {
            Reset();
        }

        public void Reset()
        {
            _fpsCounter = 0;
            _fpsTotal = 0;
            _minFps = int.MaxValue;
            _maxFps = int.MinValue;
            _minFpsStep = 0;
            _maxFpsStep = 0;
            _averageFps = 0;
            _stepsPerSecond = 0;
            _stepsForStepsPerSecondCalculation = 0;
        }

        public void OnFPSCalculated(int newFps, int step)
        {
            // Strict comparisons here and below mean ties keep the step where that value was first
            // seen.
            if(newFps < _minFps)
            {
                _minFps = newFps;
                _minFpsStep = step;
            }

            if(_maxFps < newFps)
            {
                _maxFps = newFps;
                _maxFpsStep = step;
            }

            _fpsCounter++;
            _fpsTotal += newFps;
        }

        public void CalculateAverageFPS()
        {
            if (_fpsCounter > 0)
            {
                // Integer division truncates; for example, a total of 181 over 3 samples gives 60.
                // With no samples the average stays 0.
                _averageFps = _fpsTotal / _fpsCounter;
            }
        }    
    }
}
