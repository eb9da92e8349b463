/*
 * Fires bullets at an enemy whenever the unit's delayToShoot cooldown has run out. The constructor
 * caches the fire interval, bullet speed, team and a StrStats damage bundle. Costing goes through
 * StandardCalculateCost with the enemy precondition and records the chosen cost and target.
 * NewExecuteAction turns toward the target on every call and, when two weapons exist, shoots from
 * alternating hands. It then refreshes the run and shoot animations unless a rewind is in
 * progress. The checksum combines the last cost and target with the fire timing.
 */
using System.Text;
using UnityEngine;

public class GoapRangeAttackAction : IGoapAction, ProvidesChecksumDiagnostics
{
	public IAiMovementManager movementManager;
    public GoapAgent unit;
	int stepsToShoot;
	bool twohanded;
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


	public GoapRangeAttackAction (GoapAgent _unit)
	{
		movementManager = _unit.movementManager;
		movementManager.SetWanderingStatus(false);
		unit = _unit;
		stepsToShoot = _unit.stepsToShoot;
		animationController = _unit.animationController;

		bulletSpeed = unit.stats.GetBulletSpeed();
		isLocalTeam = _unit.isMine;

		// Built once here from the unit's strength stats, layer and name, and passed to every
		// bullet this action spawns.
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

	public GoapRangeAttackAction (GoapAgent _unit, int _baseCost, AiWorldStateProperties _precondition) :
	this(_unit)
	{
		baseCost = _baseCost;
		precondition = _precondition;
		precondition.RequiresEnemy();
		importanceOfDistanceAtTargeting = _unit.stats.importanceOfDistanceAtTargeting/100f;
		weightOfChangingTargets = _unit.stats.weightOfChangingTargets;
		weightOfAttackingThroughWalls = _unit.stats.weightOfAttackingThroughWalls;
	}

	public Action_Types GetType()
	{
		return Action_Types.RangeAttack;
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
			// Unlike the other actions, this waives the switching penalty whenever the candidate
			// was last step's target, without checking which action was performed.
			int changingTargetPenalty = _agentWasTargetLastStep ? 0 : weightOfChangingTargets;
			// For example, baseCost 10, triangle 50, distance 30, a switching weight of 20 and a
			// wall weight of 40 give 150 for a new, hidden enemy.
			int attackThroughWallsPenalty = enemy.isInLineOfSight ? 0 : weightOfAttackingThroughWalls;

			return baseCost + attackTriangleCost + distanceCost + changingTargetPenalty + attackThroughWallsPenalty;
		}

		return int.MaxValue;
	}

	public void NewExecuteAction(ExecuteActionInfo _info)
	{
		IGameCharacter enemy = _info.TargetAsEnemy();
		movementManager.RotateAndMoveOnGravity(enemy.position, 0f);

		if (unit.stats.delayToShoot <= 0 ) {

			// The cooldown is reset before firing; with stepsToShoot 10, no further shot happens
			// until the counter is back at zero.
			unit.stats.delayToShoot = stepsToShoot;
			if (shootPrimaryWeapon)
			{
				ShootFrom(unit.weaponPosRightHand,  enemy.GetShootingAtPosition());
			}
			else
			{
				ShootFrom(unit.weaponPosLeftHand, enemy.GetShootingAtPosition());
			}

			if(twohanded)
			{
				shootPrimaryWeapon = !shootPrimaryWeapon;
			}
		}

		// Unlike the melee action, the animation is refreshed on every call, not only when the
		// cooldown has expired.
		if (!ServiceLocator.simulation.isRewinding())
		{
			animationController.Run(0f, movementManager.FrontMovingVelocity());
			animationController.Shoot(true, stepsToShoot, true);
		}
	}

	void ShootFrom(Transform _transform, Vector3 _objectivePosition)
	{
		Vector3 shootPoint;
		Vector3 shootDirection;
		Quaternion shootRotation;

		movementManager.PrepBullet(_objectivePosition, out shootPoint, out shootDirection, out shootRotation);

		ServiceLocator.bulletPool.CreateBullet(shootPoint, shootRotation, shootDirection, bulletSpeed, isLocalTeam, damage, unit.characterType,unit.bulletGraphicype);

		// Do the shooting feedback
		// Important that this comes after creating the bullet
		// since the bullet could become reparented by its pool
		unit.CallEffects(Effects.Shoot, _transform.position);

		if (!ServiceLocator.simulation.isRewinding())
		{
			ServiceLocator.audioManager.EnqueueSound(unit.WeaponSoundName, _transform, false);
		}
	}
	
	public int CreateChecksum()
	{
		// This is its own weighted sum, not StandardChecksum: cost 100, target 2, stepsToShoot 10
		// and delay 0 give 13700 + 466 + 230 = 14396.
		int checksum = (lastCost * 137) + (lastTargetId * 233) + (stepsToShoot * 23) + (unit.stats.delayToShoot * 47);
		return checksum;
	}

	public string ProvideChecksumDiagnostics(int indentationLevel)
	{
		string indentation = indentationLevel.ToIndent();
        var stringBuilder = new StringBuilder();

        stringBuilder.Append(IGoapActionExtensions.StandardDiagnostics(indentationLevel, GetType(), lastTargetId, lastCost));
        // GetHashCode on an int returns the int itself, so the raw values are printed.
        stringBuilder.AppendFormat("{0}stepsToShoot: {1}\n", indentation, stepsToShoot.GetHashCode());
        stringBuilder.AppendFormat("{0}delayToShoot: {1}\n", indentation, unit.stats.delayToShoot.GetHashCode());
        return stringBuilder.ToString();
	}
}
