/*
 * Moves an agent toward an ally. CalculateCost first tests the precondition against the world
 * state, then picks among worldState.ally through ChooseAgentToTarget. It records the chosen cost
 * and target for the checksum and its diagnostics. CostToActOnAgent scores each ally, and
 * NewExecuteAction runs toward the ally in ExecuteActionInfo with step sounds.
 */
using System.Diagnostics;
using UnityEngine;
using Debug = UnityEngine.Debug;

public class GoapCoverAllyAction : IGoapAction, ProvidesChecksumDiagnostics
{
    public IAiMovementManager movementManager;
    PlayerAnimationController animationController;

    AiWorldStateProperties precondition;
    int baseCost;
    float importanceOfDistanceAtTargeting;
    int weightOfChangingTargets;
    int lastTargetId, lastCost;

    public GoapCoverAllyAction(GoapAgent _unit)
    {
        movementManager = _unit.movementManager;
        animationController = _unit.animationController;
        movementManager.SetWanderingStatus(false);
    }

    public GoapCoverAllyAction(GoapAgent _unit, int _baseCost, AiWorldStateProperties _precondition) :
        this(_unit)
    {
        baseCost = _baseCost;
        precondition = _precondition;
        precondition.RequiresAlly();
        importanceOfDistanceAtTargeting = _unit.stats.importanceOfDistanceAtTargeting / 100f;
        weightOfChangingTargets = _unit.stats.weightOfChangingTargets;
    }

    public Action_Types GetType()
    {
        return Action_Types.CoverAlly;
    }

    public int CalculateCost(CostCalcInfo _info, ref int _targetId)
    {
        int cost;

        // A false precondition makes the action unusable with int.MaxValue, and the incoming
        // target id is still recorded unchanged.
        if( _info.worldState[precondition] == false)
        {
            cost = int.MaxValue;
        }
        else
        {
            cost = this.ChooseAgentToTarget(_info.worldState.ally, _info, ref _targetId);
        }

        // Both values are stored even when the precondition failed, so the checksum reflects every
        // evaluation.
        lastCost = cost;
        lastTargetId = _targetId;

        return cost;
    }

    public int CostToActOnAgent(AiWorldState.EnemyState _agent, int _agentIndex, CostCalcInfo _info, bool _agentWasTargetLastStep)
    {
        AiWorldState.EnemyState ally = _agent;

        // Any living ally qualifies whatever its range, unlike the enemy actions; a dead ally
        // scores int.MaxValue.
        if(ally.isAlive)
        {
            // The same attack triangle table is indexed by the ally's type: an entry of 120 adds
            // 80.
            int attackTriangleCost = 200 - _info.attackTriangleCosts[(int)ally.type];

            int distanceCost = ally.CostBasedOnDistance(importanceOfDistanceAtTargeting);
            // The penalty is free only when this action ran last step with this ally as its
            // target; otherwise the unit's switching weight is added.
            int changingTargetPenalty = _info.performedThisActionLastStep && _agentWasTargetLastStep ? 0 : weightOfChangingTargets;
            return baseCost + attackTriangleCost + distanceCost + changingTargetPenalty;
        }

        return int.MaxValue;
    }

    public void NewExecuteAction(ExecuteActionInfo _info)
    {
        IGameCharacter ally = _info.TargetAsAlly();

        Vector3 targetPos = ally.position;

        // Unlike the approach action, wandering status is not reset here; only the constructor
        // turns it off.
        movementManager.MoveTowardsObjective(targetPos, 0f);

        animationController.Run(0, movementManager.FrontMovingVelocity());
        ServiceLocator.audioManager.EnqueueSound("AIStep",
            movementManager.GetSelfGoapAgentTransform,
            true);
            
    }

    public int CreateChecksum()
    {
        return IGoapActionExtensions.StandardChecksum(lastTargetId, lastCost);
    }

    public string ProvideChecksumDiagnostics(int indentationLevel)
    {
        return IGoapActionExtensions.StandardDiagnostics(indentationLevel, GetType(), lastTargetId, lastCost);
    }
}
