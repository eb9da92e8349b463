/*
 * Adds itself to the simulation's stepped objects and, at stepToMakeChange, deals 24 damage to
 * both the local and the remote player. Its snapshot members store and restore nothing, and its
 * checksum is always 0.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Tweak Hp On Both Sides At Step", menuName = "Extenders/Fixed Updaters/Test/Tweak Hp On Both Sides At Step", order = 1)]
public class TweakHpOnBothSides : UscxInitializer, Steppable, Snapshotable {
	public int stepToMakeChange = 200;

	public override void Initialize(UnifiedSimulationController controller) {
		controller.sim.objectsToStep.Add(this);
	}
	public void Step(int step, float dt){
		// Only the exact step triggers this, so the damage happens at most once per pass through
		// that step.
		if (step == stepToMakeChange) {
			ServiceLocator.simulation.GetLocalPlayer().TakeDamage(24);
			ServiceLocator.simulation.GetRemotePlayer().TakeDamage(24);
		}
	}
	public Snapshot CreateSnapshot() {
		return new NullSnapshot();
	}
	/// <summary>
	/// Nothing is restored, because there is no state to restore.
	/// </summary>
	public void RestoreSnapshot(Snapshot snapshot, int step){
		
	}
	public int CreateChecksum(){
		return 0;
	}
	public string GetName() {
		return "TweakHpOnBothSides";
	}
}
