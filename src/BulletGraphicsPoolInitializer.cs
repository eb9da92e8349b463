/*
 * Builds the simulation's bullet graphics pool from the configured pool data and parents the
 * pooled graphics under a container object.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "BulletGraphicsPoolInitializer", menuName = "Extenders/Initializer/Bullet Graphics Pool Initializer", order = 1)]
public class BulletGraphicsPoolInitializer : UscxInitializer
{
    public BulletGraphicPoolData[] bulletGraphicPoolDatas;
    [HideInInspector] public Transform bulletGraphicsContainer;

    public override void Initialize(UnifiedSimulationController controller)
    {
        // A new container is made only when none is set or the old one was destroyed; each new
        // container is placed at -10000 on every axis.
        if (bulletGraphicsContainer == null)
        {
            GameObject containerObject = new GameObject("Bullet Graphics Pool");
            containerObject.transform.position = Vector3.one * -10000;
            bulletGraphicsContainer = containerObject.transform;
        }
        controller.sim.bulletGraphicsPool = new BulletGraphicsPool(bulletGraphicPoolDatas, bulletGraphicsContainer);
    }
}
