/*
 * Drives a simulated match. Setup initializes the game and its random manager with 0. Each update
 * starts the match if needed, ticks the client game, and sends queued messages unless networking
 * is suppressed.
 */
using UnityEngine;
 
[CreateAssetMenu(fileName = "SimulatedMatchFlowExtendedUpdater", menuName = "Extenders/Fixed Updaters/Simulated Match Flow", order = 1)]
public class SimulatedMatchFlow : UscxUpdater {
	[Tooltip("If true, this prevents network messages from being sent. Useful for simulating just one side of a game")]
	public bool suppressNetworking;

	public bool mustWaitToPlaceUnits = false;

	public override void SetupPrivateVariables() {
		ServiceLocator.simulation.InitializeGame();
		ServiceLocator.simulation.RandomManagerInitialize();
		ServiceLocator.simulation.randomManager.Initialize(0);
	}

    public override void ExtendedUpdate(UnifiedSimulationController controller) {
		// While units must be placed and the placement UI is active, the whole update returns
		// early and no tick happens.
		if ( mustWaitToPlaceUnits && controller.clientGame.placeUnitSystemUI != null &&
			controller.clientGame.placeUnitSystemUI.gameObject.activeInHierarchy )
			return;

		if (controller.clientGame.matchState < MatchState.InGame) {
			// Called on every update while matchState is below InGame.
			controller.clientGame.StartMatch();
		}

		controller.clientGame.Tick();

		if (!suppressNetworking) {
			controller.clientGame.SendQueuedMessages();
		}

	}


}
