/*
 * Runs a turret spell one step at a time. On its first call it spawns a turret at the caster's
 * position. From then on, every tenth step counted from the start step, it looks for the nearest
 * living enemy of the other team within attack range and fires a pooled bullet at it. The turret,
 * target and damage stats stay in fields between calls, so later calls reuse them. Visual effects
 * are only requested from the TurretObject component, which plays them in its own Update.
 */
using UnityEngine;

public class Turret : Spell
{
    private int layer;
    private int power = 1;
    private int startStep;

    /// <summary>
    /// A shot is allowed when the steps since the start step are a multiple of this, for example 0,
    /// 10 and 20 steps after the start.
    /// </summary>
    private const int delayOfStepsToShoot = 10;

    private const int bulletSpeed = 80;
    private GameObject turret;
    private TurretObject turretObj;
    private Transform shootPoint;
    private int oppositeTeam;
    private AiEnemyAwarenessSensor sensor;
    
    private const float rangeOfView = 30;
    private const float rangeOfAttack = 30;
    
    private AiWorldState worldState = new AiWorldState ();
    private IGameCharacter objective;
    private PlayerBody pb;
    private GoapObjective target;
    private PackedCoordinate pos;
    private StrStats damage;

    public SpellType GetSpellType()
    {
        return SpellType.Turret;
    }

    public void Execute(int _power, Team _team, bool _isEndStep, bool _isStartStep)
    {
        // startStep is set only on the start step, and later steps measure from it.
        if (_isStartStep) {
            startStep = ServiceLocator.simulation.currentStep;
        }

        SetUp (_power, _team);

        if (_isEndStep) {
            turret.SetActive(false);
            turretObj.CallEndParticleEffect ();
            return;
        }
        
        // Shows the turret again if an earlier end step hid it.
        if (!turret.activeInHierarchy) {
            turret.SetActive(true);
        }

        int resultOfTime = ServiceLocator.simulation.currentStep - startStep;
        
        if (!IsDivisble(resultOfTime, delayOfStepsToShoot)) {
            return;
        }

        SetUpSensor ();

        // target stays null when no enemy qualified in the scan just made, so no shot is fired.
        if (target != null)
        {
            ShootFrom (shootPoint, objective.GetShootingAtPosition());
        }
    }

    public bool IsDivisble(int x, int n)
    {
        return (x % n) == 0;
    }

    private void SetUp(int _power, Team _team)
    {
        // Only the first call builds the turret. Later calls keep the team, layer, damage and
        // power from that call.
        if (turretObj != null)
            return;
        
        if (_team == Team.Local)
        {
            // Layer 9 for the local team and 10 otherwise; the value goes into the damage stats.
            layer = 9;
            pb = ServiceLocator.simulation.GetLocalPlayer().playerBody;
        }
        else
        {
            layer = 10;
            pb = ServiceLocator.simulation.GetRemotePlayer().playerBody;
        }

        pos = new PackedCoordinate (pb.player.position);
        turret = UnityEngine.Object.Instantiate (pb.spellObjects.turret, pos.ToVector3i(), pb.spellObjects.turret.transform.rotation);
        turret.name = "Turret Object";
        turretObj = turret.GetComponent<TurretObject> ();
        shootPoint = turretObj.shootPoint;
        // This uses the power given on the first call.
        damage = new StrStats (_power, 100, 100, 100, 100, layer, "Turret");
        // Maps team value 0 to 1 and 1 to 0, giving the index of the other team.
        oppositeTeam = ((int)_team - 1) * -1;
        power = _power;
    }

    private void SetUpSensor()
    {
        // Each scan builds a new sensor over the shared worldState, and the loop below reads
        // worldState.enemy once Sensate has run.
        sensor = new AiEnemyAwarenessSensor (worldState, rangeOfView, rangeOfAttack, rangeOfAttack);
        var enemyAM = ServiceLocator.simulation.enemyAwarenessManager;
        enemyAM.CalculateEnemyAwarenessForSpecificUnit(sensor, turretObj.transform.position.Rounded(), oppositeTeam);
        sensor.Sensate ();
        
        // Cleared first so that a scan finding nobody leaves no stale target from an earlier scan.
        target = null;
        for (int i = 0; i < worldState.enemy.Length; i++)
        {
            if (!worldState.enemy[i].isAlive || !worldState.enemy[i].isInAttackRange)
                continue;

            IGameCharacter enemyUnit = enemyAM [(Team) oppositeTeam, i];
            // The distance is cut down to an int, so 12.9 becomes 12, and it is compared with the
            // current best target's cost.
            int distanceFromPlayerOne = (int) worldState.enemy [i].distance;

            // Strict less-than keeps the lower index when distances tie. Each better candidate
            // wraps the previous target in a new GoapObjective.
            if ((target == null || distanceFromPlayerOne < target.cost))
            {
                if (enemyUnit.characterType == EnemyType.Player) {
                    target = new GoapObjective (target, distanceFromPlayerOne, Objective_Types.Player, (byte) i);
                }
                else {
                    target = new GoapObjective (target, distanceFromPlayerOne, Objective_Types.AI, (byte) i);
                }

                // Stored alongside target so Execute can aim at this enemy's shooting position.
                objective = enemyUnit;
            }
        }
    }

    private void ShootFrom(Transform _transform, Vector3 _objectivePosition)
    {
        Vector3 bulletPosition;
        Vector3 bulletForward;
        Quaternion bulletRotation;
        PrepBullet (_objectivePosition, out bulletPosition, out bulletForward, out bulletRotation);
        // True when the turret's targets are the remote team.
        bool isEnemyBullet = oppositeTeam == (int)Team.Remote;
        ServiceLocator.bulletPool.CreateBullet(bulletPosition, bulletRotation, bulletForward, bulletSpeed, isEnemyBullet, damage, EnemyType.Player, BulletGraphicType.RangeStandard);
        
        // Only records the request; TurretObject shows the effect in its next Update.
        turretObj.CallParticleEffect (bulletRotation);
    }

    private void PrepBullet(Vector3 targetPosition, out Vector3 bulletPosition, out Vector3 bulletForward, out Quaternion bulletRotation)
    {
        bulletPosition = shootPoint.transform.position.Rounded ();
        // The direction runs from the rounded shoot point to the target and is normalized before
        // rounding. The rotation then turns Vector3.forward onto that direction.
        bulletForward = (targetPosition - bulletPosition).normalized.Rounded ();
        bulletRotation = Quaternion.FromToRotation (Vector3.forward, bulletForward);
    }
}
