/*
 * Writes one side's network status into one of two Text fields on each update. It shows match
 * state, player count, send readiness, average added latency, queue sizes, sync status colored by
 * the checksum verifier, and the current step with its checksum.
 */
using System.Text;
using UnityEngine;
using UnityEngine.UI;

[CreateAssetMenu(fileName = "Simulated Network Debug Hud Output", menuName = "Extenders/Updaters/Test/Simulated Network Debug Hud Output", order = 1)]
public class SimulatedNetworkDebugHudOutput : UscxUpdater {
	public override void SetupPrivateVariables() {
	}
	
	public override void ExtendedUpdate(UnifiedSimulationController controller) {
		var side = controller.activeSide;
		// Side 0 writes to status1, and any other side writes to status2.
		Text status = (side == 0) ? controller.editorReferences.status1 : controller.editorReferences.status2;
		ChecksumVerifier cv = controller.clientGame.verifier;
        Simulation sim = controller.sim;
		StringBuilder sb = new StringBuilder();

        // Stays -1 when the connection is not a FlakyConnectionAdapter.
        int latency = -1;
		var flaky = controller.clientGame.connection as FlakyConnectionAdapter;

		if (flaky != null) {
			// Midpoint of the added latency range; for example, 40 and 100 give 70.
			latency = Mathf.RoundToInt((flaky.minAdditionalLatency + flaky.maxAdditionalLatency) / 2f);            
		}

        sb.AppendFormat("St: {0}; Pl: {1}; rdy: {2}; ltc: {3}\n",
			controller.clientGame.matchState,
			ServiceLocator.connectionManager.GetMatchFinder().playerCount(),
			controller.clientGame.connection.IsReadyToSend(),
			latency);

		sb.AppendFormat("Outbound queued msgs: {0}; inbound: {1}\n",
            controller.clientGame.messageQueue.CountMessagesToSend,
            controller.clientGame.messageQueue.CountMessagesRecieved);
		

		// Yellow when LastStepInSync is -1, green when in sync, red otherwise; the closing color
		// tag follows in the next line.
		if(cv.LastStepInSync() == -1) {
			sb.AppendFormat("<color=yellow>");
		}
		else if(cv.GameIsInSync()) {
			sb.AppendFormat("<color=green>");
		}
		else {
			sb.AppendFormat("<color=red>");
		}

		sb.AppendFormat("In sync? {0}; match on {1}, desync on {2}</color>\n",
			cv.GameIsInSync(),
			cv.LastStepInSync(),
			cv.StepMisMatch());

		// The "steps ago" figure is currentStep minus LastStepInSync, so when that is -1 it reads
		// one more than the current step.
		sb.AppendFormat("{0}: Step {1}; chk: {2}; matched {3} steps ago",
			side,
			sim.currentStep,
			controller.clientGame.verifier.lastChecksum,
			sim.currentStep - cv.LastStepInSync());

		status.text = sb.ToString();
	} 
}
