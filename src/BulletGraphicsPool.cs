/*
 * Keeps inactive bullet graphics ready for reuse, one queue per graphic type, all parked under one
 * container transform. The constructor builds the queues from the inspector data, pre-fills each
 * one by creating graphics and passing them through Unspawn, then publishes itself on
 * ServiceLocator. Callers take a graphic with GetGraphicBulletOfType and give it back with
 * Unspawn, which deactivates it, reparents it and queues it again.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Pools the bullet graphics per type under a container; registers itself as ServiceLocator.bulletGraphicPool.
/// </summary>
public class BulletGraphicsPool
{
    Transform container;
    Dictionary<BulletGraphicType, BulletGraphicPoolData> dataByType = new Dictionary<BulletGraphicType, BulletGraphicPoolData>();
    Dictionary<BulletGraphicType, Queue<BulletGraphic>> freeGraphics = new Dictionary<BulletGraphicType, Queue<BulletGraphic>>();

    public BulletGraphicsPool(BulletGraphicPoolData[] bulletGraphicPoolDatas, Transform bulletGraphicsContainer)
    {
        container = bulletGraphicsContainer;
        InitializePools(bulletGraphicPoolDatas);
        ServiceLocator.bulletGraphicPool = this;
    }

    protected virtual void InitializePools(BulletGraphicPoolData[] bulletGraphicPoolDatas)
    {
        if (bulletGraphicPoolDatas == null)
        {
            return;
        }
        for (int i = 0; i < bulletGraphicPoolDatas.Length; i++)
        {
            BulletGraphicPoolData data = bulletGraphicPoolDatas[i];
            if (data == null || data.prefab == null)
            {
                continue;
            }
            // A later entry with the same graphicType replaces the data and starts a fresh queue
            // for that type.
            dataByType[data.graphicType] = data;
            freeGraphics[data.graphicType] = new Queue<BulletGraphic>();
            for (int j = 0; j < data.initialAmount; j++)
            {
                // Pre-made graphics go through the same Unspawn path as returned ones, so they
                // start hidden, under the container and queued.
                Unspawn(CreateGraphic(data));
            }
        }
    }

    BulletGraphic CreateGraphic(BulletGraphicPoolData data)
    {
        BulletGraphic graphic = Object.Instantiate(data.prefab, container);
        graphic.graphicType = data.graphicType;
        return graphic;
    }

    /// <summary>
    /// A free graphic of that type, or a new one when all are in use; null for a type with no data.
    /// </summary>
    public virtual BulletGraphic GetGraphicBulletOfType(BulletGraphicType effectType)
    {
        BulletGraphicPoolData data;
        if (!dataByType.TryGetValue(effectType, out data))
        {
            return null;
        }
        Queue<BulletGraphic> queue = freeGraphics[effectType];
        // Entries whose Unity object has been destroyed compare equal to null and are dropped here
        // rather than handed out.
        while (queue.Count > 0)
        {
            BulletGraphic graphic = queue.Dequeue();
            if (graphic != null)
            {
                return graphic;
            }
        }
        // An empty queue makes the pool grow; the new graphic joins the queue only once it is
        // passed to Unspawn.
        return CreateGraphic(data);
    }

    public virtual void Unspawn(BulletGraphic bulletGraphic)
    {
        if (bulletGraphic == null)
        {
            return;
        }
        bulletGraphic.gameObject.SetActive(false);
        bulletGraphic.transform.SetParent(container);
        // With no container the graphic is left at its current position.
        if (container != null)
        {
            bulletGraphic.transform.position = container.position;
        }
        Queue<BulletGraphic> queue;
        // A graphic whose type has no queue is only deactivated, not kept for reuse.
        if (freeGraphics.TryGetValue(bulletGraphic.graphicType, out queue))
        {
            queue.Enqueue(bulletGraphic);
        }
    }
}
