/// <summary>
/// Saves its state as a Snapshot and restores it when the simulation rewinds to step.
/// </summary>
public interface Snapshotable
{
    Snapshot CreateSnapshot();
    void RestoreSnapshot(Snapshot snapshot, int step);
}
