/*
 * Adds itself to the simulation's stepped objects. At stepToMakeChange it deals 5 damage to player
 * one, but only on the side whose location equals sideToChange, so the two sides' simulations
 * differ from then on.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Tweak Sim On One Side At Step", menuName = "Extenders/Fixed Updaters/Test/Tweak Sim On One Side At Step", order = 1)]
public class TweakSimOnOneSideAtStep : UscxInitializer, Steppable, Snapshotable {
    public int sideToChange;
    public int stepToMakeChange = 200;

    public override void Initialize(UnifiedSimulationController controller) {
        controller.sim.objectsToStep.Add(this);
    }
    public void Step(int step, float dt) {
        // Step runs on both sides, but only the matching location applies the damage.
        if (step == stepToMakeChange && ServiceLocator.location == sideToChange) {
            Debug.Log("<color=red> tweak </color>");
            ServiceLocator.simulation.GetPlayerOne().TakeDamage(5);
        }
    }

    public Snapshot CreateSnapshot() {
        return new NullSnapshot();
    }

    public void RestoreSnapshot(Snapshot snapshot, int step) {

    }

    /// <summary>
    /// Always returns 0, so this object's own checksum contribution is the same on both sides.
    /// </summary>
    public int CreateChecksum() {
        return 0;
    }

    public string GetName() {
        return "TweakSimOnOneSideAtStep";
    }
}
