/*
 * Holds every simulated bullet in a list whose index is each bullet's Id, plus a queue of those
 * free to fire. Firing takes the queue head or appends a new bullet. The simulation steps,
 * checksums, snapshots and restores the whole pool as one object in its objectsToStep list. A
 * snapshot saves each bullet in list order and the free queue as list indices, so a restore
 * rebuilds the exact firing order. The list never shrinks, so bullets created after a snapshot are
 * switched off on restore.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Snapshot of every pooled bullet, in pool order.
/// </summary>
public class BulletPoolSnapshot : Snapshot
{
    public Snapshot[] bullets;
    // The pool's free queue, as indices: the next bullet fired after a restore is the one fired at first.
    public int[] inactiveOrder;
}

/// <summary>
/// Pool of simulated bullets. Registers itself as ServiceLocator.bulletPool and is stepped, snapshotted
/// and checksummed by the simulation as one Steppable (so a growing pool keeps objectsToStep stable).
/// </summary>
public class BulletPool : Steppable
{
    readonly List<Bullet> bullets = new List<Bullet>();
    readonly Queue<Bullet> inactiveBullets = new Queue<Bullet>();
    readonly BulletBody bulletPrefab;
    readonly Transform container;
    readonly int bulletLifetimeInSteps;

    public BulletPool(int initialPoolSize, BulletBody prefab, Transform bulletContainer, int lifetimeInSteps)
    {
        bulletPrefab = prefab;
        container = bulletContainer;
        bulletLifetimeInSteps = lifetimeInSteps;

        for (int i = 0; i < initialPoolSize; i++)
        {
            inactiveBullets.Enqueue(CreateNewBullet());
        }

        ServiceLocator.bulletPool = this;
        if (ServiceLocator.simulation != null)
        {
            // Registration happens only if a simulation already exists when the pool is built.
            ServiceLocator.simulation.objectsToStep.Add(this);
        }
    }

    Bullet CreateNewBullet()
    {
        BulletBody body = null;
        if (bulletPrefab != null)
        {
            body = Object.Instantiate(bulletPrefab, container);
            body.SetActive(false);
        }
        Bullet bullet = new Bullet(body);
        // Id is the bullet's list index; snapshots and inactiveOrder rely on that index staying
        // fixed.
        bullet.Id = bullets.Count;
        if (body != null)
        {
            body.name = bullet.GetName();
        }
        bullets.Add(bullet);
        return bullet;
    }

    /// <summary>
    /// Fires a bullet from the pool (growing it when all are in flight). Speed is in units per second.
    /// </summary>
    public Bullet CreateBullet(Vector3 position, Quaternion rotation, Vector3 direction, float speed, bool isLocal,
        StrStats damage, EnemyType unitFiringType, BulletGraphicType graphicType)
    {
        // Which bullet fires next depends only on queue order, which is why the queue order is
        // saved in snapshots.
        Bullet bullet = inactiveBullets.Count > 0 ? inactiveBullets.Dequeue() : CreateNewBullet();

        Simulation sim = ServiceLocator.simulation;
        int step = sim != null ? sim.currentStep : 0;
        float timePerStep = sim != null ? sim.timePerStep : 0f;

        // Speed becomes distance per step, for example 20 units per second with a 0.05 s step
        // gives 1 unit per step; with no simulation timePerStep is 0, so the bullet does not move.
        bullet.Reuse(step, position, direction.normalized, speed * timePerStep, rotation, bulletLifetimeInSteps,
            damage, isLocal ? Team.Local : Team.Remote, unitFiringType, graphicType);
        return bullet;
    }

    public void ReturnToPool(Bullet bullet)
    {
        if (bullet.bulletBody != null)
        {
            bullet.bulletBody.SetActive(false);
        }
        // The Contains check keeps a bullet from being queued twice when it is returned more than
        // once.
        if (!inactiveBullets.Contains(bullet))
        {
            inactiveBullets.Enqueue(bullet);
        }
    }

    public int GetActiveBulletCount()
    {
        int count = 0;
        for (int i = 0; i < bullets.Count; i++)
        {
            if (bullets[i].isActive)
            {
                count++;
            }
        }
        return count;
    }

    public int GetInactiveBulletCount()
    {
        // Derived from the isActive flags rather than the queue size.
        return bullets.Count - GetActiveBulletCount();
    }

    public string GetName()
    {
        return "BulletPool";
    }

    public void Step(int step, float dt)
    {
        for (int i = 0; i < bullets.Count; i++)
        {
            if (bullets[i].isActive)
            {
                bullets[i].Step(step, dt);
            }
        }
    }

    public int CreateChecksum()
    {
        int hash = 17;
        unchecked
        {
            for (int i = 0; i < bullets.Count; i++)
            {
                // Every bullet, active or not, is folded in list order; with one bullet the result
                // is 17 * 31 + its checksum, and unchecked lets larger sums wrap instead of
                // throwing.
                hash = hash * 31 + bullets[i].GetQuickChecksum();
            }
        }
        return hash;
    }

    public Snapshot CreateSnapshot()
    {
        BulletPoolSnapshot snap = new BulletPoolSnapshot();
        snap.bullets = new Snapshot[bullets.Count];
        for (int i = 0; i < bullets.Count; i++)
        {
            snap.bullets[i] = bullets[i].CreateSnapshot();
        }
        snap.inactiveOrder = new int[inactiveBullets.Count];
        int n = 0;
        foreach (Bullet bullet in inactiveBullets)
        {
            // A linear search through the list, which turns the queue entry into its Id.
            snap.inactiveOrder[n++] = bullets.IndexOf(bullet);
        }
        return snap;
    }

    /// <summary>
    /// Restores the bullets that existed at the snapshot; bullets added later go back to the pool inactive.
    /// </summary>
    public void RestoreSnapshot(Snapshot snapshot, int step)
    {
        BulletPoolSnapshot snap = (BulletPoolSnapshot)snapshot;
        // The queue is rebuilt from the saved order first, so any bullet switched off below is
        // appended after those.
        inactiveBullets.Clear();
        foreach (int i in snap.inactiveOrder)
        {
            inactiveBullets.Enqueue(bullets[i]);
        }
        for (int i = 0; i < bullets.Count; i++)
        {
            Bullet bullet = bullets[i];
            // Indices past the snapshot's length belong to bullets created after it was taken.
            if (i < snap.bullets.Length)
            {
                bullet.RestoreSnapshot(snap.bullets[i], step);
            }
            else
            {
                bullet.isActive = false;
                if (bullet.bulletBody != null)
                {
                    bullet.bulletBody.SetActive(false);
                }
            }
            if (!bullet.isActive)
            {
                // An inactive bullet still holding a graphic returns it to the graphic pool and
                // clears the reference.
                if (bullet.bulletBody != null && bullet.bulletBody.bulletGraphic != null)
                {
                    ServiceLocator.bulletGraphicPool.Unspawn(bullet.bulletBody.bulletGraphic);
                    bullet.bulletBody.bulletGraphic = null;
                }
                if (!inactiveBullets.Contains(bullet))
                {
                    inactiveBullets.Enqueue(bullet);
                }
            }
        }
    }
}
