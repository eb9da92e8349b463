/*
 * Closes in on an enemy through the movement manager's engage behaviour. Costing goes through
 * StandardCalculateCost with the enemy precondition, and the resulting cost and target are stored
 * in lastCost and lastTargetId for the checksum. CostToActOnAgent scores each candidate and adds
 * extra weights for switching targets and for having no line of sight.
 */
using System.Diagnostics;
using UnityEngine;
using Debug = UnityEngine.Debug;

public class GoapEngageTargetAction : IGoapAction, ProvidesChecksumDiagnostics
{
    public IAiMovementManager movementManager;
    PlayerAnimationController animationController;
    AgentDiagnostics diagnostics;

    AiWorldStateProperties precondition;
    int baseCost;
    float importanceOfDistanceAtTargeting;
    int weightOfChangingTargets;
    /// <summary>
    /// Added to a candidate's cost when it is in engage range but not in line of sight.
    /// </summary>
    int weightOfAttackingThroughWalls;
    int lastTargetId, lastCost;

    public GoapEngageTargetAction(GoapAgent _unit)
    {
        movementManager = _unit.movementManager;
        animationController = _unit.animationController;
        movementManager.SetWanderingStatus(false);
        diagnostics = _unit.diagnostics;
    }

    public GoapEngageTargetAction(GoapAgent _unit, int _baseCost, AiWorldStateProperties _precondition) :
        this(_unit)
    {
        baseCost = _baseCost;
        precondition = _precondition;
        precondition.RequiresEnemy();
        importanceOfDistanceAtTargeting = _unit.stats.importanceOfDistanceAtTargeting / 100f;
        weightOfChangingTargets = _unit.stats.weightOfChangingTargets;
        weightOfAttackingThroughWalls = _unit.stats.weightOfAttackingThroughWalls;
    }

    public Action_Types GetType()
    {
        return Action_Types.EngageTarget;
    }

    public int CreateChecksum()
    {
        return IGoapActionExtensions.StandardChecksum(lastTargetId, lastCost);
    }

    public string ProvideChecksumDiagnostics(int indentationLevel)
    {
        return IGoapActionExtensions.StandardDiagnostics(indentationLevel, GetType(), lastTargetId, lastCost);
    }

    public int CalculateCost(CostCalcInfo _info, ref int _targetId)
    {
        return this.StandardCalculateCost(_info, ref _targetId, precondition, out lastCost, out lastTargetId);
    }

    public int CostToActOnAgent(AiWorldState.EnemyState _agent, int _agentIndex, CostCalcInfo _info, bool _agentWasTargetLastStep)
    {
        AiWorldState.EnemyState enemy = _agent;

        // Candidates outside engage range score int.MaxValue.
        if (enemy.isInEngageRange)
        {
            int attackTriangleCost = 200 - _info.attackTriangleCosts[(int)enemy.type];

            int distanceCost = enemy.CostBasedOnDistance(importanceOfDistanceAtTargeting);
            int changingTargetPenalty = _info.performedThisActionLastStep && _agentWasTargetLastStep ? 0 : weightOfChangingTargets;
            // For example, baseCost 10, triangle 50, distance 30, no switching penalty and a wall
            // weight of 40 give 130 for a hidden enemy, or 90 with line of sight.
            int attackThroughWallsPenalty = enemy.isInLineOfSight ? 0 : weightOfAttackingThroughWalls;

            return baseCost + attackTriangleCost + distanceCost + changingTargetPenalty + attackThroughWallsPenalty;
        }

        return int.MaxValue;
    }

    public void NewExecuteAction(ExecuteActionInfo _info)
    {
        IGameCharacter enemy = _info.TargetAsEnemy();
        Vector3 targetPos = enemy.position;

        // EngageObjective is used here in place of the approach action's MoveTowardsObjective, and
        // the enemy position is read fresh on each call.
        movementManager.EngageObjective(targetPos, 0f);

        animationController.Run(0, movementManager.FrontMovingVelocity());
        ServiceLocator.audioManager.EnqueueSound("AIStep",
            movementManager.GetSelfGoapAgentTransform,
            true);
    }
}
