/*
 * Gives each side its own flaky network conditions that can drift randomly during a run. Setup
 * takes the entry of flakySettingsPerSide indexed by ServiceLocator.location, initializes it, and
 * wraps the connection using that entry's initial settings. Each update then calls Tick on the
 * same entry and passes any returned settings to the adapter. Init must run before Tick, since
 * Tick uses the random manager and the currentSettings object that Init creates.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Mutliple Flaky Connection Updater", menuName = "Extenders/Updaters/Test/Mutli Flaky Connection Updater", order = 1)]
public class MutliFlakyConnectionUpdater : UscxUpdater {
    [System.Serializable]
    public class CombinedFlakySettings {
        public FlakyConnectionAdapterSettings initialSettings;
        public int refreshCount;
        /// <summary>
        /// Init sets this to zero, so the first Tick after Time.time rises above zero draws new
        /// values.
        /// </summary>
        private float timeOfNextUpdate;

        public FlakyConnectionAdapterSettings minimumSettings;
        public FlakyConnectionAdapterSettings maximumSettings;
        public FlakyConnectionAdapterSettings currentSettings { get; private set; }

        private RandomManager randomManager;
        public bool randomizeSettings = true;
        public float updatePeriod = 0.2f;


        /// <summary>
        /// Returns null when randomizing is off or the period has not elapsed. Otherwise it returns
        /// currentSettings after changing its fields in place.
        /// </summary>
        public FlakyConnectionAdapterSettings Tick() {
            if(randomizeSettings && timeOfNextUpdate < Time.time) {
                randomManager.SetMyRandom();
                timeOfNextUpdate = Time.time + updatePeriod;

                float newLatency = Random.Range(
                    minimumSettings.minAdditionalLatency,
                    maximumSettings.minAdditionalLatency);
                currentSettings.minAdditionalLatency = newLatency;
                // The spread is drawn relative to the new minimum, so the maximum lands between
                // the two configured maximums. For example, a new minimum of 40 with maximum
                // bounds 60 and 100 gives added in [20, 60] and a maximum latency in [60, 100].
                float added = Random.Range(
                    minimumSettings.maxAdditionalLatency - newLatency,
                    maximumSettings.maxAdditionalLatency - newLatency);
                currentSettings.maxAdditionalLatency = newLatency + added;

                currentSettings.percentPacketLoss = Random.Range(
                    minimumSettings.percentPacketLoss,
                    maximumSettings.percentPacketLoss);

                randomManager.SaveMyRandom();
                // Counts how many times new values have been drawn since Init.
                refreshCount++;
                return currentSettings;
            }
            
            return null;
        }

        public void Init() {
            // The tick count, truncated to int and added to the side number, seeds the random
            // manager, so each side starts from a different seed.
            int randomNumOffset = (int)System.DateTime.Now.Ticks;

            timeOfNextUpdate = 0;
            refreshCount = 0;
            Debug.Log("Initing Rnd");
            randomManager = new RandomManager(ServiceLocator.location + randomNumOffset);
            currentSettings = new FlakyConnectionAdapterSettings(initialSettings);
        }
    }

	/// <summary>
	/// Indexed by ServiceLocator.location, so an entry is needed for every side number in use.
	/// </summary>
	public CombinedFlakySettings[] flakySettingsPerSide;

	public override void SetupPrivateVariables() {
        int side = ServiceLocator.location;
        flakySettingsPerSide[side].Init();

        ServiceLocator.clientGame.connection = new FlakyConnectionAdapter(
			ServiceLocator.clientGame.connection,
			ServiceLocator.simulation.timePerStep * 1000,
			flakySettingsPerSide[side].initialSettings);
    }

	public override void ExtendedUpdate(UnifiedSimulationController controller) {
        int side = ServiceLocator.location;
                
        var flakyConnection = controller.clientGame.connection as FlakyConnectionAdapter;
		if (flakyConnection != null) {
			FlakyConnectionAdapterSettings potentiallyNewSettings = flakySettingsPerSide[side].Tick();
			if(potentiallyNewSettings != null)
				flakyConnection.UpdateFromSettings(potentiallyNewSettings);
		}
		else {
			// Logged whenever the connection is not a FlakyConnectionAdapter.
			Debug.Log("No controller");
		}
	}	
}
