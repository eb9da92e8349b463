/*
 * Moves an agent toward a chosen enemy. The constructor that takes a cost and precondition caches
 * the unit's targeting weights. CalculateCost hands the precondition to StandardCalculateCost and
 * stores the chosen cost and target in lastCost and lastTargetId, which CreateChecksum and
 * ProvideChecksumDiagnostics report. CostToActOnAgent scores one candidate enemy, and
 * NewExecuteAction steers toward the enemy in ExecuteActionInfo on each call.
 */
using System.Diagnostics;
using UnityEngine;
using Debug = UnityEngine.Debug;

public class GoapApproachTargetAction : IGoapAction, ProvidesChecksumDiagnostics
{
    public IAiMovementManager movementManager;
    PlayerAnimationController animationController;
    AgentDiagnostics diagnostics;

    AiWorldStateProperties precondition;
    int baseCost;
    float importanceOfDistanceAtTargeting;
    int weightOfChangingTargets;
    int lastTargetId, lastCost;

    public GoapApproachTargetAction(GoapAgent _unit)
    {
        movementManager = _unit.movementManager;
        animationController = _unit.animationController;
        movementManager.SetWanderingStatus(false);
        diagnostics = _unit.diagnostics;
    }

    public GoapApproachTargetAction(GoapAgent _unit, int _baseCost, AiWorldStateProperties _precondition) :
        this(_unit)
    {
        baseCost = _baseCost;
        precondition = _precondition;
        precondition.RequiresTarget();
        // The stat is kept as a percentage, so a value of 50 becomes a 0.5 multiplier for
        // CostBasedOnDistance.
        importanceOfDistanceAtTargeting = _unit.stats.importanceOfDistanceAtTargeting / 100f;
        weightOfChangingTargets = _unit.stats.weightOfChangingTargets;
    }

    public Action_Types GetType()
    {
        return Action_Types.ApproachTarget;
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

    public int CostToActOnAgent(AiWorldState.EnemyState enemy, int _agentIndex, CostCalcInfo _info, bool _agentWasTargetLastStep)
    {
        // Only enemies in view range can be approached; any other enemy scores int.MaxValue.
        if( enemy.isInViewRange)
        {
            // Higher table entries make an enemy cheaper: an entry of 150 adds 50, and an entry of
            // 200 adds nothing.
            int attackTriangleCost = 200 - _info.attackTriangleCosts[(int)enemy.type];
            int distanceCost = enemy.CostBasedOnDistance(importanceOfDistanceAtTargeting);
            // The switching penalty is waived only when this action ran last step and this enemy
            // was its target, so staying on a target is favoured.
            int changingTargetPenalty = _info.performedThisActionLastStep && _agentWasTargetLastStep ? 0 : weightOfChangingTargets;
            int debugPrefersTank = 0;
            // For example, baseCost 10, triangle 50, distance 30 and no switching penalty give 90.
            return baseCost + attackTriangleCost + distanceCost + changingTargetPenalty + debugPrefersTank;
        }

        return int.MaxValue;
    }

    public void NewExecuteAction(ExecuteActionInfo _info)
    {
        IGameCharacter enemy = _info.TargetAsEnemy();

        Vector3 targetPos = enemy.position;

        // Wandering is switched off on every step, not only in the constructor, so a status set
        // elsewhere (the retreat constructor sets it on) does not persist while approaching.
        movementManager.SetWanderingStatus(false);
        
        movementManager.MoveTowardsObjective(targetPos, 0f);

        animationController.Run(0, movementManager.FrontMovingVelocity());

        ServiceLocator.audioManager.EnqueueSound("AIStep",
            movementManager.GetSelfGoapAgentTransform,
            true);
    }
}
