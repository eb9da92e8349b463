using UnityEngine;

public class GoapRetreatAttackAction : IGoapAction, ProvidesChecksumDiagnostics {

    bool shootPrimaryWeapon = true; // Only used to rotate between sides with two handed weapons
    int bulletSpeed = 100;
    int stepsToShoot;
    public GoapAgent unit;

    bool twohanded;
    bool isLocalTeam;
    StrStats damage;
    public IAiMovementManager movementManager;
    PlayerAnimationController animationController;
    AgentDiagnostics diagnostics;

    AiWorldStateProperties precondition;
    int baseCost;
    int lastTargetId;
    int lastCost;

    #region Constructors
    public GoapRetreatAttackAction(GoapAgent _unit) {
        movementManager = _unit.movementManager;
        animationController = _unit.animationController;
        movementManager.SetWanderingStatus(true);
        unit = _unit;
        stepsToShoot = _unit.stepsToShoot;
        animationController = _unit.animationController;
        bulletSpeed = unit.stats.GetBulletSpeed();
        isLocalTeam = _unit.isMine;
        damage = new StrStats(_unit.stats.baseStr, _unit.stats.strAgainstMeleeAI, _unit.stats.strAgainstRangeAI, _unit.stats.strAgainstTankAI, _unit.stats.strAgainstPlayer, _unit.gameObject.layer, _unit.name);
        if (unit.weaponLeftHand != null) {
            twohanded = true;
        } else {
            twohanded = false;
        }

        diagnostics = _unit.diagnostics;
    }

    public GoapRetreatAttackAction(GoapAgent _unit, int _baseCost, AiWorldStateProperties _precondition) : this(_unit) {
        baseCost = _baseCost;
        precondition = _precondition;
        precondition.RequiresEnemy();
    }
    #endregion

    #region IGoapAction
    public Action_Types GetType() {
        return Action_Types.RetreatAndAttack;
    }

    public int CalculateCost( CostCalcInfo _info, ref int _targetId ) {
        return this.StandardCalculateCost( _info, ref _targetId, precondition, out lastCost, out lastTargetId );
    }

    public int CostToActOnAgent( AiWorldState.EnemyState enemy, int _agentIndex, CostCalcInfo _info, bool _agentWasTargetLastStep ) {
        int costFromTriangle = _info.attackTriangleCosts[(int)enemy.type];
        int costFromDistance = Mathf.FloorToInt( enemy.distance );
        int currentTargetCost = 0;
        int invalidTargetCost = movementManager.isCurrentTargetInvalid() ? 100 : 0;

        return baseCost + costFromTriangle + costFromDistance + currentTargetCost + invalidTargetCost;
    }

    public void NewExecuteAction( ExecuteActionInfo _info ) {
        var target = _info.TargetAsEnemy();
        movementManager.WanderRetreat( target.position, true);
        animationController.Run(0f, movementManager.FrontMovingVelocity());
        if (movementManager.FrontMovingVelocity() > 0f) {
            ServiceLocator.audioManager.EnqueueSound("AIStep", movementManager.GetSelfGoapAgentTransform, true);
        }
        movementManager.RotateAndMoveOnGravity( target.position, 0f );

        if (unit.stats.delayToShoot <=0) {
            unit.stats.delayToShoot = stepsToShoot;
            if (shootPrimaryWeapon) ShootFrom( unit.weaponPosRightHand, target.GetShootingAtPosition() );
            else ShootFrom( unit.weaponPosLeftHand, target.GetShootingAtPosition() );
            if (twohanded) {
                shootPrimaryWeapon = !shootPrimaryWeapon;
            }
        }

        // Animate firing
        if (!ServiceLocator.simulation.isRewinding())
            animationController.Shoot(true, stepsToShoot, true);

    }
    #endregion

    #region Helpers
    void ShootFrom( Transform _transform, Vector3 _objectivePosition ) {
        Vector3 firingPosition, velocity;
        Quaternion modifiedRotation;
        movementManager.PrepBullet( _objectivePosition, out firingPosition, out velocity, out modifiedRotation );
        ServiceLocator.bulletPool.CreateBullet( 
            firingPosition, 
            modifiedRotation,
             velocity,
             bulletSpeed, 
             isLocalTeam, 
             damage, unit.characterType,
            unit.bulletGraphicype);

        unit.CallEffects(Effects.Shoot, _transform.position);

        if (!ServiceLocator.simulation.isRewinding()) {
            ServiceLocator.audioManager.EnqueueSound(unit.WeaponSoundName, _transform, false);
        }
    }
    #endregion

    #region Checksum, status and diagnostics
    public int CreateChecksum() {

        int checksum = 137 * lastCost +
                       233 * lastTargetId +
                        23 * stepsToShoot +
                        47 * unit.stats.delayToShoot;
        return checksum;
    }

    public string ProvideChecksumDiagnostics( int indentationLevel ) {
        string indent = indentationLevel.ToIndent();
#if UNITY_EDITOR
        System.Text.StringBuilder builder = new System.Text.StringBuilder();
#else
        System.Text.StringBuilder builder = new System.Text.StringBuilder(512);
#endif
        builder.Append(IGoapActionExtensions.StandardDiagnostics(indentationLevel, GetType(), lastTargetId, lastCost));
        builder.AppendFormat( "{0}stepsToShoot: {1}\n", indent, stepsToShoot.GetHashCode() );
        builder.AppendFormat( "{0}delayToShoot: {1}\n", indent, unit.stats.delayToShoot.GetHashCode() );
        return builder.ToString();
    }
    #endregion
}
