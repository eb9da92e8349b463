/*
 * A minimal steppable counter that adds one each step, saves and restores its value through
 * IntSnapshot, and uses the value itself as checksum, since an int's hash code equals its value.
 */
using System;

public class IntSnapshot : Snapshot
{
    public int value;
}

public class IntStepper : Steppable, Snapshotable
{
    public int value;

    public string GetName() { return "IntStepper"; }

    public void Step(int step, float dt)
    {
        this.value += 1;
    }

    public Snapshot CreateSnapshot() { return new IntSnapshot{value=value}; }

    public void RestoreSnapshot(Snapshot snapshot, int step)
    {
        this.value = (snapshot as IntSnapshot).value;
    }

    public int CreateChecksum() { return value.GetHashCode(); }

    public override String ToString()
    {
        return String.Format("[IntStepper value = {0}]", value);
    }
}
