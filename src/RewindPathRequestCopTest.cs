/*
 * Registers itself with the simulation's stepped objects. On each step it asks the simulation's
 * PathRequestCop whether agents 0 to 9 may calculate a path, and it reports the last agent granted
 * as its checksum.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "RewindPathRequestCopTest",
            menuName = "Extenders/Initializer/Tests/Rewind Path Request Cop",
            order = 1)]
public class RewindPathRequestCopTest : UscxInitializer, Steppable, Snapshotable
{
    private const int agentCount = 10;

    private PathRequestCop pathRequestCop;
    private int permittedAgent;

    public override void Initialize(UnifiedSimulationController controller)
    {
        Simulation sim = controller.sim;
        sim.objectsToStep.Add(this);
        pathRequestCop = sim.pathRequestCop;
    }

    public string GetName()
    {
        return "StressTest";
    }

    public void Step(int step, float dt)
    {
        // Reset on every step, so the checksum is -1 when no request is granted and otherwise the
        // last agent granted.
        permittedAgent = -1;
        // Every agentCount * 5 = 50 steps, including step 0, each agent is asked in order. On
        // other steps, 0 to 9 randomly chosen agents are asked, because integer Random.Range
        // excludes its upper bound.
        if (step % (agentCount * 5) == 0)
        {
            for (int i = 0; i < agentCount; i++)
            {
                if (pathRequestCop.IsItMyTurnToCalculateAPath(i))
                {
                    permittedAgent = i;
                }
            }
        }
        else
        {
            int numberOfRandomRolls = Random.Range(0, agentCount);
            for (int i = 0; i < numberOfRandomRolls; i++)
            {
                int randomAgent = Random.Range(0, agentCount);
                if (pathRequestCop.IsItMyTurnToCalculateAPath(randomAgent))
                {
                    permittedAgent = randomAgent;
                }
            }
        }
    }

    public Snapshot CreateSnapshot()
    {
        // This test never uses its snapshot.
        return new NullSnapshot();
    }

    public void RestoreSnapshot(Snapshot snapshot, int step)
    {
        // The test passes even if this function contains NOTHING!
        // (Assuming our PathRequestCop and the snapshotting code that calls
        // this function around it are working properly!)
    }

    public int CreateChecksum()
    {
        return permittedAgent;
    }
}
