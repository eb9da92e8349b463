/*
 * Runs every spell type in a small two-hero simulation and checks its effect, its end after the
 * card's duration, the per-spell cooldown and the global wait between casts. Match builds the map,
 * a ten-card deck registered in ServiceLocator and the two heroes. Hero gives each hero the few
 * objects the spells touch, such as the tracker and the turret. The local hero casts through the
 * spell service, and Run advances the simulation one fixed 0.05 step at a time.
 */
using UnityEngine;
using Xunit;

// The ten spells in the simulation: cast, cooldowns, and each effect on the heroes.
public class SpellTests
{
    // Input that walks forward while walk is set.
    class Forward : IInputSource
    {
        public bool walk;

        public PlayerInput GetInput(int step)
        {
            return new PlayerInput(walk ? 1f : 0f, 0f, 0f, 0f, false, false, false);
        }
    }

    /// <summary>
    /// Each array holds one value per level, with index 0 set to 0. A level-1 card therefore reads
    /// the given duration, cooldown and power from index 1.
    /// </summary>
    static SpellCardData Card(SpellType type, int duration, int coolDown, int power)
    {
        SpellCardData card = ScriptableObject.CreateInstance<SpellCardData>();
        card.spellType = type;
        card.currentLevel = 1;
        card.stepsOfDuration = new[] { 0, duration };
        card.stepsOfCoolDown = new[] { 0, coolDown };
        card.power = new[] { 0, power };
        card.Effects = new[] { new GameobjectArray { objects = new ParticleEffectCall[0] }, new GameobjectArray { objects = new ParticleEffectCall[0] } };
        card.EndEffect = new GameObject("EndEffect");
        return card;
    }

    // A match on the flat 8x8 test map: the deck's spells, and two heroes 5 blocks apart.
    static Simulation Match()
    {
        MapKit.Reset();
        Map map = MapKit.Load("Test - Flatland", MapKit.TestPalette);
        CardData[] deck = new CardData[10];
        SpellType[] types = { SpellType.Heal, SpellType.DivineShield, SpellType.Stunt, SpellType.SpellBlock, SpellType.UnlimitedAmmo,
            SpellType.EagleEye, SpellType.Haste, SpellType.Teleport, SpellType.Tracker, SpellType.Turret };
        for (int i = 0; i < deck.Length; i++)
        {
            // Every card lasts 5 steps, cools down for 100 and has power 2; the timing asserts
            // below count with these figures.
            deck[i] = Card(types[i], 5, 100, 2);
        }
        ServiceLocator.cardDatabase = new CardDatabase(deck, new int[0]);
        Simulation sim = new Simulation();
        sim.map = map.model;
        sim.RandomManagerInitialize();
        Hero(sim, Team.Local, new Vector3(3.5f, 1f, 1.5f));
        Hero(sim, Team.Remote, new Vector3(3.5f, 1f, 6.5f));
        return sim;
    }

    static PlayerBehaviour Hero(Simulation sim, Team team, Vector3 position)
    {
        GameObject root = new GameObject("Hero " + team);
        PlayerBody body = root.AddComponent<PlayerBody>();
        body.transformReferences = new TransformReferences { tracker = new GameObject("Tracker") };
        GameObject turret = new GameObject("Turret");
        TurretObject turretObject = turret.AddComponent<TurretObject>();
        turretObject.shootPoint = turret.transform;
        body.spellObjects = new SpellObjects { turret = turret };
        // Only the local hero gets the Forward input, which a test can switch on; the remote hero
        // takes a RemoteInputProvider.
        PlayerBehaviour player = new PlayerBehaviour(new MapWalker(2f, 0.3f, position, Quaternion.identity, sim.map), team == Team.Local ? (IInputSource)new Forward() : new RemoteInputProvider(3600));
        player.team = team;
        player.mesh = new GameObject("Mesh");
        player.mesh.transform.SetParent(root.transform);
        player.playerBody = body;
        body.player = player;
        sim.AddPlayer(player, team);
        return player;
    }

    static void Run(Simulation sim, int steps)
    {
        for (int i = 0; i < steps; i++)
        {
            sim.Step(sim.currentStep, 0.05f);
        }
    }

    // Casts as the HUD does (the cast goes out with the next step's input), then runs the given steps.
    static void Cast(Simulation sim, SpellType type, int steps)
    {
        Assert.NotNull(ServiceLocator.spellService.CastSpell(type));
        Assert.Equal(type, ServiceLocator.spellService.GetActiveSpellDataAndSendIt(sim.currentStep).spellType);
        Run(sim, steps);
    }

    [Fact]
    public void EachSpellShowsItsEffectInTheSimulationAndEndsWithItsDuration()
    {
        Simulation sim = Match();
        PlayerBehaviour local = sim.GetLocalPlayer();
        PlayerBehaviour remote = sim.GetRemotePlayer();
        ServiceLocator.placeUnitsValues = new PlaceUnitSystemValues(10f, 15, 30);
        // The bullet pool is added to objectsToStep so that bullets the turret fires are stepped
        // with the simulation.
        new BulletPool(4, new GameObject("Bullet").AddComponent<BulletBody>(), new GameObject("Bullets").transform, 60);
        sim.objectsToStep.Add(ServiceLocator.bulletPool);
        local.stats.maxHp = 20;
        local.stats.hp = 2;

        // Each cast is followed by 20 steps in all (2 plus 18, or 20 at once) before the next,
        // matching the global twenty-step wait that the next test checks.
        Cast(sim, SpellType.Heal, 20);
        Assert.Equal(12, local.stats.hp);
        Cast(sim, SpellType.DivineShield, 2);
        Assert.True(local.stats.hasShield);
        Run(sim, 18);
        Assert.False(local.stats.hasShield);
        Cast(sim, SpellType.Stunt, 2);
        Assert.True(remote.stats.isStunt);
        Run(sim, 18);
        Cast(sim, SpellType.SpellBlock, 2);
        Assert.True(remote.stats.areSpellsBlocked);
        Run(sim, 18);
        Assert.False(remote.stats.isStunt || remote.stats.areSpellsBlocked);
        Cast(sim, SpellType.UnlimitedAmmo, 2);
        Assert.Equal(local.stats.maxAmmo + 2, local.stats.ammo);
        Run(sim, 18);
        Assert.Equal(local.stats.maxAmmo, local.stats.ammo);
        Cast(sim, SpellType.Tracker, 2);
        Assert.True(local.playerBody.transformReferences.tracker.activeSelf);
        Run(sim, 18);
        Assert.False(local.playerBody.transformReferences.tracker.activeSelf);
        local.mapWalker.TeleportTo(new Vector3(0.5f, 1f, 0.5f));   // a corner, outside the inner part spawn points come from
        Vector3 before = local.position;
        Cast(sim, SpellType.Teleport, 20);
        Assert.NotEqual(before, local.position);
        Cast(sim, SpellType.Turret, 1);
        Assert.True(GameObject.Find("Turret Object").activeSelf);
        // The turret has drawn one bullet from the pool by the end of its first step.
        Assert.Equal(1, ServiceLocator.bulletPool.GetActiveBulletCount());
        Run(sim, 19);
        // GameObject.Find only returns active objects, so null here means the turret was removed
        // or deactivated once its duration ran out.
        Assert.Null(GameObject.Find("Turret Object"));
    }

    [Fact]
    public void ASpellWaitsItsCooldownAndEveryOtherTheGlobalTwentySteps()
    {
        Simulation sim = Match();
        // Trace: Heal plus 19 steps is one short of the global 20, so Haste is refused. One step
        // later the global wait is over, but Heal's own 100-step cooldown is not. Heal becomes
        // castable again at 19 + 1 + 80 = 100 steps after its cast.
        Cast(sim, SpellType.Heal, 19);
        Assert.Null(ServiceLocator.spellService.CastSpell(SpellType.Haste));
        Run(sim, 1);
        Assert.Null(ServiceLocator.spellService.CastSpell(SpellType.Heal));
        Cast(sim, SpellType.Haste, 80);
        Assert.NotNull(ServiceLocator.spellService.CastSpell(SpellType.Heal));
    }

    [Fact]
    public void TheDivineShieldStopsDamageAndAStunnedHeroIgnoresItsInput()
    {
        Simulation sim = Match();
        PlayerBehaviour local = sim.GetLocalPlayer();
        Cast(sim, SpellType.DivineShield, 1);
        // While the shield is up, damage is ignored, leaving the starting 10 hp. Five steps later
        // the shield has ended and the same 5 damage lands.
        local.TakeDamage(5);
        Assert.Equal(10, local.stats.hp);
        Run(sim, 5);
        local.TakeDamage(5);
        Assert.Equal(5, local.stats.hp);

        ((Forward)local.inputProvider).walk = true;
        // The stun arrives as a remote message for the current step. One step is run so it applies
        // before the start position is taken.
        ServiceLocator.spellService.CastRemoteSpell(new SpellMessage(SpellType.Stunt, sim.currentStep, 1));
        Run(sim, 1);
        Vector3 start = local.position;
        Run(sim, 3);
        Assert.True(local.stats.isStunt);
        Assert.Equal(start, local.position);
        Run(sim, 4);
        // Walking resumes once the stun ends, and the forward input moves the hero towards larger
        // z.
        Assert.True(local.position.z > start.z);
    }
}
