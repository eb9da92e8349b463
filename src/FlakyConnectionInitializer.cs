using UnityEngine;

[CreateAssetMenu(fileName = "Flaky Connection Initializer", menuName = "Extenders/Initializer/Flakky Client Game Initializer", order = 1)]
public class FlakyConnectionInitializer : UscxInitializer {
	public FlakyConnectionAdapterSettings flakinessSettings;
    private MockMatchFinder mf;


	/// <summary>
	/// Wraps the existing connection, so every send and receive goes through the flaky adapter from
	/// now on. The adapter is given timePerStep in milliseconds here.
	/// </summary>
	public override void Initialize(UnifiedSimulationController controller) {		
		controller.clientGame.connection = new FlakyConnectionAdapter(
            controller.clientGame.connection,
            controller.sim.timePerStep * 1000,
            flakinessSettings);

        Debug.LogFormat("A. <b>Set connection for side {0}; now {1} / time per step: {2} </b>",
                        ServiceLocator.location,
                        ServiceLocator.clientGame.connection,
                        controller.sim.timePerStep);

    }
}
