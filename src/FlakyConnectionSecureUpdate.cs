/*
 * Wraps the client connection in a FlakyConnectionAdapter during setup, then on every update
 * pushes the current flakiness settings into it, so edits to the settings take effect while the
 * game runs.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Flaky Connection secure", menuName = "Extenders/Updaters/Test/Flaky connection secure", order = 1)]
public class FlakyConnectionSecureUpdate : UscxUpdater {
	public FlakyConnectionAdapterSettings flakinessSettings;


	public override void SetupPrivateVariables() {
		// Multiplying timePerStep by 1000 gives the adapter the value in milliseconds.
		ServiceLocator.clientGame.connection = new FlakyConnectionAdapter(
			ServiceLocator.clientGame.connection,
			ServiceLocator.simulation.timePerStep * 1000,
			flakinessSettings);
	}
	
	public override void ExtendedUpdate(UnifiedSimulationController controller) {
		if (controller.clientGame != null && flakinessSettings != null) {
			// If the connection is no longer the adapter, the cast yields null and nothing is
			// updated.
			var flakyConnection = controller.clientGame.connection as FlakyConnectionAdapter;
			if (flakyConnection != null) {
				flakyConnection.UpdateFromSettings(flakinessSettings);
			}
		}
	} 
}
