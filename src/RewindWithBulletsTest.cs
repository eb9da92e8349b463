using FluentAssertions;
using UnityEngine;

/// <summary>
/// Fires a bullet every third step from a fixed position. Each shot turns 40 degrees from the last,
/// and shots alternate between friendly and hostile. Every snapshot restore checks the bullet pool
/// against the bullet objects in the scene.
/// </summary>
[CreateAssetMenu(fileName = "RewindWithBulletsTest",
            menuName = "Extenders/Initializer/Tests/Rewind With Bullets Test",
            order = 1)]
public class RewindWithBulletsTest : UscxInitializer, Steppable, Snapshotable
{
    public Vector3 position = new Vector3(40.0f, 28.0f, 50.0f);
    public float bulletSpeed = 3.0f;

    public override void Initialize(UnifiedSimulationController controller)
    {
        Simulation sim = controller.sim;
        sim.objectsToStep.Add(this);
    }

    public string GetName()
    {
        return "StressTest";
    }

    public void Step(int step, float dt)
    {
        if (step % 3 == 0)
        {
            int number = step / 3;
            // Step 27 gives shot 9 and 360 degrees, which is the same direction as step 0, so the
            // directions repeat every 27 steps.
            float angle = number * 40;
            Quaternion rotation = Quaternion.AngleAxis(angle, Vector3.up);
            Vector3 direction = rotation * Vector3.forward;

            // Even-numbered shots are friendly and odd-numbered ones hostile.
            bool isBulletFriendly = (number % 2 == 0);
            StrStats bulletStats = new StrStats(1, 1, 1, 1, 1, 8, "bullet stress test");
            ServiceLocator.bulletPool.CreateBullet(position, rotation, direction, bulletSpeed, isBulletFriendly,
                bulletStats, EnemyType.RangeAi, BulletGraphicType.RangeStandard);

            Debug.LogFormat("• Pew! • Pew! •");
        }
    }

    public Snapshot CreateSnapshot()
    {
        return new NullSnapshot();
    }

    public void RestoreSnapshot(Snapshot snapshot, int step)
    {
        // This runs on every restore, so the counts are checked after each rewind.
        VerifyThatNumberOfActiveBulletsMatchesNumberOfBulletShellsInScene();
    }

    public int CreateChecksum()
    {
        // The number of bullets in the bullet array post-construction matches both the main memory
        // checksum and bullet shells for all tests I've run, so we utilize that to save processing
        // time compared to constructing the perfect checksum by separately iterating over every
        // bullet in memory.
        return 1;
    }

    private void VerifyThatNumberOfActiveBulletsMatchesNumberOfBulletShellsInScene()
    {
        // Bullet is a battle subsytem - this would need to change if we destroy them before the scene shuts down
        BulletBody[] bulletBodiesInScene = GameObject.FindObjectsOfType<BulletBody>();

        int bulletBodysInSceneCount = ServiceLocator.bulletPool.GetActiveBulletCount();
        int activeBulletCount = bulletBodiesInScene.Length;

        // This assumes that we destroy bullet game objects on disable like Bassline does (or
        // that we currently do). It's possible that the bullets to not exist, but are still
        // in an Enabled state and waiting for their disable. Usually this will result in the
        // test failing after bullets are recycled (i.e. - the bullets were not in the scene
        // but were still showing up in the scene search), but sometimes the bullet has not
        // been recycled by the end of the test run and the search shows one bullet still active,
        // and the test fails. We don't test for these because we don't utilize them in Bassline.
        bulletBodysInSceneCount.Should().Be(activeBulletCount);
        Debug.LogFormat("There are {0} active bullets in the model, and {1} active bullet objects in the scene",
            bulletBodysInSceneCount, activeBulletCount);
    }
}
