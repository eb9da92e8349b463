/*
 * Creates the simulation's bullet pool from a prefab, a starting size and a lifetime, making a
 * parent container object when none is assigned or the old one was destroyed.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "StandardBulletPoolInitializer", menuName = "Extenders/Initializer/Standard Bullet Pool Initializer", order = 1)]
public class StandardBulletPoolInitializer : UscxInitializer
{
    [Tooltip("The prefab used for bullet objects")]
    public BulletBody bulletPrefab;
    [HideInInspector]
    public Transform bulletContainer;

    [Tooltip("The number of bullets available when the game starts")]
    public int initialPoolSize = 30;
    [Tooltip("Bullet's time in the scene (in seconds)")]
    public float bulletLifetime = 3f;

    public override void Initialize(UnifiedSimulationController controller)
    {
        if (bulletContainer == null)
        {
            GameObject containerObject = new GameObject("Bullet Pool");
            bulletContainer = containerObject.transform;
        }
        // The lifetime is set in seconds, but the pool receives it converted by SecondsToSteps, so
        // it follows the simulation's step rate.
        controller.sim.bulletPool = new BulletPool(initialPoolSize, bulletPrefab, bulletContainer, controller.sim.SecondsToSteps(bulletLifetime));
    }
}
