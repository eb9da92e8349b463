/*
 * A GOAP wander action with no target. Its cost depends only on one precondition flag in the world
 * state. Executing it makes the movement manager wander, drives the run animation from forward
 * velocity and queues a footstep sound while the agent is moving. ExecuteActionInfo pairs the
 * awareness manager with a byte target id so actions can resolve their target character.
 */
using UnityEngine;

public class GoapWanderAction : IGoapAction, ProvidesChecksumDiagnostics {

    public IAiMovementManager movementManager;
    PlayerAnimationController animationController;
    AgentDiagnostics diagnostics;

    AiWorldStateProperties precondition;
    int baseCost;
    int lastTargetId;
    int lastCost;

    public GoapWanderAction(GoapAgent _unit) {
        this.movementManager = _unit.movementManager;
        animationController = _unit.animationController;
        // Wandering status is switched on as soon as the action is built, before it is ever
        // chosen.
        movementManager.SetWanderingStatus(true);
        diagnostics = _unit.diagnostics;
    }

    public GoapWanderAction(GoapAgent _unit, int _baseCost, AiWorldStateProperties _precondition) : this(_unit) {
        baseCost = _baseCost;
        precondition = _precondition;
        precondition.HasNoSpecificRequirement();
    }

    public Action_Types GetType() {
        return Action_Types.Wander;
    }

    public int CreateChecksum() {
        return IGoapActionExtensions.StandardChecksum( lastTargetId, lastCost );
    }

    public string ProvideChecksumDiagnostics( int indentationLevel ) {
        return IGoapActionExtensions.StandardDiagnostics( indentationLevel, GetType(), lastTargetId, lastCost );
    }

    /// <summary>
    /// When the precondition is false the cost is int.MaxValue. Otherwise it is baseCost + 100, so
    /// a baseCost of 20 gives 120. _targetId is left as passed in and only recorded, along with the
    /// cost, for the checksum and diagnostics.
    /// </summary>
    public int CalculateCost(CostCalcInfo _info, ref int _targetId ) {
        int cost;
        if (!_info.worldState[precondition]) {
            cost = int.MaxValue;
        } else {
            cost = baseCost + 100;
        }
        lastCost = cost;
        lastTargetId = _targetId;
        return cost;
    }

    public void NewExecuteAction(ExecuteActionInfo _info) {
        movementManager.Wander(0f);
        animationController.Run(0f, movementManager.FrontMovingVelocity());
        if (movementManager.FrontMovingVelocity() > 0f) {
            ServiceLocator.audioManager.EnqueueSound("AIStep", movementManager.GetSelfGoapAgentTransform, true);
        }
    }

    /// <summary>
    /// Always 0, and CalculateCost here never calls it, because wandering scores no individual
    /// agent.
    /// </summary>
    public int CostToActOnAgent(AiWorldState.EnemyState _agent, int _agentIndex,  CostCalcInfo _info, bool _agentWasTargetLastStep) {
        return 0;
    }
}

public struct ExecuteActionInfo {
    public EnemyAwarenessManager enemyAwarenessManager;
    public byte targetId;

    public IGameCharacter TargetAsEnemy() {
        return enemyAwarenessManager.GetCharacter(targetId);
    }

    /// <summary>
    /// Uses exactly the same lookup as TargetAsEnemy.
    /// </summary>
    public IGameCharacter TargetAsAlly() {
        return enemyAwarenessManager.GetCharacter(targetId);
    }
}
