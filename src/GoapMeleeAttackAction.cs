/*
 * Performs melee attacks by firing pooled bullets at an enemy under two cooldown counters kept on
 * the unit's stats. The constructor caches fire timings, bullet speed, team and a StrStats damage
 * bundle, and costing goes through StandardCalculateCost with the close-range precondition. Each
 * NewExecuteAction turns toward the target and waits for delayToShoot to reach zero, then starts
 * the attack animation. It fires only once meleeDelayToShoot is also zero, then resets both
 * counters. ShootFrom spawns the bullet at the point the movement manager prepares, then plays the
 * effect and sound.
 */
using System.Diagnostics;
using System.Text;
using UnityEngine;
using Debug = UnityEngine.Debug;

public class GoapMeleeAttackAction : IGoapAction, ProvidesChecksumDiagnostics
{
	public IAiMovementManager movementManager;
    public GoapAgent unit;
	/// <summary>
	/// Value that delayToShoot is reset to after each hit.
	/// </summary>
	int stepsToShoot;
    /// <summary>
    /// Value that meleeDelayToShoot is reset to after each hit; it is also passed to the shoot
    /// animation.
    /// </summary>
    int stepsToFireMeleeBullet;
    /// <summary>
    /// Set when a left-hand weapon exists, which enables alternating hands.
    /// </summary>
    bool twohanded;
	/// <summary>
	/// Which hand fires next; it flips only when twohanded is set.
	/// </summary>
	bool shootPrimaryWeapon = true;
	int bulletSpeed = 100;
	bool isLocalTeam;
	StrStats damage;

	PlayerAnimationController animationController;
    AgentDiagnostics diagnostics;

	AiWorldStateProperties precondition;
	int baseCost;
	float importanceOfDistanceAtTargeting;
	int weightOfChangingTargets;
	int weightOfAttackingThroughWalls;
	int lastTargetId, lastCost;

	public GoapMeleeAttackAction (GoapAgent _unit)
	{
		movementManager = _unit.movementManager;
		movementManager.SetWanderingStatus(false);
		unit = _unit;
		stepsToShoot = _unit.stepsToShoot;
        stepsToFireMeleeBullet = _unit.meleeStepsToShoot;
        animationController = _unit.animationController;

		bulletSpeed = unit.stats.GetBulletSpeed();
		isLocalTeam = _unit.isMine;

		// Built once here from the unit's strength stats, layer and name, and handed to every
		// bullet this action creates.
		damage = new StrStats(_unit.stats.baseStr,_unit.stats.strAgainstMeleeAI, _unit.stats.strAgainstRangeAI, _unit.stats.strAgainstTankAI, _unit.stats.strAgainstPlayer,  _unit.gameObject.layer,  _unit.name);

		if (unit.weaponLeftHand != null)
		{
			twohanded = true;
		}
		else
		{
			twohanded = false;
		}

		diagnostics = _unit.diagnostics;
	}

	public GoapMeleeAttackAction (GoapAgent _unit, int _baseCost, AiWorldStateProperties _precondition) :
	this(_unit)
	{
		baseCost = _baseCost;
		precondition = _precondition;
		precondition.MustBe(AiWorldStateProperties.AnyEnemyInCloseRange);
		importanceOfDistanceAtTargeting = _unit.stats.importanceOfDistanceAtTargeting/100f;
		weightOfChangingTargets = _unit.stats.weightOfChangingTargets;
		weightOfAttackingThroughWalls = _unit.stats.weightOfAttackingThroughWalls;
	}

	public Action_Types GetType()
	{
		return Action_Types.MeleeAttack;
	}

	public int CalculateCost(CostCalcInfo _info, ref int _targetId)
	{
		return this.StandardCalculateCost(_info, ref _targetId, precondition, out lastCost, out lastTargetId);
	}

	public int CostToActOnAgent(AiWorldState.EnemyState _agent, int _agentIndex, CostCalcInfo _info, bool _agentWasTargetLastStep)
	{
		AiWorldState.EnemyState enemy = _agent;

		// Only enemies in attack range qualify; all others score int.MaxValue.
		if (enemy.isInAttackRange)
		{
			int attackTriangleCost = 200 - _info.attackTriangleCosts[(int) enemy.type];

			int distanceCost = enemy.CostBasedOnDistance(importanceOfDistanceAtTargeting);
			int changingTargetPenalty = _info.performedThisActionLastStep && _agentWasTargetLastStep ? 0 : weightOfChangingTargets;
			// An enemy behind walls costs weightOfAttackingThroughWalls more.
			int attackThroughWallsPenalty = enemy.isInLineOfSight ? 0 : weightOfAttackingThroughWalls;

			return baseCost + attackTriangleCost + distanceCost + changingTargetPenalty + attackThroughWallsPenalty;
		}

		return int.MaxValue;
	}

	public void NewExecuteAction(ExecuteActionInfo _info)
	{
		IGameCharacter enemy = _info.TargetAsEnemy();
		// Turning toward the target happens on every call, even while the cooldown is running.
		movementManager.RotateAndMoveOnGravity(enemy.position, 0f);

		// delayToShoot lives on the unit's stats, so it is the same counter the ranged action
		// reads and resets.
		if (unit.stats.delayToShoot <= 0 ) {
			// The animation is skipped during a simulation rewind, but the hit logic below still
			// runs.
			if (!ServiceLocator.simulation.isRewinding())
            {
                animationController.Run(0f, movementManager.FrontMovingVelocity());
                animationController.Shoot(true, stepsToFireMeleeBullet, true);
            }

			// The swing animation can start while meleeDelayToShoot is still counting; the hit
			// lands only when it is zero, and then delayToShoot becomes stepsToShoot and
			// meleeDelayToShoot becomes stepsToFireMeleeBullet.
			if (unit.stats.meleeDelayToShoot <= 0)
            {
                unit.stats.delayToShoot = stepsToShoot;
                unit.stats.meleeDelayToShoot = stepsToFireMeleeBullet;
                if (shootPrimaryWeapon)
                {
                    ShootFrom(unit.weaponPosRightHand, enemy.GetShootingAtPosition());
                }
                else
                {
                    ShootFrom(unit.weaponPosLeftHand, enemy.GetShootingAtPosition());
                }

                if(twohanded)
                {
                    // With two weapons, successive hits alternate between the right and left
                    // hands.
                    shootPrimaryWeapon = !shootPrimaryWeapon;
                }
            }
		}
	}

	void ShootFrom(Transform _transform, Vector3 _objectivePosition)
	{
		Vector3 shootPoint;
		Vector3 shootDirection;
		Quaternion shootRotation;

		// PrepBullet supplies the spawn point, direction and rotation toward the objective.
		movementManager.PrepBullet(_objectivePosition, out shootPoint, out shootDirection, out shootRotation);

		// added to spawn bullet from center at melee 
		ServiceLocator.bulletPool.CreateBullet(shootPoint, shootRotation, shootDirection, bulletSpeed, isLocalTeam, damage, unit.characterType,unit.bulletGraphicype);

		// Do the shooting feedback
		// Important that this comes after creating the bullet
		// since the bullet could become reparented by its pool
		Vector3 melPosition = shootPoint + (shootDirection * 0.5f);
		// The melee effect is placed half a unit ahead of the spawn point along the shot
		// direction, for example at (0,0,0.5) for a spawn at the origin facing +z.
		unit.CallEffects(Effects.Melee, melPosition);

		// Only the sound is skipped while rewinding; the bullet and effect are still produced.
		if (!ServiceLocator.simulation.isRewinding())
		{
			ServiceLocator.audioManager.EnqueueSound(unit.WeaponSoundName, _transform, false);
		}
	}

	public int CreateChecksum()
	{
        int checksum = IGoapActionExtensions.StandardChecksum(lastTargetId, lastCost);
        // The two counters get different weights, so delays of 3 and 2 add 69 + 34 = 103 to the
        // standard checksum.
        checksum += (unit.stats.delayToShoot * 23) + (unit.stats.meleeDelayToShoot * 17);
		return checksum;
	}

	public string ProvideChecksumDiagnostics(int indentationLevel)
	{
		string indentation = indentationLevel.ToIndent();
        var stringBuilder = new StringBuilder();

        stringBuilder.Append(IGoapActionExtensions.StandardDiagnostics(indentationLevel, GetType(), lastTargetId, lastCost));
        // GetHashCode on an int returns the int itself, so these lines print the raw values.
        stringBuilder.AppendFormat("{0}stepsToShoot: {1}\n", indentation, stepsToShoot.GetHashCode());
        stringBuilder.AppendFormat("{0}delayToShoot: {1}\n", indentation, unit.stats.delayToShoot.GetHashCode());
        stringBuilder.AppendFormat("{0}stepsToFireMeleeBullet: {1}\n", indentation, stepsToFireMeleeBullet.GetHashCode());
        stringBuilder.AppendFormat("{0}meleeDelayToShoot: {1}\n", indentation, unit.stats.meleeDelayToShoot.GetHashCode());
        return stringBuilder.ToString();
	}
}
