/*
 * Lets a caller compute a path only on its turn, using a first-come queue of caller ids. Asking
 * about an id that is not queued appends it and returns its position. Each Step removes the head,
 * so every waiting id moves up one slot. Position zero means that caller may compute now. The
 * queue can be snapshotted, restored and checksummed.
 */
using UnityEngine;

public class PathRequestCopSnapshot : Snapshot
{
    public int[] requestQueue;
}

public class PathRequestCop : Steppable, Snapshotable
{
    private readonly int[] requestQueue;
    private int queueSize;

    public PathRequestCop(int _maxSimultaneousRequests)
    {
        requestQueue = new int[_maxSimultaneousRequests];
    }

    public bool IsItMyTurnToCalculateAPath(int myId)
    {
        return HowManyStepsUntilIMayCalculateAPath(myId) == 0;
    }

    public int HowManyStepsUntilIMayCalculateAPath(int myId)
    {
        int position = PositionWithinQueue(myId);
        if (position == -1)
        {
            AddToEndOfQueue(myId);
            // The new id sits in the last slot, so its wait is queueSize - 1; e.g. with two ids
            // already queued it waits 2 steps.
            return queueSize - 1;
        }
        return position;
    }

    private int PositionWithinQueue(int id)
    {
        for (int i = 0; i < queueSize; i++)
        {
            if (requestQueue[i] == id)
            {
                return i;
            }
        }
        return -1;
    }

    private int AddToEndOfQueue(int id)
    {
        requestQueue[queueSize++] = id;
        return queueSize - 1;
    }

    public void Step(int step, float dt)
    {
        // Shifts entries left over the head; e.g. [5,9,2] becomes [9,2] with queueSize 2.
        for (int i = 1; i < queueSize; i++)
        {
            requestQueue[i - 1] = requestQueue[i];
        }
        if (queueSize > 0)
        {
            queueSize--;
        }
    }

    public Snapshot CreateSnapshot()
    {
        // Only the live prefix is copied, so on restore the snapshot length becomes queueSize.
        var queueCopy = new int[queueSize];
        for (int i = 0; i < queueSize; i++)
        {
            queueCopy[i] = requestQueue[i];
        }
        var snapshot = new PathRequestCopSnapshot()
                       {
                           requestQueue = queueCopy
                       };
        return snapshot;
    }

    public void RestoreSnapshot(Snapshot snapshot, int step)
    {
        var requestQueueSnapshot = snapshot as PathRequestCopSnapshot;
        var requestQueueCopy = requestQueueSnapshot.requestQueue;
        queueSize = requestQueueCopy.Length;
        for (int i = 0; i < queueSize; i++)
        {
            requestQueue[i] = requestQueueCopy[i];
        }
    }

    public int CreateChecksum()
    {
        int check = queueSize;
        for (int i = 0; i < queueSize; i++)
        {
            // The checksum depends on order: [1,2] gives (2*7+1)*7+2 = 107, while [2,1] gives 113.
            check = check*7 + requestQueue[i];
        }
        return check;
    }

    public string GetName()
    {
        return "Path Request Cop";
    }
}
