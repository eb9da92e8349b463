/// <summary>
/// Advanced once per lock-step simulation step; its checksum is compared between peers.
/// </summary>
public interface Steppable : Snapshotable
{
    void Step(int step, float dt);
    int CreateChecksum();
}
