/*
 * Combines a list of steppables into one. Step forwards to each in list order, CreateSnapshot
 * collects their snapshots into a list aligned by index, and RestoreSnapshot hands entry i back to
 * stepper i. The constructor copies the sequence with ToList, so later changes to the source do
 * not affect this instance.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;

public class MultiStepperSnapshot : Snapshot
{
    public List<Snapshot> snapshots;
}

public class MultiStepper : Steppable, Snapshotable
{
    private List<Steppable> steppers;

    public MultiStepper(IEnumerable<Steppable> _steppers)
    {
        steppers = _steppers.ToList();
    }

    public string GetName()
    {
        return "Mapwalker";
    }
    public void Step(int step, float dt)
    {
        for (int i=0;i<steppers.Count;++i)
        {
            steppers[i].Step(step, dt);
        }
    }

    public Snapshot CreateSnapshot()
    {
        var snapshots = new List<Snapshot>();
        for (int i=0;i<steppers.Count;++i)
        {
            snapshots.Add(steppers[i].CreateSnapshot());
        }

        return new MultiStepperSnapshot{snapshots=snapshots};
    }

    /// <summary>
    /// Entries are matched by position, so the snapshot must come from an instance with the same
    /// steppers in the same order.
    /// </summary>
    public void RestoreSnapshot(Snapshot _snapshot, int _step)
    {
        var snapshots = _snapshot as MultiStepperSnapshot;
        for (int i=0;i<steppers.Count;++i)
        {
            steppers[i].RestoreSnapshot(snapshots.snapshots[i], _step);
        }
    }

    /// <summary>
    /// Adds each checksum times 23 onto 17, so reordering the steppers does not change the result.
    /// </summary>
    public int CreateChecksum()
    {
        int hash = 17;
        for (int i=0;i<steppers.Count;++i)
        {
            hash += steppers[i].CreateChecksum() * 23;
        }

        return hash;
    }

    public override string ToString()
    {
        var sb = new StringBuilder();
        for (int  i=0;i<steppers.Count;++i)
        {
            sb.AppendLine(steppers[i].ToString());
        }
        return sb.ToString();
    }
}
