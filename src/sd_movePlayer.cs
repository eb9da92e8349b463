/*
 * Step definitions bind Cucumber-style Given, When and Then phrases to a headless Simulation and a
 * player driven by a scripted input provider. Before each scenario, a fresh simulation, input
 * provider and random manager are created. Given steps build the player, map, stats and blocks;
 * When steps set inputs and advance the simulation; Then steps assert on position, heading,
 * health, ammo, bullets and blocks. The player step must come first, and movement checks measure
 * offsets from the position recorded by the start step.
 */
using System;
using Assets.Scripts.Architecture.ServiceLocators;
using Cuke4Nuke.Framework;
using FluentAssertions;
using UnityEngine;

using Random = UnityEngine.Random;

public class sd_movePlayer
{
    private Simulation sim;
    private ScriptableInputProvider inputProvider;
    private PlayerBehaviour player;
    /// <summary>
    /// Set only by IStartAtFacing; the offset checks, the stairway and the fall step all work
    /// relative to it, so those steps need the start step first.
    /// </summary>
    private Vector3 startPosition;

    /// <summary>
    /// Runs before each scenario; the player, map and start position are left for the Given steps
    /// to set.
    /// </summary>
    [Before]
    public void SetupTest()
    {
        Debug.Log("<color=blue>Starting test</color>");

        // Simulation
        sim = new Simulation();

        // Player input
        inputProvider  = new ScriptableInputProvider();

        // Initialize random manager service
        ServiceLocator.simulation.randomManager = new RandomManager(998);
    }

    [After]
    public void CleanupTest()
    {
        // The map object is destroyed only when NeedsMap returns false; DestroyImmediate removes
        // it at once, not at the end of the frame, so it is gone before the next scenario.
        if (!ServiceLocator.NeedsMap())
        {
            // Destroy the map
            UnityEngine.Object.DestroyImmediate(ServiceLocator.map.gameObject);
        }

        Debug.Log("<color=blue>Finished test</color>");
    }

    /// <summary>
    /// Must run before any step that reads player or its mapWalker, since those steps use the field
    /// without a null check.
    /// </summary>
    [Given(@"^I am the player$")]
    public void IamThePlayer()
    {
        float walkingSpeed   = 2.0f;
        float minDistToBlock = 0.5f;
        MapWalker mapWalker = new MapWalker(walkingSpeed, minDistToBlock, Vector3.zero, 0, 0, null);

        player = new PlayerBehaviour(mapWalker, inputProvider);

        // The player joins the local team; the simulation drives it from
        // inputProvider rather than live controls.
        sim.AddPlayer(player, Team.Local, addToEnemyAwareness: true);
    }

    [Given(@"^I am on a (.+) field$")]
    public void IamOnAXField(Field_Types _field)
    {
        // The same map model goes to both the simulation and the walker, so simulation and
        // movement query one map.
        var map = MapLoader.CreateTestMap("Test - Flatland", "Test Block Palette");

        // Set map in different services
        sim.map = map.model;
        player.mapWalker.map = map.model;
    }

    [Given(@"^my forward movement speed is (.+)$")]
    public void MyForwardMovementSpeedIs(float _speed)
    {
        player.forwardSpeed = _speed;
    }

    [Given(@"^my backward movement speed is (.+)$")]
    public void MyBackwardMovementSpeedIsX(float _speed)
    {
        player.backwardSpeed = _speed;
    }

    [Given(@"^my strafing speed is (.+)$")]
    public void MyStrafingSpeedIsX(float _speed)
    {
        player.strafingSpeed = _speed;
    }

    [Given(@"^my rotation speed is (.+) °/s$")]
    public void MyRotationSpeedIsX(int _degrees)
    {
        player.rotationSpeed = _degrees;
    }


    /// <summary>
    /// Maps North to 0, East to 90, South to 180 and West to 270 degrees. Any other value falls
    /// through: Unknown fails the assertion, and anything else returns -1.
    /// </summary>
    private float DirectionToHeading(Directions _dir)
    {
        switch (_dir)
        {
            case Directions.North:
                return 0f;

            case Directions.East:
                return 90f;

            case Directions.South:
                return 180f;

            case Directions.West:
                return 270f;
        }

        _dir.Should().NotBe(Directions.Unknown);

        return -1f;
    }

    /// <summary>
    /// Works as the inverse of DirectionToHeading, with a tolerance: both 0 and 360 give North. A
    /// heading not within threshold of the four values gives Unknown; for example, 89.99 at the
    /// default threshold does.
    /// </summary>
    public Directions HeadingToDirection(float heading, float threshold = 0.000001f)
    {
        Directions dir = Directions.Unknown;

        if (ApproximatelyEquals(heading, 360, threshold) ||
            ApproximatelyEquals(heading,   0, threshold))
        {
            dir = Directions.North;
        }
        else if (ApproximatelyEquals(heading,  90, threshold))
        {
            dir = Directions.East;
        }
        else if (ApproximatelyEquals(heading, 180, threshold))
        {
            dir = Directions.South;
        }
        else if (ApproximatelyEquals(heading, 270, threshold))
        {
            dir = Directions.West;
        }

        return dir;
    }

    /// <summary>
    /// Records the start position used by later offset checks, then teleports there with the facing
    /// converted to degrees by DirectionToHeading.
    /// </summary>
    [Given(@"^I start at <(.+), (.+), (.+)> facing (.+)$")]
    public void IStartAtFacing(float _a, float _b, float _c, Directions _newDirection)
    {
        startPosition = new Vector3(_a, _b, _c);

        player.mapWalker.TeleportTo(startPosition, DirectionToHeading(_newDirection), 0);
    }

    [Given(@"^I have (.+) bullets and my fire rate is (.+) bullets per second$")]
    public void IHaveXBulletsAndMyFireRateIsXBulletsPerSecond(int _bullets, int _fireRate)
    {
        player.stats.ammo     = _bullets;
        player.stats.fireRate = _fireRate;
    }

    [Given(@"^my jumping force is (.+)$")]
    public void MyJumpingForceIs(int _force)
    {
        player.jumpingForce = _force;
    }

    /// <summary>
    /// The sign is forced negative, so a scenario writing 9.8 or -9.8 stores -9.8 either way.
    /// </summary>
    [Given(@"^gravity is (.+) m/s²$")]
    public void GravityIsX(float _gravity)
    {
        player.forceOfGravity = -Mathf.Abs(_gravity);
    }

    /// <summary>
    /// The pool is built after the step rate is set, with its five-second value converted by
    /// sim.SecondsToSteps. The new object is not kept here; later steps reach a pool through
    /// ServiceLocator.bulletPool.
    /// </summary>
    [Given(@"^there are (.+) simulation steps per second$")]
    public void ThereAreXSimulationStepsPerSecond(int _simulations)
    {
        sim.stepsPerSecond = _simulations;

        new BulletPool(20, null,null, sim.SecondsToSteps(5));
    }

    /// <summary>
    /// Sets both current and maximum HP, so the player starts at full health and the percentage
    /// damage check uses this value.
    /// </summary>
    [Given(@"^my Hp is (.+)$")]
    public void MyHpIsX(int _hp)
    {
        player.stats.hp    = _hp;
        player.stats.maxHp = _hp;
    }

    /// <summary>
    /// Builds 50 stacks of _stepHeight blocks, starting one block further along +z than the start.
    /// y keeps rising across stacks, so each stack begins where the previous one ended. With start
    /// (0,0,0) and height 2, the blocks go at (0,0,1), (0,1,1), then (0,2,2), (0,3,2), and so on.
    /// </summary>
    [Given(@"^there is a stairway in front of me with steps (\d+) blocks? tall$")]
    public void ThereIsAStairwayInFrontOfMeWithStepsXBlockTall(int _stepHeight)
    {
        var mm = ServiceLocator.mapManager;

        int x = Mathf.RoundToInt(startPosition.x);
        int y = Mathf.RoundToInt(startPosition.y);
        int z = Mathf.RoundToInt(startPosition.z) + 1;

        var block = new DataBlock(1, 0);

        for (int step = 0; step < 50; step++)
        {
            for (int height = 0; height < _stepHeight; height++)
            {
                mm.SetBlockAndRebuild(new Vector3i(x, y, z), block);
                y += 1;
            }

            z++;
        }
    }

    [Given(@"^a clip holds (.+) bullets$")]
    public void AClipHoldsXBullets(int _clipMaxBullets)
    {
        player.stats.maxAmmo = _clipMaxBullets;
    }


    [When(@"(\d+) seconds? elapses?$")]
    public void XSecondsElapse(int _seconds)
    {
        sim.SimulateNSeconds(_seconds);
    }

    /// <summary>
    /// Runs exactly the given number of manual steps, for checks that depend on a precise step
    /// count.
    /// </summary>
    [When(@"^(\d+) steps? elapses?$")]
    public void XNumberOfStepsElapse(int steps)
    {
        for (int i = 0; i < steps; i++)
        {
            sim.ManualStep();
        }
    }

    /// <summary>
    /// With clear true, the previous input is replaced by a fresh PlayerInput before one field is
    /// set; passing false keeps earlier fields so inputs combine. The asserts still require a
    /// non-null input object, even when it is about to be replaced.
    /// </summary>
    public void SetInput(Inputs _input, bool clear = true)
    {
        inputProvider.Should().NotBeNull();
        inputProvider.input.Should().NotBeNull();

        if (clear)
        {
            inputProvider.input = new PlayerInput();
        }

        switch (_input)
        {
            case Inputs.Forward:
                inputProvider.input.vAxis = 1;
                break;

            case Inputs.Backward:
                inputProvider.input.vAxis = -1;
                break;

            case Inputs.Right:
                inputProvider.input.hAxis = 1;
                break;

            case Inputs.Left:
                inputProvider.input.hAxis = -1;
                break;

            case Inputs.Jump:
                inputProvider.input.jump = true;
                break;

            case Inputs.TurnRight:
                inputProvider.input.hAxisLook = 1;
                break;

            case Inputs.TurnLeft:
                inputProvider.input.hAxisLook = -1;
                break;

            case Inputs.TurnUp:
                inputProvider.input.vAxisLook = 1;
                break;

            case Inputs.TurnDown:
                inputProvider.input.vAxisLook = -1;
                break;

            case Inputs.Fire:
                inputProvider.input.shoot = true;
                break;

            case Inputs.Nothing:
                break;

            default:
                Debug.LogWarningFormat("Unknown input: {0}", _input);
                break;
        }
    }

    [When(@"^I input (.+)$")]
    public void IInput(Inputs _input)
    {
        SetInput(_input);
    }

    /// <summary>
    /// The second call keeps the first input. For example, Forward then Right gives vAxis 1 and
    /// hAxis 1 together, while two inputs on the same axis leave the second value.
    /// </summary>
    [When(@"^I made two inputs (.+) and (.+)$")]
    public void IMadeTwoInputsXAndX(Inputs _inputA, Inputs _inputB)
    {
        SetInput(_inputA);
        SetInput(_inputB, false);
    }


    /// <summary>
    /// Compares the offset from the recorded start, not the absolute position, with a 0.0001
    /// tolerance, and throws with the distance so a failure shows how far off it was.
    /// </summary>
    [Then(@"^I will have moved <(.+), (.+), (.+)>$")]
    public void IWillHaveMoved(float _a, float _b, float _c)
    {
        Vector3 desiredDistance = new Vector3(_a, _b, _c);
        Vector3 actualOffset    = player.mapWalker.position - startPosition;

        Debug.LogFormat("Desired offset = {0}, actual = {1}", desiredDistance, actualOffset);
        Debug.LogFormat("- dest = {0}, start = {1}", player.mapWalker.position, startPosition);

        if (!desiredDistance.AlmostEquals(actualOffset, 0.0001f))
        {
            throw new Exception(string.Format("Expected offset of {0:4G} but found {1:4G}, a distance of {2}", desiredDistance, actualOffset, Vector3.Distance(desiredDistance, actualOffset)));
        }
    }

    /// <summary>
    /// Passes only for an offset close to the expected one but not matching it. A distance that
    /// AlmostEquals treats as zero at tolerance 0.01 fails as an exact match, and a distance above
    /// 0.5 fails as too far.
    /// </summary>
    [Then(@"^I will have moved nearly <(.+), (.+), (.+)>$")]
    public void IWillHaveMovedNearlyXYZ(float _x, float _y, float _z)
    {
        Vector3 desiredDistance = new Vector3(_x, _y, _z);
        Vector3 actualOffset    = player.mapWalker.position - startPosition;
        float   dist            = Vector3.Distance(desiredDistance, actualOffset);

        if (dist.AlmostEquals(0, 0.01f))
        {
            throw new Exception(string.Format("Expected offset of nearly {0:4G} but found {1:4G}, a distance of {2} (or an exact match)", desiredDistance, actualOffset, Vector3.Distance(desiredDistance, actualOffset)));
        }

        if (dist > 0.5f)
        {
            throw new Exception(string.Format("Expected offset of nearly {0:4G} but found {1:4G}, a distance of {2} (or too far away)", desiredDistance, actualOffset, Vector3.Distance(desiredDistance, actualOffset)));
        }

    }

    /// <summary>
    /// Passes when the offset from the start differs from the given vector by more than the 0.0001
    /// tolerance.
    /// </summary>
    [Then(@"^I will have moved some distance other than <(.+), (.+), (.+)>$")]
    public void IWillNotHaveMoved(float _a, float _b, float _c)
    {
        Vector3 desiredDistance = new Vector3(_a, _b, _c);
        Vector3 actualOffset    = player.mapWalker.position - startPosition;

        desiredDistance.AlmostEquals(actualOffset, 0.0001f).Should().BeFalse();
    }

    /// <summary>
    /// Absolute difference within the threshold, inclusive. For example, 0.0000005 against 0
    /// differs by 5e-7 and matches at the default 1e-6.
    /// </summary>
    private bool ApproximatelyEquals(float a, float b, float threshold)
    {
        return ((a < b) ? (b - a) : (a - b)) <= threshold;
    }

    /// <summary>
    /// Converts the walker's heading back with a 1e-6 tolerance, so a heading of 90.01 becomes
    /// Unknown and fails even against East.
    /// </summary>
    [Then(@"^my heading will be (.+)$")]
    public void MyHeadingWillBe(Directions _expectedDirection)
    {
        float      actualHeading         = player.mapWalker.heading;
        Directions actualDirectionOnCube = HeadingToDirection(actualHeading, 0.000001f);

        Debug.LogFormat("<color=green>Looking for a heading of {0} ({1}), got {2}</color>", _expectedDirection, DirectionToHeading(_expectedDirection), actualHeading);

        actualDirectionOnCube.Should().Be(_expectedDirection);
    }


    /// <summary>
    /// Advances one manual step and asserts nothing about grounding.
    /// </summary>
    [When(@"^I am on the ground$")]
    public void WhenIAmOnTheGround()
    {
        sim.ManualStep();
    }

    /// <summary>
    /// Any text other than "on", compared ignoring case, expects the player off the ground; the
    /// pattern admits only "on" or "off".
    /// </summary>
    [Then(@"^I will be (on|off) the ground$")]
    public void IWillBeOffTheGround(string _isGrounded)
    {
        var grounded      = string.Equals(_isGrounded, "on", StringComparison.InvariantCultureIgnoreCase);
        var actuallyGrounded = player.mapWalker.IsGrounded();

        actuallyGrounded.Should().Be(grounded);
    }

    /// <summary>
    /// Teleports above the recorded start without changing startPosition, so later offsets still
    /// count from the original position; heading 0 is North under DirectionToHeading.
    /// </summary>
    [Given(@"^I fall from a height of (.+) blocks? above the ground$")]
    public void IFallFromAHeightOfXBlocksAboveTheGround(float _height)
    {
        player.mapWalker.TeleportTo(startPosition + (Vector3.up * _height), 0, 0);
    }

    /// <summary>
    /// Steps until the walker reports grounded, with no step limit, unlike the falling-below-y
    /// step.
    /// </summary>
    [When(@"^I hit the ground$")]
    public void IHitTheGround()
    {
        while (!player.mapWalker.IsGrounded())
        {
            sim.ManualStep();
        }
    }

    /// <summary>
    /// Damage is truncated to an int. With maxHp 100 and 25%, the expected HP is 75; with maxHp 30
    /// and 25%, damage 7.5 becomes 7, giving 23.
    /// </summary>
    [Then(@"^I should take (.+)% \* MaxHP points of damage$")]
    public void IShouldTakeXPercentDamage(float _percentage)
    {
        int expectedDamage = (int)(player.stats.maxHp * _percentage / 100);
        int expectedHp     = player.stats.maxHp - expectedDamage;

        player.stats.hp.Should().Be(expectedHp);
    }

    /// <summary>
    /// Overload of the same name that takes an exact HP value instead of a percentage.
    /// </summary>
    [Then(@"^I should have (\d+) hit points?$")]
    public void IShouldTakeXPercentDamage(int _expectedHp)
    {
        player.stats.hp.Should().Be(_expectedHp);
    }

    [Given(@"^I am falling$")]
    public void IAmFalling()
    {
        player.mapWalker.IsGrounded().Should().BeFalse();
    }

    /// <summary>
    /// Sets the kill height, then steps while y is at or above it, asserting the player is alive
    /// before each step. The post-increment check fails on the 501st step, which caps the fall.
    /// </summary>
    [When(@"^my position in y is less than (.+)$")]
    public void MyPositionInYIsLessThanX(int _killY)
    {
        player.minimumYposForDying = _killY;

        int count = 0;
        while (player.mapWalker.position.y >= _killY)
        {
            player.isAlive.Should().BeTrue();

            sim.ManualStep();

            (count ++).Should().BeLessThan(500);
        }
    }
    
    [Then(@"^I will die$")]
    public void IWillDie()
    {
        player.isAlive.Should().BeFalse();
    }

    /// <summary>
    /// Counts only bullets still active in the pool, so bullets already returned to it are not
    /// included.
    /// </summary>
    [Then(@"^I should have fired (.+) bullets?$")]
    public void IShouldFireSomeBullets(int _bulletsFired)
    {
        ServiceLocator.bulletPool.GetActiveBulletCount().Should().Be(_bulletsFired);

        Debug.Log(ServiceLocator.bulletPool.GetInactiveBulletCount());
    }

    [Then(@"^I should have (.+) bullets left in my clip$")]
    public void IShouldHaveXBulletsLeftInMyClip(int _expectedBulletsInClip)
    {
        player.stats.ammo.Should().Be(_expectedBulletsInClip);
    }

    [Then(@"^I should start reloading instead of shooting$")]
    public void IShouldStartReloadingInsteadOfShooting()
    {
        player.stats.isReloading.Should().BeTrue();
    }

    [Then(@"^I should have a full clip$")]
    public void IShouldHaveAFullClip()
    {
        player.stats.ammo.Should().Be(player.stats.maxAmmo);
    }

    /// <summary>
    /// Places one block, then casts a ray of length 2 from one block lower in z along the player's
    /// facing. The step requires the raycast result to be non-empty.
    /// </summary>
    [Given(@"^there is a block at <(.+), (.+), (.+)>$")]
    public void ThereIsABlockAt(int _x, int _y, int _z)
    {
        var mm = ServiceLocator.mapManager;
        new BlockManager(); // Create instance of Block Manager

        // Add block at specified location
        var block = new DataBlock(1, 0);
        mm.SetBlockAndRebuild(new Vector3i(_x,_y,_z), block);

        
        // Check if everything went well
        Vector3i hit, normal;
        var origin = new Vector3(_x, _y, _z - 1);
        var direction = player.mapWalker.rotationFromHeadingAndPitch() * Vector3.forward;
        var ray = new Ray(origin, direction);
        var raydistance = 2;
        bool doesRayhit = MapRayIntersection.Raycast(ServiceLocator.mapModel, ray, raydistance, out hit, out normal).IsEmpty();

        doesRayhit.Should().BeFalse();

    }

    [Then(@"^the bullet should be inactive$")]
    public void TheBulletShouldBeInactive()
    {
        ServiceLocator.bulletPool.GetActiveBulletCount().Should().Be(0);
    }


    /// <summary>
    /// Casts the same ray as ThereIsABlockAt but requires the raycast result to be empty.
    /// </summary>
    [Then(@"^there should be no block at <(.+), (.+), (.+)>$")]
    public void ThereShouldBeNoBlockAt(int _x, int _y, int _z)
    {
        // Confirm there is no block at hit position
        Vector3i hit, normal;
        var origin = new Vector3(_x, _y, _z - 1);
        var direction = player.mapWalker.rotationFromHeadingAndPitch() * Vector3.forward;
        var ray = new Ray(origin, direction);
        var raydistance = 2;
        bool doesRayhit = MapRayIntersection.Raycast(ServiceLocator.mapModel, ray, raydistance, out hit, out normal).IsEmpty();

        doesRayhit.Should().BeTrue();
    }
}
